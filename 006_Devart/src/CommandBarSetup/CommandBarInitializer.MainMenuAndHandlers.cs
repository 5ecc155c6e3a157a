/*
 * Builds the application's main menu bar, adds two entries to the database popup of the standard
 * main menu, and binds command names to static handlers on a given command target.
 * RegisterMainCommandBar creates the bar named "MenuBar" before adding controls that name it as
 * their parent. RegisterAllHandlers pairs each command name with an execute handler and a status
 * handler, which is either EnableCommand or null. Some pairs are registered only when a feature is
 * available. The handlers hold no state of their own; they reach documents, windows, commands and
 * connections through ServiceManager.
 */
using Devart.SytaTor;
using Devart.Shell;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CommandBarSetup
{
	internal partial class CommandBarInitializer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RegisterMainCommandBar()
		{
			ICommandBarService commandBars = ServiceManager.CommandBars;
			// The bar must exist before the controls below refer to it by the "MenuBar" string;
			// the fifth argument rises from 10 to 340 in the order the controls are added.
			commandBars.AddCommandBar(CommandBarType.MainMenu, "MenuBar", string.Empty, string.Empty, 0, false, string.Empty, string.Empty, Guid.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdFile", "Command", "MenuBar", 10, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdEdit", "Command", "MenuBar", 20, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdData", "mnuData", "MenuBar", 110, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdView", "mnuData", "MenuBar", 120, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdTools", "mnuData", "MenuBar", 130, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdWindow", "mnuData", "MenuBar", 140, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdHelp", "mnuData", "MenuBar", 210, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdProject", "mnuData", "MenuBar", 220, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdServer", "mnuData", "MenuBar", 230, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdAnalyzers", "mnuData", "MenuBar", 310, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdDataGenerator", "mnuData", "MenuBar", 320, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdChart", "mnuData", "MenuBar", 330, string.Empty);
			commandBars.AddBarControl(CommandBarControlType.Command, "cmdDiagram", "DataGeneratorCommands.MenuBar.Diagram", "MenuBar", 340, string.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddPrimaryBarControl()
		{
			// Uses 1510, next to the 1520 used for "mnuSchemaCompare" in AddSecondaryBarControl
			// under the same popup.
			ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Command, "mnuDataCompare", "mnuDataCompare", "Popup.StandardMainMenu.DatabaseMenu", 1510, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddSecondaryBarControl()
		{
			ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Command, "mnuSchemaCompare", "mnuSchemaCompare", "Popup.StandardMainMenu.DatabaseMenu", 1520, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RegisterAllHandlers(ICommandTarget target)
		{
			// Both show-main-window names share ForwardToTargetCommand, which maps each incoming
			// name to a target command.
			target.RegisterCommandHandlers("cmdShowMainWindow", "Command", ForwardToTargetCommand, EnableCommand);
			target.RegisterCommandHandlers("cmdShowMainWindow1", "Command", ForwardToTargetCommand, EnableCommand);
			// Feature availability is checked once, when this method runs; a feature that becomes
			// available later gets no handler from here.
			if (ServiceManager.Features.IsAvailable("DataCompare"))
			{
				target.RegisterCommandHandlers("mnuDataCompare_cmdDataCompare", "Command", ForwardToTargetCommand, EnableCommand);
			}
			if (ServiceManager.Features.IsAvailable("SchemaCompare"))
			{
				target.RegisterCommandHandlers("cmdSqlSearch", "Command", OpenNewSqlDocument, EnableCommand);
			}
			if (ServiceManager.Features.IsAvailable("SqlSearchTool"))
			{
				target.RegisterCommandHandlers("InitialView_cmdLinesText_OpenedDataCompare", "Command", ShowSqlSearchWindow, EnableCommand);
			}
			if (ServiceManager.Features.IsAvailable("cmdSchemaCompare"))
			{
				// This pair and the next one register a null status handler instead of
				// EnableCommand.
				target.RegisterCommandHandlers("InitialView_cmdLinesText_OpenedSchemaCompare", "Command", InvokeNamedCommand, null);
			}
			target.RegisterCommandHandlers("cmdCloseAllCompareViews", "Command", CloseUnmodifiedDocuments, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void EnableCommand(ICommand command, ref CommandStatus status, object parameter)
		{
			// Sets Visible to true and assigns the same value to Enabled; the status argument is
			// not touched.
			command.Enabled = (command.Visible = true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ForwardToTargetCommand(ICommand e, ref CommandStatus f, object o)
		{
			// A null target name after the checks below means the command name was not recognized.
			string targetName = null;
			string collectionName = null;
			string name = e.Name;
			if (name == "cmdShowMainWindow")
			{
				targetName = "cmdShowMainWindow";
				collectionName = "Command";
			}
			else if (name == "cmdShowMainWindow1")
			{
				// The "1" alias forwards to the same command and collection as
				// "cmdShowMainWindow".
				targetName = "cmdShowMainWindow";
				collectionName = "Command";
			}
			else if (name == "mnuDataCompare_cmdDataCompare")
			{
				targetName = "cmdDataCompare";
				// Unlike the other two, this target is looked up in a different collection.
				collectionName = "DatabaseMenu.Commands";
			}
			if (targetName != null)
			{
				ICommand command = ServiceManager.Commands.FindCommand(targetName, collectionName);
				// A command that names itself as the target is not invoked again, which would
				// re-enter this handler without end.
				if (command != null && command != e)
				{
					// The invoked command's own status becomes this handler's result, and the
					// original parameter is passed through.
					f = ((ICommandTarget)ServiceManager.Commands).InvokeCommand(command, o);
					return;
				}
			}
			// Reached for an unknown name, when the target command is not found or when it is the
			// invoking command itself; the status is left unchanged.
			f = CommandStatus.NotHandled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void CloseUnmodifiedDocuments(ICommand command, ref CommandStatus status, object parameter)
		{
			// Only documents that are unmodified and have a non-empty file name are gathered; all
			// others stay open.
			IDocumentService documentService = ServiceManager.Documents;
			List<IDocument> list = new List<IDocument>();
			foreach (IDocument item in documentService)
			{
				if (!item.Modified)
				{
					string fileName = item.FileName;
					if (!string.IsNullOrEmpty(fileName))
					{
						list.Add(item);
					}
				}
			}
			// Runs even when no document matched, so the list passed here may be empty.
			documentService.CloseDocuments(list, SaveOptions.DontSave);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OpenNewSqlDocument(ICommand command, ref CommandStatus status, object parameter)
		{
			// The moniker is built from an empty string and the "SQL Search" title.
			IDocument iDocument = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, "SQL Search"), "SQL Search", Guid.Empty, true, null, null, null);
			// Profiling mode is turned on only if the new document implements IQueryProfilable;
			// otherwise the step is skipped.
			IQueryProfilable iQueryProfilable = iDocument as IQueryProfilable;
			if (iQueryProfilable != null)
			{
				iQueryProfilable.IsProfilingModeActive = true;
			}
			// The window is created before the "Query" view is opened on the document.
			ServiceManager.Windows.CreateDocumentWindow(iDocument);
			iDocument.OpenView(iDocument.Views["Query"]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ShowSqlSearchWindow(ICommand command, ref CommandStatus status, object parameter)
		{
			// A Guid parameter is a provider id; any other value leaves Guid.Empty, which turns
			// off the provider switch below.
			Guid providerId = Guid.Empty;
			if (parameter is Guid)
			{
				providerId = (Guid)parameter;
			}
			IToolWindow iToolWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.SqlSearch);
			// Throws InvalidCastException if the hosted control is some other non-null type; a
			// null control skips all the work.
			Devart.SytaTor.SqlSearch.Interfaces.ISearchToolWindow iSearchToolWindow = (Devart.SytaTor.SqlSearch.Interfaces.ISearchToolWindow)iToolWindow.HostedControl;
			if (iSearchToolWindow != null)
			{
				IDataConnectionSupport iDataConnectionSupport = null;
				string database = null;
				// The finally block activates the tool window even if resolving the explorer
				// service or initializing the search throws.
				try
				{
					IExplorerService iExplorerService = IocContainerExtentions.Resolve<IExplorerService>(ServiceManager.Container, new object[0]);
					// With a current connection, its database is used by default, and a selected
					// database node on that connection overrides it.
					if (iExplorerService.CurrentConnection != null)
					{
						iDataConnectionSupport = iExplorerService.CurrentConnection.ConnectionSupport;
						database = iDataConnectionSupport.Database;
						if (iExplorerService.HierarchyWindow.SelectedNodes != null && iExplorerService.HierarchyWindow.SelectedNodes.Count > 0)
						{
							INode node = iExplorerService.HierarchyWindow.SelectedNodes[0];
							IDbObject dbObject = null;
							// Walks up from the first selected node to the nearest ancestor whose
							// object is a database.
							while (node != null && ((dbObject = (node.NodeObject as IDbObject)) == null || dbObject.ObjectType != "DATABASE"))
							{
								node = node.ParentNode;
							}
							// The database node's name is used as the database only when it belongs
							// to the current connection.
							if (node != null && dbObject != null && dbObject.ConnectionSupport == iDataConnectionSupport)
							{
								database = dbObject.Name;
							}
						}
						else if (providerId != Guid.Empty && iDataConnectionSupport.Provider != providerId)
						{
							iDataConnectionSupport = ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(providerId).ConnectionSupport;
							database = iDataConnectionSupport.Database;
						}
					}
					else if (iExplorerService.HierarchyWindow != null && iExplorerService.HierarchyWindow.SelectedNodes != null && iExplorerService.HierarchyWindow.SelectedNodes.Count > 0)
					{
						// With no current connection, the first selected node is used only if it
						// is itself a connection; otherwise the connection support and database
						// stay null.
						IDataConnection dataConnection = iExplorerService.HierarchyWindow.SelectedNodes[0] as IDataConnection;
						if (dataConnection != null)
						{
							iDataConnectionSupport = dataConnection.ConnectionSupport;
							database = iDataConnectionSupport.Database;
						}
					}
					iSearchToolWindow.InitializeSearch(Devart.SytaTor.ObjectSearchMode.OnePage, iDataConnectionSupport, database);
				}
				finally
				{
					iToolWindow.Activate();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InvokeNamedCommand(ICommand command, ref CommandStatus status, object parameter)
		{
			// Ignores all three of its arguments and always invokes the same named command.
			ServiceManager.Commands.InvokeCommand("cmdSchemaCompare", "cmdSchemaCompare", null);
		}

		/// <summary>
		/// Every other member of this part of the class is static.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CommandBarInitializer()
		{
		}
	}

}
