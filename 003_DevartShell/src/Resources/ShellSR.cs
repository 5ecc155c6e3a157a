/*
 * Static properties that return the fixed texts of the shell's menus, commands, tooltips, file
 * filter and prompts; some of them are format strings.
 */
namespace Devart.Shell {
  /// <summary>
  /// Texts of the shell's own menus and commands.
  /// </summary>
  public static class ShellSR {
    /// <summary>
    /// The '&amp;' marks the next letter as the menu access key, so "&amp;File" is opened with
    /// Alt+F.
    /// </summary>
    public static string FileMenu { get { return "&File"; } }
    public static string ViewMenu { get { return "&View"; } }
    public static string ToolsMenu { get { return "&Tools"; } }
    public static string WindowMenu { get { return "&Window"; } }
    public static string HelpMenu { get { return "&Help"; } }
    public static string StandardToolbar { get { return "Standard"; } }
    public static string OpenCmdText { get { return "&Open..."; } }
    public static string OpenCmdTooltip { get { return "Open a file"; } }
    /// <summary>
    /// Here the access key is x, not the first letter.
    /// </summary>
    public static string ExitCmdText { get { return "E&xit"; } }
    public static string ExitCmdTooltip { get { return "Close the program"; } }
    public static string ResetWindowsLayoutCmdText { get { return "&Reset Window Layout"; } }
    public static string ResetWindowsLayoutCmdTooltip { get { return "Show the windows as they are laid out by default"; } }
    public static string CheckUpdatesCmdText { get { return "Check for &Updates"; } }
    public static string CheckUpdatesCmdTooltip { get { return "Look for a newer version of the program"; } }
    public static string ViewStartPageCmdText { get { return "&Start Page"; } }
    public static string ViewStartPageCmdTooltip { get { return "Show the start page"; } }
    /// <summary>
    /// A single description and pattern pair, so the dialog offers only "All files".
    /// </summary>
    public static string OpenFileFilter { get { return "All files (*.*)|*.*"; } }
    public static string SaveChangesQuestion { get { return "Save the changes to the open documents?"; } }
    /// <summary>
    /// Used as a format string; with "a.txt" it gives "Cannot open the file a.txt.".
    /// </summary>
    public static string CannotOpenFile { get { return "Cannot open the file {0}."; } }
    public static string LatestVersionFormat { get { return "The latest version is {0}."; } }
    public static string CheckUpdatesFailed { get { return "Cannot check for updates: {0}"; } }
  }
}
