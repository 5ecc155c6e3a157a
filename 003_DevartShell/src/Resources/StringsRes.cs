/*
 * Static properties that return fixed general texts; several are format strings with numbered
 * placeholders.
 */
namespace Devart.Shell {
  /// <summary>
  /// General texts of the shell.
  /// </summary>
  public static class StringsRes {
    /// <summary>
    /// Takes one argument into {0}.
    /// </summary>
    public static string DevartCopyrightFormat { get { return "Copyright (c) {0}"; } }
    public static string DocumentLoadLongStrings { get { return "The document has lines of 10000 characters or more."; } }
    /// <summary>
    /// With 5 it gives "Matches found: 5".
    /// </summary>
    public static string FindAllFooterFormat { get { return "Matches found: {0}"; } }
    public static string FindAllMatchingItemsFormat { get { return "Matching files: {0}"; } }
    public static string FindAllNoMatches { get { return "No matches found."; } }
    public static string FindAllTotalItemsFormat { get { return "Total files searched: {0}"; } }
    public static string SaveReadOnlyFileCaption { get { return "Save Read-Only File"; } }
    /// <summary>
    /// Takes two arguments: {0} is the file path and {1} the name placed before "to overwrite it".
    /// </summary>
    public static string SaveReadOnlyFileText { get { return "The file '{0}' is read-only. Do you want {1} to overwrite it?"; } }
  }
}
