/*
 * Starts and runs a WinForms studio program. Run shows an optional splash while Start registers
 * the shell's services with ServiceManager, calls the virtual hooks where a subclass adds
 * features, commands and handlers, builds the menus and toolbars, applies the default window
 * layout, shows the main form and reopens the documents kept at the last exit. Start has to run
 * before anything reads mainForm or commandBars, because RegisterServices creates both. Each file
 * opened through OpenFile joins a recent-files list kept in the current user's registry. The first
 * Idle event swaps itself for a handler that refreshes the command bar items on every later idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell.Interfaces;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The studio program's shell. Run registers the shell's services, lets the program add its
	/// features, commands and handlers, builds the main form's menus and toolbars from the
	/// registered command bars, lays out the windows and runs the message loop; the first time
	/// the program is idle it calls OnFirstIdle.
	/// </summary>
	public abstract class StudioShell : CommandTargetHelper, IShell, IRecentFileProvider
	{
		/// <summary>
		/// Subkey names appended to registryRoot. With company "C" and application "App", the
		/// recent files live under Software\C\App\Recent Files.
		/// </summary>
		private const string RecentFilesKey = "Recent Files";
		private const string OpenDocumentsKey = "Open Documents";
		/// <summary>
		/// Set in RegisterServices. It already ends in a backslash, so key names are appended
		/// without a separator.
		/// </summary>
		private string registryRoot;
		private readonly StudioInitParameters initParameters;
		private readonly FeatureService features = new FeatureService();
		private StudioMainForm mainForm;
		private CommandBarService commandBars;
		private StudioUserSettingsController settingsController;
		/// <summary>
		/// Loaded from and saved to the RecentFilesKey subkey, with paths compared ignoring case.
		/// </summary>
		private readonly MruList recentFiles = new MruList { ItemName = "File", MaxCount = 10, IgnoreCase = true };

		protected StudioShell(StudioInitParameters initParameters)
		{
			this.initParameters = initParameters;
			// The first command-line element is the program itself, so it is skipped. Only paths
			// that exist when the shell is constructed are kept, and nothing in this class reads
			// the list afterwards.
			FilesToOpen = Environment.GetCommandLineArgs().Skip(1).Where(File.Exists).ToList();
		}

		#region IShell Members

		public ShellInitParameters InitParameters
		{
			get { return initParameters; }
		}

		public IProductInfo ProductInfo
		{
			get { return initParameters.ProductInfo; }
		}

		public string ApplicationName
		{
			get { return initParameters.ApplicationName; }
		}

		public IdeType IdeType
		{
			get { return IdeType.Studio; }
		}

		public CultureInfo Culture
		{
			get { return CultureInfo.CurrentUICulture; }
		}

		public string GetRegistryRoot(RegistryHive hive)
		{
			// The hive argument is ignored, so every hive gets the same relative path.
			return @"Software\" + ProductInfo.GetString(ProductInfoString.CompanyName) + @"\" + ApplicationName + @"\";
		}

		#endregion

		/// <summary>
		/// The files named on the command line, opened when the program is first idle.
		/// </summary>
		protected IList<string> FilesToOpen { get; private set; }

		public Form MainForm
		{
			get { return mainForm; }
		}

		/// <summary>
		/// Starts the program, showing the splash logo while it starts, and runs the message loop
		/// until the main window closes.
		/// </summary>
		public void Run()
		{
			Form splash = null;
			Image logo = initParameters.SplashSettings.SplashLogo;
			if (logo != null) {
				// A borderless form sized to the logo, which serves only as the splash.
				splash = new Form {
					FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.CenterScreen,
					ClientSize = logo.Size, BackgroundImage = logo, ShowInTaskbar = false
				};
				splash.Show();
				// Update paints the splash at once, because no message loop runs yet to process
				// its paint message.
				splash.Update();
			}
			try {
				Start();
			}
			finally {
				// The splash is disposed even when Start throws. The exception then propagates and
				// the message loop never starts.
				if (splash != null)
					splash.Dispose();
			}
			// This blocks until mainForm closes. The form was created inside Start.
			Application.Run(mainForm);
		}

		/// <summary>
		/// Everything Run does before the message loop; the main form is shown at the end.
		/// </summary>
		public void Start()
		{
			// This step must come first: it creates mainForm and commandBars, and every later step
			// reads services from ServiceManager.
			RegisterServices();
			OnStarting();
			// The container passed here is the same object registered as IFeatureService, so
			// features added here are visible to later IsAvailable checks.
			InitializeFeatures(features);
			Tracer.Init();
			InitializeCommands();
			RegisterCommandHandlers();

			// The bars are built only after the subclass has added its commands and handlers, so
			// those are included.
			commandBars.Build(mainForm.MenuStrip, mainForm.ToolbarPanel);
			settingsController = CreateSettingsController();
			// The layout is applied before the form is shown, so the default tool windows are
			// already tabs at the first paint.
			settingsController.ResetWindowsLayout();
			IToolWindow initial = settingsController.GetInitialToolWindow();
			mainForm.Show();
			if (initial != null)
				initial.Activate();
			RestoreOpenDocuments();
			// By this point the form is visible and the saved documents have been reopened.
			OnStarted();
			Application.Idle += Application_Idle;
			// FormClosing fires before FormClosed, and StudioMainForm.OnFormClosed closes all
			// documents. The document list therefore has to be captured here, while the documents
			// are still open.
			mainForm.FormClosing += (s, e) => SaveOpenDocuments();
			mainForm.FormClosed += (s, e) => {
				// Both idle handlers are detached, since only one of them may be attached at this
				// point. Removing a handler that was never added does nothing.
				Application.Idle -= Application_Idle;
				Application.Idle -= UpdateCommandBars;
			};
		}

		private static void Register(Type serviceType, object service)
		{
			// Removing the old service first makes this registration replace any earlier one for
			// the same type.
			ServiceManager.RemoveService(serviceType);
			ServiceManager.AddService(serviceType, service);
		}

		private static void Register(Type serviceType, ServiceCreatorCallback creator)
		{
			ServiceManager.RemoveService(serviceType);
			ServiceManager.AddService(serviceType, creator);
		}

		private void RegisterServices()
		{
			registryRoot = GetRegistryRoot(RegistryHive.CurrentUser);
			recentFiles.LoadFromRegistry(Registry.CurrentUser, registryRoot + RecentFilesKey);
			mainForm = new StudioMainForm { Text = initParameters.MainFormCaption };
			ServiceManager.MainWindow = mainForm;
			// The same synchronizer instance is registered and also handed to
			// AsyncOperationService.
			var syncInvoke = new SynchronizeInvokeEx();
			Register(typeof(IShell), this);
			Register(typeof(IRecentFileProvider), this);
			Register(typeof(ISynchronizeInvokeEx), syncInvoke);
			Register(typeof(IAsyncOperationService), new AsyncOperationService(syncInvoke));
			Register(typeof(IFeatureService), features);
			Register(typeof(IOptionsService), new OptionsService(registryRoot));
			Register(typeof(IMessageService), new MessageService(ApplicationName));
			Register(typeof(ICommandService), new CommandService(this));
			Register(typeof(ICommandBarService), commandBars = new CommandBarService());
			Register(typeof(IUIContextsService), new UIContextsService());
			// The service manages the main form's tab control and uses the form as owner for
			// dialogs.
			Register(typeof(IWindowService), new WindowService(mainForm.Windows, mainForm));
			Register(typeof(IStatusBar), mainForm);
			var documents = new DocumentService();
			// This factory handles Guid.Empty, the editor id that OpenFile passes to
			// CreateDocument, so every file opens as a TextDocument. A new document is not read
			// from disk.
			documents.RegisterEditorFactory(Guid.Empty, (moniker, view, data, hierarchy, item, isNew) => {
				var document = new TextDocument(moniker);
				if (!isNew)
					document.Load(moniker);
				return document;
			});
			Register(typeof(IDocumentService), documents);
			Register(typeof(IFileChangeService), new FileChangeService());
			Register(typeof(IModuleService), new ModuleService());
			Register(typeof(IWaitService), new WaitService());
			Register(typeof(IEventService), new EventService());
			Register(typeof(IGlobalsService), new GlobalsService());
			// A creator callback is registered here, so the repository is built when it is
			// requested rather than now.
			Register(typeof(IImageRepository), (container, type) => new ImageRepository());
		}

		/// <summary>
		/// Keeps the files of the open documents whose extension is restorable beside the recent
		/// files, the active one as the key's default value.
		/// </summary>
		private void SaveOpenDocuments()
		{
			// The RestoreDocuments feature exists only if a subclass added it in
			// InitializeFeatures.
			if (!ServiceManager.Features.IsAvailable(OptionGroups.RestoreDocuments))
				return;
			// The option holds extensions without dots, separated by '|'. For example, with
			// "sql|txt", the file "a.SQL" gives ".SQL", then "SQL" after trimming, which matches
			// because the comparison ignores case.
			string[] types = ((string)ServiceManager.Options.GetValue(OptionGroups.RestoreDocuments, Options.RestorableFileTypes)).Split('|');
			var active = ServiceManager.Windows.ActiveWindow;
			// MaxCount is int.MaxValue, so no open document is dropped from the list.
			var openDocuments = new MruList { MaxCount = int.MaxValue, IgnoreCase = true };
			foreach (IDocument document in ServiceManager.Documents.Cast<IDocument>().Reverse())
				if (types.Contains(Path.GetExtension(document.FileName).TrimStart('.'), StringComparer.OrdinalIgnoreCase)) {
					openDocuments.AddItem(document.FileName);
					// The active window's file is stored as the key's default value, which
					// RestoreOpenDocuments reads back.
					if (document.Window != null && document.Window == active)
						openDocuments.DefaultValue = document.FileName;
				}
			// The list is written under registryRoot + "Open Documents", next to the recent files.
			openDocuments.SaveToRegistry(Registry.CurrentUser, registryRoot + OpenDocumentsKey);
		}

		/// <summary>
		/// Reopens the documents kept at the last exit that still exist, as File > Open does.
		/// </summary>
		private void RestoreOpenDocuments()
		{
			// Restoring needs both the feature and the RestoreOpenDocuments option. The option
			// value is cast to bool, so it must be stored as a bool.
			if (!ServiceManager.Features.IsAvailable(OptionGroups.RestoreDocuments)
				|| !(bool)ServiceManager.Options.GetValue(OptionGroups.RestoreDocuments, Options.RestoreOpenDocuments))
				return;
			var openDocuments = new MruList { MaxCount = int.MaxValue, IgnoreCase = true };
			openDocuments.LoadFromRegistry(Registry.CurrentUser, registryRoot + OpenDocumentsKey);
			// Files deleted since the last exit are skipped. Going through OpenFile also puts each
			// file into the recent files and activates its new window.
			foreach (string fileName in openDocuments.ItemList.Cast<string>().Where(File.Exists))
				OpenFile(fileName, null);
			IDocument active = ServiceManager.Documents.FindDocument(openDocuments.DefaultValue);
			// Without the ActivateLastActiveWindow option, the last file reopened stays active,
			// because each new document window activates itself.
			if (active != null && active.Window != null && (bool)ServiceManager.Options.GetValue(OptionGroups.RestoreDocuments, Options.ActivateLastActiveWindow))
				active.Window.Activate();
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			// The handler removes itself, so OnFirstIdle runs only once. From then on, every idle
			// event refreshes the command bars instead.
			Application.Idle -= Application_Idle;
			Application.Idle += UpdateCommandBars;
			OnFirstIdle();
		}

		private void UpdateCommandBars(object sender, EventArgs e)
		{
			commandBars.UpdateItems();
		}

		#region Life cycle

		protected virtual void OnStarting()
		{
		}

		protected virtual void InitializeFeatures(IFeaturesContainer featuresContainer)
		{
		}

		/// <summary>
		/// Adds the shell's own menus, toolbar and commands.
		/// </summary>
		public virtual void InitializeCommands()
		{
			ICommandBarService bars = ServiceManager.CommandBars;
			ICommandService commands = ServiceManager.Commands;
			// The menu order values leave gaps (100, 300, 800, 900, 1000), so menus added later
			// can be placed between these ones.
			bars.AddCommandBar(CommandBarType.MainMenu, CommandBars.MenuMain, null, null, 0, true, null, null, Guid.Empty);
			bars.AddCommandBar(CommandBarType.Menu, CommandBars.MenuFile, ShellSR.FileMenu, CommandBars.MenuMain, 100, true, null, null, Guid.Empty);
			bars.AddCommandBar(CommandBarType.Menu, CommandBars.MenuView, ShellSR.ViewMenu, CommandBars.MenuMain, 300, true, null, null, Guid.Empty);
			bars.AddCommandBar(CommandBarType.Menu, CommandBars.MenuTools, ShellSR.ToolsMenu, CommandBars.MenuMain, 800, true, null, null, Guid.Empty);
			bars.AddCommandBar(CommandBarType.Menu, CommandBars.MenuWindow, ShellSR.WindowMenu, CommandBars.MenuMain, 900, true, null, null, Guid.Empty);
			bars.AddCommandBar(CommandBarType.Menu, CommandBars.MenuHelp, ShellSR.HelpMenu, CommandBars.MenuMain, 1000, true, null, null, Guid.Empty);
			bars.AddCommandBar(CommandBarType.Toolbar, CommandBars.ToolbarStandard, ShellSR.StandardToolbar, null, 0, true, null, null, Guid.Empty);

			commands.AddCommand(Commands.Open, CommandGroups.Standard, CommandCategories.File, ShellSR.OpenCmdText, ShellSR.OpenCmdTooltip, -1, CommandBehaviour.Standard);
			commands.AddCommand(Commands.Exit, CommandGroups.Standard, CommandCategories.File, ShellSR.ExitCmdText, ShellSR.ExitCmdTooltip, -1, CommandBehaviour.None);
			commands.AddCommand(Commands.ResetWindowsLayout, CommandGroups.Standard, CommandCategories.Window, ShellSR.ResetWindowsLayoutCmdText, ShellSR.ResetWindowsLayoutCmdTooltip, -1, CommandBehaviour.None);
			commands.AddCommand(Commands.CheckUpdates, CommandGroups.Standard, CommandCategories.Help, ShellSR.CheckUpdatesCmdText, ShellSR.CheckUpdatesCmdTooltip, -1, CommandBehaviour.None);

			bars.AddBarControl(CommandBarControlType.Button, Commands.Open, CommandGroups.Standard, CommandBars.MenuFile, 100);
			// With order 9000 and BeginGroup, Exit sits last among these File items, after a
			// separator.
			bars.AddBarControl(CommandBarControlType.Button, Commands.Exit, CommandGroups.Standard, CommandBars.MenuFile, 9000, CommandBarItemFlags.BeginGroup);
			bars.AddBarControl(CommandBarControlType.Button, Commands.ShowStartPage, CommandGroups.Standard, CommandBars.MenuView, 100);
			bars.AddBarControl(CommandBarControlType.Button, Commands.ResetWindowsLayout, CommandGroups.Standard, CommandBars.MenuWindow, 100);
			bars.AddBarControl(CommandBarControlType.Button, Commands.CheckUpdates, CommandGroups.Standard, CommandBars.MenuHelp, 100);
			bars.AddBarControl(CommandBarControlType.Button, Commands.Open, CommandGroups.Standard, CommandBars.ToolbarStandard, 100);
		}

		protected virtual void RegisterCommandHandlers()
		{
			RegisterCommandHandlers(Commands.Open, CommandGroups.Standard, Open_Invoke, null);
			// Closing the form goes through FormClosing, which saves the open-document list, and
			// then OnFormClosed, which closes the documents.
			RegisterCommandHandlers(Commands.Exit, CommandGroups.Standard, (ICommand c, ref CommandStatus s, object a) => mainForm.Close(), null);
			RegisterCommandHandlers(Commands.ResetWindowsLayout, CommandGroups.Standard,
				(ICommand c, ref CommandStatus s, object a) => settingsController.ResetWindowsLayout(), null);
			// The update handler disables the command while a check is already running.
			RegisterCommandHandlers(Commands.CheckUpdates, CommandGroups.Standard,
				(ICommand c, ref CommandStatus s, object a) => UpdateHelper.CheckForUpdates(ProductInfo), CheckUpdates_Update);
		}

		protected virtual void OnStarted()
		{
		}

		protected virtual void OnFirstIdle()
		{
		}

		/// <summary>
		/// The default controller reads its layout from the resource assembly and resource name in
		/// the init parameters.
		/// </summary>
		protected virtual StudioUserSettingsController CreateSettingsController()
		{
			return new StudioUserSettingsController {
				DefaultLayoutResourceAssembly = initParameters.DefaultLayoutResourceAssembly,
				DefaultLayoutResourceName = initParameters.DefaultLayoutResourceName
			};
		}

		protected virtual void CheckUpdates_Update(ICommand cmd, ref CommandStatus status, object args)
		{
			cmd.Enabled = !UpdateHelper.CheckUpdatesStarted;
		}

		#endregion

		#region IRecentFileProvider Members

		public event EventHandler ListChanged
		{
			add { recentFiles.MruListChanged += new MruList.MruListChangedEventHandler(value); }
			remove { recentFiles.MruListChanged -= new MruList.MruListChangedEventHandler(value); }
		}

		public IEnumerable<string> RecentFiles
		{
			get { return recentFiles.ItemList.Cast<string>(); }
		}

		public bool OpenRecentFile(string path, string view)
		{
			return OpenFile(path, view);
		}

		#endregion

		private void Open_Invoke(ICommand command, ref CommandStatus status, object args)
		{
			// The dialog is disposed when the using block ends, whichever button the user picks.
			using (var dialog = new OpenFileDialog { Filter = ShellSR.OpenFileFilter }) {
				if (dialog.ShowDialog(mainForm) == DialogResult.OK)
					OpenFile(dialog.FileName, null);
			}
		}

		/// <summary>
		/// Opens the file in a document window, or activates the window it is already open in;
		/// false when it can't be opened.
		/// </summary>
		public virtual bool OpenFile(string fileName, string view)
		{
			try {
				// Looking the file up first means an already open file reuses its document instead
				// of getting a second one. Creating a document uses the Guid.Empty factory
				// registered in RegisterServices.
				IDocument document = ServiceManager.Documents.FindDocument(fileName)
					?? ServiceManager.Documents.CreateDocument(fileName, view, Guid.Empty, false, null, null, null, false);
				// A null document returns false without showing any message.
				if (document == null)
					return false;
				// CreateDocumentWindow activates the new window itself, so only an existing window
				// needs an explicit Activate.
				if (document.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(document);
				else
					document.Window.Activate();
				// The recent files are updated and written to the registry on every successful
				// open, including one that only reactivates an already open file.
				recentFiles.AddItem(fileName);
				recentFiles.SaveToRegistry(Registry.CurrentUser, registryRoot + RecentFilesKey);
				return true;
			}
			catch (IOException e) {
				ServiceManager.TraceException(this, e);
				ServiceManager.Messages.ShowError(mainForm, ShellSR.CannotOpenFile, fileName);
				return false;
			}
			catch (UnauthorizedAccessException e) {
				ServiceManager.TraceException(this, e);
				ServiceManager.Messages.ShowError(mainForm, ShellSR.CannotOpenFile, fileName);
				return false;
			}
		}
	}
}
