/*
 * Studio shell host that customises startup and command setup. It adds base features, registers
 * start-page and new-object commands with matching handlers, and installs a command filter driven
 * by license events. On first idle, it either opens FilesToOpen or carries out the Shell
 * StartupAction option. If that option's action is not handled, it falls back once to the option's
 * default and writes the default back. License validation is triggered from OnFirstIdle.
 * Afterwards, OnAfterFirstIdle prompts for a connection when none exist.
 */
using Devart.Shell.Studio;
using System;
using Devart.Shell;
using Devart.Shell.Utils;
using System.Windows.Forms;
using Devart.SytaTor.Trial;
using UserSettings;

using ServiceManager = Devart.Shell.ServiceManager;

namespace ShellHost {
	internal class AppStudioShell: Devart.Shell.Studio.StudioShell {
		/// <summary>
		/// Assigned in SetupFilterCommands during OnStarted, before the license event subscription
		/// that reads it.
		/// </summary>
		private CommandFilter filterCommands;

		public AppStudioShell(StudioInitParameters initParameters): base(initParameters) {
		}

		protected override void OnStarting() {
			base.OnStarting();
			ServiceManager.Globals["HideNavigationBarOptions"] = true;
		}

		protected virtual void LoadLastProject() {
			ServiceManager.Wait.Start();
			try {
				ICommandService commands = ServiceManager.Commands;
				// Looks up the first recent-project entry, "RecentProject0" in group Project, and
				// invokes it only if its update succeeds and leaves it enabled. Wait.Stop in
				// finally runs even if the command throws.
				ICommand cmd = commands.FindCommand("RecentProject" + 0.ToString(), "Project");
				if(cmd != null && commands.UpdateCommand(cmd, null) == CommandStatus.Succeeded && cmd.Enabled) {
					commands.InvokeCommand(cmd, null);
				}
			}
			finally {
				ServiceManager.Wait.Stop();
			}
		}

		protected override StudioUserSettingsController CreateSettingsController() {
			StudioInitParameters initParams = (StudioInitParameters)InitParameters;
			// The cast requires InitParameters to be a StudioInitParameters. The layout assembly
			// and resource name are copied into the custom controller.
			return new UserSettingsController() { DefaultLayoutResourceAssembly = initParams.DefaultLayoutResourceAssembly, DefaultLayoutResourceName = initParams.DefaultLayoutResourceName };
		}

		protected override void InitializeFeatures(IFeaturesContainer featuresContainer) {
            base.InitializeFeatures(featuresContainer);
			featuresContainer.AddFeature("Options");
			featuresContainer.AddFeature("Output");
			featuresContainer.AddFeature("ErrorList");
			featuresContainer.AddFeature("WebBrowser");
			featuresContainer.AddFeature("Shortcuts");
			featuresContainer.AddFeature("TextEditorAdvancedFontsColors");
			featuresContainer.AddFeature("FindReplace");
			featuresContainer.AddFeature("RestoreDocuments");
			featuresContainer.AddFeature("Notification");
			featuresContainer.AddFeature("SqlDocumentsOptions");
			// Without StartPage, the start-page branches in OnFirstIdle, InitializeCommands and
			// RegisterCommandHandlers are all skipped.
			if(!WinUtils.IsWine())
				featuresContainer.AddFeature("StartPage");
		}

		protected override void OnFirstIdle() {
			ActivateExplorer();
			StartupActionKind startupValue = (StartupActionKind)ServiceManager.Options.GetValue("Shell", "StartupAction");
			if(ServiceManager.Features.IsAvailable("StartPage")) {
				// AlwaysShowStartPageAtStartup overrides the stored option for this run only; it
				// is not written back here.
				if(ServiceManager.Features.IsAvailable("AlwaysShowStartPageAtStartup"))
					startupValue = StartupActionKind.DisplayStartPage;
				if(startupValue == StartupActionKind.DisplayStartPage) {
					IToolWindow startPage = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.ToolWindows.StartPage);
					if(startPage != null) {
						startPage.Tabbed = true;
						startPage.Activate();
					}
				}
			}

