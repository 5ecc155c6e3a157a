using System;
using Devart.Shell.Studio;
using ShellHost;

namespace Devart.SytaTor.Studio
{
	/// <summary>
	/// The studio program: its shell, made from the start parameters, runs until the main window
	/// closes.
	/// </summary>
	internal class StudioApplication : IDisposable
	{
		private readonly AppStudioShell shell;

		public StudioApplication(StudioInitParameters initParameters)
		{
			shell = new AppStudioShell(initParameters);
		}

		public void Start()
		{
			shell.Run();
		}

		public void Dispose()
		{
			shell.Dispose();
		}
	}
}
