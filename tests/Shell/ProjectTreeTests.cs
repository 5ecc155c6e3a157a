/*
 * Exercises the project tree: file and folder items that rename, add and delete on disk; a
 * hierarchy that builds children from a name map, refreshes, and reacts to deleted or modified
 * objects; and a popup provider whose commands follow node and hierarchy state. Tree is the
 * hierarchy under test. CreateChildren reads its Data map, CreateNode wraps each name in a Shared
 * node that is a branch only when Data has an entry for it, and ChangeNodeObject records node
 * texts in Changed, so tests can see which nodes the base class updated. Window records delete and
 * edit requests instead of acting on them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Shell;
using Devart.Shell.Utils;
using Xunit;

namespace Devart.Tests.Shell {

  // A node that may show one object under several parents.
  class Shared : Node {
    /// <summary>
    /// A name with no entry in Data is marked as always a leaf.
    /// </summary>
    public Shared(object instance, bool branch) : base(instance) { IsAlwaysLeaf = !branch; }
    public override bool HasReferences => true;
  }

  // A tree of names: Data maps a name ("" for the root) to its children.
  class Tree : HierarchyBase {
    public readonly Dictionary<string, List<string>> Data = new Dictionary<string, List<string>>();
    public readonly List<string> Changed = new List<string>();
    /// <summary>
    /// While set, every CreateChildren call throws IOException; the background refresh test uses
    /// this to make a refresh fail.
    /// </summary>
    public bool Fail;
    public Tree(bool asynchronous = false) : base(null, asynchronous) { }
    protected override IList CreateChildren(object instance, bool force, IAsyncOperation operation) {
      if (Fail)
        throw new IOException("gone");
      List<string> children;
      // A null instance is the root and maps to the "" key, and an unknown name gives null rather
      // than an empty list. The ArrayList copy keeps later edits to Data out of lists already
      // handed out.
      return Data.TryGetValue((string)instance ?? "", out children) ? new ArrayList(children) : null;
    }
    protected override INode CreateNode(INode parent, object instance) => new Shared(instance, Data.ContainsKey((string)instance ?? ""));
    /// <summary>
    /// Names are compared by value, and GetObjectId returns the name itself, so equal strings count
    /// as the same object.
    /// </summary>
    protected override bool IsSameObject(object newObject, object oldObject) => Equals(newObject, oldObject);
    protected override void ChangeNodeObject(INode node, object newObject) => Changed.Add(node.Text);
    protected override object GetObjectId(object instance) => instance;
    /// <summary>
    /// The root's list is kept by the base class; every other node holds its children in
    /// Node.Nodes.
    /// </summary>
    protected override IList GetNodes(INode node) => node == null ? base.GetNodes(null) : ((Node)node).Nodes;
    protected override void SetNodes(INode node, IList list, bool clearEmpty = true) {
      if (node == null)
        base.SetNodes(null, list, clearEmpty);
      else
        ((Node)node).Nodes = list;
    }
    // As a project does: a new folder joins its parent folder.
    public override INode AddObject(object instance) {
      // The instance must be a FolderItem whose ParentNode is already a FolderItem; it is inserted
      // at the position that parent reports for it.
      var folder = (FolderItem)instance;
      var parent = (FolderItem)folder.ParentNode;
      parent.Insert(parent.GetPosition(folder), folder);
      return folder;
    }
  }

  class Window : IHierarchyWindow {
    public readonly List<string> Calls = new List<string>();
    /// <summary>
    /// Nothing is ever selected, so the popup sees only what each test passes in.
    /// </summary>
    public IList<INode> SelectedNodes => new INode[0];
    public bool IsNodeSelected(INode node) => false;
    public void DeleteNode(INode node) => Calls.Add("delete " + node.Text);
    public void EditNodeText(INode node) => Calls.Add("edit " + node.Text);
  }

  [Collection("Shell")]
  public class ProjectTreeTests {

    static IEnumerable<string> Texts(IList nodes) => nodes.Cast<INode>().Select(n => n.Text);

    [Fact]
    public void FilesAndFoldersRenameAddAndDeleteOnDisk() {
      string dir = FindTextTests.TempDir();
      Directory.CreateDirectory(Path.Combine(dir, "Data"));
      File.WriteAllText(Path.Combine(dir, "Data", "a.sql"), "x");
      var tree = new Tree();
      var root = new FolderItem(dir, false) { ParentHierarchy = tree };
      // Each item is given the tree and its parent node by hand before being added.
      var data = new FolderItem(Path.Combine(dir, "Data"), false) { ParentHierarchy = tree, ParentNode = root };
      var file = new FileItem(Path.Combine(dir, "Data", "a.sql"), 0) { ParentHierarchy = tree, ParentNode = data };
      root.Add(data);
      data.Add(file);

      // Renaming through EditText renames on disk; renaming the folder afterwards also moves the
      // child's Path under Db.
      file.EditText = "b.sql";
      Assert.True(File.Exists(Path.Combine(dir, "Data", "b.sql")));
      data.EditText = "Db";
      Assert.Equal(Path.Combine(dir, "Db"), data.Path);
      Assert.Equal(Path.Combine(dir, "Db", "b.sql"), file.Path);
      Assert.True(File.Exists(file.Path));

      // The new folder is expected on disk as NewFolder1 and as data's first child.
      data.AddNewFolder();
      Assert.True(Directory.Exists(Path.Combine(dir, "Db", "NewFolder1")));
      var added = (FolderItem)data[0];
      Assert.Equal("NewFolder1", added.Name);
      // OnDelete(true) removes the entry from disk and its node from the parent, leaving Db empty
      // with no children.
      added.OnDelete(true);
      file.OnDelete(true);
      Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(dir, "Db")));
      Assert.Equal(0, data.Count);
      // Changed lists the renamed nodes in order: the file once, then Db twice.
      Assert.Equal(new[] { "b.sql", "Db", "Db" }, tree.Changed);
      Directory.Delete(dir, true);
    }

    [Fact]
    public void HierarchyLoadsRefreshesModifiesAndDeletesNodes() {
      // Services are registered first because the hierarchy work below runs on the UI thread
      // through OnUi.
      ShellServices.EnsureServices();
      var tree = new Tree();
      tree.Data[""] = new List<string> { "P1", "P2" };
      tree.Data["P1"] = new List<string> { "x" };
      tree.Data["P2"] = new List<string> { "x" };
      var events = new List<string>();
      // Handlers are attached before the first load. P1's children change from x to y before P1 is
      // expanded and refreshed, so the refresh adds y and drops x; DeleteObject("x") then removes
      // the x still under P2.
      Func<IList> run = () => {
        tree.NodeAdded += (s, e) => events.Add("added " + e.Node.Text);
        tree.NodeDeleted += (s, e) => events.Add("deleted " + e.Node.Text);
        tree.NodeChanged += (s, e) => events.Add("changed " + e.Node.Text);
        IList top = tree.GetChildrenRecursive(null);
        var p1 = (INode)top[0];
        tree.Data["P1"] = new List<string> { "y" };
        p1.IsExpanded = true;
        tree.StartRefresh(p1, true);
        tree.DeleteObject("x", false);
        tree.ModifyObject("y");
        return top;
      };
      IList nodes = ShellServices.OnUi(run);
      Assert.Equal(new[] { "P1", "P2" }, Texts(nodes));
      Assert.Equal(new[] { "y" }, Texts(tree.GetChildren((INode)nodes[0])));
      Assert.Empty(tree.GetChildren((INode)nodes[1]));
      // One deleted x comes from P1's refresh and one from DeleteObject under P2; changed y comes
      // from ModifyObject, which also adds y to Changed.
      Assert.Equal(new[] { "added y", "deleted x", "deleted x", "changed y" }, events);
      Assert.Equal(new[] { "y" }, tree.Changed);

      // A failed background refresh is reported once, and the hierarchy then refreshes in the
      // background again.
      var background = new Tree(true) { Fail = true };
      background.Data[""] = new List<string> { "P1" };
      ShellServices.OnUi(() => {
        background.StartRefresh(null, true);
        // DoEvents pumps the UI thread's messages so the background refresh can finish while this
        // loop waits.
        while (background.IsRefreshing)
          System.Windows.Forms.Application.DoEvents();
        // The failed refresh surfaces as OperationCanceledException on the next ModifyObject call.
        Assert.Throws<OperationCanceledException>(() => background.ModifyObject("P1"));
        background.Fail = false;
        background.StartRefresh(null, true);
        // IsRefreshing is already true right after StartRefresh.
        Assert.True(background.IsRefreshing);
        while (background.IsRefreshing)
          System.Windows.Forms.Application.DoEvents();
        return 0;
      });
      Assert.Equal(new[] { "P1" }, Texts(background.GetChildren(null)));
    }

    [Fact]
    public void PopupCommandsFollowNodeAndHierarchyState() {
      var tree = new Tree { HierarchyWindow = new Window() };
      tree.Data[""] = new List<string> { "a", "b" };
      IList nodes = tree.GetChildren(null);
      var a = (Node)nodes[0];
      a.CanDeleteNode = true;
      // Registers the four commands the popup asks for and replaces the process-wide
      // ICommandService with this one.
      var commands = new Devart.Shell.Studio.CommandService(new CommandTargetHelper());
      foreach (string name in new[] { "Rename", "Delete", "Refresh", "ShowProperties" })
        commands.AddCommand(name, "Standard", null, name, null, -1, CommandBehaviour.None);
      ServiceManager.RemoveService(typeof(ICommandService));
      ServiceManager.AddService(typeof(ICommandService), commands);
      var popup = new HierarchyPopupProvider(typeof(Tree));
      var menu = popup.GetPopupCommands(a, null);
      Assert.Equal(new[] { "Rename", "Delete", "Refresh", "ShowProperties" }, menu.Select(c => c.Command.Name));
      Assert.Equal(new[] { 2510, 2520, 3010, 3020 }, menu.Select(c => c.Position));

      // Has the provider update one command for a selection, then reads back the Enabled flag it
      // set on the registered command.
      Func<string, object, bool> enabled = (name, selection) => {
        Assert.Equal(CommandStatus.Succeeded, popup.UpdateCommand(name, "Standard", selection));
        return commands.FindCommand(name, "Standard").Enabled;
      };
      // Rename stays off for a; Delete and Refresh are on for the single node a but off when the
      // whole list is the selection; turning AllowDelete off disables Delete even for a.
      Assert.False(enabled("Rename", a));
      Assert.True(enabled("Delete", a));
      Assert.False(enabled("Delete", nodes));
      Assert.True(enabled("Refresh", a));
      Assert.False(enabled("Refresh", nodes));
      Assert.False(enabled("ShowProperties", a));
      tree.SetProperty("AllowDelete", false);
      Assert.False(enabled("Delete", a));

      int refreshes = 0;
      tree.RefreshStarted += (s, e) => refreshes++;
      // Refresh starts exactly one refresh, while Delete and Rename reach the window, which
      // records them; Rename also accepts an array holding one node.
      popup.InvokeCommand("Refresh", "Standard", a);
      popup.InvokeCommand("Delete", "Standard", a);
      popup.InvokeCommand("Rename", "Standard", new[] { a });
      Assert.Equal(1, refreshes);
      Assert.Equal(new[] { "delete a", "edit a" }, ((Window)tree.HierarchyWindow).Calls);
    }
  }
}
