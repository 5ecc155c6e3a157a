/*
 * Turns the licence granted for the studio's Startup type into details for display.
 * LicenseProvider.GetLicense asks LicenseManager, which does not throw, and wraps the result in
 * LicenseInfo. GetDetails then copies the licence key and the trial days.
 */
using System.ComponentModel;

namespace Licensing
{
	/// <summary>The licence that the studio's licence check grants, as LicenseHelper gives it.</summary>
	internal class LicenseModel
	{
		internal class LicenseInfo
		{
			private readonly LicenseKeyProvider.KeyLicense license;

			public LicenseInfo(License license)
			{
				// A licence that is not a KeyLicense, or null, becomes null here, and
				// LicenseDetails shows it as an empty key and zero days.
				this.license = license as LicenseKeyProvider.KeyLicense;
			}

			public LicenseDetailsModel.LicenseDetails GetDetails()
			{
				return new LicenseDetailsModel.LicenseDetails(license);
			}
		}
	}

	internal class LicenseDetailsModel
	{
		internal class LicenseDetails
		{
			public LicenseDetails(LicenseKeyProvider.KeyLicense license)
			{
				LicenseKey = license == null ? "" : license.LicenseKey;
				TrialDaysLeft = license != null && license.IsTrial ? license.DaysLeft : 0;
			}

			public string LicenseKey { get; private set; }
			public int TrialDaysLeft { get; private set; }
		}
	}
}

namespace LicenseManagement
{
	internal static class LicenseProvider
	{
		public static Licensing.LicenseModel.LicenseInfo GetLicense()
		{
			License license;
			LicenseManager.IsValid(typeof(Devart.SytaTor.Studio.Startup), null, out license);
			return new Licensing.LicenseModel.LicenseInfo(license);
		}
	}
}
