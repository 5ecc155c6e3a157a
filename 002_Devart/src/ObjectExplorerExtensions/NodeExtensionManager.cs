/*
 * Shows custom images on Object Explorer nodes chosen by URN, and puts back each node's own image
 * when its extension is removed. Extensions are kept in a list. Their images are appended once to
 * the tree's ImageList, and node images are reapplied when a root node expands, when a hierarchy
 * finishes an asynchronous update, or when Object Explorer refreshes items. Removal only marks an
 * entry, so the next update can restore the saved image before the entry is dropped.
 * BeginUpdate/EndUpdate group changes so that images are registered and nodes are updated once,
 * when the outermost EndUpdate is reached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Devart.SytaTor.SqlComplete.AddIn;
using Devart.SytaTor.SqlServer.AddIn;
using Devart.SytaTor.Vs;
using Devart.Shell;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.VisualStudio.OLE.Interop;
using NodeConnectionInfo;

namespace ObjectExplorerExtensions
{
    internal class NodeExtensionManager : IObjectExplorerNodeExtensionManager
    {
        public NodeExtensionManager(IIocContainer container)
        {
            hierarchies = new List<IExplorerHierarchy>();
            extensions = new List<NodeExtensionInfo>(20);
            imageIndices = new Dictionary<Image, int>();
            // AfterExpand is hooked here; hierarchies are only picked up when a root-level node
            // has expanded.
            objectExplorerTreeView = container.Resolve<IObjectExplorerHelper>().GetObjectExplorerTree();
            objectExplorerTreeView.AfterExpand += ObjectExplorerTreeView_AfterExpand;

            IntPtr objectExplorerServicePtr;
            Guid SID_SObjectExplorerService = typeof(IObjectExplorerService).GUID;
            ((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)ServicesSupplier.Dte).QueryService(ref SID_SObjectExplorerService, ref SID_SObjectExplorerService, out objectExplorerServicePtr);
            IObjectExplorerService objectExplorerService = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(objectExplorerServicePtr) as IObjectExplorerService;

            // IContextService is loaded by name from the SqlStudio SDK assembly, and its
            // "ObjectExplorerContext" property provides the ItemsRefreshed event used below.
            var assembly = ReflectionUtils.GetAssembly("Microsoft.SqlServer.Management.SDK.SqlStudio", false);
            var contextServiceType = assembly.GetType("Microsoft.SqlServer.Management.IContextService", true);
            object contextService = ((System.IServiceProvider)objectExplorerService).GetService(contextServiceType);
            var objectExplorerContext = ReflectionUtils.Get<INavigationContextProvider>(contextService, "ObjectExplorerContext");
            objectExplorerContext.ItemsRefreshed.Event += ObjectExplorerContext_ItemsRefreshed;
        }

        private List<IExplorerHierarchy> hierarchies;
        private List<NodeExtensionInfo> extensions;
        private Dictionary<Image, int> imageIndices;

        public void AddExtension(INodeExtension nodeExtension)
        {
            // Outside a BeginUpdate block the new image is registered at once, so UpdateNodes can
            // look up its index. Inside a block, EndUpdate does both.
            extensions.Add(new NodeExtensionInfo(nodeExtension));
            if (updateCounter == 0) UpdateImageIndices();
            UpdateNodes();
            // Setting hasChanges makes the next root-level expand re-run UpdateImageIndices. That
            // re-run only appends images not yet in imageIndices.
            hasChanges = true;
        }

        public void RemoveExtension(INodeExtension nodeExtension)
        {
            // Marks only the matching extension and keeps the marks on every other one, so a
            // removal still pending from an earlier call is kept.
            extensions.ForEach(nodeExtensionInfo => { if (nodeExtensionInfo.Extension == nodeExtension) nodeExtensionInfo.MarkedForRemoval = true; });
            UpdateNodes();
            hasChanges = true;
        }

        public INodeExtension FindExtension(string urn)
        {
            // Returns the first match, even an entry marked for removal whose removal has not run
            // yet. Returns null if no entry matches.
            NodeExtensionInfo foundInfo = extensions.Find(nodeExtensionInfo => nodeExtensionInfo.Extension.Urn == urn);
            return foundInfo != null ? foundInfo.Extension : null;
        }

        public void Clear()
        {
            foreach (NodeExtensionInfo nodeExtensionInfo in extensions)
            {
                nodeExtensionInfo.MarkedForRemoval = true;
            }
            UpdateNodes();
            hasChanges = true;
        }

        /// <summary>
        /// For each refreshed node, every live extension with the same URN is applied to it. The
        /// TreeNode is reached through the context's private "source" field and its NavigableItem,
        /// and the change is queued onto the tree view's thread with BeginInvoke.
        /// </summary>
        private void ObjectExplorerContext_ItemsRefreshed(object sender, NodesChangedEventArgs e)
        {
            foreach (INavigationContext navigationContext in e.ChangedNodes)
            {
                foreach (NodeExtensionInfo extensionInfo in extensions)
                {
                    if (!extensionInfo.MarkedForRemoval && extensionInfo.Extension.Urn == navigationContext.Context)
                    {
                        object source = ReflectionUtils.Get<object>(navigationContext, "source");
                        INavigableItem navigationNode = ReflectionUtils.Get<INavigableItem>(source, "NavigableItem");
                        objectExplorerTreeView.BeginInvoke(new Action(() => FindAndUpdateNode(navigationNode, extensionInfo)));
                    }
                }
            }
        }

        #region Node management methods

        private void ObjectExplorerTreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Only the expansion of a root-level node resyncs images and hierarchies.
            if (e.Node.Level != 0) return;
            if (hasChanges) UpdateImageIndices();

            // Reads the tree view's private "hierarchies" dictionary. When it differs, the
            // handlers are moved off the old hierarchies and onto the current ones, so each
            // hierarchy is subscribed once.
            Dictionary<string, IExplorerHierarchy> treeHierarchies = ReflectionUtils.Get<Dictionary<string, IExplorerHierarchy>>(sender, "hierarchies");
            if (IsHierarchiesNew(treeHierarchies, hierarchies))
            {
                foreach (IExplorerHierarchy hierarchy in hierarchies)
                {
                    hierarchy.EndAsynchronousUpdate -= Hierarchy_EndAsynchronousUpdate;
                }
                hierarchies.Clear();
                foreach (IExplorerHierarchy hierarchy in treeHierarchies.Values)
                {
                    hierarchies.Add(hierarchy);
                    hierarchy.EndAsynchronousUpdate += Hierarchy_EndAsynchronousUpdate;
                }
            }
        }

        /// <summary>
        /// Compares by count and then by reference, in enumeration order. Because the list was
        /// filled from the same dictionary's Values, an unchanged dictionary returns false.
        /// </summary>
        private bool IsHierarchiesNew(Dictionary<string, IExplorerHierarchy> treeHierarchies, List<IExplorerHierarchy> hierarchies)
        {
            if (treeHierarchies.Count != hierarchies.Count) return true;
            int i = 0;
            foreach (IExplorerHierarchy treeHierarchy in treeHierarchies.Values)
            {
                if (treeHierarchy != hierarchies[i++]) return true;
            }
            return false;
        }

        private void UpdateImageIndices()
        {
            foreach (NodeExtensionInfo nodeExtensionInfo in extensions)
            {
                if (!imageIndices.ContainsKey(nodeExtensionInfo.Extension.Image))
                {
                    // The new image is appended, so its index is the previous count. An ImageList
                    // holding 10 images gives the new image index 10. Extensions that share one
                    // Image instance share one index.
                    objectExplorerTreeView.ImageList.Images.Add(nodeExtensionInfo.Extension.Image);
                    imageIndices[nodeExtensionInfo.Extension.Image] = objectExplorerTreeView.ImageList.Images.Count - 1;
                }
            }
            hasChanges = false;
        }

        void Hierarchy_EndAsynchronousUpdate(object sender, EventArgs e)
        {
            // The update for the hierarchy that raised the event is queued onto the tree view's
            // thread.
            objectExplorerTreeView.BeginInvoke(new Action(() => UpdateNodes((IExplorerHierarchy)sender)));
        }

        private void UpdateNodes()
        {
            if (updateCounter > 0) return;
            foreach (IExplorerHierarchy hierarchy in hierarchies)
            {
                UpdateNodes(hierarchy);    
            }
            // Marked entries are removed only after every hierarchy has been updated, so their saved
            // images are put back first.
            extensions.RemoveAll(nodeExtensionInfo => nodeExtensionInfo.MarkedForRemoval);
        }

        /// <summary>
        /// Updates nodes's images using NotifyHandler.ItemChangedHandler method.
        /// </summary>
        /// <param name="hierarchy">Hierarchy root, that contains all nodes that will be updated.</param>
        private void UpdateNodes(IExplorerHierarchy hierarchy)
        {
            // Each extension is looked up from this hierarchy's root through the static
            // ItemChangedHandler on NotifyHandler. That type is taken from the assembly that
            // defines the tree view's type.
            if (extensions.Count == 0) return;
            Type notifyHandlerType = objectExplorerTreeView.GetType().Assembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NotifyHandler");
            object itemChangedHandler = ReflectionUtils.Get<object>(notifyHandlerType, "ItemChangedHandler");
            foreach (NodeExtensionInfo nodeExtensionInfo in extensions)
            {
                UpdateNode(itemChangedHandler, hierarchy.Root, nodeExtensionInfo);
            }
        }

        private void UpdateNode(object itemChangedHandler, TreeNode expandedNode, NodeExtensionInfo nodeExtensionInfo)
        {
            // FindItem searches beneath the root's contained item for the extension's URN. It
            // returns null when no item is found, and then nothing is changed.
            INavigableItem navigableItem = ReflectionUtils.Invoke<INavigableItem>(itemChangedHandler, "FindItem", NodeConnectionHelper.GetNodeInformation(expandedNode), nodeExtensionInfo.Extension.Urn);
            if (navigableItem == null) return;
            FindAndUpdateNode(navigableItem, nodeExtensionInfo);
        }

        private void FindAndUpdateNode(INavigableItem navigableItem, NodeExtensionInfo nodeExtensionInfo)
        {
            // The item's Tag is expected to hold a WeakReference to its TreeNode. If the Tag is
            // empty or the node has been collected, the update is skipped.
            WeakReference weakReference = (WeakReference)navigableItem.Tag;
            if (weakReference == null || !weakReference.IsAlive) return;
            
            TreeNode foundNode = (TreeNode)weakReference.Target;
            // The node's own image is saved the first time, with -1 meaning nothing saved yet. If
            // the node shows 5 and the extension image sits at 12, the node switches to 12 and
            // goes back to 5 once the extension is marked for removal. An extension that is not
            // marked must have its image in imageIndices, or the lookup throws.
            if (nodeExtensionInfo.ImageIndex < 0) nodeExtensionInfo.ImageIndex = foundNode.ImageIndex;
            foundNode.SelectedImageIndex = foundNode.ImageIndex = nodeExtensionInfo.MarkedForRemoval ?
                nodeExtensionInfo.ImageIndex : imageIndices[nodeExtensionInfo.Extension.Image];
        }

        #endregion

        #region Container classes

        private class NodeExtensionInfo
        {
            public NodeExtensionInfo(INodeExtension extension)
            {
                this.Extension = extension;
                ImageIndex = -1;
            }
            public bool MarkedForRemoval { get; set; }
            public INodeExtension Extension { get; private set; }
            public int ImageIndex { get; set; }
        }

        #endregion

        private TreeView objectExplorerTreeView;

        /// <summary>
        /// Set when extensions change. Cleared when images are registered.
        /// </summary>
        private bool hasChanges;

        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is above zero, node updates and the
        /// immediate image registration in AddExtension are skipped, so each BeginUpdate needs a
        /// matching EndUpdate.
        /// </summary>
        private int updateCounter;

        public void BeginUpdate()
        {
            updateCounter++;
        }

        public void EndUpdate()
        {
            updateCounter--;
            if (updateCounter == 0)
            {
                UpdateImageIndices();
                UpdateNodes();
            }
        }
    }
}
