using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CompareViewModels;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.SqlServer.AddIn;
using Xunit;

namespace Devart.Tests.AddIn {

  [Collection("Shell")]
  public class AddInTests {

    [Fact]
    public void LoadingRegistersTheModulesServicesAndResolvesThem() {
      HostedAddIn.Run(host => {
        foreach (var service in new[] { typeof(IObjectExplorerMenuHandler), typeof(IObjectExplorerHelper),
              typeof(IObjectExplorerDragDropHandler), typeof(IToolWindowManager), typeof(IUrnStringBuilder),
              typeof(IOpenSqlDocumentProvider), typeof(INavigable), typeof(IObjectExplorerNodeExtensionManager) })
          Assert.IsAssignableFrom(service, host.Container.Resolve(service));
      });
    }

    [Fact]
    public void DatabaseNodesMenuHoldsSchemaCompareAndOtherNodesMenuDoesNot() {
      HostedAddIn.Run(host => {
        // MenuOf selects the node before building its menu. The server node gets no item at all,
        // so the add-in's items are tied to database nodes.
        Assert.Empty(host.MenuOf(host.ServerNode));
        // Assert.Single fails unless exactly one item is present and returns it, so the cast reads
        // the one Schema Compare item.
        var compare = (ToolStripMenuItem)Assert.Single(host.MenuOf(host.Database("Sales")));
        Assert.Equal("Schema Compare", compare.Text);
        Assert.Equal(new[] { "Set as Source", "Set as Target" }, compare.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
      });
    }

    [Fact]
    public void SelectedNodeGivesServerDatabaseUserAndConnectionString() {
      HostedAddIn.Run(host => {
        var helper = host.Resolve<IObjectExplorerHelper>();
        // The apostrophe in O'Hara checks that a quoted name survives the round trip from URN to
        // the database name.
        host.Select(host.Database("O'Hara"));
        var node = helper.GetSelectedNode();
        Assert.True(node.IsDatabaseNode);
        Assert.Equal(HostedAddIn.Server, node.InstanceName);
        Assert.Equal("O'Hara", node.DatabaseName);
        Assert.Equal("sa", node.User);
        Assert.Equal("secret", node.Password);
        // The expected string is built the same way as the stub connection's ConnectionString with
        // a login, since "sa" is given and integrated security is off.
        Assert.Equal(new SqlConnectionStringBuilder { DataSource = HostedAddIn.Server, UserID = "sa", Password = "secret" }.ConnectionString, node.ConnectionString);

        host.Select(host.ServerNode);
        Assert.False(helper.GetSelectedNode().IsDatabaseNode);
      });
    }

    [Fact]
    public void UrnStringBuilderQuotesNames() {
      // The apostrophe in O'Neil is doubled inside the quoted URN value, while Sales needs no
      // change.
      HostedAddIn.Run(host =>
        Assert.Equal("Server[@Name='O''Neil']/Database[@Name='Sales']", host.Resolve<IUrnStringBuilder>().BuildDatabaseUrn("O'Neil", "Sales")));
    }

    [Fact]
    public void StateCheckOfASideOnAnUnreachableServerCannotObtainTheStatus() {
      HostedAddIn.Run(host => {
        host.Select(host.Database("Sales"));
        var node = host.Resolve<IObjectExplorerHelper>().GetSelectedNode();
        // The check that the side's worker runs; nothing listens on the server's port.
        var viewModel = host.Field("compareHandler");
        // CheckDatabaseState is private, so it is reached through reflection and called with a
        // null sender.
        var check = viewModel.GetType().GetMethod("CheckDatabaseState", BindingFlags.NonPublic | BindingFlags.Instance);
        // The argument is a two-element array holding the connection string and the database name;
        // Connect Timeout=1 keeps the failed connection attempt to about a second.
        var work = new DoWorkEventArgs(new[] { node.ConnectionString + ";Connect Timeout=1", node.DatabaseName });
        // MethodInfo.Invoke wraps any exception from the method in TargetInvocationException, so
        // the message is read from InnerException.
        var error = Assert.Throws<TargetInvocationException>(() => check.Invoke(viewModel, new object[] { null, work }));
        Assert.Equal("Cannot obtain database status.", error.InnerException.Message);
      });
    }

    [Fact]
    public void ProductLinksCarryTheProductAndTheUtmQuery() {
      HostedAddIn.Run(host => {
        var info = (AddInProductInfo)host.Field("productInfo");
        // The feedback link must carry the product name, URL-encoded with %20, together with its
        // version.
        Assert.Equal("http://vendor.example/sytator/sql/schemacompare/feedback/?pn=Devart%20Schema%20Compare&pv=4.2.35.0&s=2", info.FeedbackLink);
        var viewModel = (CompareViewModel)host.Field("compareHandler");
        // Url reads each command's private url field, because the command exposes no address of
        // its own.
        Assert.Equal("www.vendor.example/", Url(viewModel.DevartCommand));
        Assert.Equal("www.vendor.example/sytator/sql/schemacompare/ordering.html?utm_campaign=ui_products&utm_source=devart_schema_compare_4.2.35&utm_medium=startpage",
          Url(viewModel.OrderCommand));
      });
    }

    [Fact]
    public void NavigatorSelectsTheNodeOfAPath() {
      HostedAddIn.Run(host => {
        // CreateControl gives the tree its window handle before the navigator starts working on
        // it.
        host.Tree.CreateControl();
        // The path runs root, then the server by its Data Source, then the Databases folder marked
        // with PathType "PathObjectType", then the database name.
        var path = new NavigationPath { PathValue = "NavigationRoot.ServerDbObject" };
        path.NextPath = new NavigationPath { PathValue = "Data Source=" + HostedAddIn.Server };
        path.NextPath.NextPath = new NavigationPath { PathValue = "Databases", PathType = "PathObjectType" };
        path.NextPath.NextPath.NextPath = new NavigationPath { PathValue = "O'Hara" };
        NavigationResult result = null;
        // Navigate returns NavigationPending at once; the final result arrives only through the
        // callback, which stores it in result.
        Assert.Equal(NavigationStatus.NavigationPending, host.Resolve<INavigable>().Navigate(path, (sender, e) => result = e.Result).Status);
        // The search runs off the UI thread and expands and selects nodes on it.
        for (var until = DateTime.Now.AddSeconds(10); result == null && DateTime.Now < until; Thread.Sleep(10))
          Application.DoEvents();
        // If ten seconds pass without a callback, result is still null, and reading Status throws,
        // which fails the test.
        Assert.Equal(NavigationStatus.NavigationSuccessful, result.Status);
        Assert.Same(host.Database("O'Hara"), host.Tree.SelectedNode);
      });
    }

    static string Url(System.Windows.Input.ICommand command) =>
      (string)command.GetType().GetField("url", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
  }
}
