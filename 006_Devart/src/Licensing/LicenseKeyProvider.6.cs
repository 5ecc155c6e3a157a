/*
 * Runs the timer-driven license checks that end the host process once a limit is reached, and
 * keeps the registry of server sessions that hold a license alive. AssemblyWatchdog, ExpiryChecker
 * and UsageDaysChecker each own a timer and a UsageCounters. When a tick finds the limit reached,
 * it sets an expired or extension-required action in the key store and persists it according to
 * the key source. It may then show a message, shuts down the runtime, and can terminate the
 * process, with ReminderHost supplying a delayed forced exit. LicenseRegistry keeps sessions in a
 * shared dictionary keyed by string; Validate exchanges a nonce-bearing request over a WCF channel
 * and, when no verified reply arrives within PollInterval seconds, marks the server unreachable,
 * ends the session and reapplies the license.
 */
using System;
using cv;
using System.IO;
using System.Text;
using System.Timers;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		#region Private classes

		/// <summary>
		/// Decides when a triggered check really acts: with AllowReuse, only once CurrentCount
		/// reaches ThresholdCount (threshold 3, count 2 waits; count 3 acts); without it, any count
		/// above zero acts.
		/// </summary>
		private class UsageCounters
		{
			internal int ThresholdCount;
			internal int CurrentCount;
		}

		private class AssemblyWatchdog
		{
			/// <summary>
			/// Static slot for the active instance; Release clears it without checking that it
			/// holds this instance.
			/// </summary>
			static internal AssemblyWatchdog Current;

			/// <summary>
			/// Ensures one instance adds at most one to CurrentCount, however many times its
			/// callback runs.
			/// </summary>
			private bool counted = false;
			internal System.Threading.Timer CheckTimer;
			internal UsageCounters Counters;

			private ResourceLicenseLoader settings=null;
			private System.Reflection.Assembly assembly=null;

			public AssemblyWatchdog(ResourceLicenseLoader loader, System.Reflection.Assembly watchedAssembly)
			{
				assembly = watchedAssembly;
				settings = loader;
			}

			public void Release()
			{
				if (CheckTimer != null) CheckTimer.Dispose();
				Current = null;
			}

			/// <summary>
			/// Acts on the counters alone, with no date or day check, so reaching the count rule is
			/// enough to end the session.
			/// </summary>
			internal void OnCheckTick(Object timerState)
			{
				// Disposing the timer first makes this a one-shot check; a failure here is ignored
				// so the count and action steps still run.
				try { CheckTimer.Dispose(); }
				catch { }

				if (counted == false)
				{
					Counters.CurrentCount++;
					counted = true;
				}

				try
				{
					if ((settings.AllowReuse == true && Counters.ThresholdCount <= Counters.CurrentCount) || (settings.AllowReuse == false && Counters.CurrentCount > 0))
					{
						if (settings != null && settings.AllowExtend)
							HostEnvironment.Runtime.GetKeyStore().SetAction(LicenseActions.ActionCode.ExtensionRequired);
						else
							HostEnvironment.Runtime.GetKeyStore().SetAction(LicenseActions.ActionCode.Expired);

						// Persisting the action before Shutdown and TerminateProcess keeps it from
						// being lost on exit. For any key source other than HDD or
						// ExternalAssembly, nothing is written here.
						if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.HDD)
							HostEnvironment.Runtime.GetKeyStore().WriteActionToDisk(HostEnvironment.Runtime.GetKeyStore().GetAction());

						if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.ExternalAssembly)
							HostEnvironment.Runtime.GetKeyStore().WriteActionToAssembly(HostEnvironment.Runtime.GetKeyStore().GetAction());

						if (settings.AllowBeta == true)
						{
							if (settings.AllowRepair == true)
							{
								// In an interactive process, ReminderHost forces an exit after
								// exitDelay and then every 30000 ms until it runs. The main window
								// is disabled meanwhile so the user can only read the message.
								if (isInteractive == true)
								{
									ReminderHost.ExitTimer = new System.Threading.Timer(new ReminderHost().OnExitTimer, null, exitDelay, 30000);
								}

								try
								{
									LicenseKeyProvider.SetWindowEnabled(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch { }
							}

							// The Signature value is shown as the message text, unchanged.
							string message = settings.Signature;

							ShowMessage(message);
						}

						HostEnvironment.Runtime.Shutdown();

						if (settings.AllowRepair == true)
						{
							// Exit code 1 on the current process handle; any failure is swallowed
							// since Shutdown has already run.
							try { LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcessHandle(), 1); }
							catch { }
						}
					}
				}
				catch { }
			}
		}

		private class ReminderHost
		{
			static internal System.Threading.Timer ExitTimer;

			internal void OnExitTimer(Object timerState)
			{
				// Disposing first stops the 30-second period from firing again while shutdown is
				// in progress.
				ExitTimer.Dispose();

				HostEnvironment.Runtime.Shutdown();

				try { LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcessHandle(), 1); }
				catch { }
			}
		}

		private class ExpiryChecker
		{
			/// <summary>
			/// Static slot for the running instance; Release clears it.
			/// </summary>
			static internal ExpiryChecker Current;

			private bool counted = false;
			internal System.Threading.Timer CheckTimer;
			internal UsageCounters Counters;

			private LicenseKeyProvider.ResourceLicenseLoader settings=null;
			private LicenseKeyProvider.LicenseData state=null;
			private System.Type checkType=null;
			private byte[] primaryBlob = new byte[0];
			private byte[] secondaryBlob = new byte[0];

			public ExpiryChecker(ResourceLicenseLoader loader, LicenseKeyProvider.LicenseData data, System.Type type, byte[] primary, byte[] secondary)
			{
				settings = loader;
				state = data;
				checkType = type;
				primaryBlob = primary;
				secondaryBlob = secondary;
			}

			public void Release()
			{
				if (CheckTimer != null) CheckTimer.Dispose();
				Current = null;
			}

			internal void OnDateCheck(Object timerState)
			{
				String message;

				// Serializes this tick with any other code that locks syncRoot, so updates and
				// saves of the license state do not interleave.
				lock (syncRoot)
				{
					// 利用期間の増減にともない更新を行う
					if (DateTime.Compare(DateTime.Now, state.IssueDate) >= 0)
					{
						// IssueDate only moves forward. If the clock is set back, now is earlier
						// than IssueDate, so no update happens and the stored date still counts
						// toward ExpiresOn.
						state.IssueDate = DateTime.Now;
						SaveLicenseData(ref state, checkType, true, null);
					}

					// Expiry compares the stored IssueDate rather than DateTime.Now, so a clock
					// set back cannot undo an expiry already reached.
					if (state.IssueDate >= settings.ExpiresOn)
					{
						if (counted == false)
						{
							Counters.CurrentCount++;
							counted = true;
						}

						if ((settings.AllowReuse == true && Counters.ThresholdCount <= Counters.CurrentCount) || (settings.AllowReuse == false && Counters.CurrentCount > 0))
						{
							try
							{
								if (settings != null && settings.AllowExtend)
									HostEnvironment.Runtime.GetKeyStore().SetAction(LicenseActions.ActionCode.ExtensionRequired);
								else
									HostEnvironment.Runtime.GetKeyStore().SetAction(LicenseActions.ActionCode.Expired);

								if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.HDD)
									HostEnvironment.Runtime.GetKeyStore().WriteActionToDisk(HostEnvironment.Runtime.GetKeyStore().GetAction());

								if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.ExternalAssembly)
									HostEnvironment.Runtime.GetKeyStore().WriteActionToAssembly(HostEnvironment.Runtime.GetKeyStore().GetAction());

								// The timer is disposed once the count rule is met, so the expiry
								// path runs once.
								CheckTimer.Dispose();

								if (settings.AllowAutoUpdate == true)
								{
									// CompanyName serves as the message template; the two tags are
									// replaced with the expiry date and the current time.
									message = settings.CompanyName;
									message = message.Replace(LicenseTags.FieldTag18, settings.ExpiresOn.ToString());
									message = message.Replace(LicenseTags.FieldTag19, DateTime.Now.ToString());

									if (settings.AllowRepair == true)
									{
										if (isInteractive == true)
										{
											ReminderHost.ExitTimer = new System.Threading.Timer(new ReminderHost().OnExitTimer, null, exitDelay, 30000);
										}

										try
										{
											LicenseKeyProvider.SetWindowEnabled(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch { }
									}

									ShowMessage(message);
								}

								HostEnvironment.Runtime.Shutdown();

								if (settings.AllowRepair == true)
								{
									try { LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcessHandle(), 1); }
									catch { }
								}
							}
							catch { }
						}
					}
				}
			}
		}

		private class UsageDaysChecker
		{
			static internal UsageDaysChecker Current;

			internal UsageCounters Counters;
			private bool counted = false;
			internal System.Threading.Timer CheckTimer;

			private LicenseKeyProvider.ResourceLicenseLoader settings=null;
			private LicenseKeyProvider.LicenseData state=null;
			private System.Type checkType=null;
			private byte[] primaryBlob = new byte[0];
			private byte[] secondaryBlob = new byte[0];

			public UsageDaysChecker(ResourceLicenseLoader loader, LicenseKeyProvider.LicenseData data, System.Type type, byte[] primary, byte[] secondary)
			{
				settings = loader;
				state = data;
				checkType = type;
				primaryBlob = primary;
				secondaryBlob = secondary;
			}

			public void Release()
			{
				if (CheckTimer != null) CheckTimer.Dispose();
				Current = null;
			}

			internal void OnDayCheck(Object timerState)
			{
				int usedDays;
				DateTime checkedAt;
				int remainingDays;
				String message;

				lock (syncRoot)
				{
					// Edition holds the counted days of use, and LastCheckDate marks when they
					// were last counted.
					usedDays = state.Edition;
					// Only whole days count: 3 days 5 hours since LastCheckDate gives Days 3, so
					// 10 becomes 13. Under one day gives 0, leaving both fields unchanged so
					// partial days keep accumulating.
					if (usedDays != state.Edition + Math.Abs(DateTime.Now.Subtract(state.LastCheckDate).Days))
					{
						DateTime now = DateTime.Now;
						// If the clock moved back 2 days, Abs still gives 2 and the block runs,
						// but this test fails. Edition stays the same and LastCheckDate is reset
						// to now.
						if (now.CompareTo(state.LastCheckDate) > 0)
							state.Edition += Math.Abs(DateTime.Now.Subtract(state.LastCheckDate).Days);

						checkedAt = DateTime.Now;
						state.LastCheckDate = checkedAt;
						HostEnvironment.Runtime.GetKeyStore().SetUsedDays(state.Edition);

						SaveLicenseData(ref state, checkType, true, null);
					}

					// Acts only once used days exceed BuildNumber: 30 allowed days still run on
					// day 30 and stop on day 31.
					if (state.Edition > settings.BuildNumber)
					{
						if (counted == false)
						{
							Counters.CurrentCount++;
							counted = true;
						}

						if ((settings.AllowReuse == true && Counters.ThresholdCount <= Counters.CurrentCount) || (settings.AllowReuse == false && Counters.CurrentCount > 0))
						{
							try
							{
								if (settings != null && settings.AllowExtend)
									HostEnvironment.Runtime.GetKeyStore().SetAction(LicenseActions.ActionCode.ExtensionRequired);
								else
									HostEnvironment.Runtime.GetKeyStore().SetAction(LicenseActions.ActionCode.Expired);

								if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.HDD)
									HostEnvironment.Runtime.GetKeyStore().WriteActionToDisk(HostEnvironment.Runtime.GetKeyStore().GetAction());

								if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.ExternalAssembly)
									HostEnvironment.Runtime.GetKeyStore().WriteActionToAssembly(HostEnvironment.Runtime.GetKeyStore().GetAction());

								CheckTimer.Dispose();

								if (settings.AllowTelemetry == true)
								{
									// In this branch Edition exceeds BuildNumber, so the
									// difference is negative and clamps to 0 (30 - 31 = -1 becomes
									// 0).
									remainingDays = settings.BuildNumber - state.Edition;
									if (remainingDays < 0) remainingDays = 0;

									// CustomerName serves as the message template, filled with
									// used days, the allowed days and the remaining days.
									message = settings.CustomerName;
									message = message.Replace(LicenseTags.FieldTag14, state.Edition.ToString());
									message = message.Replace(LicenseTags.FieldTag17, settings.BuildNumber.ToString());
									message = message.Replace(LicenseTags.FieldTag15, remainingDays.ToString());

									if (settings.AllowRepair == true)
									{
										if (isInteractive == true)
										{
											ReminderHost.ExitTimer = new System.Threading.Timer(new ReminderHost().OnExitTimer, null, exitDelay, 30000);
										}

										try
										{
											LicenseKeyProvider.SetWindowEnabled(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch { }
									}

									ShowMessage(message);
								}

								HostEnvironment.Runtime.Shutdown();

								if (settings.AllowRepair == true)
								{
									try { LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcessHandle(), 1); }
									catch { }
								}
							}
							catch { }
						}
					}
				}
			}
		}

		private partial class LicenseWatchdog
		{
			/// <summary>
			/// Static slot for the running watchdog; Release disposes its timer and clears this.
			/// </summary>
			static internal LicenseWatchdog Current;

			private bool counted = false;
			internal System.Threading.Timer CheckTimer;
			internal UsageCounters Counters;

			private ResourceLicenseLoader settings=null;
			private LicenseKeyProvider.LicenseData state=null;
			private System.Type checkType=null;
			private byte[] primaryBlob = new byte[0];
			private byte[] secondaryBlob = new byte[0];

			public void Release()
			{
				if (CheckTimer != null) CheckTimer.Dispose();
				Current = null;
			}

			public LicenseWatchdog(ResourceLicenseLoader loader, LicenseKeyProvider.LicenseData data, System.Type type, byte[] primary, byte[] secondary)
			{
				settings = loader;
				state = data;
				checkType = type;
				primaryBlob = primary;
				secondaryBlob = secondary;
			}
		}

		internal partial class LicenseRegistry
		{
			static LicenseRegistry()
			{
				// The dictionary is also used as the lock object by the methods that change or
				// walk it.
				Registry = new Dictionary<string, LicenseRegistry>();
			}

			static internal void StopRefreshFor(string key)
			{
				lock (Registry)
				{
					if (Registry.ContainsKey(key))
					{
						// Stops the refresh timer but keeps the entry and its channel.
						Registry[key].StopRefreshTimer();
					}
				}
			}

			static internal int GetSessionCount()
			{
				return Registry.Count;
			}

			static internal void CloseAllSessions()
			{
				lock (Registry)
				{
					foreach (KeyValuePair<string, LicenseRegistry> kvp in Registry)
					{
						kvp.Value.CloseChannel();
					}

					// Clearing after the loop avoids changing the dictionary while it is being
					// enumerated, which would throw.
					Registry.Clear();
				}
			}

			static internal void CloseSession(string key)
			{
				lock (Registry)
				{
					if (Registry.ContainsKey(key))
					{
						Registry[key].CloseChannel();
						Registry.Remove(key);
					}
				}
			}

			static internal void ClearSessions()
			{
				lock (Registry)
				{
					// Removes entries without closing their channels.
					Registry.Clear();
				}
			}

			static internal void RegisterSession(string key, LicenseRegistry session)
			{
				// Dictionary.Add throws on a key that is already registered.
				Registry.Add(key, session);
			}

			public LicenseRegistry(
				ulong serial, byte[] payload, Guid installId, int pollInterval, string address, int retryCount, LicenseKeyProvider.ResourceLicenseLoader data,
				ILicenseService client, ChannelFactory<ILicenseService> factory)
			{
				// A fresh GUID string per session; Validate passes it to EndSession when the
				// server is lost.
				Password = Guid.NewGuid().ToString();
				LicenseSerial = serial;
				LicensePayload = payload;
				InstallId = installId;
				PollInterval = pollInterval;
				Address = address;
				RetryCount = retryCount;
				Data = data;
				Client = client;
				IssuedAt = DateTime.Now;
				ChannelFactory = factory;
			}

			public void StopRefreshTimer()
			{
				if (RefreshTimer != null)
				{
					try
					{
						// Change(-1, -1) stops further callbacks before Dispose. Nulling the field
						// makes repeated calls do nothing.
						RefreshTimer.Change(-1, -1);
						RefreshTimer.Dispose();
						RefreshTimer = null;
					}
					catch { }
				}
			}

			internal void CloseChannel()
			{
				IChannel channel = null;
				try
				{
					if (Client != null)
					{
						channel = (IChannel)Client;
						// A faulted WCF channel throws on Close, so it is aborted instead; any
						// other failure also falls back to Abort.
						if (channel.State != CommunicationState.Faulted) channel.Close();
						else channel.Abort();
					}
				}
				catch
				{
					try
					{
						if (channel != null) channel.Abort();
					}
					catch { }
				}
				finally
				{
					// Clearing Client makes the next Validate build a new channel.
					Client = null;
				}
			}

			internal void CreateChannelWithFallback()
			{
				// While this runs, IsConnected is true, so Validate calls arriving meanwhile
				// return at once.
				IsConnected = true;

				try
				{
					Client = ChannelFactory.CreateChannel();
				}
				catch
				{
					try
					{
						// If the stored factory cannot create a channel, a new one is built from
						// TcpBinding and EndpointUrl with the client credential. It replaces the
						// stored factory, so later channels also use it. If this also fails,
						// Client is left as it was.
						ChannelFactory<ILicenseService> fallbackFactory = new ChannelFactory<ILicenseService>(TcpBinding, new EndpointAddress(new Uri(EndpointUrl)));
						if (ClientCredential != null) fallbackFactory.Credentials.Windows.ClientCredential = ClientCredential;
						ChannelFactory = fallbackFactory;
						Client = ChannelFactory.CreateChannel();
					}
					catch { }
				}

				IsConnected = false;
			}

			#region-- client only --

			static internal void ValidateAll(Object state)
			{
				lock (Registry)
				{
					foreach (KeyValuePair<string, LicenseRegistry> kvp in Registry)
					{
						// Each session is validated in turn while the dictionary lock is held, so
						// network round trips run one after another.
						kvp.Value.Validate(state);
					}
				}
			}

			static internal void ValidateSession(Object state, string key)
			{
				lock (Registry)
				{
					if (Registry.ContainsKey(key))
					{
						Registry[key].Validate(state);
					}
				}
			}

			internal void Validate(Object state)
			{
				if (IsConnected == true) return;

				if (Client == null) CreateChannelWithFallback();
				if (Client != null)
				{
					try
					{
						byte[] serialBytes = BitConverter.GetBytes(LicenseSerial);
						byte[] nonce = new byte[8];
						using (RandomNumberGenerator random = RandomNumberGenerator.Create())
						{
							random.GetBytes(nonce);
						}

						// Request layout: byte 0 is the mode, bytes 1-8 the serial, 9-16 the
						// nonce, 17-32 the install id, then the payload; a 10-byte payload gives
						// 43 bytes.
						byte[] request = new byte[33+LicensePayload.Length];
						// Mode 2 only when the timer state is the boolean true; anything else,
						// null included, gives mode 1.
						if (state is bool && ((bool)state) == true) request[0] = 2;
						else request[0] = 1;
						Array.Copy(serialBytes, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(InstallId.ToByteArray(), 0, request, 17, 16);
						Array.Copy(LicensePayload, 0, request, 33, LicensePayload.Length);
						byte[] response = Client.ExchangePayload(request);
						if (response != null && response.Length >= 8)
						{
							byte[] signedResponse = response;
							#region-- check signature --
							if (ResourceLicenseLoader.TryVerifyLicense(signedResponse) == true)
							{
								MemoryStream responseStream = new MemoryStream(signedResponse);
								BinaryReader reader = new BinaryReader(responseStream);
								responseStream.Position = 0;
								// The reply starts with an Int32 length L, then L bytes of body;
								// the remainder, Length - 4 - L bytes, is the echo.
								byte[] body = reader.ReadBytes(reader.ReadInt32());
								byte[] echo = reader.ReadBytes((int)(responseStream.Length - 4 - body.Length));
								reader.Close();

								// The offsets and lengths passed (0 and 8 for 8 bytes, 0 and 8 for
								// 16 bytes) match the nonce followed by the install id in the
								// echo. Only a reply that echoes both refreshes IssuedAt.
								if (LicenseKeyProvider.CompareBytes(nonce, echo, 0, 0, 8) == true && LicenseKeyProvider.CompareBytes(InstallId.ToByteArray(), echo, 0, 8, 16) == true)
								{
									IssuedAt = DateTime.Now;
								}
							}
							#endregion
						}
					}
					catch
					{
						// After a failed exchange the channel is dropped and rebuilt, so the next
						// tick can try again.
						try { CloseChannel(); }
						catch { }

						try { CreateChannelWithFallback(); }
						catch { }
					}
				}

				// Runs on every call whether or not the exchange worked. With PollInterval 300, a
				// last verified reply 301 seconds ago trips it.
				if ((DateTime.Now - IssuedAt).TotalSeconds > PollInterval)
				{
					// In deferred mode the action is only stored for later; otherwise it is
					// written to disk or the assembly by key source.
					if (HostEnvironment.Runtime.GetKeyStore().IsDeferred == true)
						HostEnvironment.Runtime.GetKeyStore().DeferredAction = LicenseActions.ActionCode.ServerUnreachable;
					else
					{
						if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.HDD)
							HostEnvironment.Runtime.GetKeyStore().WriteActionToDisk(LicenseActions.ActionCode.ServerUnreachable);

						if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeyStorage.KeySource.ExternalAssembly)
							HostEnvironment.Runtime.GetKeyStore().WriteActionToAssembly(LicenseActions.ActionCode.ServerUnreachable);
					}

					StopRefreshTimer();

					// The order is: stop refresh, end the session with its Password, reset the
					// runtime license, then apply the loader data again.
					HostEnvironment.Runtime.EndSession(Password);

					HostEnvironment.Runtime.ResetLicense();
					ApplyLicense(Data);
				}
			}

			#endregion
		}
		#endregion
    }
}
