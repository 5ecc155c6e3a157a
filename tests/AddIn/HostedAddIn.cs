using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.MSSMS.AddIn;
using Devart.SytaTor.SchemaCompare.SqlServer.AddIn;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using SsmsHost;

namespace Devart.Tests.AddIn {

  /// <summary>
  /// The stand-in host with the built add-in loaded through IDTExtensibility2.OnConnection; its Object
  /// Explorer shows a server that nothing listens on, with two databases.
  /// </summary>
  sealed class HostedAddIn : IDisposable {
    public const string Server = "127.0.0.1,1";
    public readonly ObjectExplorerTreeView Tree = new ObjectExplorerTreeView();
    readonly MainForm form = new MainForm(HostSettings.Load(new string[0]));
    readonly HostAddIn addIn;

    public HostedAddIn() {
      Tree.AddServer(new ServerConnectionInfo(Server, "sa", "secret"), new[] { "Sales", "O'Hara" });
      var dte = new HostDte(form, "2014.120.0.0", new ObjectExplorerService(Tree));
      addIn = new HostAddIn(dte, typeof(Connect).Assembly.Location, typeof(Connect).FullName);
      addIn.Connect();
    }

    /// <summary>
    /// Runs the test with the host on the shell's UI thread, the one thread that runs a message loop.
    /// </summary>
    public static void Run(Action<HostedAddIn> test) =>
      Shell.ShellServices.OnUi<object>(() => { using (var host = new HostedAddIn()) test(host); return null; });

    public IIocContainer Container =>
      (IIocContainer)typeof(ConnectBase).GetProperty("Container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(addIn.Object);

    public T Resolve<T>() => Container.Resolve<T>();

    public object Field(string name) =>
      typeof(Connect).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(addIn.Object);

    public ExplorerHierarchyNode ServerNode => (ExplorerHierarchyNode)Tree.Nodes[0];

    public ExplorerHierarchyNode Database(string name) =>
      ServerNode.Nodes[0].Nodes.Cast<ExplorerHierarchyNode>().Single(node => node.Text == name);

    public void Select(TreeNode node) => Tree.SelectedNode = node;

    /// <summary>
    /// The items that the node's context menu shows once the node has been selected.
    /// </summary>
    public List<ToolStripItem> MenuOf(ExplorerHierarchyNode node) {
      Select(node);
      var menu = new ContextMenuStrip();
      node.Item.MenuHandler.AddMenuItems(menu.Items);
      return menu.Items.Cast<ToolStripItem>().ToList();
    }

    public void Dispose() {
      addIn.Disconnect();
      form.Dispose();
      Tree.Dispose();
    }
  }
}
