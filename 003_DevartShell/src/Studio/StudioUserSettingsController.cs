using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// Lays out the windows: the default layout is an XML resource of the program that lists the
	/// tool windows shown, as &lt;Layout&gt;&lt;ToolWindow Id="..." Active="true"/&gt;&lt;/Layout&gt;.
	/// </summary>
	public class StudioUserSettingsController
	{
		public Assembly DefaultLayoutResourceAssembly { get; set; }
		public string DefaultLayoutResourceName { get; set; }

		private List<KeyValuePair<Guid, bool>> ReadDefaultLayout()
		{
			if (DefaultLayoutResourceAssembly == null || DefaultLayoutResourceName == null)
				return null;
			using (Stream stream = DefaultLayoutResourceAssembly.GetManifestResourceStream(DefaultLayoutResourceName)) {
				if (stream == null)
					return null;
				var layout = new XmlDocument();
				layout.Load(stream);
				return layout.SelectNodes("/Layout/ToolWindow").Cast<XmlElement>()
					.Select(e => new KeyValuePair<Guid, bool>(new Guid(e.GetAttribute("Id")), e.GetAttribute("Active") == "true")).ToList();
			}
		}

		/// <summary>
		/// The tool window to activate when the program starts: the active one of the default
		/// layout.
		/// </summary>
		public virtual IToolWindow GetInitialToolWindow()
		{
			List<KeyValuePair<Guid, bool>> layout = ReadDefaultLayout();
			if (layout == null)
				return null;
			return layout.Where(w => w.Value).Select(w => ServiceManager.Windows.FindToolWindow(w.Key)).FirstOrDefault(w => w != null);
		}

		/// <summary>
		/// Shows the tool windows of the default layout and hides the others; false when the
		/// program has no default layout.
		/// </summary>
		public virtual bool ResetWindowsLayout()
		{
			List<KeyValuePair<Guid, bool>> layout = ReadDefaultLayout();
			var windows = ServiceManager.Windows as WindowService;
			if (layout == null || windows == null)
				return false;
			foreach (ToolWindow window in windows.ToolWindows.ToList()) {
				if (layout.Any(w => w.Key == window.Id))
					window.ShowNoActivate();
				else
					window.Hide();
			}
			return true;
		}
	}

	/// <summary>
	/// Checks with the product's update server for a newer version.
	/// </summary>
	public static class UpdateHelper
	{
		public static bool CheckUpdatesStarted { get; private set; }

		/// <summary>
		/// Asks the update server (its address comes from the program's settings) for the latest
		/// version and tells the user.
		/// </summary>
		public static void CheckForUpdates(IProductInfo productInfo)
		{
			if (CheckUpdatesStarted)
				return;
			CheckUpdatesStarted = true;
			var handler = new Utils.HttpHandler();
			handler.DownloadStringCompleted += (s, e) => {
				CheckUpdatesStarted = false;
				if (e.Error != null)
					ServiceManager.Messages.ShowWarning(ServiceManager.Windows.DialogOwner, string.Format(ShellSR.CheckUpdatesFailed, e.Error.Message));
				else
					ServiceManager.Messages.ShowWarning(ServiceManager.Windows.DialogOwner, string.Format(ShellSR.LatestVersionFormat, e.Result));
			};
			handler.GetLatestVersionAsync(handler, productInfo.GetString(ProductInfoString.ProductCode), BuildType.Release,
				null, productInfo.GetString(ProductInfoString.Edition), false, ServiceManager.CultureInfo,
				Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly().GetName().Version.ToString() : string.Empty, string.Empty, IntPtr.Size == 4);
		}
	}
}
