/*
 * Exposes either a TreeView's top-level nodes or a TreeNode's children as an INavigationHierarchy.
 * Each constructor sets exactly one of the two fields.
 */
namespace TreeViewHierarchies
{    
    using TreeNodeWrappers;
    using Devart.SytaTor.SqlServer.AddIn;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class TreeViewHierarchy : INavigationHierarchy
    {
        private TreeView explorerTree;
        private TreeNode explorerNode;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TreeViewHierarchy(TreeView tree)
        {
            this.explorerTree = tree;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TreeViewHierarchy(TreeNode node)
        {
            this.explorerNode = node;
        }

        public int NodesCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The tree field takes precedence; without it, the node's children are counted.
                if (this.explorerTree == null)
                {
                    return this.explorerNode.Nodes.Count;
                }
                else
                {
                    return this.explorerTree.Nodes.Count;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public INavigationNode GetNode(int index)
        {
            // Builds a new wrapper on each call. An index outside 0 to NodesCount-1 throws from
            // the Nodes collection.
            return new TreeNodeWrapper(explorerTree != null ? explorerTree.Nodes[index] : explorerNode.Nodes[index]);
        }
    }
}
