/*
 * Holds the string identifiers the shell uses for commands, command groups, command categories,
 * and its menus, popups and toolbars. The classes only hold values; nothing here registers,
 * enables or runs a command. The string value, not the field name, is the identifier, and several
 * fields carry a value that differs from their name, so code that builds an identifier from a
 * field's name would miss them. Because every member is const, each value is copied into every
 * place that uses it at compile time.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Command identifiers, grouped by blank lines roughly by the menu they serve. Every value in
  /// this class is distinct, so one string maps to exactly one field; a new entry has to keep that
  /// true for string matching to stay unambiguous.
  /// </summary>
  internal static class Commands
  {
    public const string NewFile = "NewFile";
    public const string Open = "Open";
    public const string Close = "Close";
    public const string Save = "Save";
    public const string SaveAs = "SaveAs";
    public const string SaveAll = "SaveAll";
    public const string PageSetup = "PageSetup";
    public const string Print = "Print";
    public const string PrintSetup = "PrintSetup";
    public const string Exit = "Exit";

    public const string Cut = "Cut";
    public const string Copy = "Copy";
    public const string CopyCell = "CopyCell";
    public const string Paste = "Paste";
    public const string Delete = "Delete";
    public const string Undo = "Undo";
    public const string Redo = "Redo";
    public const string UndoListPopup = "UndoListPopup";
    public const string RedoListPopup = "RedoListPopup";
    public const string SelectAll = "SelectAll";
    public const string ClearAll = "ClearAll";
    public const string GoToError = "GoToError";

    public const string Find = "Find";
    public const string FindNext = "FindNext";
    public const string FindNextSelected = "FindNextSelected";
    public const string IncSearch = "IncSearch";
    /// <summary>
    /// The value puts Reverse last (IncSearchReverse), the opposite of the field name, so anything
    /// compared against the string must use that order.
    /// </summary>
    public const string ReverseIncSearch = "IncSearchReverse";
    public const string IncSearchFromBegin = "IncSearchFromBegin";

    public const string FindPrevious = "FindPrevious";
    public const string FindPreviousSelected = "FindPreviousSelected";
    public const string Replace = "Replace";
    public const string FindInFiles = "FindInFiles";
    public const string ReplaceInFiles = "ReplaceInFiles";

    public const string ShowStartPage = "ShowStartPage";
    public const string ShowOutput = "ShowOutput";
    public const string ShowErrorList = "ShowErrorList";
    public const string ShowProperties = "ShowProperties";
    public const string ShowFindResults = "ShowFindResults";

    public const string ShowDocOutline = "ShowDocOutline";
    public const string SyncDocOutline = "SyncDocOutline";
    public const string ShowHideAdditionalViews = "ShowHideAdditionalViews";
    public const string CopyFullPath = "CopyFullPath";
    public const string OpenContaningFolder = "OpenContaningFolder";
    public const string OpenVisualStudioGalleryLink = "OpenVisualStudioGalleyLink";

    public const string CustomizeUI = "CustomizeUI";
    public const string ResetToolbars = "ResetToolbars";
    /// <summary>
    /// The identifier is plain Options, without the Tools prefix that the field name carries.
    /// </summary>
    public const string ToolsOptions = "Options";
    public const string SettingsWizard = "SettingsWizard";
    public const string SkinMenu = "SkinMenu";

    public const string NewFolder = "NewFolder";    
    public const string Rename = "Rename";
    public const string Refresh = "Refresh";
    public const string StopRefresh = "StopRefresh";
    public const string F1Help = "F1Help";
    public const string Feedback = "Feedback";
    public const string SuggestFeature = "SuggestFeature";
    public const string VisitVsGallery = "VisitVsGallery";
    public const string About = "About";
    public const string CheckUpdates = "CheckUpdates";


    public const string ToggleTraceMode = "ToggleTraceMode";
    public const string SendTraceLog = "SendTraceLog";

    public const string HierarchyNavigationBackward = "HierarchyNavigationBackward";
    public const string HierarchyNavigationForward = "HierarchyNavigationForward";

    public const string Separator = "Separator";
    public const string RecentFilesMenu = "RecentFilesMenu";
    public const string RecentFile = "RecentFile";
    public const string NextDocView = "NextDocView";
    public const string PrevDocView = "PrevDocView";

    public const string HideWindow = "HideWindow";
    /// <summary>
    /// The window-layout commands drop the Window prefix in their values, so WindowDockable is the
    /// string Dockable and WindowNextGroup is NextGroup.
    /// </summary>
    public const string WindowDockable = "Dockable";
    public const string WindowTabbed = "Tabbed";
    public const string WindowAutoHide = "AutoHide";
    public const string WindowAutoHideAll = "AutoHideAll";
    public const string WindowProminent = "Prominent";
    public const string WindowRebalance = "Rebalance";
    public const string WindowNewHorizontalGroup = "NewHorizontalGroup";
    public const string WindowNewVerticalGroup = "NewVerticalGroup";
    public const string WindowNextGroup = "NextGroup";
    public const string WindowPreviousGroup = "PreviousGroup";

    public const string CloseAllWindows = "CloseAllWindows";
    public const string CloseAllButThis = "CloseAllButThis";
    public const string PinDocument = "PinDocument";
    public const string ResetWindowsLayout = "ResetWindowsLayout";
    /// <summary>
    /// WindowWindows is likewise the bare string Windows.
    /// </summary>
    public const string WindowWindows = "Windows";

    public const string NoCommands = "NoCommands";
  }

  /// <summary>
  /// Command group names; only these two groups are defined, and each value equals its field name.
  /// </summary>
  internal static class CommandGroups
  {
    public const string Standard = "Standard";
    public const string Document = "Document";
  }

  /// <summary>
  /// Category names; unlike several command values, each value here equals its field name.
  /// </summary>
  internal static class CommandCategories
  {
    public const string File = "File";
    public const string Edit = "Edit";
    public const string View = "View";
    public const string Tools = "Tools";
    public const string Window = "Window";
    public const string Help = "Help";
  }

  /// <summary>
  /// Command bar identifiers. The menu values all start with CR but do not follow the field names
  /// word for word (MenuMain is CRMainMenu, MenuFileRecentFiles is CRRecentFilesMenu), while the
  /// popup and toolbar values equal their field names.
  /// </summary>
  internal static class CommandBars
  {
    public const string MenuMain = "CRMainMenu";
    public const string MenuFile = "CRFileMenu";
    public const string MenuFileNew = "CRFileNew";
    public const string MenuFileRecentFiles = "CRRecentFilesMenu";
    public const string MenuEdit = "CREditMenu";
    public const string MenuEditFindReplace = "CRFindReplaceMenu";
    public const string MenuHelp = "CRHelpMenu";
    public const string MenuTools = "CRToolsMenu";
    public const string MenuView = "CRViewMenu";
    public const string MenuViewOtherWindows = "CRViewOtherWindowsMenu";
    public const string MenuViewToolbars = "CRViewToolbarsMenu";
    public const string MenuWindow = "CRWindowMenu";
    public const string MenuSkins = "CRSkinsMenu";

    public const string PopupDocumentWindow = "PopupDocumentWindow";
    public const string PopupPlainTextEditor = "PopupPlainTextEditor";
    public const string PopupRecentFiles = "PopupRecentFiles";
    public const string PopupRedoList = "PopupRedoList";
    public const string PopupToolWindow = "PopupToolWindow";
    public const string PopupUndoList = "PopupUndoList";

    public const string ToolbarStandard = "ToolbarStandard";
  }
}
