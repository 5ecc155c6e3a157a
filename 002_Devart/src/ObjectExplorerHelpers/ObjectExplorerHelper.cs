/*
 * Gives the add-in the current Object Explorer selection and the Object Explorer TreeView. The
 * constructor gets the Object Explorer service from the Visual Studio automation object through
 * its OLE service provider. It keeps the service in a field that both methods use.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.SqlServer.Management.UI.VSIntegration;

using Devart.SytaTor.SqlServer.AddIn;

namespace ObjectExplorerHelpers
{
	/// <summary>
	/// Represents class, that extends ObjectExplorer.
	/// </summary>
	internal class ObjectExplorerHelper : Devart.SytaTor.SqlServer.AddIn.IObjectExplorerHelper
	{
		private IObjectExplorerService _objectExplorerService;

		#region Ctor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ObjectExplorerHelper()
		{
			IntPtr ptr;
			Guid serviceGuid = typeof(IObjectExplorerService).GUID;
			Guid interfaces = typeof(IObjectExplorerService).GUID;
			(Devart.SytaTor.Vs.ServicesSupplier.Dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
				.QueryService(ref serviceGuid, ref interfaces, out ptr);

			_objectExplorerService = Marshal.GetObjectForIUnknown(ptr) as IObjectExplorerService;
		}

		#endregion

		#region IObjectExplorerHelper implementation

		/// <summary>
		/// Gets selected node in Object Explorer.
		/// </summary>
		/// <returns>Returns selected node in Object Explorer.</returns>
		public IDbExplorerNode GetSelectedNode()
		{
			// The result is null when the service could not be obtained, and also when nothing is
			// selected, because the count then stays below one.
			if (_objectExplorerService == null) return null;
			int count;
			IDbExplorerNode currentNode = null;
			INodeInformation[] nodeInfos;

			// GetSelectedNodes fills both the count and the array, and the array is indexed only
			// after the count has been checked.
			_objectExplorerService.GetSelectedNodes(out count, out nodeInfos);

			if (count >= 1)
			{
				// Only the first selected node is used, so with three nodes selected the other two
				// are ignored.
				currentNode = NodeConnectionInfo.NodeConnectionHelper.GetConnectionContext(nodeInfos[0]);
			}

			return currentNode;
		}

		/// <summary>
		/// Gets Object Explorer tree.
		/// </summary>
		/// <returns>The TreeView of Object Explorer.</returns>
		public TreeView GetObjectExplorerTree()
		{
			IntPtr ptr;
			Guid serviceGuid = typeof(IObjectExplorerService).GUID;
			Guid interfaces = typeof(IObjectExplorerService).GUID;
			(Devart.SytaTor.Vs.ServicesSupplier.Dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
				.QueryService(ref serviceGuid, ref interfaces, out ptr);

			// This call queries the service again and overwrites the field, so GetSelectedNode
			// uses the new instance from then on.
			_objectExplorerService =
				Marshal.GetObjectForIUnknown(ptr) as IObjectExplorerService;

			return Devart.SytaTor.SqlComplete.AddIn.ReflectionUtils.Get<TreeView>(_objectExplorerService, "Tree");
		}

		#endregion
	}
}
