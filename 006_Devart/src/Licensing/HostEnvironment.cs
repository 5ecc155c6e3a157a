using System;
using System.IO;
using KeyStorage;

namespace Licensing
{
	/// <summary>The licence server's channel: a request goes out, the signed answer comes back.</summary>
	[System.ServiceModel.ServiceContract]
	internal interface ILicenseService
	{
		[System.ServiceModel.OperationContract]
		byte[] ExchangePayload(byte[] request);
	}

	/// <summary>What the licence checks ask the program to do about its licence.</summary>
	internal static class LicenseActions
	{
		internal enum ActionCode
		{
			None,
			ExtensionRequired,
			Expired,
			ServerUnreachable,
			conflict_status_plan_changed
		}
	}

	/// <summary>
	/// The licence state of the running program: where its key came from, the action that the
	/// checks asked for, and the program's reactions (licence changed, reset, shutdown).
	/// </summary>
	internal class HostEnvironment
	{
		internal static readonly HostEnvironment Runtime = new HostEnvironment();

		/// <summary>Raised when the licence state changes.</summary>
		internal static event EventHandler LicenseChanged;

		private readonly KeyStore keyStore = new KeyStore();

		internal KeyStore GetKeyStore()
		{
			return keyStore;
		}

		internal void NotifyLicenseChanged()
		{
			EventHandler handler = LicenseChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		internal void ResetLicense()
		{
			LicenseKeyProvider.ResetLicense();
			NotifyLicenseChanged();
		}

		internal void EndSession(string session)
		{
			LicenseKeyProvider.LicenseRegistry.StopRefreshFor(session);
		}

		internal void Shutdown()
		{
			System.Windows.Forms.Application.Exit();
		}

		/// <summary>The stored key's source and the licence action that goes with it.</summary>
		internal class KeyStore
		{
			private KeySource source = KeySource.None;
			private LicenseActions.ActionCode action;
			internal string DataFile;
			internal int UsedDays;
			internal bool IsDeferred;
			internal LicenseActions.ActionCode DeferredAction;

			internal void Load(KeySource keySource, string dataFile)
			{
				source = keySource;
				DataFile = dataFile;
			}

			internal KeySource GetKeySource()
			{
				return source;
			}

			internal LicenseActions.ActionCode GetAction()
			{
				return action;
			}

			internal void SetAction(LicenseActions.ActionCode code)
			{
				action = code;
			}

			internal void SetUsedDays(int days)
			{
				UsedDays = days;
			}

			internal void WriteActionToDisk(LicenseActions.ActionCode code)
			{
				SetAction(code);
				if (DataFile != null)
					File.WriteAllText(Path.ChangeExtension(DataFile, ".action"), code.ToString());
			}

			/// <summary>A key from an assembly can't be written back; the action is kept.</summary>
			internal void WriteActionToAssembly(LicenseActions.ActionCode code)
			{
				SetAction(code);
			}
		}
	}
}
