/*
 * Fixed texts for the shell utilities, several of them format strings. The class is internal, so
 * only code in the same assembly can reach it, unlike the public GlossaryRes, ShellSR and
 * StringsRes. Names with a ProfilesManager_ or UpdateDownload_ prefix group the texts of one area.
 */
namespace Devart.Shell {
  /// <summary>
  /// Texts shown by the shell utilities.
  /// </summary>
  internal static class UtilsSR {
    public static string AskFolderDelete { get { return "Delete the folder '{0}'?"; } }
    public static string ConfirmDeleteObjects { get { return "Delete the selected objects?"; } }
    public static string DateTimeOffsetNotsupported { get { return "The DateTimeOffset type is not supported by this version of the .NET Framework."; } }
    public static string DocumentationNotAvailable { get { return "Documentation is not available."; } }
    public static string ErrorGetComputers { get { return "Cannot get the list of computers: {0}"; } }
    public static string FileNotFound { get { return "The file '{0}' was not found."; } }
    /// <summary>
    /// The quotes are escaped, so "abc" gives Find "abc". with the quotes kept.
    /// </summary>
    public static string FindStatus { get { return "Find \"{0}\"."; } }
    /// <summary>
    /// {0} is the folder name and {1} the folder it already exists in; FolderAlreadyExistsInRoot
    /// covers the root, which has no name to insert.
    /// </summary>
    public static string FolderAlreadyExists { get { return "A folder named '{0}' already exists in '{1}'."; } }
    public static string FolderAlreadyExistsInRoot { get { return "A folder named '{0}' already exists in the root."; } }
    public static string FolderNameTooLong { get { return "The folder path is too long."; } }
    public static string InvalidFolderName { get { return "The folder name is not valid."; } }
    /// <summary>
    /// Unlike ErrorsRes.InvalidRegex, this one has a {0} placeholder for the detail.
    /// </summary>
    public static string InvalidRegex { get { return "The regular expression is not valid: {0}"; } }
    public static string LogFileError { get { return "Error: {0}"; } }
    public static string NotFoundStatus { get { return "The text was not found."; } }
    public static string PassedEnd { get { return "Passed the end of the document."; } }
    /// <summary>
    /// A single underscore separates the area prefix from the text name.
    /// </summary>
    public static string ProfilesManager_CannotLoadProfile { get { return "The profile belongs to other options and cannot be loaded."; } }
    public static string ProfilesManager_WrongFormat { get { return "The profile file has the wrong format."; } }
    public static string PropertiesCaption { get { return "Properties"; } }
    public static string ReplaceTextAction { get { return "Replace"; } }
    public static string UpdateDownloadError { get { return "Cannot download the update."; } }
    public static string UpdateDownload_FileNotFound { get { return "The file was not found on the server."; } }
    public static string UpdateDownload_IncorrectSecurity { get { return "The security check failed."; } }
    public static string UpdateDownload_InvalidUrl { get { return "The download address is not valid."; } }
    public static string UpdateDownload_NoPermission { get { return "You have no permission to download this file."; } }
    public static string UpdateDownload_ProductNotFound { get { return "The product was not found on the server."; } }
  }
}
