// Stands in for a server's hierarchy in SQL Server Management Studio's Object Explorer: the server node and the
// nodes under it, enumerated when first expanded (the server, its Databases folder and the databases).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    /// <summary>
    /// Builds the tree lazily: the constructor makes only the server node. CreateChildItems yields
    /// the Databases folder under the server, one item per listed name under that folder, and
    /// nothing for other kinds. CreateNode uses the item kind as the image index.
    /// </summary>
    internal sealed class ExplorerHierarchy : IExplorerHierarchy
    {
        private readonly ServerConnectionInfo connection;
        private readonly IList<string> databases;
        private readonly ExplorerHierarchyNode root;

        public ExplorerHierarchy(ServerConnectionInfo connection, IList<string> databases)
        {
            this.connection = connection;
            this.databases = databases;
            root = CreateNode(new NavigableItem(ExplorerItemKind.Server, connection.ServerName, null, connection));
        }

        public TreeNode Root
        {
            get { return root; }
        }

        public event EventHandler EndAsynchronousUpdate;

        internal IEnumerable<NavigableItem> CreateChildItems(NavigableItem item)
        {
            switch (item.Kind)
            {
                case ExplorerItemKind.Server:
                    yield return new NavigableItem(ExplorerItemKind.DatabasesFolder, "Databases", item, connection);
                    break;
                case ExplorerItemKind.DatabasesFolder:
                    foreach (string database in databases)
                    {
                        yield return new NavigableItem(ExplorerItemKind.Database, database, item, connection);
                    }
                    break;
            }
        }

        internal ExplorerHierarchyNode CreateNode(NavigableItem item)
        {
            return new ExplorerHierarchyNode(this, item, (int)item.Kind);
        }

        internal void OnEndAsynchronousUpdate()
        {
            EventHandler handler = EndAsynchronousUpdate;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
