// Stands in for SQL Server Management Studio's ExplorerHierarchyNode: an Object Explorer tree node that holds its
// navigable item and enumerates its children on demand.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    internal sealed class ExplorerHierarchyNode : TreeNode, INodeWithDrag
    {
        private readonly ExplorerHierarchy hierarchy;
        private readonly NavigableItem containedItem;
        private bool childrenEnumerated;

        public ExplorerHierarchyNode(ExplorerHierarchy hierarchy, NavigableItem item, int imageIndex)
            : base(item.Name)
        {
            this.hierarchy = hierarchy;
            containedItem = item;
            ImageIndex = SelectedImageIndex = imageIndex;
            item.Tag = new WeakReference(this);
            AddPlaceholder();
        }

        public bool ChildrenEnumerated
        {
            get { return childrenEnumerated; }
        }

        public bool Expandable
        {
            get { return containedItem.Expandable; }
        }

        public string NodeName
        {
            get { return containedItem.Name; }
        }

        public bool CanDrag
        {
            get { return !containedItem.IsFolder; }
        }

        internal NavigableItem Item
        {
            get { return containedItem; }
        }

        public void EnumerateChildren()
        {
            if (childrenEnumerated) return;
            Nodes.Clear();
            foreach (NavigableItem child in hierarchy.CreateChildItems(containedItem))
            {
                containedItem.Children.Add(child);
                Nodes.Add(hierarchy.CreateNode(child));
            }
            childrenEnumerated = true;
            hierarchy.OnEndAsynchronousUpdate();
        }

        /// <summary>
        /// Drops the children and enumerates them anew; returns the contexts of the new children.
        /// </summary>
        internal List<INavigationContext> Refresh()
        {
            containedItem.Children.Clear();
            Nodes.Clear();
            childrenEnumerated = false;
            EnumerateChildren();
            return containedItem.Children.ConvertAll(child => child.Context);
        }

        /// <summary>
        /// An expandable node shows the expand sign through an empty child until its children are
        /// enumerated.
        /// </summary>
        private void AddPlaceholder()
        {
            if (containedItem.Expandable)
            {
                Nodes.Add(new TreeNode());
            }
        }
    }
}
