/*
 * Lets Object Explorer nodes be dragged out as database explorer nodes. The constructor asks the
 * Visual Studio automation object, used as an OLE service provider, for the Object Explorer
 * service. It reads that service's Tree member by name to reach its TreeView and subscribes to
 * ItemDrag. On each drag the handler turns the tree node into node information and a connection
 * context. Only items that allow dragging then start a copy drag that carries that context.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

using Devart.SytaTor.SqlServer.AddIn;

namespace ObjectExplorerDragDrop
{
	/// <summary>
	/// Represents class of drag-n-drop behavior in Object Explorer.
	/// </summary>
    internal class DragDropHandler : Devart.SytaTor.SqlServer.AddIn.IObjectExplorerDragDropHandler
    {
        #region Ctor

		/// <summary>
		/// Constructor.
		/// </summary>
        public DragDropHandler()
		{
			IntPtr ptr;

			// The same GUID is passed as both the service id and the interface id, so the returned
			// pointer is for the IObjectExplorerService interface.
			Guid serviceGuid = typeof(IObjectExplorerService).GUID;
			Guid interfaces = typeof(IObjectExplorerService).GUID;
			(Devart.SytaTor.Vs.ServicesSupplier.Dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
				.QueryService(ref serviceGuid, ref interfaces, out ptr);

			IObjectExplorerService OEService =
				Marshal.GetObjectForIUnknown(ptr) as IObjectExplorerService;

			TreeView OETree = Devart.SytaTor.SqlComplete.AddIn.ReflectionUtils.Get<TreeView>(OEService, "Tree");
			

			OETree.ItemDrag += new ItemDragEventHandler(OETree_ItemDrag);
        }

        #endregion

        #region Private Members

		/// <summary>
		/// Processes drag operation in Object Explorer
		/// </summary>
		/// <param name="sender">A sender.</param>
		/// <param name="ev">Event arguments.</param>
		private void OETree_ItemDrag(object sender, ItemDragEventArgs ev)
		{
			try
			{
				TreeNode treeNode = ev.Item as TreeNode;
				// Drags of anything other than a TreeNode, or of nodes with no node information
				// below, end without starting a drag.
				if (treeNode == null) return;

                var currentNode = NodeConnectionInfo.NodeConnectionHelper.GetNodeInformation(treeNode);
				if (currentNode == null) return;

				TreeView tree = (TreeView)sender;

                var node = NodeConnectionInfo.NodeConnectionHelper.GetConnectionContext(currentNode.Context);

				INodeWithDrag dragNode = ev.Item as INodeWithDrag;
				if (dragNode != null && dragNode.CanDrag)
				{
					System.Windows.DataObject dataObject = new System.Windows.DataObject();
					// The data is stored under the IDbExplorerNode type, so a drop target reads it
					// back using that type as the format.
					dataObject.SetData(typeof(Devart.SytaTor.SqlServer.AddIn.IDbExplorerNode), node);
					tree.DoDragDrop(dataObject, DragDropEffects.Copy);
				}
			}
			catch
			{
				throw;
			}
		}

        #endregion
    }
}
