using Devart.Shell;
using Devart.Shell.Studio;
using Licensing;

namespace Devart.SytaTor.Trial
{
	/// <summary>Tells whether the product is licensed.</summary>
	public class LicenseInfoEventArgs
	{
		public LicenseInfoEventArgs(bool isLicensed)
		{
			IsLicensed = isLicensed;
		}

		public bool IsLicensed { get; private set; }
	}

	/// <summary>Published when the product's licence state is known or changes.</summary>
	public class LicenseInfoEvent : ShellEvent<LicenseInfoEventArgs>
	{
	}

	/// <summary>
	/// The trial's part of the shell: it follows the licence state, so that a change of licence
	/// (a new licence, a reset, the end of the trial) is checked again and told to the shell.
	/// </summary>
	internal static class TrialUI
	{
		internal static bool ShowTrialNotice { get; private set; }

		public static void SetupUI(int releaseYear, bool showTrialNotice)
		{
			ShowTrialNotice = showTrialNotice;
		}

		public static void RegisterCommandHandlers(StudioShell shell)
		{
			HostEnvironment.LicenseChanged += delegate
			{
				ILicenseInfo licenseInfo = shell.ProductInfo as ILicenseInfo;
				if (licenseInfo != null)
					licenseInfo.ValidateLicense(!ShowTrialNotice);
			};
		}
	}
}
