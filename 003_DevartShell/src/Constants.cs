/*
 * Holds the fixed identifiers the shell shares: module, tool-window and UI-context GUIDs, settings
 * and registry key names, file extensions, resource names, command-line switches, data format
 * names and hierarchy property names. Every member is a constant or a static read-only field, so
 * there is no state to share and no call order to keep; callers only compare against these values
 * or build keys from them.
 */
using System;

namespace Devart.Shell {
  internal static class Constants {
    public static readonly Guid ModuleIdProjects = new Guid("3a8b0e94-df3a-4b19-9ed6-4c543155efdb");
    public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");

    public const string CreateProjectDirectory = "Create Project Directory";
    public const string DefaultProjectLocation = "DefaultProjectLocation";
    public const string LastProjectDirectory = "LastProjectLocation";
    public const string ObjectViewSearches = "Object View Search";

    public const string ProjectsDirectory = "Projects";
    public const string ProjectLocations = "Project Locations";
    public const string RecentProjects = "Recent Projects";

    /// <summary>
    /// DefaultDocumentFactory below repeats this GUID digit for digit as text, for places that need
    /// a string rather than a Guid; changing one without the other leaves the two out of step.
    /// </summary>
    public static readonly Guid DefaultDocumentFactoryId = new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");
    public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";

    /// <summary>
    /// Text form of ModuleIdShell above, with the same digits; the two must be changed together.
    /// </summary>
    public const string ModuleIdShellString = "011FC400-086D-48E2-A9C1-C015EA7FD660";

    public const int DynamicBarPosition = 560;
    public const string BarManager = "BarManager";

    public const string SysColorChange = "WM_SYSCOLORCHANGE";

    public const string ApplicationConfigFile = "ApplicationConfigFile";

    public const string HideNavigationBarOptions = "HideNavigationBarOptions";
    /// <summary>
    /// The key names from here through RegKeyWizards end in a backslash, except RegKeyUserSettings,
    /// so a value or subkey name can be appended directly to form a nested path; for example
    /// RegKeyOptions + RegValueMainForm gives Options\MainForm.
    /// </summary>
    public const string RegKeyDialogs = @"Dialogs\";
    public const string RegKeyFolders = @"Folders\";
    public const string RegKeyMRULists = @"MRU Lists\";
    public const string RegKeyOptions = @"Options\";
    public const string RegKeyWindows = @"Windows\";
    public const string RegKeyToolWindows = @"Tool Windows\";
    public const string RegKeyUserSettings = "UserSettings";
    public const string RegKeyWizards = @"Wizards\";
    /// <summary>
    /// RegValue names are leaf names with no separator, meant to go after one of the
    /// backslash-terminated key names above.
    /// </summary>
    public const string RegValueErrorList = "Error List";
    public const string RegValueOptions = "Options";
    public const string RegValueMainForm = "MainForm";
    public const string RegValueSmallIcons = "SmallIcons";
    public const string RegValueLastSelectedGroup = "SelectedGroup";
    public const string RegValueLastItem = "SelectedItem";
    public const string RegValueLastItemGroup = "SelectedItemGroup";
    public const string RegValueDocumentsFolder = "Documents";
    public const string RegValueGroupObjects = "GroupObjects";
    public const string RegValueName = "Name";
    public const string RegValueRecentFiles = "Recent Files";
    public const string RegValueFolderBrowser = "Folder Browser";

    public const string TextFileExtension = ".txt";
    public const string XmlFileExtension = ".xml";

    public const string ItemGroupGeneral = "General";

    public const string Shortcuts = "Shortcuts";
    public const string ToolbarCustomization = "ToolbarCustomization";
    public const string ProjectCustomization = "ProjectCustomization";
    public const string FindReplace = "FindAndReplace";
    public const string WindowLayouts = "WindowLayouts";

    public const string WizardForms = "Wizards";

    /// <summary>
    /// PaneGeneral has the same text as ItemGroupGeneral, so comparing strings alone cannot tell
    /// the two apart.
    /// </summary>
    public const string PaneGeneral = "General";
    public const string PaneDebug = "Debug";
    public const string ViewText = "Text";
    public const string ViewCode = "Code";
    public const string ViewDesign = "Design";