			// When FilesToOpen has entries, each file is opened and the startup-action loop is
			// skipped entirely. ValidateLicense(true) runs once for each file that OpenFile
			// reports as not opened.
			if(FilesToOpen != null && FilesToOpen.Count > 0) {
				startupValue = StartupActionKind.DisplayEmptyEnvironment;
				foreach(string fileName in FilesToOpen) {
					if(!OpenFile(fileName, null)) {
						ILicenseInfo licInfo = ProductInfo as ILicenseInfo;
						if(licInfo != null)
							licInfo.ValidateLicense(true);
					}
				}
			}
			else {
				while(true) {
					// The license is validated before every action except the two comparison
					// actions, and again on a fallback pass.
					if(startupValue != StartupActionKind.NewDataComparison && startupValue != StartupActionKind.NewSchemaComparison) {
						ILicenseInfo licInfo = ProductInfo as ILicenseInfo;
						if(licInfo != null)
							licInfo.ValidateLicense(true);
					}
					bool handled = true;
					switch(startupValue) {
						case StartupActionKind.DisplayEmptyEnvironment:
							break;

						case StartupActionKind.OpenLastProject:
							if(ServiceManager.Modules.IsModuleRegistered(Devart.SytaTor.CommonModules.ProjectsGuid))
								LoadLastProject();
							break;

						case StartupActionKind.CreateNewSqlDocument:
							ServiceManager.Wait.Start();
							try {
								ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
							}
							finally {
								ServiceManager.Wait.Stop();
							}
							break;

						case StartupActionKind.CreateNewQuery:
							ServiceManager.Wait.Start();
							try {
								ServiceManager.Commands.InvokeCommand("NewQuery", "Standard", null);
							}
							finally {
								ServiceManager.Wait.Stop();
							}
							break;

						case StartupActionKind.NewDataComparison:
							ServiceManager.Wait.Start();
							try {
								ServiceManager.Commands.InvokeCommand("DataComparison", CompareCommandGroup, null);
							}
							finally {
								ServiceManager.Wait.Stop();
							}
							break;

						case StartupActionKind.NewSchemaComparison:
							ServiceManager.Wait.Start();
							try {
								ServiceManager.Commands.InvokeCommand("SchemaComparison", CompareCommandGroup, null);
							}
							finally {
								ServiceManager.Wait.Stop();
							}
							break;

						// DisplayStartPage, which was handled above, and any unknown value land
						// here. Example: stored DisplayStartPage with default
						// DisplayEmptyEnvironment. The first pass is unhandled, the option is
						// rewritten, and the second pass is handled. If the default equals the
						// current value, the loop stops after one pass, so it never runs more than
						// two passes.
						default:
							handled = false;
							break;
					}
					if(handled) break;
					StartupActionKind reset = (StartupActionKind)ServiceManager.Options.GetDefaultValue("Shell", "StartupAction");
					if(reset == startupValue) break;
					else {
						startupValue = reset;
						// Goes through the option group's SetValue, so the fallback replaces the
						// stored value.
						ServiceManager.Options.SetValue("Shell", "StartupAction", startupValue);
					}
				}
			}
			// Called for its side effect; the returned service is not kept.
			ServiceManager.GetService<IAnalyticsService>();
			OnAfterFirstIdle();
		}

		protected virtual string CompareCommandGroup {
			get { return "DatabaseCompare"; }
		}

		protected virtual void OnAfterFirstIdle() {
			Devart.SytaTor.IDataConnectionService service = ServiceManager.TryGetService<Devart.SytaTor.IDataConnectionService>();
			// Prompts only when the connection service exists and holds zero connections.
			if(service != null && service.Count == 0)
				PromptForConnection(service);
		}

