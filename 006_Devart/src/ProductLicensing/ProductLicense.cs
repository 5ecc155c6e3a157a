/*
 * Keeps the product's licence state in static properties with private setters, which only
 * ValidateLicense changes. Each call asks the .NET LicenseManager for the licence of the studio's
 * Startup type. It then derives the paid, trial and expired flags, the edition and the day counts
 * from the key licence it gets, and publishes a LicenseInfoEvent to the shell.
 */
using System.ComponentModel;
using Devart.Shell;
using Devart.SytaTor.Trial;
using Licensing;

namespace ProductLicensing
{
	/// <summary>The owner of a licence.</summary>
	internal interface ILicenseOwner
	{
	}

	/// <summary>
	/// The product's licence state, taken from the studio's licence check and told to the shell
	/// with a LicenseInfoEvent.
	/// </summary>
	internal static class ProductLicense
	{
		public static bool Licensed { get; private set; }
		public static string Edition { get; private set; } = "Trial";
		public static string HardwareId { get; private set; }
		public static int EvaluationDays { get; private set; }
		public static int EvaluationDaysLeft { get; private set; }
		public static int EvaluationCurrent { get; private set; }
		public static bool EvaluationEnabled { get; private set; }
		public static bool EvaluationExpired { get; private set; }
		public static ILicenseOwner Owner { get; private set; }

		/// <summary>Runs the licence check again and publishes its answer.</summary>
		public static void ValidateLicense(ProductLicenseInfo info, bool silent)
		{
			License license;
			LicenseManager.IsValid(typeof(Devart.SytaTor.Studio.Startup), null, out license);
			LicenseKeyProvider.KeyLicense key = license as LicenseKeyProvider.KeyLicense;
			Licensed = key != null && !key.IsTrial;
			EvaluationEnabled = key != null && key.IsTrial;
			EvaluationDaysLeft = EvaluationEnabled ? key.DaysLeft : 0;
			// EvaluationDays only grows, to the most days left seen so far, so EvaluationCurrent
			// counts the days used: 30 left and then 25 left gives 30 and 5.
			if (EvaluationDaysLeft > EvaluationDays)
				EvaluationDays = EvaluationDaysLeft;
			EvaluationCurrent = EvaluationDays - EvaluationDaysLeft;
			// Also true when IsValid gives back no key licence at all.
			EvaluationExpired = !Licensed && !EvaluationEnabled;
			Edition = Licensed ? key.Edition : "Trial";
			HardwareId = LicenseKeyProvider.BuildMachineKey();
			if (ServiceManager.Events != null)
				ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(Licensed));
		}
	}
}
