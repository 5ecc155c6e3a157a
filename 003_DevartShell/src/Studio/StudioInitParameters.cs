using System;
using System.Drawing;
using System.Reflection;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// What the studio shell starts with: the product, the main form's caption, the splash and
	/// the default window layout.
	/// </summary>
	public class StudioInitParameters : ShellInitParameters
	{
		public StudioInitParameters(IProductInfo productInfo)
		{
			ProductInfo = productInfo;
			ApplicationName = productInfo.GetString(ProductInfoString.ApplicationTitle);
			SplashSettings = new SplashSettings();
			UI = new StudioUISettings();
		}

		public IProductInfo ProductInfo { get; private set; }
		public string ApplicationName { get; set; }
		public string MainFormCaption { get; set; }
		public SplashSettings SplashSettings { get; private set; }
		public StudioUISettings UI { get; private set; }
		public Assembly DefaultLayoutResourceAssembly { get; set; }
		public string DefaultLayoutResourceName { get; set; }
	}

	public class SplashSettings
	{
		public Image SplashLogo { get; set; }
	}

	/// <summary>
	/// Which of the shell's own menus the program shows.
	/// </summary>
	public class StudioUISettings
	{
		public StudioUISettings()
		{
			MenuFileNew = true;
		}

		public bool MenuFileNew { get; set; }
	}

	/// <summary>
	/// What the program does once it has started.
	/// </summary>
	public enum StartupActionKind
	{
		DisplayEmptyEnvironment,
		DisplayStartPage,
		OpenLastProject,
		CreateNewSqlDocument,
		CreateNewQuery,
		NewDataComparison,
		NewSchemaComparison
	}

	/// <summary>
	/// The shell's own options; the program's "Shell" group derives from it.
	/// </summary>
	public class StudioShellOptionGroup : Utils.SimpleOptionGroup
	{
		public StudioShellOptionGroup()
		{
			AddOption("TraceLevel", System.Diagnostics.TraceLevel.Warning);
			AddOption("DeleteAppLogFile", true);
			AddOption("UseVs12Images", false);
			AddOption("CheckUpdatesOnStartup", false);
			AddOption("EnableMainFormSkin", true);
			AddOption("UseEncodingFileDialog", false);
		}
	}
}

namespace Devart.Shell
{
	/// <summary>
	/// Whether the documents open at exit are opened again at the next start, and which.
	/// </summary>
	public class RestoreDocumentsOptionGroup : Utils.SimpleOptionGroup
	{
		public RestoreDocumentsOptionGroup()
		{
			AddOption("RestoreOpenDocuments", false);
			AddOption("ActivateLastActiveWindow", true);
			AddOption("RestorableFileTypes", string.Empty);
		}
	}
}
