// Stands in for the Object Explorer interfaces of SQL Server Management Studio
// (Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer): the explorer service, node information,
// navigable items, node menu handlers, hierarchies and their events.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    /// <summary>
    /// The Object Explorer service; its type GUID is also the service ID the host answers to.
    /// </summary>
    [Guid("6C1D8F0B-5E62-4B8A-9C3F-2A7D41E0B954")]
    public interface IObjectExplorerService : IServiceProvider
    {
        void GetSelectedNodes(out int count, out INodeInformation[] nodes);
    }

    public interface INodeContext
    {
        /// <summary>
        /// The URN of the object the node stands for.
        /// </summary>
        string Context { get; }
    }

    public interface INodeInformation : INodeContext, IServiceProvider
    {
        INodeInformation Parent { get; }

        string Name { get; }
    }

    public interface INavigationContext : INodeInformation
    {
    }

    public interface INavigableItem
    {
        /// <summary>
        /// A weak reference to the tree node that shows the item.
        /// </summary>
        object Tag { get; }

        INavigationContext Context { get; }
    }

    /// <summary>
    /// A node's context menu; its items are added through AddChild(string, object).
    /// </summary>
    public interface IMenuHandler
    {
    }

    public interface IWinformsMenuHandler
    {
        ToolStripItem[] GetMenuItems();
    }

    public interface INodeWithDrag
    {
        bool CanDrag { get; }
    }

    public interface IExplorerHierarchy
    {
        TreeNode Root { get; }

        event EventHandler EndAsynchronousUpdate;
    }

    public interface INavigationContextProvider
    {
        NodesChangedEvent ItemsRefreshed { get; }
    }

    public class NodesChangedEventArgs : EventArgs
    {
        public NodesChangedEventArgs(IEnumerable<INavigationContext> changedNodes)
        {
            ChangedNodes = changedNodes;
        }

        public IEnumerable<INavigationContext> ChangedNodes { get; private set; }
    }

    /// <summary>
    /// An event handed out as an object, so that it can be subscribed to through a property.
    /// </summary>
    public sealed class NodesChangedEvent
    {
        public event EventHandler<NodesChangedEventArgs> Event;

        internal void Raise(object sender, NodesChangedEventArgs e)
        {
            EventHandler<NodesChangedEventArgs> handler = Event;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
