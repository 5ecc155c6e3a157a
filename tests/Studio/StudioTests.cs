/*
 * Tests drive one studio, which StudioUnderTest starts on the UI thread and keeps until Exit
 * closes its main window. The next use of Shell then builds a new studio from the same parameters
 * without clearing the registry, so it acts as a restart. All tests share ServiceManager's
 * options, events and services, so each test that changes an option, the licence state or the
 * message service puts it back in a finally block. Publishing LicenseInfoEvent with true unlicks
 * the commands, and publishing it with false returns to the unlicensed state the studio starts in.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Studio;
using Devart.SytaTor;
using Devart.SytaTor.StartPage;
using Devart.SytaTor.Studio;
using Devart.SytaTor.Trial;
using DevExpress.XtraEditors;
using Devart.Tests.Shell;
using Microsoft.Win32;
using Presentation;
using ShellHost;
using Xunit;

namespace Devart.Tests.Studio {

  // The studio behind its licence check: the shell made from the parameters that Startup.Main
  // builds, started on the UI thread of the tests.
  static class StudioUnderTest {
    /// <summary>
    /// The running studio, or null after Exit until the next Shell access starts it again.
    /// </summary>
    static StudioApplication app;
    /// <summary>
    /// Set after the first start, so a later start takes the restart path and leaves the registry
    /// as the earlier run wrote it.
    /// </summary>
    static bool started;

    // A later start keeps what the earlier one left in the registry, as a new run does.
    public static AppStudioShell Shell {
      get {
        // Locking the type object serialises Shell and Exit. Exit calls Shell while holding this
        // lock, which works because the Monitor lock is reentrant.
        lock (typeof(StudioUnderTest)) {
          if (app == null && started)
            app = ShellServices.OnUi(() => { var studio = new StudioApplication(Parameters()); studio.Shell.Start(); Application.RaiseIdle(EventArgs.Empty); return studio; });
          if (app == null)
            app = ShellServices.OnUi(() => {
              var studio = new StudioApplication(Parameters());
              // The registry root names the product's edition, which the licence check sets later.
              string root = studio.Shell.GetRegistryRoot(RegistryHive.CurrentUser);
              // Removing the root before the first start means no settings from an earlier process
              // are read; the false argument makes a missing key no error.
              Registry.CurrentUser.DeleteSubKeyTree(root, false);
              studio.Shell.Start();
              Application.RaiseIdle(EventArgs.Empty);
              // Both roots are removed at process exit: the one read before start, and the one
              // read at exit after the licence check may have changed the edition.
              AppDomain.CurrentDomain.ProcessExit += (s, e) => {
                Registry.CurrentUser.DeleteSubKeyTree(root, false);
                Registry.CurrentUser.DeleteSubKeyTree(studio.Shell.GetRegistryRoot(RegistryHive.CurrentUser), false);
              };
              return studio;
            });
          // Set on either path, so every access after the first sees started as true.
          started = true;
          return app.Shell;
        }
      }
    }

    /// <summary>
    /// New parameters are built for each start, so a restart gets the same caption, splash, layout
    /// and menu settings as the first run.
    /// </summary>
    static StudioInitParameters Parameters() {
      var p = new StudioInitParameters(new ProductInfoProvider());
      p.MainFormCaption = p.ApplicationName;
      p.SplashSettings.SplashLogo = ProductResources.SplashLogo;
      // The default layout is read as the DefaultLayout.xml resource from the assembly that holds
      // Startup.
      p.DefaultLayoutResourceAssembly = typeof(Startup).Assembly;
      p.DefaultLayoutResourceName = "DefaultLayout.xml";
      p.UI.MenuFileNew = false;
      return p;
    }

    // Closes the main window, as the user ends the program; the next use starts it again.
    public static void Exit() {
      lock (typeof(StudioUnderTest)) {
        // Going through Shell starts a studio first if none is running, so Exit never works on a
        // null app.
        var shell = Shell;
        ShellServices.OnUi(() => { shell.MainForm.Close(); return 0; });
        // Clearing app makes the next Shell access rebuild the studio along the restart path.
        app = null;
      }
    }

    // The menus' items are brought up to date first, as the program's idle time does.
    public static void ClickMenuItem(string menu, string command) => ShellServices.OnUi(() => {
      Application.RaiseIdle(EventArgs.Empty);
      // Single throws unless exactly one top-level item has this name, so a renamed or duplicated
      // menu fails the test here.
      var item = ((StudioMainForm)Shell.MainForm).MenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Name == menu);
      // The item is matched by the display text of the command from the Standard group, so that
      // text must be unique in the dropdown.
      item.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == ServiceManager.Commands.FindCommand(command, "Standard").Text).PerformClick();
      return 0;
    });

    public static void FirstIdle(StartupActionKind action) {
      // The option is written before OnFirstIdle runs, because the startup action is read from it.
      ServiceManager.Options.SetValue("Shell", "StartupAction", action);
      // OnFirstIdle is non-public, so it is found and invoked by reflection on the UI thread, as
      // if the first idle had come again.
      ShellServices.OnUi(() => typeof(AppStudioShell).GetMethod("OnFirstIdle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Shell, null));
    }
  }

  // Keeps the messages that the studio shows instead of showing them.
  class MessagesSeen : IMessageService {
    /// <summary>
    /// A BlockingCollection lets the test thread wait, with a timeout, for a message added on
    /// another thread.
    /// </summary>
    public readonly BlockingCollection<string> Texts = new BlockingCollection<string>();
    public void ShowError(IWin32Window owner, string text, params object[] args) => Texts.Add(string.Format(text, args));
    public void ShowWarning(IWin32Window owner, string text) => Texts.Add(text);
    /// <summary>
    /// Every question is answered no.
    /// </summary>
    public bool AskQuestion(IWin32Window owner, string text) { Texts.Add(text); return false; }
    /// <summary>
    /// Custom messages throw, so a test that reaches one fails at once instead of waiting for a
    /// button.
    /// </summary>
    public int ShowCustomMessage(IWin32Window owner, string text, string caption, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon) => throw new NotSupportedException();
    public int ShowCustomMessage(IWin32Window owner, string text, string caption, string helpKeyword, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon) => throw new NotSupportedException();
  }

  [Collection("Shell")]
  public class StudioTests {
    /// <summary>
    /// Runs the call on the UI thread and returns its result to the test thread.
    /// </summary>
    static T Ui<T>(Func<T> call) => ShellServices.OnUi(call);

    // A new file that the shell opens and closes again, so that it heads the recent files.
    static string OpenAndClose(AppStudioShell shell) {
      // A fresh Guid in the name gives each call its own file, so that file is the newest entry in
      // the recent list.
      string file = Path.Combine(Path.GetTempPath(), "recent-" + Guid.NewGuid().ToString("N") + ".sql");
      File.WriteAllText(file, "select 1");
      Ui(() => shell.OpenFile(file, null));
      // DontSave closes the document without writing it.
      Ui(() => { ServiceManager.Documents.CloseDocuments(new[] { ServiceManager.Documents.FindDocument(file) }, SaveOptions.DontSave); return 0; });
      return file;
    }

    [Fact]
    public void MainWindowHasCaptionMenusAndToolbars() {
      var shell = StudioUnderTest.Shell;
      Ui(() => {
        var form = (StudioMainForm)shell.MainForm;
        Assert.Equal(shell.ApplicationName, form.Text);
        Assert.NotEmpty(form.MenuStrip.Items);
        // At least one toolbar in the toolbar panel must have items.
        Assert.Contains(form.ToolbarPanel.Controls.OfType<ToolStrip>(), t => t.Items.Count > 0);
        var file = form.MenuStrip.Items.OfType<ToolStripMenuItem>().First();
        Assert.NotEmpty(file.DropDownItems);
        return 0;
      });
    }

    // The first idle runs the startup action from the Shell options; an action that it does not
    // handle is reset to the default.
    [Fact]
    public void FirstIdleRunsTheStartupActionAndResetsAnUnhandledOne() {
      var shell = StudioUnderTest.Shell;
      var startPage = Ui(() => ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage));
      // The start page is hidden first, so its visibility afterwards comes only from the startup
      // action.
      Ui(() => ((IStudioToolWindow)startPage).Visibility = WindowVisibility.Hidden);
      StudioUnderTest.FirstIdle(StartupActionKind.DisplayEmptyEnvironment);
      Assert.False(Ui(() => startPage.Visible));
      StudioUnderTest.FirstIdle(StartupActionKind.DisplayStartPage);
      Assert.True(Ui(() => startPage.Visible));

      // This value is cast from an int that the first idle has no case for. The check after it
      // expects the option to be reset to its default.
      StudioUnderTest.FirstIdle((StartupActionKind)1000);
      Assert.Equal(ServiceManager.Options.GetDefaultValue("Shell", "StartupAction"), ServiceManager.Options.GetValue("Shell", "StartupAction"));
    }

    [Fact]
    public void UnlicensedFilterDisablesCommandsUntilLicensed() {
      var shell = StudioUnderTest.Shell;
      var command = Ui(() => ServiceManager.Commands.FindCommand("ShowStartPage", "Standard"));
      // Before any licence event, updating the command leaves it disabled.
      Ui(() => ServiceManager.Commands.UpdateCommand(command, null));
      Assert.False(command.Enabled);
      try {
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(true));
        Ui(() => ServiceManager.Commands.UpdateCommand(command, null));
        Assert.True(command.Enabled);
      }
      finally {
        // Going back to unlicensed keeps other tests starting from the same state.
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(false));
      }
    }

    // ShowStartPage, from the View menu once licensed, opens the start page with the shell's recent
    // files; choosing one and its Open button opens the file through the shell.
    [Fact]
    public void StartPageListsRecentFilesAndOpensTheChosenOne() {
      var shell = StudioUnderTest.Shell;
      // The file is opened and closed first, so it is expected at index 0 of the recent list.
      string file = OpenAndClose(shell);
      try {
        var startPage = Ui(() => ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage));
        Ui(() => ((IStudioToolWindow)startPage).Visibility = WindowVisibility.Hidden);
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(true));
        // ClickMenuItem raises idle first, so the View menu item reflects the licence just
        // published.
        StudioUnderTest.ClickMenuItem("CRViewMenu", "ShowStartPage");
        Assert.True(Ui(() => startPage.Visible));
        var page = Ui(() => (StartPageControl)((ToolWindow)ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage)).HostedControl);
        Ui(() => {
          var list = page.Recent.Controls.OfType<ImageListBoxControl>().Single();
          Assert.Equal(file, ((SourceFiles.SourceFile)((DevExpress.XtraEditors.Controls.ListBoxItem)list.Items[0]).Value).Path);
          list.SelectedIndex = 0;
          // The Open button is the only SimpleButton among the Recent panel's child controls.
          page.Recent.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<SimpleButton>()).Single().PerformClick();
          return 0;
        });
        Assert.NotNull(Ui(() => ServiceManager.Documents.FindDocument(file)));
        Assert.Equal(4, Ui(() => page.Resources.Controls.OfType<Devart.Shell.Controls.ResourceListBox>().Single().Items.Count));
      }
      finally {
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(false));
        // The opened document is closed, if there is one, before its file is deleted, and it is
        // not saved.
        Ui(() => { var open = ServiceManager.Documents.FindDocument(file); if (open != null) ServiceManager.Documents.CloseDocuments(new[] { open }, SaveOptions.DontSave); return 0; });
        File.Delete(file);
      }
    }

    // The settings controller that the shell makes shows the start page only for its startup action.
    [Fact]
    public void UserSettingsShowOrHideTheStartPageByTheStartupAction() {
      var shell = StudioUnderTest.Shell;
      // CreateSettingsController is non-public, so it is invoked by reflection.
      var controller = Ui(() => (StudioUserSettingsController)typeof(AppStudioShell)
        .GetMethod("CreateSettingsController", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shell, null));
      var startPage = Ui(() => ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage));
      object old = ServiceManager.Options.GetValue("Shell", "StartupAction");
      try {
        ServiceManager.Options.SetValue("Shell", "StartupAction", StartupActionKind.DisplayEmptyEnvironment);
        // With an empty environment, the controller returns no initial tool window and the start
        // page stays hidden.
        Assert.Null(Ui(() => controller.GetInitialToolWindow()));
        Assert.False(Ui(() => startPage.Visible));
        ServiceManager.Options.SetValue("Shell", "StartupAction", StartupActionKind.DisplayStartPage);
        Assert.Same(startPage, Ui(() => controller.GetInitialToolWindow()));
        Assert.True(Ui(() => startPage.Visible));
      }
      finally {
        ServiceManager.Options.SetValue("Shell", "StartupAction", old);
      }
    }

    [Theory]
    [InlineData("Shell", "DbSelectorEnabled", false)]
    [InlineData("RestoreDocuments", "RestoreOpenDocuments", false)]
    [InlineData("MySql", "GroupByHost", false)]
    public void OptionGroupsAreFoundByNameAndKeepValues(string group, string option, object value) {
      var shell = StudioUnderTest.Shell;
      // The value before the change is kept so it can be written back after the check.
      object old = ServiceManager.Options.GetValue(group, option);
      ServiceManager.Options.SetValue(group, option, value);
      Assert.Equal(value, ServiceManager.Options.GetValue(group, option));
      ServiceManager.Options.SetValue(group, option, old);
    }

    // Help > Check for Updates asks the update server that the settings name and reports its
    // answer, or the failure when nothing answers; either way it can be run again.
    [Fact]
    public void CheckForUpdatesReportsTheLatestVersionOrTheFailure() {
      var shell = StudioUnderTest.Shell;
      var messages = new MessagesSeen();
      IMessageService shown = ServiceManager.Messages;
      // The second listener is stopped at once, so nothing listens on its port and the update
      // check takes its failure path.
      TcpListener server = HandlerTests.Listen(), closed = HandlerTests.Listen();
      closed.Stop();
      HandlerTests.Serve(server, (reader, writer) => {
        // The request headers are read up to the blank line. The reply body is exactly the 9 bytes
        // that Content-Length states, and the expected version 2.1 is taken from it.
        while (reader.ReadLine() != "") { }
        writer.Write("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: 9\r\n\r\nr:0;v:2.1");
      });
      // The message service is swapped for MessagesSeen so that the reports can be read. The
      // finally block puts the original back.
      ServiceManager.RemoveService(typeof(IMessageService));
      ServiceManager.AddService(typeof(IMessageService), messages);
      ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(true));
      try {
        string text = null;
        HandlerTests.WithUpdateSite("127.0.0.1:" + HandlerTests.Port(server), () => {
          StudioUnderTest.ClickMenuItem("CRHelpMenu", "CheckUpdates");
          // The result may arrive later than the click, so the test waits for up to 20 seconds for
          // it.
          Assert.True(messages.Texts.TryTake(out text, 20000));
        });
        Assert.Equal(string.Format(ShellSR.LatestVersionFormat, "2.1"), text);
        HandlerTests.WithUpdateSite("127.0.0.1:" + HandlerTests.Port(closed), () => {
          StudioUnderTest.ClickMenuItem("CRHelpMenu", "CheckUpdates");
          Assert.True(messages.Texts.TryTake(out text, 20000));
        });
        // The failure text is matched only by the format's text with its placeholder removed,
        // because the failure detail varies.
        Assert.StartsWith(ShellSR.CheckUpdatesFailed.Replace("{0}", ""), text);
        var command = Ui(() => ServiceManager.Commands.FindCommand("CheckUpdates", "Standard"));
        Ui(() => ServiceManager.Commands.UpdateCommand(command, null));
        // The command is enabled after a failure, so it can be run again.
        Assert.True(command.Enabled);
      }
      finally {
        server.Stop();
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(false));
        ServiceManager.RemoveService(typeof(IMessageService));
        ServiceManager.AddService(typeof(IMessageService), shown);
      }
    }

    // Recent files are kept under the registry root that the studio starts with, so a file opened
    // once the licence check has set the edition is listed at the next start.
    [Fact]
    public void RecentFilesOpenedAfterTheLicenceCheckAreListedAtTheNextStart() {
      var shell = StudioUnderTest.Shell;
      // Validating the licence sets the edition, and with it the registry root, before the file
      // goes into the recent list.
      Ui(() => { ((ILicenseInfo)shell.ProductInfo).ValidateLicense(true); return 0; });
      string file = OpenAndClose(shell);
      try {
        // Exit, then the next Shell access, restarts the studio, which reads the recent files from
        // the registry.
        StudioUnderTest.Exit();
        Assert.Equal(file, StudioUnderTest.Shell.RecentFiles.First());
      }
      finally {
        File.Delete(file);
      }
    }

    // The restorable documents open when the main window closes come back at the next start, the
    // active one activated; a file deleted in between and other types are not reopened.
    [Fact]
    public void DocumentsOpenAtExitAreReopenedAtTheNextStart() {
      var shell = StudioUnderTest.Shell;
      string dir = Path.Combine(Path.GetTempPath(), "restore-" + Guid.NewGuid().ToString("N"));
      // a.sql and c.sql are restorable SQL files. c.sql is deleted before the restart. b.txt and
      // d.csv are the other types.
      string[] files = new[] { "a.sql", "b.txt", "c.sql", "d.csv" }.Select(f => Path.Combine(dir, f)).ToArray();
      Directory.CreateDirectory(dir);
      foreach (string file in files)
        File.WriteAllText(file, "select 1");
      object startup = ServiceManager.Options.GetValue("Shell", "StartupAction");
      try {
        ServiceManager.Options.SetValue("Shell", "StartupAction", StartupActionKind.DisplayEmptyEnvironment);
        // This option makes the restart activate the window that was active at exit.
        ServiceManager.Options.SetValue("RestoreDocuments", "ActivateLastActiveWindow", true);
        Assert.True(Ui(() => files.All(f => shell.OpenFile(f, null))));
        // Activating a.sql makes it the last active window when the main form closes.
        Ui(() => { ServiceManager.Documents.FindDocument(files[0]).Window.Activate(); return 0; });
        StudioUnderTest.Exit();
        // The file is deleted between exit and restart, so its saved entry has nothing to open.
        File.Delete(files[2]);
        var next = StudioUnderTest.Shell;
        // Exactly a.sql and b.txt must come back, in that order.
        Assert.Equal(new[] { files[0], files[1] }, Ui(() => ServiceManager.Documents.Cast<IDocument>().Select(d => d.FileName).ToArray()));
        Assert.Same(Ui(() => ServiceManager.Documents.FindDocument(files[0]).Window), Ui(() => ServiceManager.Windows.ActiveWindow));
      }
      finally {
        ServiceManager.Options.SetValue("Shell", "StartupAction", startup);
        ServiceManager.Options.SetValue("RestoreDocuments", "ActivateLastActiveWindow", false);
        // All documents are closed unsaved so the directory can be deleted and the next test
        // starts with none open.
        Ui(() => { ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveOptions.DontSave); return 0; });
        Directory.Delete(dir, true);
      }
    }
  }
}
