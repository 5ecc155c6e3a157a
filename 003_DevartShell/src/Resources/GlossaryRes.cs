/*
 * Static properties that each return a fixed English word or caption.
 */
namespace Devart.Shell {
  /// <summary>
  /// Common words: button captions, toolbar names and the like.
  /// </summary>
  public static class GlossaryRes {
    public static string CancelButton { get { return "Cancel"; } }
    public static string Comparison { get { return "Comparison"; } }
    public static string Layout { get { return "Layout"; } }
    public static string NoButton { get { return "No"; } }
    public static string OverwriteButton { get { return "Overwrite"; } }
    public static string Query { get { return "Query"; } }
    public static string Sql { get { return "SQL"; } }
    /// <summary>
    /// Uses the file dialog filter format of description and pattern pairs separated by '|', giving
    /// two entries: text files and all files.
    /// </summary>
    public static string TextFileFilter { get { return "Text files (*.txt)|*.txt|All files (*.*)|*.*"; } }
    public static string Version { get { return "Version"; } }
    public static string YesButton { get { return "Yes"; } }
  }
}
