/*
 * Names the option groups Project, Shell, Smtp and RestoreDocuments as string constants.
 */
namespace Devart.Shell
{
  internal static class OptionGroups
  {
    public const string Project = "Project";    
    public const string Shell = "Shell";
    public const string Smtp = "Smtp";
    public const string RestoreDocuments = "RestoreDocuments";
  }
}
