using System;
using System.IO;
using Devart.Shell;
using Devart.Shell.Utils;

namespace LicensingClient
{
	/// <summary>
	/// The log lines of the licensing client, written through the shell's tracer.
	/// </summary>
	internal static class TraceLog
	{
		public static void k6DMj94avY(string message)
		{
			Tracer.WriteInfoLine(message);
		}

		public static void X3VMgfOqoK(string message)
		{
			Tracer.WriteErrorLine(message);
		}
	}

	/// <summary>
	/// Stand-in for the obfuscator's string table of the licensing client (see
	/// Strings/StringTables.cs): a stable token per id. Nothing is decoded.
	/// </summary>
	internal static class ResourceStrings
	{
		public static string DlPRzW7W45(int id)
		{
			return StringLookup.StringTable.MnEpzPOAV5(id);
		}
	}

	/// <summary>
	/// A failed call to the licensing service, as reported to the user.
	/// </summary>
	internal class LicenseFaultException : Exception
	{
		public LicenseFaultException(string message)
			: base(message)
		{
		}

		public LicenseFaultException(Exception innerException)
			: base(innerException.Message, innerException)
		{
		}
	}

	/// <summary>
	/// The hardware id that binds a license to this computer: the licence provider's machine key.
	/// </summary>
	internal static class HardwareIdentity
	{
		public static string j1VlqHc0Fn()
		{
			return Licensing.LicenseKeyProvider.BuildMachineKey();
		}
	}
}

namespace Devart.SytaTor.Trial
{
	/// <summary>
	/// Where a product keeps its license file, and the texts of licensing failures.
	/// </summary>
	internal static class LicenseUtils
	{
		/// <summary>
		/// The license file's name: the product code with the .lic extension.
		/// </summary>
		public static string EJDJnuNctI(IProductInfo productInfo)
		{
			return productInfo.GetString(ProductInfoString.ProductCode) + ".lic";
		}

		/// <summary>
		/// The license folder: the product's configuration folder under the user's application
		/// data and the company folder. A rooted configuration folder name is taken as it is.
		/// </summary>
		public static string IsMJsjdEHX(IProductInfo productInfo)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				productInfo.GetString(ProductInfoString.CompanyName),
				productInfo.GetString(ProductInfoString.ConfigFolderName));
		}

		/// <summary>
		/// The text shown for a failure to reach or be accepted by the licensing service.
		/// </summary>
		public static string DJAJhXU1yZ(string message)
		{
			return message;
		}
	}
}