		protected virtual void PromptForConnection(Devart.SytaTor.IDataConnectionService service) {
			service.PromptAndAddConnection(Guid.Empty, true);
		}

		public override void InitializeCommands() {
			base.InitializeCommands();
			CommandBarSetup.CommandBarInitializer.AddCommands();
			TrialUI.SetupUI(2010, true);

			ICommandBarService commandBars = ServiceManager.CommandBars;
			ICommandService commands = ServiceManager.Commands;

			if(ServiceManager.Features.IsAvailable("StartPage")) {
				commands.AddCommand("ShowStartPage", "Standard", "View", ShellSR.ViewStartPageCmdText,
					ShellSR.ViewStartPageCmdTooltip, 23, CommandBehaviour.None);
			}

			// Uses the same condition as RegisterCommandHandlers, so both commands get handlers.
			// NewObjectNew goes into CRDatabaseMenu, and NewObject becomes a split button on
			// ToolbarStandard that opens PopupNewObject, which also lists NewObject.
			if(ServiceManager.Features.IsAvailable("DbObjectEditors") && IsCommandAllowed("NewObject", "Standard")) {
				commands.AddCommand("NewObject", "Standard", "File", Devart.SytaTor.StudioSR.NewObjectCmdText,
					Devart.SytaTor.StudioSR.NewObjectCmdToolTip, 802, CommandBehaviour.Standard);
				commands.AddCommand("NewObjectNew", "Standard", "File", Devart.SytaTor.SR.NewObjectNewCmdText,
					Devart.SytaTor.SR.NewObjectNewCmdToolTip, 802, CommandBehaviour.Standard);
				commands.AddCommand("NewObjectPopup", "Standard", null, null, null, -1, CommandBehaviour.None);
				commandBars.AddBarControl(CommandBarControlType.Button, "NewObjectNew", "Standard", "CRDatabaseMenu", 120, null, CommandBarItemFlags.None);
				commandBars.AddBarControl(CommandBarControlType.SplitButton, "NewObject", "Standard", "ToolbarStandard", 530, "PopupNewObject", CommandBarItemFlags.None);
				commandBars.AddCommandBar(CommandBarType.Popup, "PopupNewObject", null, null, 0, false, "NewObjectPopup", "Standard", Guid.Empty);
				commandBars.AddBarControl(CommandBarControlType.Button, "NewObject", "Standard", "PopupNewObject", 1010, null, CommandBarItemFlags.None);
			}
		}

		protected override void RegisterCommandHandlers() {
			base.RegisterCommandHandlers();
			CommandBarSetup.CommandBarInitializer.RegisterAllHandlers(this);
			if(ServiceManager.Features.IsAvailable("DbObjectEditors") && IsCommandAllowed("NewObject", "Standard")) {
				RegisterCommandHandlers("NewObject", "Standard", OnNewObjectExecute, OnNewObjectUpdate);
				RegisterCommandHandlers("NewObjectNew", "Standard", OnNewObjectExecute, OnNewObjectUpdate);
			}
			if(ServiceManager.Features.IsAvailable("StartPage"))
				RegisterCommandHandlers("ShowStartPage", "Standard", OnShowStartPageExecute, null);
			TrialUI.RegisterCommandHandlers(this);
		}

		protected override void OnStarted() {
			SetupFilterCommands();
			base.OnStarted();
		}

		private void SetupFilterCommands() {
			// The filter starts enabled and is turned off when a LicenseInfoEvent reports
			// IsLicensed.
			filterCommands = new CommandFilter(ProductInfo);
			((IFilterCommands)ServiceManager.Commands).AddCommandsFilter(filterCommands);
			ServiceManager.Events.GetEvent<LicenseInfoEvent>().Subscribe(LicenseInfoEventHandler);
			filterCommands.Enabled = true;
		}

