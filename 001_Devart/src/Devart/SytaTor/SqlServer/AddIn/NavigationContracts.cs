using System;
using Devart.Shell;

namespace Devart.SytaTor.SqlServer.AddIn
{
    public enum NavigationStatus
    {
        NavigationSuccessful,
        NavigationFailed,
        NavigationBusy,
        NavigationPending
    }

    public class NavigationResult
    {
        public NavigationResult(NavigationStatus status)
            : this(status, null)
        {
        }

        public NavigationResult(NavigationStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public NavigationStatus Status { get; private set; }

        public string Message { get; private set; }
    }

    public class NavigationResultEventArgs : EventArgs
    {
        public NavigationResultEventArgs(NavigationResult result)
        {
            Result = result;
        }

        public NavigationResult Result { get; private set; }
    }

    /// <summary>
    /// Finds the object of a navigation path in an explorer and selects it.
    /// </summary>
    public interface INavigable
    {
        bool IsPathSupported(NavigationPath path);
        NavigationResult Navigate(NavigationPath path, EventHandler<NavigationResultEventArgs> navigationCompletedAsyncCallback);
    }

    /// <summary>
    /// One step of a path through an explorer tree; a step may have several next steps, the first
    /// of which is NextPath.
    /// </summary>
    public interface IExplorerNavigationPath
    {
        object PathValue { get; set; }
        string PathType { get; set; }
        bool IsRegexp { get; set; }
        IExplorerNavigationPath NextPath { get; set; }
        int GetPathesCount();
        IExplorerNavigationPath GetNextPath(int index);
        void AddNextPath(IExplorerNavigationPath path);
    }

    public interface INavigationHierarchy
    {
        int NodesCount { get; }
        INavigationNode GetNode(int index);
    }

    public interface INavigationNode
    {
        string DisplayText { get; }
        bool Expanded { get; }
        string Name { get; }
        bool IsFolder { get; }
        INavigationHierarchy NestedHierarchy { get; }
        bool Expand();
        void Select();
    }

    public interface INavigableObjectExplorerEvents
    {
        void UpdateFinished();
    }

    /// <summary>
    /// An explorer tree that a navigator can walk: its root nodes, its folder layout, and the
    /// notice that expanded nodes have their children.
    /// </summary>
    public interface INavigableObjectExplorer
    {
        void ActivateWindow();
        void Advise(INavigableObjectExplorerEvents sink, out uint cookie);
        void Unadvise(uint cookie);
        bool Enabled { get; set; }
        string Name { get; }
        bool SystemObjectMode { get; set; }
        int NodeExpandTimeout { get; }
        INavigationNode GetRootNode(IExplorerNavigationPath path);
        bool NeedExpandSearchToFolder(IExplorerNavigationPath path, INavigationNode curNode);
        bool ConvertTypeNodeToObjectExplorerStructure(IExplorerNavigationPath prevPath, IExplorerNavigationPath currentPath);
    }
}
