/*
 * Builds the application's command-bar layout for several feature areas through the shared
 * command-bar service that ServiceManager exposes. Each public method handles one area: comparison
 * documents, the text editor, connections, code completion, SQL documents and the schema-export
 * menu entry. The UI-context service ties named bars to named contexts. Within a method, any bar
 * the method creates is added before the controls that target it. The static class keeps no state,
 * so the methods share only the services they reach through ServiceManager.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.Shell;
namespace CommandBarLayout
{
	/// <summary>
	/// Stateless holder of the layout routines; every call goes straight to services fetched from
	/// ServiceManager at that moment.
	/// </summary>
	internal static class CommandBarBuilder
	{
		/// <summary>
		/// NoInlining keeps the JIT from merging this body into its caller, so the method keeps its
		/// own frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddCompareCommandBars()
		{
			ICommandBarService commandBars = ServiceManager.CommandBars;
			IUIContextsService service = ServiceManager.GetService<IUIContextsService>();
					service.RegisterUIContext("Compare", Devart.SytaTor.UIContexts.CompareID);
					service.SetCommandBarAutoVisibility("Compare", "Compare");
			bool flag = true;
						// Gets the UI-context service again rather than reusing the local, then
						// ties the comparison menu to the same "Compare" context as the toolbar.
						ServiceManager.GetService<IUIContextsService>().SetCommandBarAutoVisibility("MenuCompare", "Compare");
			string @string = "CRMainMenu";
			int num = 22;
					// The local num is passed in the same argument slot where the filter popup
					// passes -1.
					commandBars.AddCommandBar(CommandBarType.Toolbar, "Compare", Devart.Shell.GlossaryRes.Comparison, null, num, false, null, null, Guid.Empty);
					commandBars.AddCommandBar(CommandBarType.MenuPopup, "PopupToolbarFilter", Devart.SytaTor.CompareSR.FilterCmdText, null, -1, true, null, null, Guid.Empty);
					commandBars.AddCommandBar(CommandBarType.Menu, "MenuCompare", Devart.SytaTor.CompareSR.ComparisonDocumentMenu, @string, 550, flag, null, null, Guid.Empty);
					commandBars.AddCommandBar(CommandBarType.Menu, "MenuCompareFilter", Devart.SytaTor.CompareSR.FilterCmdText, "MenuCompare", 520, true, "ComparisonFilter", "DocumentCompare", Guid.Empty);
					commandBars.AddBarControl(CommandBarControlType.Command, "ChangeComparison", "DocumentCompare", "Compare", 410, CommandBarItemFlags.BeginGroup);
					commandBars.AddBarControl(CommandBarControlType.Command, "Refresh", "DocumentCompare", "Compare", 420);
					commandBars.AddBarControl(CommandBarControlType.Command, "StopComparison", "DocumentCompare", "Compare", 430);
					commandBars.AddBarControl(CommandBarControlType.Command, "GenerateComparisonReport", "DocumentCompare", "Compare", 540);
					commandBars.AddBarControl(CommandBarControlType.DropDown, "ComparisonFilter", "DocumentCompare", "Compare", 520, "PopupToolbarFilter");
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterAll", "DocumentCompare", "PopupToolbarFilter", 520);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterDifferent", "DocumentCompare", "PopupToolbarFilter", 1010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterEqual", "DocumentCompare", "PopupToolbarFilter", 1020);
					// Combo box at position 510, so it sits just ahead of the filter dropdown at
					// 520; the extra 100 sets its size argument.
					commandBars.AddBarComboBox(CommandBarControlType.ComboBox, "SchemaComparisonGroupBy", "DocumentCompare", "Compare", 510, 100, true);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInTarget", "DocumentCompare", "PopupToolbarFilter", 1030);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInSource", "DocumentCompare", "PopupToolbarFilter", 1040);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInconsistent", "DocumentCompare", "PopupToolbarFilter", 1050);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterUnknown", "DocumentCompare", "PopupToolbarFilter", 1060);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterConflict", "DocumentCompare", "PopupToolbarFilter", 1070);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterValid", "DocumentCompare", "PopupToolbarFilter", 3010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInValid", "DocumentCompare", "PopupToolbarFilter", 3020);
					commandBars.AddBarControl(CommandBarControlType.Command, "Synchronize", "DocumentCompare", "Compare", 1030, CommandBarItemFlags.BeginGroup);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterSelected", "DocumentCompare", "PopupToolbarFilter", 2010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterUnSelected", "DocumentCompare", "PopupToolbarFilter", 2020);
					commandBars.AddBarControl(CommandBarControlType.Command, "ChangeComparison", "DocumentCompare", "MenuCompare", 510);
					commandBars.AddBarControl(CommandBarControlType.Command, "Refresh", "DocumentCompare", "MenuCompare", 530);
					commandBars.AddBarControl(CommandBarControlType.Command, "StopComparison", "DocumentCompare", "MenuCompare", 540);
					commandBars.AddBarControl(CommandBarControlType.Command, "GenerateComparisonReport", "DocumentCompare", "MenuCompare", 1008);
					commandBars.AddBarControl(CommandBarControlType.Command, "Synchronize", "DocumentCompare", "MenuCompare", 1010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ChangeSyncDirection", "DocumentCompare", "MenuCompare", 610);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterAll", "DocumentCompare", "MenuCompareFilter", 520);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterDifferent", "DocumentCompare", "MenuCompareFilter", 1010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterEqual", "DocumentCompare", "MenuCompareFilter", 1020);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInTarget", "DocumentCompare", "MenuCompareFilter", 1030);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInSource", "DocumentCompare", "MenuCompareFilter", 1040);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInconsistent", "DocumentCompare", "MenuCompareFilter", 1050);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterUnknown", "DocumentCompare", "MenuCompareFilter", 1060);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterConflict", "DocumentCompare", "MenuCompareFilter", 1070);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterValid", "DocumentCompare", "MenuCompareFilter", 3010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterInValid", "DocumentCompare", "MenuCompareFilter", 3020);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterSelected", "DocumentCompare", "MenuCompareFilter", 2010);
					commandBars.AddBarControl(CommandBarControlType.Command, "ComparisonFilterUnSelected", "DocumentCompare", "MenuCompareFilter", 2020);
					commandBars.AddBarControl(CommandBarControlType.Command, "SortColumnsAlphabetical", "TextCompare", "TextComparePopup", 340, string.Empty);
					// Added last, yet position 530 places it between the filter dropdown (520) and
					// the report command (540). Position, not call order, decides where it lands.
					commandBars.AddBarControl(CommandBarControlType.Command, "ScriptPreview", "DocumentCompare", "Compare", 530);
					commandBars.AddBarControl(CommandBarControlType.Command, "ScriptPreview", "DocumentCompare", "MenuCompare", 1005);
		}

		/// <summary>
		/// Puts comment, uncomment and format commands on the existing "Text" bar and the
		/// code-editor popup. No bars or contexts are created here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTextEditorCommandBars()
		{
			ICommandBarService commandBars = ServiceManager.CommandBars;
					commandBars.AddBarControl(CommandBarControlType.Command, "CommentCode", "Language", "Text", 1510);
					commandBars.AddBarControl(CommandBarControlType.Command, "UncommentCode", "Language", "Text", 1520);
					commandBars.AddBarControl(CommandBarControlType.Command, "FormatDocument", "TextEditor", "Text", 2110);
					// FormatCurrentStatement is added to both "Text" and the popup, each time
					// under its own position.
					commandBars.AddBarControl(CommandBarControlType.Command, "FormatCurrentStatement", "Language", "Text", 2111);
					commandBars.AddBarControl(CommandBarControlType.Command, "FormatSelection", "Language", "PopupCodeEditor", 511);
					commandBars.AddBarControl(CommandBarControlType.Command, "FormatCurrentStatement", "Language", "PopupCodeEditor", 512);
		}

		/// <summary>
		/// Creates the Connection toolbar and puts a connection combo box and open/close commands
		/// on it. AddSqlCommandBars later ties this toolbar's visibility to the "Sql" context.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddConnectionCommandBars()
		{
			ICommandBarService commandBars = ServiceManager.CommandBars;
					commandBars.AddCommandBar(CommandBarType.Toolbar, "Connection", Devart.SytaTor.CommonServicesSR.Connection, null, 14, false, null, null, Guid.Empty);
					// Uses the ConnectionComboBox control type instead of the plain ComboBox type
					// used elsewhere in this class.
					commandBars.AddBarComboBox(CommandBarControlType.ConnectionComboBox, "ConnectionList", "SytaTor", "Connection", 510, 150, true);
					commandBars.AddBarControl(CommandBarControlType.Command, "OpenConnectionCombo", "SytaTor", "Connection", 520);
					commandBars.AddBarControl(CommandBarControlType.Command, "CloseConnectionCombo", "SytaTor", "Connection", 530);
		}

		/// <summary>
		/// Adds an edit-menu submenu for code completion, then places the completion commands on
		/// the "Text" bar. CodeCompletionInDocument also goes on the code-editor popup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddCodeCompletionCommandBars()
		{
			ICommandBarService commandBars = ServiceManager.CommandBars;
					// Parent "CREditMenu" is not created in this method.
					commandBars.AddCommandBar(CommandBarType.Menu, "EditCodeCompletionMenu", Devart.SytaTor.SqlCompleteSR.EditCodeCompletionBar_DisplayName, "CREditMenu", 3040, true, null, null, Guid.Empty);
					commandBars.AddBarControl(CommandBarControlType.Command, "ListMembers", "SqlComplete", "Text", 510);
					commandBars.AddBarControl(CommandBarControlType.Command, "ParameterInfo", "SqlComplete", "Text", 520);
					commandBars.AddBarControl(CommandBarControlType.Command, "QuickInfo", "SqlComplete", "Text", 530);
					commandBars.AddBarControl(CommandBarControlType.Command, "CompleteWord", "SqlComplete", "Text", 540);
					commandBars.AddBarControl(CommandBarControlType.Command, "Refresh", "SqlComplete", "Text", 550);
					commandBars.AddBarControl(CommandBarControlType.Command, "ClearSuggestions", "SqlComplete", "Text", 560);
					commandBars.AddBarControl(CommandBarControlType.Command, "CodeCompletionInDocument", "SqlComplete", "Text", 570);
					commandBars.AddBarControl(CommandBarControlType.Command, "CodeCompletionInDocument", "SqlComplete", "PopupCodeEditor", 410);
		}

		/// <summary>
		/// Registers the "Sql" context and ties four bars to it, including the Connection toolbar
		/// and the shared "Text" bar. It then builds the SQL toolbar and the SQL menu under the
		/// main menu, and fills both with execution and result commands.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddSqlCommandBars()
		{
			ICommandBarService commandBars = ServiceManager.CommandBars;
			IUIContextsService service = ServiceManager.GetService<IUIContextsService>();
					service.RegisterUIContext("Sql", Devart.SytaTor.UIContexts.SqlID);
					service.SetCommandBarAutoVisibility("Connection", "Sql");
					service.SetCommandBarAutoVisibility("SQL", "Sql");
					service.SetCommandBarAutoVisibility("CRSqlMenu", "Sql");
					service.SetCommandBarAutoVisibility("Text", "Sql");
			int num = 18;
					commandBars.AddCommandBar(CommandBarType.Toolbar, "SQL", Devart.Shell.GlossaryRes.Sql, null, num, false, null, null, Guid.Empty);
					commandBars.AddCommandBar(CommandBarType.Menu, "CRSqlMenu", Devart.SytaTor.CommonServicesSR.SqlMenu, "CRMainMenu", 560, false, null, null, Guid.Empty);
					// The toolbar and the CRSqlMenu lists carry mostly the same commands, but some
					// positions differ. For example, Parameters is 720 on the toolbar and 610 in
					// the menu.
					commandBars.AddBarControl(CommandBarControlType.Command, "Execute", "Document", "SQL", 510, CommandBarItemFlags.BeginGroup);
					commandBars.AddBarControl(CommandBarControlType.Command, "StopExecution", "Document", "SQL", 540);
					commandBars.AddBarControl(CommandBarControlType.Command, "Parameters", "Document", "SQL", 720);
					commandBars.AddBarControl(CommandBarControlType.Command, "ResultsAsText", "Document", "SQL", 730);
					commandBars.AddBarControl(CommandBarControlType.Command, "ResultsAsGrid", "Document", "SQL", 740);
					commandBars.AddBarControl(CommandBarControlType.Command, "Previous", "Document", "SQL", 1010);
					commandBars.AddBarControl(CommandBarControlType.Command, "Next", "Document", "SQL", 1020);
					commandBars.AddBarControl(CommandBarControlType.Command, "History", "Document", "SQL", 1030);
			// Reads the shell option group to decide whether the database selector combo box is
			// added.
			IOptionGroup optionGroup = ServiceManager.Options.GetOptionGroup("Shell");
			// IsOptionSupported is checked first, and the && short-circuit means GetValue is only
			// called for a supported option. The unboxing cast still throws if the stored value is
			// not a bool.
			if (optionGroup.IsOptionSupported("DbSelectorEnabled") && (bool)optionGroup.GetValue("DbSelectorEnabled"))
			{
				// Position 0 is lower than any other SQL toolbar control here, so the selector
				// comes ahead of Execute at 510.
				commandBars.AddBarComboBox(CommandBarControlType.ComboBox, "DatabaseSelector", "Document", "SQL", 0, 150, true);
			}
					commandBars.AddBarControl(CommandBarControlType.Command, "ExecutionOptions", "Document", "PopupCodeEditor", 3600);
					commandBars.AddBarControl(CommandBarControlType.Command, "Options", "Document", "PopupCodeEditor", 3650);
					commandBars.AddBarControl(CommandBarControlType.Command, "Execute", "Document", "CRSqlMenu", 510);
					commandBars.AddBarControl(CommandBarControlType.Command, "ExecuteSelection", "Document", "CRSqlMenu", 520);
					commandBars.AddBarControl(CommandBarControlType.Command, "ExecuteCurrent", "Document", "CRSqlMenu", 530);
					commandBars.AddBarControl(CommandBarControlType.Command, "StopExecution", "Document", "CRSqlMenu", 540);
					commandBars.AddBarControl(CommandBarControlType.Command, "Parameters", "Document", "CRSqlMenu", 610);
					commandBars.AddBarControl(CommandBarControlType.Command, "ResultsAsText", "Document", "CRSqlMenu", 620);
					commandBars.AddBarControl(CommandBarControlType.Command, "ResultsAsGrid", "Document", "CRSqlMenu", 630);
					commandBars.AddBarControl(CommandBarControlType.Command, "Previous", "Document", "CRSqlMenu", 1010);
					commandBars.AddBarControl(CommandBarControlType.Command, "Next", "Document", "CRSqlMenu", 1020);
					commandBars.AddBarControl(CommandBarControlType.Command, "History", "Document", "CRSqlMenu", 1030);
					commandBars.AddBarControl(CommandBarControlType.Command, "ExecuteSelection", "Document", "PopupCodeEditor", 1011);
		}

		/// <summary>
		/// Adds one command to the existing "TasksMenu" bar; it creates no bar and no context.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddSchemaExportMenuControl()
		{
			ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Command, "SchemaExportMenu", "SchemaExport", "TasksMenu", 310);
		}
	}
}