		private void LicenseInfoEventHandler(LicenseInfoEventArgs args) {
			// Licensed turns the filter off; not licensed turns it back on.
			filterCommands.Enabled = !args.IsLicensed;
		}

		private void ActivateExplorer() {
			if(ServiceManager.Windows != null && ServiceManager.Windows.ActiveWindow == null) {
				IToolWindow explorer = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.ToolWindows.Explorer);
				// Activates the Explorer only when no window is active and the Explorer is
				// visible, not auto-hidden and not tabbed.
				if(explorer != null && explorer.Visible && !explorer.AutoHides && !explorer.Tabbed)
					ServiceManager.Windows.ActiveWindow = explorer;
			}
		}

		/// <summary>
		/// While Enabled, UpdateCommand disables every command passed to it and returns Succeeded,
		/// and InvokeCommand returns Succeeded without doing anything. When Enabled is off, both
		/// return Disabled. Handler registration is a no-op.
		/// </summary>
		private class CommandFilter: ICommandTarget {
			private readonly IProductInfo productInfo;
			private bool enabled;

			public CommandFilter(IProductInfo productInfo) {
				this.productInfo = productInfo;
			}

			public string ShortcutContext {
				get { return String.Empty; }
			}

			public bool Enabled {
				get { return enabled; }
				internal set { enabled = value; }
			}

			public void RegisterCommandHandlers(string commandName, string group, CommandHandler execHandler, CommandHandler updateHandler) { }

			public CommandStatus InvokeCommand(ICommand command, object parameter) {
				return Enabled ? CommandStatus.Succeeded : CommandStatus.Disabled;
			}

			public CommandStatus UpdateCommand(ICommand command, object parameter) {
				if(Enabled) {
					command.Enabled = false;
					return CommandStatus.Succeeded;
				}
				return CommandStatus.Disabled;
			}
		}

		private static void OnShowStartPageExecute(ICommand command, ref CommandStatus status, object args) {
			IToolWindow startPage = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.ToolWindows.StartPage);
			if(startPage != null) {
				startPage.Activate();
			}
		}

		private static void OnNewObjectExecute(ICommand command, ref CommandStatus status, object args) {
			// Without a current connection, it asks the user and, on agreement, prompts to add
			// one. If the user declines or no connection results, it returns with the status
			// untouched.
			Devart.SytaTor.IDataConnection connection = Devart.SytaTor.SytaTorUtils.GetCurrentConnection(true);
			if(connection == null) {
				if(ServiceManager.Messages.AskQuestion(null, Devart.SytaTor.StudioSR.ConnectionRequired))
					connection = ServiceManager.GetService<Devart.SytaTor.IDataConnectionService>().PromptAndAddConnection(Guid.Empty, true);
				if(connection == null)
					return;
			}
			connection.ConnectionSupport.CreateDatabaseObject();
			status = CommandStatus.Succeeded;
		}

		private static void OnNewObjectUpdate(ICommand command, ref CommandStatus status, object args) {
			// Always visible and enabled, because the execute handler deals with a missing
			// connection itself.
			command.Visible = command.Enabled = true;
			status = CommandStatus.Succeeded;
		}

		protected virtual bool IsCommandAllowed(string commandName, string group) {
			// Only names starting with "NewObject" (ignoring case) are restricted, and only when
			// IdeType is not Studio. For example, "newobjectpopup" outside Studio gives false,
			// while "ShowStartPage" always gives true.
			return !commandName.StartsWith("NewObject", StringComparison.OrdinalIgnoreCase) || ServiceManager.Shell.IdeType == IdeType.Studio;
		}

		protected override void CheckUpdates_Update(ICommand cmd, ref CommandStatus status, object args) {
			cmd.Visible = true;
			// The command stays visible but is disabled while UpdateHelper.CheckUpdatesStarted is
			// true.
			cmd.Enabled = !UpdateHelper.CheckUpdatesStarted;
		}
	}
}
