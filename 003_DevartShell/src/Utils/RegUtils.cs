/*
 * Saves and restores window geometry and a few user settings in the current user's registry hive.
 * The public Load and Save overloads for windows fill in defaults and forward to one private
 * loader and one saver. Those use OpenRegistryKey, then LoadRegistryLayoutInfo or
 * SaveRegistryLayoutInfo, and finally an optional RegistryInfoHandler callback. They close the key
 * in finally and trace exceptions instead of rethrowing them. The loader refuses stored layout
 * when IsScreenChanged finds that the saved monitor is gone or has been resized. Directory helpers
 * read and write named values under the shell's registry root plus "Folders\".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Common;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
  public class RegUtils
  {
    /// <summary>
    /// Names of the values kept under a window's key; the same names also key the newValues
    /// dictionary in LoadRegistryLayoutInfo.
    /// </summary>
    public const string Left = "Left";
    public const string Top = "Top";
    public const string Width = "Width";
    public const string Height = "Height";
    public const string State = "State";
    public const string ScreenName = "ScreenName";
    public const string ScreenWidth = "ScreenWidth";
    public const string ScreenHeight = "ScreenHeight";

    /// <summary>
    /// Uses no callback and takes an explicit fallback window state instead of the form's current
    /// one.
    /// </summary>
    public static bool LoadRegistryWindowInfo(string keyToOpen, Form form,
      LayoutInfo layoutInfo, FormWindowState defaultWindowState)
    {
      return LoadRegistryWindowInfo(keyToOpen, form, layoutInfo, null, defaultWindowState);
    }

    public static bool LoadRegistryWindowInfo(string keyToOpen, Form form, LayoutInfo layoutInfo)
    {
      return LoadRegistryWindowInfo(keyToOpen, form, layoutInfo, (RegistryInfoHandler)null);
    }

    /// <summary>
    /// Uses the form's current WindowState as the fallback when nothing usable is stored.
    /// </summary>
    public static bool LoadRegistryWindowInfo(string keyToOpen, Form form,
      LayoutInfo layoutInfo, RegistryInfoHandler loadAdditionalInfo)
    {
      return LoadRegistryWindowInfo(keyToOpen, form, layoutInfo, loadAdditionalInfo,
        form.WindowState);
    }

    public static void SaveRegistryWindowInfo(string keyToOpen, Form form, LayoutInfo layoutInfo)
    {
      SaveRegistryWindowInfo(keyToOpen, form, layoutInfo, null);
    }

    public static void SaveRegistryWindowInfo(string keyToOpen, Form form, LayoutInfo layoutInfo,
      RegistryInfoHandler saveAdditionalInfo)
    {
      SaveRegistryWindowInfo(keyToOpen, form, layoutInfo, 1f, 1f, saveAdditionalInfo);
    }

    /// <summary>
    /// The scale factors divide the saved width and height. The callback runs only after the layout
    /// has been written, while the key is still open.
    /// </summary>
    public static void SaveRegistryWindowInfo(string keyToOpen, Form form, LayoutInfo layoutInfo,
      float scaleX, float scaleY, RegistryInfoHandler saveAdditionalInfo)
    {
      RegistryKey key = null;
      try
      {
        key = OpenRegistryKey(keyToOpen, false);
        SaveRegistryLayoutInfo(key, form, layoutInfo, scaleX, scaleY);
        if (saveAdditionalInfo != null)
          saveAdditionalInfo(key);
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(form, e);
      }
      finally
      {
        if (key != null)
          key.Close();
      }
    }

    /// <summary>
    /// Stores the four rectangle edges as integers. Any exception is traced with no owning form.
    /// </summary>
    public static void SaveRegistryRectInfo(string keyToOpen, Rectangle rect)
    {
      RegistryKey key = null;
      try
      {
        key = OpenRegistryKey(keyToOpen, false);
        key.SetValue(Left, rect.Left);
        key.SetValue(Top, rect.Top);
        key.SetValue(Width, rect.Width);
        key.SetValue(Height, rect.Height);
      }
      catch (Exception ex)
      {
        ServiceManager.TraceException(null, ex);
      }
      finally
      {
        if (key != null)
          key.Close();
      }
    }

    /// <summary>
    /// Each value is read with the rectangle's current field as its default, and the result is cast
    /// with (int), so stored values must be integers. If under 10 pixels of width or no height
    /// falls on the primary screen, only the location is reset to (0,0). For example, X=3000 with a
    /// 1920-wide primary screen leaves an empty intersection, so the rectangle moves to the origin
    /// and keeps its size.
    /// </summary>
    public static void LoadRegistryRectInfo(string keyToOpen, ref Rectangle rect)
    {
      RegistryKey key = null;
      try
      {
        key = OpenRegistryKey(keyToOpen, true);
        if (key != null)
        {
          rect.X = (int)key.GetValue(Left, rect.Left);
          rect.Y = (int)key.GetValue(Top, rect.Top);
          rect.Width = (int)key.GetValue(Width, rect.Width);
          rect.Height = (int)key.GetValue(Height, rect.Height);

          Rectangle rc = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
          rc.Intersect(Screen.PrimaryScreen.Bounds);
          if (rc.Width < 10 || rc.Height == 0)
            rect.Location = new Point(0, 0);
        }
      }
      catch (Exception ex)
      {
        ServiceManager.TraceException(null, ex);
      }
      finally
      {
        if (key != null)
          key.Close();
      }
    }

    public static string GetDocumentDirectoryFromRegistry()
    {
      return GetDirectoryFromRegistry(
        Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
    }

    /// <summary>
    /// Returns null when the Folders key does not exist, unless checkRegValEmpty is set. A missing
    /// value falls back to defaultValue through GetValue.
    /// </summary>
    public static string GetDirectoryFromRegistry(string defaultValue, string registryKey,
      bool checkRegValEmpty = false)
    {
      string shellKeyName =
        ServiceManager.Shell.GetRegistryRoot(RegistryHive.CurrentUser) + @"Folders\";
      string res = null;
      RegistryKey shellKey = Registry.CurrentUser.OpenSubKey(shellKeyName);
      if (shellKey != null)
      {
        res = Convert.ToString(shellKey.GetValue(registryKey, defaultValue),
          CultureInfo.InvariantCulture);
        shellKey.Close();
      }
      if (checkRegValEmpty && string.IsNullOrEmpty(res))
        res = defaultValue;
      return res;
    }

    public static void SetDirectoryToRegistry(string directory, string registryKey)
    {
      string shellKeyName =
        ServiceManager.Shell.GetRegistryRoot(RegistryHive.CurrentUser) + @"Folders\";
      // CreateSubKey makes the Folders key if needed, so unlike the reader this does not depend on
      // the key already existing.
      RegistryKey shellKey = Registry.CurrentUser.CreateSubKey(shellKeyName);
      if (shellKey != null)
      {
        shellKey.SetValue(registryKey, directory);
        shellKey.Close();
      }
    }

    /// <summary>
    /// Recurses depth-first, copying subkeys before the source's own values, and keeps each value's
    /// registry kind.
    /// </summary>
    public static void CloneBranch(RegistryKey source, RegistryKey dest)
    {
      foreach (string subKeyName in source.GetSubKeyNames())
      {
        RegistryKey subKey = source.OpenSubKey(subKeyName);
        try
        {
          CloneBranch(subKey, dest.CreateSubKey(subKeyName));
        }
        finally
        {
          if (subKey != null)
            ((IDisposable)subKey).Dispose();
        }
      }
      foreach (string valueName in source.GetValueNames())
        dest.SetValue(valueName, source.GetValue(valueName), source.GetValueKind(valueName));
    }

    public static string DefaultFileDirectory
    {
      get
      {
        // Falls back to the Personal folder when the stored path is empty or no longer exists.
        string dir = GetDocumentDirectoryFromRegistry();
        try
        {
          if (string.IsNullOrEmpty(dir) || !System.IO.Directory.Exists(dir))
            dir = null;
        }
        catch (System.IO.IOException e)
        {
          Tracer.WriteException(e);
          dir = null;
        }
        if (string.IsNullOrEmpty(dir))
          dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        return dir;
      }
      set
      {
        RegistryKey shellKey = null;
        try
        {
          shellKey = Registry.CurrentUser.CreateSubKey(
            ServiceManager.Shell.GetRegistryRoot(RegistryHive.CurrentUser) + @"Folders\");
        }
        catch (Exception e)
        {
          Tracer.WriteException(e);
        }
        if (shellKey != null)
        {
          try
          {
            // Writes the same "Documents" value that GetDocumentDirectoryFromRegistry reads.
            shellKey.SetValue("Documents", value);
          }
          finally
          {
            shellKey.Close();
          }
        }
      }
    }

    /// <summary>
    /// Returns false only when no key could be opened, either because it is missing or because
    /// IGlobalsService is unregistered. Rejected layout just applies defaultWindowState and still
    /// returns true. So does an exception, which also centers the form.
    /// </summary>
    private static bool LoadRegistryWindowInfo(string keyToOpen, Form form,
      LayoutInfo layoutInfo, RegistryInfoHandler loadAdditionalInfo, FormWindowState defaultWindowState)
    {
      RegistryKey key = null;
      try
      {
        key = OpenRegistryKey(keyToOpen, true);
        if (key != null && LoadRegistryLayoutInfo(key, form, layoutInfo, defaultWindowState))
        {
          if (loadAdditionalInfo != null)
            loadAdditionalInfo(key);
        }
        else
        {
          if (defaultWindowState != form.WindowState)
            form.WindowState = defaultWindowState;
          if (key == null)
            return false;
        }
      }
      catch (Exception e)
      {
        form.StartPosition = FormStartPosition.CenterScreen;
        ServiceManager.TraceException(form, e);
      }
      finally
      {
        if (key != null)
          key.Close();
      }
      return true;
    }

    private static bool LoadRegistryLayoutInfo(RegistryKey key, Form form,
      LayoutInfo layoutInfo, FormWindowState defaultWindowState)
    {
      // Stored coordinates from a different or resized monitor are ignored entirely.
      if (IsScreenChanged(key))
        return false;
      FormWindowState windowState = (FormWindowState)Convert.ToInt32(key.GetValue(State,
        (int)defaultWindowState));
      FormStartPosition startPosition = form.StartPosition;

      Dictionary<string, int?> newValues = new Dictionary<string, int?>(4);
      if ((layoutInfo & LayoutInfo.Width) != 0)
        newValues.Add(Width, Convert.ToInt32(key.GetValue(Width, form.Width)));
      if ((layoutInfo & LayoutInfo.Height) != 0)
        newValues.Add(Height, Convert.ToInt32(key.GetValue(Height, form.Height)));

      int? newWidth, newHeight;
      if (!newValues.TryGetValue(Width, out newWidth) || newWidth == null)
        newWidth = form.Width;
      if (!newValues.TryGetValue(Height, out newHeight) || newHeight == null)
        newHeight = form.Height;

      // Builds the bounding box of all screens. The box starts from 0, so it always includes the
      // origin.
      if ((layoutInfo & LayoutInfo.Location) != 0)
      {
        int right = 0, bottom = 0, left = 0, top = 0;
        foreach (Screen scrn in Screen.AllScreens)
        {
          right = Math.Max(scrn.Bounds.Right, right);
          bottom = Math.Max(scrn.Bounds.Bottom, bottom);
          left = Math.Min(scrn.Bounds.Left, left);
          top = Math.Min(scrn.Bounds.Top, top);
        }

        int newPosValue;
        newPosValue = Convert.ToInt32(key.GetValue(Left, form.Left));

        // The left clamp comes first and the right-edge clamp second, so the right edge wins. For
        // example, right=1920, width 800 and stored left 1500 give 1500+800=2300, which is at
        // least 1920, so left becomes 1120.
        if (newPosValue <= left)
          newPosValue = left;
        if (newPosValue + newWidth.Value >= right)
          newPosValue = right - newWidth.Value;
        newValues.Add(Left, newPosValue);

        newPosValue = Convert.ToInt32(key.GetValue(Top, form.Top));
        if (newPosValue <= top)
          newPosValue = top;
        if (newPosValue + newHeight.Value >= bottom)
          newPosValue = bottom - newHeight.Value;
        newValues.Add(Top, newPosValue);

        // Switches to manual placement only when both Left and Top were actually stored, not just
        // defaulted.
        if (key.GetValue(Left) != null && key.GetValue(Top) != null)
          startPosition = FormStartPosition.Manual;
      }

      // A centered form whose state is not Normal is centered by hand on the primary working area.
      // For example, width 1920 minus form width 800, halved, gives a left of 560.
      if (startPosition == FormStartPosition.CenterScreen && windowState != FormWindowState.Normal)
      {
        newValues[Left] = (Screen.PrimaryScreen.WorkingArea.Width - newWidth.Value) / 2;
        newValues[Top] = (Screen.PrimaryScreen.WorkingArea.Height - newHeight.Value) / 2;
        startPosition = FormStartPosition.Manual;
      }

      // Normal state is set before bounds are applied and again after each one. That way the
      // bounds land on the normal window rather than on a maximized one.
      if (windowState == FormWindowState.Normal)
        form.WindowState = windowState;

      foreach (var item in newValues)
      {
        if (item.Value == null)
          continue;
        switch (item.Key)
        {
          case Left:
            form.Left = item.Value.Value;
            break;
          case Top:
            form.Top = item.Value.Value;
            break;
          case Width:
            form.Width = item.Value.Value;
            break;
          case Height:
            form.Height = item.Value.Value;
            break;
        }
        if (windowState == FormWindowState.Normal)
          form.WindowState = windowState;
      }

      form.StartPosition = startPosition;
      // Maximizing last keeps the bounds applied above as the window's restore bounds.
      if (windowState == FormWindowState.Maximized)
        form.WindowState = windowState;
      return true;
    }

    /// <summary>
    /// Returns false when no screen name was stored. A stored width or height of 0 is not compared.
    /// </summary>
    private static bool IsScreenChanged(RegistryKey key)
    {
      string screenName =
        MiscUtils.NormalizeScreenName(key.GetValue(ScreenName, string.Empty).ToString());
      if (string.IsNullOrEmpty(screenName))
        return false;
      int screenWidth = Convert.ToInt32(key.GetValue(ScreenWidth, 0));
      int screenHeight = Convert.ToInt32(key.GetValue(ScreenHeight, 0));
      Screen currentScreen = null;
      foreach (Screen screen in Screen.AllScreens)
      {
        if (MiscUtils.NormalizeScreenName(screen.DeviceName) == screenName)
        {
          currentScreen = screen;
          break;
        }
      }
      return currentScreen == null || screenWidth > 0 && currentScreen.Bounds.Width != screenWidth ||
        screenHeight > 0 && currentScreen.Bounds.Height != screenHeight;
    }

    private static void SaveRegistryLayoutInfo(RegistryKey key, Form form, LayoutInfo layoutInfo,
      float scaleX, float scaleY)
    {
      if (key == null)
        return;
      int left, top, width, height;
      // A maximized or minimized form reports its current bounds, so the restore rectangle from
      // GetWindowPlacement is saved instead.
      if (form.WindowState != FormWindowState.Normal)
      {
        NativeMethods.WINDOWPLACEMENT wndInfo;
        // Every field is assigned because the struct is passed by ref. The length field carries
        // the structure size for the native call.
        wndInfo.length = Marshal.SizeOf(typeof(NativeMethods.WINDOWPLACEMENT));
        wndInfo.flags = 0;
        wndInfo.showCmd = 0;
        wndInfo.ptMinPosition_x = 0;
        wndInfo.ptMinPosition_y = 0;
        wndInfo.ptMaxPosition_x = 0;
        wndInfo.ptMaxPosition_y = 0;
        wndInfo.rcNormalPosition_left = 0;
        wndInfo.rcNormalPosition_top = 0;
        wndInfo.rcNormalPosition_right = 0;
        wndInfo.rcNormalPosition_bottom = 0;
        UnsafeNativeMethods.GetWindowPlacement(form.Handle, ref wndInfo);
        left = wndInfo.rcNormalPosition_left;
        top = wndInfo.rcNormalPosition_top;
        width = wndInfo.rcNormalPosition_right - wndInfo.rcNormalPosition_left;
        height = wndInfo.rcNormalPosition_bottom - wndInfo.rcNormalPosition_top;
      }
      else
      {
        left = form.Left;
        top = form.Top;
        width = form.Width;
        height = form.Height;
      }

      // A minimized state is never stored, and any earlier value is removed, so the next load
      // falls back to the default state.
      if (form.WindowState != FormWindowState.Minimized)
        key.SetValue(State, (int)form.WindowState);
      else
      {
        object storedState = key.GetValue(State);
        if (storedState != null)
          key.DeleteValue(State);
      }

      if ((layoutInfo & LayoutInfo.Location) == LayoutInfo.Location)
      {
        key.SetValue(Left, left);
        key.SetValue(Top, top);
      }

      // The screen name, with its width or height, is recorded so that IsScreenChanged can later
      // reject this layout on another monitor.
      if (layoutInfo.HasFlag(LayoutInfo.Width) || layoutInfo.HasFlag(LayoutInfo.Height))
      {
        Screen screen = Screen.FromControl(form);
        key.SetValue(ScreenName, MiscUtils.NormalizeScreenName(screen.DeviceName));

        if ((layoutInfo & LayoutInfo.Width) == LayoutInfo.Width)
        {
          // Divides by the scale factor; for example, width 1200 with scaleX 1.5 is stored as 800.
          key.SetValue(Width, (int)Math.Round(width / scaleX));
          key.SetValue(ScreenWidth, screen.Bounds.Width);
        }
        if ((layoutInfo & LayoutInfo.Height) == LayoutInfo.Height)
        {
          key.SetValue(Height, (int)Math.Round(height / scaleY));
          key.SetValue(ScreenHeight, screen.Bounds.Height);
        }
      }
    }

    /// <summary>
    /// Returns null when IGlobalsService is not registered. Read-only mode opens only an existing
    /// key, so it returns null when the key is missing. Write mode creates the key or opens it
    /// writable.
    /// </summary>
    private static RegistryKey OpenRegistryKey(string keyToOpen, bool readOnly)
    {
      if (!ServiceManager.IsServiceRegistered(typeof(IGlobalsService)))
        return null;
      return readOnly ? Registry.CurrentUser.OpenSubKey(keyToOpen) :
        Registry.CurrentUser.CreateSubKey(keyToOpen);
    }

    #region Nested type: RegistryInfoHandler

    /// <summary>
    /// Receives the already open window key, which the caller closes once the handler returns.
    /// </summary>
    public delegate void RegistryInfoHandler(RegistryKey key);

    #endregion
  }
}
