using System;
using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// Ids of the studio's tool windows.
	/// </summary>
	internal static class ToolWindows
	{
		public static readonly Guid StartPage = ShellToolWindows.StartPage;
		public static readonly Guid Explorer = new Guid("{7D2A6B1E-5F0C-4B8E-9E61-2C9A7E3F4D10}");
		public static readonly Guid DataSource = new Guid("{0B6F3C52-8A1D-4E47-B2C9-5D7E1A9F3B24}");
		public static readonly Guid SqlSearch = new Guid("{C3E8D917-2B4A-4F6C-8D05-9A1B7E6C2F38}");
	}

	internal static class DataReportToolWindows
	{
		public static readonly Guid ScripErrorsToolWindow = new Guid("{5A1C9E47-3D2B-4F80-A6E3-7B0D4C8F1E52}");
		public static readonly Guid GroupAndSortWindow = new Guid("{E94B2D06-7C3F-4A18-9B5E-1D6A8F2C4E73}");
		public static readonly Guid ToolboxWindow = new Guid("{2F7D4A83-9E1B-4C65-8A2D-6E3B0C9F5A14}");
	}

	/// <summary>
	/// Ids of the studio's modules.
	/// </summary>
	internal static class CommonModules
	{
		public static readonly Guid ProjectsGuid = new Guid("{9E4B7C21-6A3D-4F58-B1E0-3C8D2A7F6B95}");
	}

	/// <summary>
	/// A document that can run its query with profiling.
	/// </summary>
	internal interface IQueryProfilable
	{
		bool IsProfilingModeActive { set; }
	}

	internal enum ObjectSearchMode
	{
		OnePage
	}

	internal static class SytaTorUtils
	{
		/// <summary>
		/// The connection selected in the database explorer; null when the program has no explorer
		/// or nothing is selected.
		/// </summary>
		public static IDataConnection GetCurrentConnection(bool fromExplorer)
		{
			IIocContainer container = ServiceManager.Container;
			if (!fromExplorer || container == null || !container.IsRegistered<IExplorerService>())
				return null;
			return container.Resolve<IExplorerService>().CurrentConnection;
		}
	}
}

namespace Devart.SytaTor.SqlSearch.Interfaces
{
	/// <summary>
	/// The SQL search tool window's content.
	/// </summary>
	internal interface ISearchToolWindow
	{
		void InitializeSearch(ObjectSearchMode mode, IDataConnectionSupport connection, string database);
	}
}
