/*
 * Creates the shared UI and monospace fonts once, in regular and bold at 8.25 points. Each comes
 * from the first listed family that works, falling back to the system default font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Utils
{
  public static class VisualStyleConstants
  {
    #region Con

    /// <summary>
    /// The uiFonts and monoFonts initializers run before this body. A family is accepted only when
    /// both styles are created; if none is, both fields get SystemFonts.DefaultFont, so regular and
    /// bold look alike.
    /// </summary>
    static VisualStyleConstants()
    {
      foreach (var s in uiFonts)
      {
        WinUtils.FixFPU();
        FontUI = TryToCreateFont(s, 8.25f, FontStyle.Regular);
        WinUtils.FixFPU();
        FontUIBold = TryToCreateFont(s, 8.25f, FontStyle.Bold);
        if (FontUI != null && FontUIBold != null)
          break;
      }
      if (FontUI == null || FontUIBold == null)
      {
        FontUI = SystemFonts.DefaultFont;
        FontUIBold = SystemFonts.DefaultFont;
      }

      foreach (var s in monoFonts)
      {
        WinUtils.FixFPU();
        FontMonotype = TryToCreateFont(s, 8.25f, FontStyle.Regular);
        WinUtils.FixFPU();
        FontMonotypeBold = TryToCreateFont(s, 8.25f, FontStyle.Bold);
        if (FontMonotype != null && FontMonotypeBold != null)
          break;
      }
      if (FontMonotype == null || FontMonotypeBold == null)
      {
        FontMonotype = SystemFonts.DefaultFont;
        FontMonotypeBold = SystemFonts.DefaultFont;
      }
    }

    /// <summary>
    /// Returns null instead of throwing when the Font constructor fails, letting the loop try the
    /// next family.
    /// </summary>
    private static Font TryToCreateFont(string fontFamily, float size, FontStyle fontStyle)
    {
      Font font = null;
      try
      {
        font = new Font(fontFamily, size, fontStyle, GraphicsUnit.Point);
      }
      catch
      {
        font = null;
      }
      return font;
    }

    #endregion

    #region Define

    private static readonly string[] uiFonts = new[] { "Tahoma", "Microsoft Sans Serif", "Arial" };
    private static readonly string[] monoFonts = new[] { "Consolas", "Courier New" };

    public static Font FontUI;

    public static Font FontUIBold;

    public static Font FontMonotype;

    public static Font FontMonotypeBold;

    #endregion Define
  }
}
