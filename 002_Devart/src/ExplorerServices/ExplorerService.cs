/*
 * Gives the current connection by taking the node selected in the object explorer, reading its
 * connection string and asking the data-connection service for a matching connection under the
 * navigation-path identifier. The helper that supplies the selected node is resolved once, in the
 * constructor.
 */
using Devart.SytaTor.SqlServer.AddIn;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Docking;
using IdentifierGuids;

namespace ExplorerServices
{
	internal class ExplorerService : IExplorerService
	{
		private IObjectExplorerHelper helper;

		/// <summary>
		/// Set while CurrentConnection is being computed, so a nested read during the lookup
		/// returns null instead of recursing.
		/// </summary>
		private bool isInHandler;

		public ExplorerService()
		{
			helper = ServiceManager.GetContainer(ServiceGuids.NavigationPathGuid).Resolve<IObjectExplorerHelper>();
		}

		#region IExplorerService Members

		public IDataConnection CurrentConnection
		{
			get
			{
				if (isInHandler)
				{
					return null;
				}

				isInHandler = true;

				IDataConnection connection = null;
				try
				{
					IDbExplorerNode node = helper.GetSelectedNode();
					if (node != null)
					{
						// The selected node must also implement the connection-properties
						// interface or the cast throws; the guard is still cleared in the finally
						// block.
						connection = ServiceManager.GetService<IDataConnectionService>().FindConnection(
							ServiceGuids.NavigationPathGuid, ((IDbExplorerNodeConnectionProperties)node).ConnectionString, string.Empty);
					}
				}
				finally
				{
					// Reset in finally so an exception while fetching the node or during lookup does
					// not leave the guard set and make every later read return null.
					isInHandler = false;
				}
				return connection;
			}
			set { throw new System.NotSupportedException(); }
		}

		public IHierarchyWindow HierarchyWindow
		{
			get { return null;}
		}

		public IWindow Window
		{
			get { return null;}
		}

		public void RefreshNodes(IDataConnectionSupport owner, ICollection<string> paths)
		{
			throw new System.NotSupportedException();
		}

		public event DataObjectCreatedEventHandler DataObjectCreated;
		public event ConnectionEventHandler CurrentConnectionChanged;

		#endregion
	}
}
