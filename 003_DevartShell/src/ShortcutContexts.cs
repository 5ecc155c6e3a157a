/*
 * Names the single shortcut context, Global, as a string constant.
 */
namespace Devart.Shell
{
  internal static class ShortcutContexts
  {
    public const string Global = "Global";
  }
}