    /// <summary>
    /// Written as a verbatim string so the backslash between the two parts stays a literal
    /// character.
    /// </summary>
    public const string OptionPathTextEditorGeneral = @"TextEditor\General";

    public const string ResourceIconError = "Images.error32.png";
    public const string ResourceIconWarning = "Images.warning32.png";
    public const string ResourceIconSuccess = "Images.success32.png";

    public const string DebuggerPath = "DebuggerPath";
    public const string SelectedPath = "SelectedPath";
    public const string IsInitializing = "IsInitializing";

    /// <summary>
    /// Begins with a space so it can be appended straight after a product name, giving for example
    /// "Shell 32-bit".
    /// </summary>
    public const string EditionX86 = " 32-bit";

    /// <summary>
    /// Long and short spellings of one command-line option, stored without any leading dash or
    /// slash.
    /// </summary>
    public const string CmdLineOptionQuietMode = "quiet";
    public const string CmdLineOptionQuietModeShort = "q";

    public const string DocumentTooltipSuffix = "DocumentTooltipSuffix";
    public const int TopicNotFoundId = 117;

    public const int FileShortNameMaxLength = 40;
    /// <summary>
    /// The character with code 1 is a control character that Windows does not allow in file names,
    /// so it can join paths without colliding with their text.
    /// </summary>
    public const char PathSeparator = (char)1;

    /// <summary>
    /// The nine characters Windows rejects in file names; control characters are not in the list,
    /// so a check against this array alone does not catch them.
    /// </summary>
    public static readonly char[] InvalidCharacters = new char[] {
      '\\', '|', '/', ':', '*', '?', '"', '<', '>' 
    };

    /// <summary>
    /// A double hyphen starts a line comment in SQL.
    /// </summary>
    public const string SqlInlineComment = "--";
    /// <summary>
    /// Custom data format names; data placed under one of these names is read back only through the
    /// same name, so writers and readers rely on the exact strings.
    /// </summary>
    public const string CodeTemplateFormat = "CF_CODE_TEMPLATE";
    public const string DataObjectsFormat = "CF_DATA_OBJECTS";
    public const string DataObjectIdFormat = "CF_DATA_OBJECT_ID";
    public const string DataObjectIdsFormat = "CF_DATA_OBJECT_IDS";
    public const string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";
    public const string ExtendedQueryFormat = "CF_EXTENDED_QUERY";

    public const string HierarchyPropertyAllowRename = "AllowRename";
    public const string HierarchyPropertyAllowDelete = "AllowDelete";
    public const string HierarchyPropertyAllowRefresh = "AllowRefresh";
    public const string HierarchyPropertyAllowProperties = "AllowProperties";
  }

  /// <summary>
  /// Each UI context is given both as a GUID and as a name; the two members of a pair belong
  /// together.
  /// </summary>
  internal static class UIContexts {
    public static readonly Guid NoProjectID = new Guid("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}");
    public const string NoProject = "NoProject";

    public static readonly Guid ProjectExistsID = new Guid("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}");
    public const string ProjectExists = "ProjectExists";
  }

  /// <summary>
  /// Public, unlike the two internal classes above, so other assemblies can refer to these
  /// tool-window GUIDs.
  /// </summary>
  public static class ShellToolWindows {
    public static readonly Guid ProjectManager = new Guid("{3AE79031-E1BC-11d0-8F78-00A0C9110057}");
    public static readonly Guid ObjectView = new Guid("{d08e2afe-44ce-4f20-85eb-139366571570}");
    public static readonly Guid StartPage = new Guid("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");
    public static readonly Guid Output = new Guid("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
    public static readonly Guid Outline = new Guid("{25F7E850-FFA1-11D0-B63F-00A0C922E851}");
    public static readonly Guid PropertyBrowser = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
    public static readonly Guid ErrorList = new Guid("{d78612c7-9962-4b83-95d9-268046dad23a}");
    public static readonly Guid FindReplace = new Guid("{6B756468-B215-4468-8EEC-53A50F1E4FED}");
    public static readonly Guid FindResults = new Guid("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");
  }
}
