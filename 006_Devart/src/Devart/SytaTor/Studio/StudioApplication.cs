using System;
using Devart.Shell;
using Devart.Shell.Studio;
using Devart.SytaTor.StartPage;
using ShellHost;

namespace Devart.SytaTor.Studio
{
	/// <summary>
	/// The studio program: its shell, made from the start parameters, runs until the main window
	/// closes. The start page is its tool window.
	/// </summary>
	internal class StudioApplication : IDisposable
	{
		private readonly AppStudioShell shell;
		private readonly IDisposable windowsWatch;

		public StudioApplication(StudioInitParameters initParameters)
		{
			shell = new AppStudioShell(initParameters);
			windowsWatch = ServiceManager.DoWhenServiceCreated<IWindowService>(
				windows => ((WindowService)windows).RegisterToolWindow(ToolWindows.StartPage, StudioSR.StartPage, () => new StartPageControl()), null);
		}

		internal AppStudioShell Shell
		{
			get { return shell; }
		}

		public void Start()
		{
			shell.Run();
		}

		public void Dispose()
		{
			windowsWatch.Dispose();
			shell.Dispose();
		}
	}
}
