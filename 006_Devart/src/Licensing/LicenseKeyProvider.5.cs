using System;
using cv;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Core;
using KeyStorage;
namespace Licensing;

internal partial class LicenseKeyProvider : LicenseProvider
{
	internal partial class ResourceLicenseLoader
	{
		private static readonly int[] tagKeyIds = new int[72]
		{
			6682, 6726, 6760, 6802, 6830, 6850, 6872, 6894, 6920, 6948,
			6958, 6968, 6980, 6988, 7012, 7038, 7064, 7074, 7096, 7124,
			7144, 7174, 7208, 7242, 7266, 7310, 7342, 7380, 7412, 7456,
			7488, 7532, 7556, 7592, 7610, 7640, 7664, 7700, 7722, 7756,
			7772, 7820, 7874, 7900, 7934, 7982, 8008, 8034, 8072, 8118,
			8154, 8184, 8208, 8248, 8288, 8332, 8364, 8402, 8440, 8490,
			8548, 8596, 8638, 8674, 8726, 8782, 8834, 8878, 8908, 8952,
			8996, 9022
		};

		private static Dictionary<string, int> tagIndexes;

		private static Dictionary<string, int> GetTagIndexes()
		{
			if (tagIndexes == null)
			{
				Dictionary<string, int> indexes = new Dictionary<string, int>(72);
				for (int k = 0; k < tagKeyIds.Length; k++)
				{
					indexes.Add(FeatureFlags.GetString(tagKeyIds[k]), k);
				}
				tagIndexes = indexes;
			}
			return tagIndexes;
		}

