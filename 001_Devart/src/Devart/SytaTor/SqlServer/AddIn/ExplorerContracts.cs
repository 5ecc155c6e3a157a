using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE80;

namespace Devart.SytaTor.SqlServer.AddIn
{
    /// <summary>
    /// The kinds of Object Explorer nodes a menu item can be shown on.
    /// </summary>
    public enum NodeType
    {
        Default,
        All,
        Databases,
        Indexes,
        Programmability,
        StoredProcedures,
        StoredProcedure
    }

    /// <summary>
    /// An Object Explorer node with the connection it belongs to.
    /// </summary>
    public interface IDbExplorerNode : ICloneable
    {
        string ConnectionString { get; }
        string InstanceName { get; }
        string DatabaseName { get; }
        string User { get; }
        string Password { get; }
        bool IsDatabaseNode { get; }
    }

    public interface IDbExplorerNodeConnectionProperties
    {
        string ConnectionString { get; }
    }

    public interface IDbExplorerMenuItem
    {
    }

    /// <summary>
    /// Adds items to the context menus of Object Explorer nodes; items are added before Start.
    /// </summary>
    public interface IObjectExplorerMenuHandler
    {
        IDbExplorerMenuItem AddMenuItem(string title, Image img, NodeType nodeType, EventHandler handler);
        IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem parent, string title, Image image, EventHandler handler);
        void Start();
    }

    public interface IObjectExplorerHelper
    {
        IDbExplorerNode GetSelectedNode();
        TreeView GetObjectExplorerTree();
    }

    /// <summary>
    /// Lets database nodes be dragged out of Object Explorer.
    /// </summary>
    public interface IObjectExplorerDragDropHandler
    {
    }

    public interface IUrnStringBuilder
    {
        string BuildDatabaseUrn(string serverName, string databaseName);
        string BuildTableUrn(string serverName, string databaseName, string tableName);
    }

    /// <summary>
    /// A control shown in a tool window, bound to its view model.
    /// </summary>
    public interface IAddinView
    {
        INotifyPropertyChanged ViewModel { get; set; }
    }

    public interface ISsmsToolWindow
    {
        void Activate();
        IAddinView GetView();
    }

    public interface IToolWindowManager
    {
        void Initialize(EnvDTE.AddIn addin, DTE2 dte);
        ISsmsToolWindow Create(Type type, string guid, string title, Bitmap image);
    }

    /// <summary>
    /// An image put on the Object Explorer node with the given URN.
    /// </summary>
    public interface INodeExtension
    {
        string Urn { get; set; }
        Image Image { get; set; }
        string Tooltip { get; set; }
        string GetFilter();
        void SetFilter(string value);
    }

    public interface IObjectExplorerNodeExtensionManager
    {
        void AddExtension(INodeExtension nodeExtension);
        void RemoveExtension(INodeExtension nodeExtension);
        INodeExtension FindExtension(string urn);
        void Clear();
        void BeginUpdate();
        void EndUpdate();
    }
}
