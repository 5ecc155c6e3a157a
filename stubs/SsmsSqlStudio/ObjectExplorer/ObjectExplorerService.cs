// Stands in for SQL Server Management Studio's Object Explorer service: the selected nodes, the context service,
// and the tree (an internal Tree property).
using System;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public sealed class ObjectExplorerService : IObjectExplorerService
    {
        private readonly ObjectExplorerTreeView tree;

        public ObjectExplorerService(ObjectExplorerTreeView tree)
        {
            this.tree = tree;
        }

        internal ObjectExplorerTreeView Tree
        {
            get { return tree; }
        }

        public void GetSelectedNodes(out int count, out INodeInformation[] nodes)
        {
            ExplorerHierarchyNode node = tree.SelectedNode as ExplorerHierarchyNode;
            nodes = node != null ? new INodeInformation[] { node.Item.Context } : new INodeInformation[0];
            count = nodes.Length;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IContextService))
            {
                return tree.ContextService;
            }
            return null;
        }
    }
}
