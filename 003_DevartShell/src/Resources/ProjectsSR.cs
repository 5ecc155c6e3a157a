namespace Devart.Shell {
  /// <summary>
  /// Texts of the projects module's menus and toolbars.
  /// </summary>
  public static class ProjectsSR {
    public static string FileRecentProjectsBarDisplayName { get { return "Recent Projects"; } }
    public static string MoveToProject { get { return "Move to Project"; } }
    public static string Project { get { return "Project"; } }
    public static string ProjectBarDisplayName { get { return "Project"; } }
  }
}