		internal bool ParseLicense(byte[] data)
		{
			try
			{
				MemoryStream stream = new MemoryStream(data);
				BinaryReader reader = new BinaryReader(stream);
				stream.Position = 0L;
				byte[] signature = reader.ReadBytes(reader.ReadInt32());
				byte[] payload = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
				reader.Close();
				string text = Encoding.Unicode.GetString(payload, 0, payload.Length);
				Entries.Clear();
				Attributes.Clear();
				string[] parts = text.Split('|');
				bool found = false;
				for (int i = 0; i < parts.Length / 2; i++)
				{
					if (parts[i * 2] == null)
					{
						continue;
					}
					int index;
					if (!GetTagIndexes().TryGetValue(parts[i * 2], out index))
					{
						continue;
					}
					switch (index)
					{
					case 0:
						AllowOffline = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 1:
						IsValid = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 2:
						ContactEmail = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 3:
						ContactPhone = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 4:
						ShowNotice = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 5:
						CheckOnStart = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 6:
						CheckOnTimer = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 7:
						IsPerpetual = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 8:
						IsExpired = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 9:
						IsNetwork = ParseBool(parts[i * 2 + 1]);
						continue;
					case 10:
						AllowRenew = ParseBool(parts[i * 2 + 1]);
						continue;
					case 11:
						AllowTransfer = ParseBool(parts[i * 2 + 1]);
						continue;
					case 12:
						AllowUpgrade = ParseBool(parts[i * 2 + 1]);
						continue;
					case 13:
						AllowDowngrade = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 14:
						AllowExtend = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 15:
						Product = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 16:
						AllowRefund = ParseBool(parts[i * 2 + 1]);
						continue;
					case 17:
						AllowEvaluation = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 18:
						AllowPrint = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 19:
						AllowExport = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 20:
						BannerText = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 21:
						IsUnlimited = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 22:
						ReminderDays = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 23:
						DefaultProductTag = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 24:
						MaxUsers = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 25:
						GraceDays = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 26:
						AllowNetwork = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 27:
						AllowLocal = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 28:
						BuildNumber = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 29:
						AllowBackup = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 30:
						ExpiresOn = ParseDate(parts[i * 2 + 1]);
						found = true;
						continue;
					case 31:
						AllowRestore = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 32:
						Priority = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 33:
						AllowSync = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 34:
						ReminderInterval = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 35:
						AllowImport = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 36:
						CacheDays = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 37:
						AllowCustomize = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 38:
						RetryCount = ParseInt(parts[i * 2 + 1]);
						found = true;
						continue;
					case 39:
						IsStrict = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 40:
						AllowReuse = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 41:
						AllowPortable = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 42:
						AllowMigrate = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 43:
						AllowRepair = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 44:
						AllowReport = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 45:
						AllowTelemetry = ParseBool(parts[i * 2 + 1]);
						continue;
					case 46:
						AllowAutoUpdate = ParseBool(parts[i * 2 + 1]);
						continue;
					case 47:
						AllowPreview = ParseBool(parts[i * 2 + 1]);
						found = true;
						found = true;
						continue;
					case 48:
						AllowLegacy = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 49:
						AllowStrict = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 50:
						AllowOverride = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 51:
						IsAutoRenew = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 52:
						AllowFallback = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 53:
						AllowRebind = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 54:
						AllowFailover = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 55:
						AllowBeta = ParseBool(parts[i * 2 + 1]);
						found = true;
						continue;
					case 56:
						CustomerName = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 57:
						CompanyName = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 58:
						ContactEmail2 = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 59:
						ProductKey = DecodeText(parts[i * 2 + 1]);
						continue;
					case 60:
						LicenseKey = DecodeText(parts[i * 2 + 1]);
						continue;
					case 61:
						ActivationCode = DecodeText(parts[i * 2 + 1]);
						continue;
					case 62:
						Checksum = DecodeText(parts[i * 2 + 1]);
						continue;
					case 63:
						Hostname = DecodeText(parts[i * 2 + 1]);
						continue;
					case 64:
						UrlTransfer = DecodeText(parts[i * 2 + 1]);
						continue;
					case 65:
						MachineId = DecodeText(parts[i * 2 + 1]);
						continue;
					case 66:
						Signature = DecodeText(parts[i * 2 + 1]);
						continue;
					case 67:
						AllowDefault = ParseBool(parts[i * 2 + 1]);
						continue;
					case 68:
						ExpiryWarnDays = ParseInt(parts[i * 2 + 1]);
						continue;
					case 69:
						LastError = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 70:
						FallbackText = DecodeText(parts[i * 2 + 1]);
						found = true;
						continue;
					case 71:
						break;
					default:
						continue;
					}
					found = true;
					string attributesText = DecodeText(parts[i * 2 + 1]);
					string[] pairs = attributesText.Split('|');
					for (int j = 0; j < pairs.Length / 2; j++)
					{
						Attributes.Add(pairs[j * 2].Replace(FeatureFlags.GetString(9052), FeatureFlags.GetString(4064)), pairs[j * 2 + 1].Replace(FeatureFlags.GetString(9052), FeatureFlags.GetString(4064)));
					}
				}
				if (!found)
				{
					return false;
				}
				if (AllowLocal | AllowBackup | AllowRestore | AllowSync | AllowImport | AllowCustomize)
				{
					IsStrict = false;
				}
				if (ShowNotice)
				{
					ContactEmail = ContactPhone;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		internal bool ParseBool(string value)
		{
			if (value == FeatureFlags.GetString(296))
			{
				return true;
			}
			return false;
		}

		internal int ParseInt(string value)
		{
			return Convert.ToInt32(value);
		}

		internal string DecodeText(string value)
		{
			if (value.Length != 0)
			{
				byte[] bytes = Convert.FromBase64String(value);
				return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
			}
			return "";
		}

		internal DateTime ParseDate(string value)
		{
			string year = value.Substring(0, 4);
			string month = value.Substring(4, 2);
			string day = value.Substring(6, 2);
			string hour = FeatureFlags.GetString(4048);
			string minute = FeatureFlags.GetString(296);
			if (value.Length > 8)
			{
				hour = value.Substring(8, 2);
				minute = value.Substring(10, 2);
			}
			if (value.EndsWith(FeatureFlags.GetString(4054)))
			{
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
			}
			return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
		}

		internal static bool ReturnTrue()
		{
			return true;
		}

		internal static bool ReturnFalse()
		{
			return false;
		}

		static ResourceLicenseLoader()
		{
			Bootstrap.Initialize();
		}
	}

	internal class ActivationClient
	{
		private object Proxy;

		public ActivationClient(string url)
		{
			Bootstrap.Initialize();
			Proxy = new SoapActivationService(url);
		}

		public byte[] ActivateRemote(byte[] request)
		{
			return ((SoapActivationService)Proxy).Activate(request);
		}
	}

	[GeneratedCode("wsdl", "2.0.50727.42")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
	internal class SoapActivationService : SoapHttpClientProtocol
	{
		private SendOrPostCallback ActivateCompletedCallback;

		public event ActivateCompletedHandler ActivateCompleted;

		public SoapActivationService(string url)
		{
			Bootstrap.Initialize();
			base.Url = url;
		}

		[SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement(DataType = "base64Binary")]
		public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
		{
			string methodName = FeatureFlags.GetString(9068);
			object[] results = Invoke(methodName, new object[1] { license });
			return (byte[])results[0];
		}

		public IAsyncResult BeginActivate(byte[] license, AsyncCallback callback, object asyncState)
		{
			string methodName = FeatureFlags.GetString(9068);
			return BeginInvoke(methodName, new object[1] { license }, callback, asyncState);
		}

		public byte[] EndActivate(IAsyncResult asyncResult)
		{
			object[] results = EndInvoke(asyncResult);
			return (byte[])results[0];
		}

		public void ActivateAsync(byte[] license)
		{
			ActivateAsyncWithState(license, null);
		}

		public void ActivateAsyncWithState(byte[] license, object userState)
		{
			if (ActivateCompletedCallback == null)
			{
				ActivateCompletedCallback = OnActivateCompleted;
			}
			InvokeAsync(FeatureFlags.GetString(9068), new object[1] { license }, ActivateCompletedCallback, userState);
		}

		private void OnActivateCompleted(object arg)
		{
			if (ActivateCompleted != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				ActivateCompleted(this, new ActivateCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		public void CancelActivate(object userState)
		{
			CancelAsync(userState);
		}
	}

	[GeneratedCode("wsdl", "2.0.50727.42")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	internal class ActivateCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] Results;

		internal ActivateCompletedEventArgs(object[] results, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			Bootstrap.Initialize();
			Results = results;
		}

		public byte[] Result()
		{
			RaiseExceptionIfNecessary();
			return (byte[])Results[0];
		}
	}

	private class TimerGuard
	{
		internal static Timer GuardTimer;

		private static bool fired;

		private static object syncRoot;

		internal static void OnTimer(object state)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				if (!fired && ExitScheduled)
				{
					fired = true;
					ExitApplication(true);
					StopTimer();
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		public static void StopTimer()
		{
			if (GuardTimer != null)
			{
				GuardTimer.Dispose();
			}
			GuardTimer = null;
		}

		public TimerGuard()
		{
			Bootstrap.Initialize();
		}

		static TimerGuard()
		{
			Bootstrap.Initialize();
			fired = false;
			syncRoot = new object();
		}
	}

	internal class LicenseChecker
	{
		internal static LicenseChecker Instance;

		internal Timer HeartbeatTimer;

		private ulong LicenseId;

		private byte[] KeyData;

		private int IntervalSeconds;

		private string EndpointUrl;

		private DateTime LastCheck;

		private Guid ProductGuid;

		private int ClientVersion;

		private ResourceLicenseLoader State;

		internal static void ApplyState(ResourceLicenseLoader state)
		{
			if (state.AllowFailover)
			{
				string message = state.UrlTransfer;
				if (state.AllowRepair)
				{
					if (DelayedExit)
					{
						ReminderHost.ExitTimer = new Timer(new ReminderHost().OnExitTimer, null, ExitDelay, 30000);
					}
					try
					{
						FocusWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(message);
			}
			HostEnvironment.Runtime.NotifyLicenseChanged();
			if (state.AllowRepair)
			{
				try
				{
					TerminateProcess(GetCurrentProcessHandle(), 1);
				}
				catch
				{
				}
			}
		}

		public LicenseChecker(ulong licenseId, byte[] keyData, Guid productGuid, int intervalSeconds, string endpointUrl, int clientVersion, ResourceLicenseLoader state)
		{
			Bootstrap.Initialize();
			LicenseId = licenseId;
			KeyData = keyData;
			ProductGuid = productGuid;
			IntervalSeconds = intervalSeconds;
			EndpointUrl = endpointUrl;
			ClientVersion = clientVersion;
			State = state;
			LastCheck = DateTime.Now;
		}

		public void StopHeartbeat()
		{
			if (HeartbeatTimer != null)
			{
				try
				{
					HeartbeatTimer.Change(-1, -1);
					HeartbeatTimer.Dispose();
					HeartbeatTimer = null;
				}
				catch
				{
				}
			}
			Instance = null;
		}

		internal void SendKeepAlive()
		{
			try
			{
				byte[] idBytes = BitConverter.GetBytes(LicenseId);
				byte[] nonce = new byte[8];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					random.GetBytes(nonce);
				}
				byte[] request = new byte[33 + KeyData.Length];
				request[0] = 2;
				Array.Copy(idBytes, 0, request, 1, 8);
				Array.Copy(nonce, 0, request, 9, 8);
				Array.Copy(ProductGuid.ToByteArray(), 0, request, 17, 16);
				Array.Copy(KeyData, 0, request, 33, KeyData.Length);
				ActivationClient client = new ActivationClient(EndpointUrl);
				byte[] response = client.ActivateRemote(request);
				if (response != null && response.Length >= 8)
				{
					byte[] reply = new byte[0];
					SymmetricAlgorithm symmetricAlgorithm = FeatureFlags.CreateCipher();
					symmetricAlgorithm.Mode = CipherMode.CBC;
					ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(ReplyKey, ReplyIV);
					MemoryStream memoryStream = new MemoryStream();
					CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
					cryptoStream.Write(response, 0, response.Length);
					cryptoStream.FlushFinalBlock();
					reply = memoryStream.ToArray();
					memoryStream.Close();
					cryptoStream.Close();
					if (reply != null && reply.Length == 8 && CompareBytes(reply, nonce, 0, 0, 8))
					{
						LastCheck = DateTime.Now;
					}
				}
			}
			catch
			{
			}
		}

		internal void CheckHeartbeat(object state)
		{
			if ((DateTime.Now - LastCheck).TotalSeconds > (double)IntervalSeconds)
			{
				if (HostEnvironment.Runtime.GetKeyStore().IsDeferred)
				{
					HostEnvironment.Runtime.GetKeyStore().DeferredAction = LicenseActions.ActionCode.conflict_status_plan_changed;
				}
				else
				{
					if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeySource.HDD)
					{
						HostEnvironment.Runtime.GetKeyStore().WriteActionToDisk(LicenseActions.ActionCode.conflict_status_plan_changed);
					}
					if (HostEnvironment.Runtime.GetKeyStore().GetKeySource() == KeySource.ExternalAssembly)
					{
						HostEnvironment.Runtime.GetKeyStore().WriteActionToAssembly(LicenseActions.ActionCode.conflict_status_plan_changed);
					}
				}
				StopHeartbeat();
				HostEnvironment.Runtime.ResetLicense();
				ApplyState(State);
				return;
			}
			try
			{
				byte[] idBytes = BitConverter.GetBytes(LicenseId);
				byte[] nonce = new byte[8];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					random.GetBytes(nonce);
				}
				byte[] request = new byte[33 + KeyData.Length];
				request[0] = 1;
				Array.Copy(idBytes, 0, request, 1, 8);
				Array.Copy(nonce, 0, request, 9, 8);
				Array.Copy(ProductGuid.ToByteArray(), 0, request, 17, 16);
				Array.Copy(KeyData, 0, request, 33, KeyData.Length);
				ActivationClient client = new ActivationClient(EndpointUrl);
				byte[] response = client.ActivateRemote(request);
				if (response != null && response.Length >= 8)
				{
					byte[] reply = new byte[0];
					SymmetricAlgorithm symmetricAlgorithm = FeatureFlags.CreateCipher();
					symmetricAlgorithm.Mode = CipherMode.CBC;
					ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(ReplyKey, ReplyIV);
					MemoryStream memoryStream = new MemoryStream();
					CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
					cryptoStream.Write(response, 0, response.Length);
					cryptoStream.FlushFinalBlock();
					reply = memoryStream.ToArray();
					memoryStream.Close();
					cryptoStream.Close();
					if (reply != null && reply.Length == 8 && CompareBytes(reply, nonce, 0, 0, 8))
					{
						LastCheck = DateTime.Now;
					}
				}
			}
			catch
			{
			}
		}

		static LicenseChecker()
		{
			Bootstrap.Initialize();
		}
	}

	internal partial class LicenseRegistry
	{
		private static Dictionary<string, LicenseRegistry> Registry;

		internal Timer RefreshTimer;

		private ulong LicenseSerial;

		private byte[] LicensePayload;

		private int PollInterval;

		private string Address;

		private DateTime IssuedAt;

		private Guid InstallId;

		private int RetryCount;

		private ILicenseService Client;

		private ResourceLicenseLoader Data;

		private ChannelFactory<ILicenseService> ChannelFactory;

		internal NetTcpBinding TcpBinding;

		internal NetworkCredential ClientCredential;

		internal string EndpointUrl;

		internal string Password;

		private bool IsConnected;

		private static void ApplyLicense(ResourceLicenseLoader state)
		{
			LicenseChecker.ApplyState(state);
		}

		internal static void RefreshAll()
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(Registry, ref lockTaken);
				foreach (KeyValuePair<string, LicenseRegistry> entry in Registry)
				{
					entry.Value.StopRefreshTimer();
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(Registry);
				}
			}
		}
	}
}
