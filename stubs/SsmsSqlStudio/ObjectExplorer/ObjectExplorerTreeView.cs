// Stands in for the tree of SQL Server Management Studio's Object Explorer: one hierarchy per connected server
// (a private field "hierarchies"), children enumerated on expanding, the selection as the current context, and
// each node's context menu built from its menu handler.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public class ObjectExplorerTreeView : TreeView
    {
        private readonly Dictionary<string, IExplorerHierarchy> hierarchies = new Dictionary<string, IExplorerHierarchy>();
        private readonly ContextService contextService = new ContextService();
        private readonly ContextMenuStrip nodeMenu = new ContextMenuStrip();

        public ObjectExplorerTreeView()
        {
            ImageList = ExplorerImages.Create();
            HideSelection = false;
        }

        internal ContextService ContextService
        {
            get { return contextService; }
        }

        /// <summary>
        /// Adds the server's node, with its Databases folder expanded.
        /// </summary>
        public void AddServer(ServerConnectionInfo connection, IList<string> databases)
        {
            ExplorerHierarchy hierarchy = new ExplorerHierarchy(connection, databases);
            hierarchies[connection.ServerName] = hierarchy;
            ExplorerHierarchyNode root = (ExplorerHierarchyNode)hierarchy.Root;
            Nodes.Add(root);
            root.EnumerateChildren();
            root.Expand();
            ExplorerHierarchyNode databasesFolder = (ExplorerHierarchyNode)root.Nodes[0];
            databasesFolder.EnumerateChildren();
            databasesFolder.Expand();
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            ExplorerHierarchyNode node = e.Node as ExplorerHierarchyNode;
            if (node != null)
            {
                node.EnumerateChildren();
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            contextService.ActionContext.OnCurrentContextChanged();
        }

        /// <summary>
        /// A right click selects the node first, so the menu is built for the current context.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            ExplorerHierarchyNode node = e.Node as ExplorerHierarchyNode;
            if (e.Button == MouseButtons.Right && node != null)
            {
                SelectedNode = node;
                ShowNodeMenu(node, e.Location);
            }
        }

        private void ShowNodeMenu(ExplorerHierarchyNode node, Point location)
        {
            nodeMenu.Items.Clear();
            if (node.Expandable)
            {
                nodeMenu.Items.Add("Refresh", null, (sender, e) => RefreshNode(node));
            }
            ItemMenuHandler menuHandler = node.Item.MenuHandler;
            if (menuHandler.Count > 0)
            {
                if (nodeMenu.Items.Count > 0)
                {
                    nodeMenu.Items.Add(new ToolStripSeparator());
                }
                menuHandler.AddMenuItems(nodeMenu.Items);
            }
            if (nodeMenu.Items.Count > 0)
            {
                nodeMenu.Show(this, location);
            }
        }

        /// <summary>
        /// Refreshed children get new items and nodes; their contexts are reported as refreshed.
        /// </summary>
        private void RefreshNode(ExplorerHierarchyNode node)
        {
            bool expanded = node.IsExpanded;
            List<INavigationContext> refreshed = node.Refresh();
            if (expanded)
            {
                node.Expand();
            }
            ObjectExplorerContext explorerContext = contextService.ExplorerContext;
            explorerContext.ItemsRefreshed.Raise(explorerContext, new NodesChangedEventArgs(refreshed));
        }
    }
}
