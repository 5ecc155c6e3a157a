using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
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
    static StudioApplication app;

    public static AppStudioShell Shell {
      get {
        lock (typeof(StudioUnderTest)) {
          if (app == null)
            app = ShellServices.OnUi(() => {
              var p = new StudioInitParameters(new ProductInfoProvider());
              p.MainFormCaption = p.ApplicationName;
              p.SplashSettings.SplashLogo = ProductResources.SplashLogo;
              p.DefaultLayoutResourceAssembly = typeof(Startup).Assembly;
              p.DefaultLayoutResourceName = "DefaultLayout.xml";
              p.UI.MenuFileNew = false;
              var studio = new StudioApplication(p);
              // The registry root names the product's edition, which the licence check sets later.
              string root = studio.Shell.GetRegistryRoot(RegistryHive.CurrentUser);
              Registry.CurrentUser.DeleteSubKeyTree(root, false);
              studio.Shell.Start();
              AppDomain.CurrentDomain.ProcessExit += (s, e) => {
                Registry.CurrentUser.DeleteSubKeyTree(root, false);
                Registry.CurrentUser.DeleteSubKeyTree(studio.Shell.GetRegistryRoot(RegistryHive.CurrentUser), false);
              };
              return studio;
            });
          return app.Shell;
        }
      }
    }

    public static void FirstIdle(StartupActionKind action) {
      ServiceManager.Options.SetValue("Shell", "StartupAction", action);
      ShellServices.OnUi(() => typeof(AppStudioShell).GetMethod("OnFirstIdle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Shell, null));
    }
  }

  [Collection("Shell")]
  public class StudioTests {
    static T Ui<T>(Func<T> call) => ShellServices.OnUi(call);

    [Fact]
    public void MainWindowHasCaptionMenusAndToolbars() {
      var shell = StudioUnderTest.Shell;
      Ui(() => {
        var form = (StudioMainForm)shell.MainForm;
        Assert.Equal(shell.ApplicationName, form.Text);
        Assert.NotEmpty(form.MenuStrip.Items);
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
      Ui(() => ((IStudioToolWindow)startPage).Visibility = WindowVisibility.Hidden);
      StudioUnderTest.FirstIdle(StartupActionKind.DisplayEmptyEnvironment);
      Assert.False(Ui(() => startPage.Visible));
      StudioUnderTest.FirstIdle(StartupActionKind.DisplayStartPage);
      Assert.True(Ui(() => startPage.Visible));

      StudioUnderTest.FirstIdle((StartupActionKind)1000);
      Assert.Equal(ServiceManager.Options.GetDefaultValue("Shell", "StartupAction"), ServiceManager.Options.GetValue("Shell", "StartupAction"));
    }

    [Fact]
    public void UnlicensedFilterDisablesCommandsUntilLicensed() {
      var shell = StudioUnderTest.Shell;
      var command = Ui(() => ServiceManager.Commands.FindCommand("ShowStartPage", "Standard"));
      Ui(() => ServiceManager.Commands.UpdateCommand(command, null));
      Assert.False(command.Enabled);
      try {
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(true));
        Ui(() => ServiceManager.Commands.UpdateCommand(command, null));
        Assert.True(command.Enabled);
      }
      finally {
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(false));
      }
    }

    // ShowStartPage, from the View menu once licensed, opens the start page with the shell's recent
    // files; choosing one and its Open button opens the file through the shell.
    [Fact]
    public void StartPageListsRecentFilesAndOpensTheChosenOne() {
      var shell = StudioUnderTest.Shell;
      string file = Path.Combine(Path.GetTempPath(), "recent-" + Guid.NewGuid().ToString("N") + ".sql");
      File.WriteAllText(file, "select 1");
      try {
        Ui(() => shell.OpenFile(file, null));
        Ui(() => { ServiceManager.Documents.CloseDocuments(new[] { ServiceManager.Documents.FindDocument(file) }, SaveOptions.DontSave); return 0; });
        var startPage = Ui(() => ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage));
        Ui(() => ((IStudioToolWindow)startPage).Visibility = WindowVisibility.Hidden);
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(true));
        Ui(() => { Application.RaiseIdle(EventArgs.Empty); return 0; });
        Ui(() => {
          var command = ServiceManager.Commands.FindCommand("ShowStartPage", "Standard");
          var view = ((StudioMainForm)shell.MainForm).MenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Name == "CRViewMenu");
          view.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == command.Text).PerformClick();
          return 0;
        });
        Assert.True(Ui(() => startPage.Visible));
        var page = Ui(() => (StartPageControl)((ToolWindow)ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage)).HostedControl);
        Ui(() => {
          var list = page.Recent.Controls.OfType<ImageListBoxControl>().Single();
          Assert.Equal(file, ((SourceFiles.SourceFile)((DevExpress.XtraEditors.Controls.ListBoxItem)list.Items[0]).Value).Path);
          list.SelectedIndex = 0;
          page.Recent.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<SimpleButton>()).Single().PerformClick();
          return 0;
        });
        Assert.NotNull(Ui(() => ServiceManager.Documents.FindDocument(file)));
        Assert.Equal(4, Ui(() => page.Resources.Controls.OfType<Devart.Shell.Controls.ResourceListBox>().Single().Items.Count));
      }
      finally {
        ServiceManager.Events.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(false));
        Ui(() => { var open = ServiceManager.Documents.FindDocument(file); if (open != null) ServiceManager.Documents.CloseDocuments(new[] { open }, SaveOptions.DontSave); return 0; });
        File.Delete(file);
      }
    }

    // The settings controller that the shell makes shows the start page only for its startup action.
    [Fact]
    public void UserSettingsShowOrHideTheStartPageByTheStartupAction() {
      var shell = StudioUnderTest.Shell;
      var controller = Ui(() => (StudioUserSettingsController)typeof(AppStudioShell)
        .GetMethod("CreateSettingsController", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shell, null));
      var startPage = Ui(() => ServiceManager.Windows.FindToolWindow(ToolWindows.StartPage));
      object old = ServiceManager.Options.GetValue("Shell", "StartupAction");
      try {
        ServiceManager.Options.SetValue("Shell", "StartupAction", StartupActionKind.DisplayEmptyEnvironment);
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
      object old = ServiceManager.Options.GetValue(group, option);
      ServiceManager.Options.SetValue(group, option, value);
      Assert.Equal(value, ServiceManager.Options.GetValue(group, option));
      ServiceManager.Options.SetValue(group, option, old);
    }
  }
}
