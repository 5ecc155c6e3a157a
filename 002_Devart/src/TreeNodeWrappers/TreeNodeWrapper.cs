/*
 * Adapts a WinForms TreeNode from the Object Explorer tree to INavigationNode. It reads the node's
 * non-public members and those of its private containedItem object through reflection. Children
 * are exposed through a lazily created TreeViewHierarchy over the same node, which wraps each
 * child in a new TreeNodeWrapper. A member missing on the runtime type causes a reflection
 * exception, except where the root-name lookup catches it.
 */
namespace TreeNodeWrappers
{
    using System;
    using System.Data.Common;
    using System.Reflection;
    using System.Windows.Forms;

    using TreeViewHierarchies;
    using Devart.SytaTor.SqlServer.AddIn;
    using System.Runtime.CompilerServices;

    internal class TreeNodeWrapper : INavigationNode
    {
        private TreeNode node;
        private TreeViewHierarchy nestedHierarchy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TreeNodeWrapper(TreeNode node)
        {
            this.node = node;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TreeNode GetTreeNode()
        {
            return this.node;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetContainedItem()
        {
            // Reads the private instance field on every call without caching; IsFolder and Name
            // call this several times per access.
            return this.node.GetType().InvokeMember("containedItem", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this.node, null);
        }

        /// <summary>
        /// Gets node display text.
        /// </summary>
        public string DisplayText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return node.Text;
            }
        }

        /// <summary>
        /// Indicates if node is expanded.
        /// </summary>
        public bool Expanded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reports whether the children have been enumerated, which is not the same as
                // TreeNode.IsExpanded.
                return (bool)node.GetType().InvokeMember("ChildrenEnumerated", BindingFlags.GetProperty, null, node, null);
            }
        }

        /// <summary>
        /// Gets node name.
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string name = string.Empty;

                if (this.IsFolder)
                {
                    // For a folder, the name is the UniqueName entry from the contained item's
                    // Context, read through a non-public Properties getter.
                    object context = GetContainedItem().GetType().InvokeMember("Context", BindingFlags.GetProperty, null, GetContainedItem(), null);
                    System.Collections.IEnumerable properties = (System.Collections.IEnumerable)context.GetType().InvokeMember("Properties", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance, null, context, null);
                    name = (string)properties.GetType().InvokeMember("Get", BindingFlags.InvokeMethod, null, properties, new object[] { "UniqueName" });
                }
                else
                {
                    // A root node is named by its connection's Data Source, or failing that by its
                    // "server" key; the builder matches keys without regard to case. The full
                    // value such as "srv.corp" is returned, so GetRootNode, looking for "srv",
                    // finds it as a prefix match. Any failure falls through to NodeName.
                    if (this.node.Parent == null)
                    {
                        // special case whan the node name is connection stirng
                        try
                        {
                            object context = GetContainedItem().GetType().InvokeMember("Context", BindingFlags.GetProperty, null, GetContainedItem(), null);
                            object conn = context.GetType().InvokeMember("Connection", BindingFlags.GetProperty, null, context, null);
                            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                            builder.ConnectionString = (string)conn.GetType().InvokeMember("ConnectionString", BindingFlags.GetProperty, null, conn, null);

                            if (builder.ContainsKey("Data Source"))
                            {
                                return (string)builder["Data Source"];
                            }
                            else if (builder.ContainsKey("server"))
                            {
                                return (string)builder["server"];
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Non-folder nodes, and root nodes whose connection string gives no server,
                    // use the node's NodeName property.
                    name = (string)node.GetType().InvokeMember("NodeName", BindingFlags.GetProperty, null, node, null);
                }

                return name;
            }
        }

        /// <summary>
        /// Indictes if node is folder.
        /// </summary>
        public bool IsFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Type type = GetContainedItem().GetType();
                // Looks for a non-public IsFolder property on the contained item. Types without
                // one count as folders only when their type name is StaticNavigableItem.
                PropertyInfo info = type.GetProperty("IsFolder", BindingFlags.NonPublic | BindingFlags.Instance);

                if (info == null)
                {
                    return type.Name == "StaticNavigableItem";
                }

                return (bool)info.GetValue(GetContainedItem(), null);
            }
        }

        /// <summary>
        /// Gets nested hierarchy.
        /// </summary>
        public INavigationHierarchy NestedHierarchy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.nestedHierarchy == null)
                {
                    // Created once per wrapper and reused, but each GetNode call builds a fresh
                    // wrapper, so this cache does not survive across lookups.
                    this.nestedHierarchy = new TreeViewHierarchy(this.node);
                }

                return this.nestedHierarchy;
            }
        }

        /// <summary>
        /// Expands node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Expand()
        {
            Type type = this.node.GetType();
            // Enumerates the children only when the node reports itself as Expandable, and returns
            // whether it did so. The tree's visual expanded state is left to the node type.
            bool expandable = (bool)type.InvokeMember("Expandable", BindingFlags.GetProperty, null, this.node, null);

            if (expandable)
            {
                type.InvokeMember("EnumerateChildren", BindingFlags.InvokeMethod, null, this.node, null);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Select()
        {
            // The node must be attached to a TreeView. EnsureVisible expands its ancestors and
            // scrolls the node into view.
            this.node.TreeView.SelectedNode = this.node;
            this.node.EnsureVisible();
        }
    }
}
