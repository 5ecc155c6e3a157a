// Stands in for SQL Server Management Studio's main window: Object Explorer on the left, tool windows and query
// windows as tabs on the right, the Tools menu for add-in commands and a status bar; it connects the add-in on
// load and disconnects it on close.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace SsmsHost
{
    /// <summary>
    /// Lays out Object Explorer, the document tabs, a hidden Tools menu and a status bar. It fills
    /// Object Explorer with the configured server and databases, builds the automation object over
    /// them and sets ServiceCache.ScriptFactory. The add-in is connected on load, told that startup
    /// is complete when the form is shown, and disconnected when the form closes. A failure at any
    /// of these steps goes to the status bar and standard error, and a failed connect leaves no
    /// add-in for the later steps.
    /// </summary>
    internal sealed class MainForm : Form
    {
        private readonly HostSettings settings;
        private readonly ObjectExplorerTreeView explorerTree;
        private readonly TabControl documentTabs;
        private readonly ToolStripMenuItem toolsMenu;
        private readonly ToolStripStatusLabel statusLabel;
        private readonly HostDte dte;
        private HostAddIn addIn;

        public MainForm(HostSettings settings)
        {
            this.settings = settings;
            Text = "SsmsHost";
            Size = new Size(1000, 640);

            explorerTree = new ObjectExplorerTreeView();
            explorerTree.Dock = DockStyle.Fill;
            Label explorerTitle = new Label();
            explorerTitle.Text = "Object Explorer";
            explorerTitle.Dock = DockStyle.Top;
            explorerTitle.Height = 22;
            explorerTitle.TextAlign = ContentAlignment.MiddleLeft;

            documentTabs = new TabControl();
            documentTabs.Dock = DockStyle.Fill;
            documentTabs.ImageList = new ImageList();
            documentTabs.ImageList.ColorDepth = ColorDepth.Depth32Bit;

            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.FixedPanel = FixedPanel.Panel1;
            split.Panel1.Controls.Add(explorerTree);
            split.Panel1.Controls.Add(explorerTitle);
            split.Panel2.Controls.Add(documentTabs);

            MenuStrip menu = new MenuStrip();
            toolsMenu = new ToolStripMenuItem("&Tools");
            menu.Items.Add(toolsMenu);
            // The menu bar shows once an add-in has added a command.
            menu.Visible = false;

            StatusStrip status = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            status.Items.Add(statusLabel);

            Controls.Add(split);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;
            split.SplitterDistance = 260;

            explorerTree.AddServer(new ServerConnectionInfo(settings.Server, settings.UserName, settings.Password), settings.Databases);
            dte = new HostDte(this, settings.HostVersion, new ObjectExplorerService(explorerTree));
            ServiceCache.ScriptFactory = new QueryWindowFactory(this);
        }

        internal TabControl DocumentTabs
        {
            get { return documentTabs; }
        }

        internal ToolStripMenuItem ToolsMenu
        {
            get { return toolsMenu; }
        }

        /// <summary>
        /// The query window of the selected tab, or null when a tool window or nothing is selected.
        /// </summary>
        internal Document ActiveDocument
        {
            get { return documentTabs.SelectedTab != null ? documentTabs.SelectedTab.Tag as Document : null; }
        }

        internal void OpenDocument(TabPage page)
        {
            documentTabs.TabPages.Add(page);
            documentTabs.SelectedTab = page;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ConnectAddIn();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (addIn != null)
            {
                Report(addIn.StartupComplete, "The add-in failed on startup complete");
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (addIn != null)
            {
                Report(addIn.Disconnect, "The add-in failed to disconnect");
                addIn = null;
            }
            base.OnFormClosed(e);
        }

        private void ConnectAddIn()
        {
            string path = settings.AddInAssembly;
            if (path.Length == 0)
            {
                ShowStatus("Could not load the add-in: no add-in assembly is given.");
                return;
            }
            if (!File.Exists(path))
            {
                ShowStatus("Could not load the add-in: " + path + " does not exist.");
                return;
            }
            HostAddIn loading = new HostAddIn(dte, path, settings.AddInClass);
            if (Report(loading.Connect, "Could not load the add-in " + path))
            {
                addIn = loading;
                ShowStatus("Add-in loaded: " + settings.AddInClass);
            }
        }

        private bool Report(Action action, string failure)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception exception)
            {
                ShowFailure(failure, exception);
                return false;
            }
        }

        /// <summary>
        /// An add-in's failure is shown in the status bar, and the host goes on.
        /// </summary>
        internal void ShowFailure(string failure, Exception exception)
        {
            while (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            ShowStatus(failure + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }

        private void ShowStatus(string text)
        {
            statusLabel.Text = text;
            Console.Error.WriteLine(text);
        }
    }
}
