namespace Devart.Shell {
  /// <summary>
  /// Error texts of the shell.
  /// </summary>
  internal static class ErrorsRes {
    public static string DocumentLoadNotSupported { get { return "This document cannot be loaded."; } }
    public static string InvalidRegex { get { return "The regular expression is not valid."; } }
  }
}
