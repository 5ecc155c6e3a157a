/*
 * Wraps Win32 calls the shell needs: screen DPI and scaling, modifier key state, system menu
 * items, window rectangles, a nested message pump, icons from the shell and from system resources,
 * OS and processor detection, network computer listing, theme detection, memory checks and user
 * name lookup. Most members are stateless; the exceptions are cached WOW64 and processor
 * architecture answers and the fields shared by the message pump. DoEvents swaps the main window's
 * procedure for MainWndProcFilter so that a close request arriving during a nested pump is held
 * and then reposted once the outermost pump has finished and the original procedure is back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Security;
using System.Resources;

using Devart.Common;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// All members are static; the class is used only through them.
  /// </summary>
  public class WinUtils
  {
    /// <summary>
    /// Returned by GetWinCurrentTheme: Classic when theming or composition is off, XP when the
    /// composition query throws, AeroBased when composition is on.
    /// </summary>
    public enum AppStyleType
    {
      Classic = 0, XP = 1, AeroBased = 2
    }

    /// <summary>
    /// Index passed to GetDeviceCaps for horizontal pixels per logical inch; it is a public mutable
    /// static, so changing it changes what DeviceCaps reads.
    /// </summary>
    public static int LOGPIXELSX = 88;
    private const int ImageIcon = 1;
    private const int LoadImageFlags = 0xA000;
    /// <summary>
    /// wow64initialized and isWow64 cache IsWow64's answer after its first call in a 32-bit
    /// process.
    /// </summary>
    private static bool wow64initialized = false;
    private static bool isWow64 = false;
    /// <summary>
    /// needCloseApp, lpPrevMainWndProc and doEventsCallCount are shared by every DoEvents call,
    /// nested ones included, and by MainWndProcFilter.
    /// </summary>
    private static bool needCloseApp = false;
    private static IntPtr lpPrevMainWndProc = IntPtr.Zero;
    private static int doEventsCallCount = 0;
    /// <summary>
    /// Held in a static field so the delegate handed to native code as a window procedure stays
    /// reachable and is not collected while the main window is hooked.
    /// </summary>
    private static UnsafeNativeMethods.WndProc mainWndProc = new UnsafeNativeMethods.WndProc(MainWndProcFilter);

    public static bool SystemHasLargeFonts
    {
      // 96 pixels per inch is the baseline, so for example 120 counts as large fonts and 96 does
      // not.
      get { return DeviceCaps > 96; }
    }

    public static double ScaleFactor
    {
      get
      {
        // For example 120 / 96 gives 1.25 and 144 / 96 gives 1.5.
        return (double)DeviceCaps / 96.0;
      }
    }

    public static int DeviceCaps
    {
      get
      {
        // Not cached: each read gets the screen device context and releases it before returning.
        IntPtr hdc = UnsafeNativeMethods.GetDC(IntPtr.Zero);
        int result = UnsafeNativeMethods.GetDeviceCaps(hdc, LOGPIXELSX);
        UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, hdc);
        return result;
      }
    }

    public static void GetControlKeys(out bool shiftKey, out bool controlKey, out bool altKey)
    {
      // GetKeyState sets the high bit (0x8000) while a key is down; it reports state as of the
      // message being processed, not the live hardware state.
      shiftKey = ((UnsafeNativeMethods.GetKeyState((int)VirtualKeys.SHIFT) & 0x8000) != 0);
      controlKey = ((UnsafeNativeMethods.GetKeyState((int)VirtualKeys.CONTROL) & 0x8000) != 0);
      altKey = ((UnsafeNativeMethods.GetKeyState((int)VirtualKeys.MENU) & 0x8000) != 0);
    }

    public static void EnableMenuItem(IntPtr handle, int menuItemId, bool enable)
    {
      // Works on the window's system menu, not its menu bar; false asks for the existing menu
      // rather than a reset copy.
      IntPtr hMenu = UnsafeNativeMethods.GetSystemMenu(handle, false);
      // Disabling passes both grayed and disabled flags, so the item is shown dimmed as well as
      // made unselectable.
      UnsafeNativeMethods.EnableMenuItem(hMenu, menuItemId, enable ? UnsafeNativeMethods.MF.MF_ENABLED : UnsafeNativeMethods.MF.MF_GRAYED | UnsafeNativeMethods.MF.MF_DISABLED);
    }

    public static Rectangle GetWindowRect(IntPtr handle)
    {
      NativeMethods.RECT rect = new NativeMethods.RECT();
      UnsafeNativeMethods.GetWindowRect(handle, ref rect);
      // RECT holds edges, so width and height are differences: left 10 and right 110 give width
      // 100.
      return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
    }

    /// <summary>
    /// Serves as the main window procedure during the outermost DoEvents: destroy, non-client
    /// destroy and close messages only set needCloseApp and return 0, so the window stays alive
    /// until DoEvents reposts WM_CLOSE; every other message goes to the saved previous procedure.
    /// </summary>
    private static int MainWndProcFilter(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      switch (msg)
      {
        case NativeMethods.WM_DESTROY:
        case 0x0082: // WM_NCDESTROY
        case (int)WinConstants.WM_CLOSE:
          needCloseApp = true;
          return 0;
      }

      return UnsafeNativeMethods.CallWindowProc(lpPrevMainWndProc, hWnd, msg, wParam, lParam);
    }

    /// <summary>
    /// Pumps queued messages until the queue is empty or a close is caught, passing each one
    /// through filter first when one is given. Returns true only when the outermost call caught a
    /// close and reposted WM_CLOSE, which tells the caller to stop its work.
    /// </summary>
    public static bool DoEvents(UnsafeNativeMethods.WndProc filter)
    {
      // The counter tracks nesting; only the first level (count 1) hooks and unhooks the main
      // window, so nested calls run under the same hook.
      doEventsCallCount++;
      bool result = false;
      IntPtr mainHandle = IntPtr.Zero;

      // Without a main window no hook is installed and mainHandle stays zero.
      if (doEventsCallCount == 1 && ServiceManager.MainWindow != null)
      {
        mainHandle = ServiceManager.MainWindow.Handle;

        // The setter has to match both the window's character set and the pointer width: the Ptr
        // variants on 64-bit, the 32-bit Long variants otherwise.
        if (UnsafeNativeMethods.IsWindowUnicode(mainHandle))
        {
          if (IntPtr.Size == 8)
            lpPrevMainWndProc = UnsafeNativeMethods.SetWindowLongPtrW(mainHandle, (int)WinConstants.GWL_WNDPROC, mainWndProc);
          else
            lpPrevMainWndProc = UnsafeNativeMethods.SetWindowLongW(mainHandle, (int)WinConstants.GWL_WNDPROC, mainWndProc);
        }
        else
        {
          if (IntPtr.Size == 8)
            lpPrevMainWndProc = UnsafeNativeMethods.SetWindowLongPtrA(mainHandle, (int)WinConstants.GWL_WNDPROC, mainWndProc);
          else
            lpPrevMainWndProc = UnsafeNativeMethods.SetWindowLongA(mainHandle, (int)WinConstants.GWL_WNDPROC, mainWndProc);
        }
      }

      try
      {
        NativeMethods.Message msg = new NativeMethods.Message();

        // Loops only while messages are waiting; the first empty peek breaks out, so the call
        // returns instead of blocking.
        while (!needCloseApp)
          // We perform a peek with PM_NOREMOVE to check whether there is anything in the queue.
          if (UnsafeNativeMethods.PeekMessage(ref msg, 0, 0, 0, 0) == true)
          {
            bool unicode = UnsafeNativeMethods.IsWindowUnicode(msg.hwnd);

            if (unicode)
            {
              // GetMessage returns false for WM_QUIT; that message is then removed and not
              // dispatched, and the loop peeks again.
              if (!UnsafeNativeMethods.GetMessageW(ref msg, 0, 0, 0))
                continue;
            }
            else
            {
              if (!UnsafeNativeMethods.GetMessageA(ref msg, 0, 0, 0))
                continue;
            }

            // A filter that returns 0 drops the message; with no filter every message goes on.
            if ((filter == null) || (filter(msg.hwnd, msg.message, msg.wParam, msg.lParam) != 0))
            {
              // Lets the owning WinForms control handle keyboard preprocessing, such as dialog
              // keys and shortcuts, first; a message it handles is neither translated nor
              // dispatched.
              Control control = Control.FromChildHandle(msg.hwnd);
              Message m = Message.Create(msg.hwnd, msg.message, msg.wParam, msg.lParam);

              if (control == null || !control.PreProcessMessage(ref m))
              {
                UnsafeNativeMethods.TranslateMessage(ref msg);
                if (unicode)
                  UnsafeNativeMethods.DispatchMessageW(ref msg);
                else
                  UnsafeNativeMethods.DispatchMessageA(ref msg);
              }
            }
          }
          else
            break;

        // Idle is raised once after the queue runs empty, unless a close was caught.
        if (!needCloseApp)
          Application.RaiseIdle(EventArgs.Empty);
      }
      finally
      {
        // Only the outermost call restores the saved procedure and reposts a held close, and
        // because this runs in finally it happens even when the pump threw.
        if (doEventsCallCount == 1)
        {
          if (lpPrevMainWndProc != IntPtr.Zero)
          {
            // Restores with the same character-set and width-matched setter that was used when
            // hooking.
            if (UnsafeNativeMethods.IsWindowUnicode(mainHandle))
            {
              if (IntPtr.Size == 8)
                UnsafeNativeMethods.SetWindowLongPtrW(mainHandle, (int)WinConstants.GWL_WNDPROC, lpPrevMainWndProc);
              else
                UnsafeNativeMethods.SetWindowLongW(mainHandle, (int)WinConstants.GWL_WNDPROC, (int)lpPrevMainWndProc);
            }
            else
            {
              if (IntPtr.Size == 8)
                UnsafeNativeMethods.SetWindowLongPtrA(mainHandle, (int)WinConstants.GWL_WNDPROC, lpPrevMainWndProc);
              else
                UnsafeNativeMethods.SetWindowLongA(mainHandle, (int)WinConstants.GWL_WNDPROC, (int)lpPrevMainWndProc);
            }
            // Clearing the saved procedure lets a later DoEvents start from a fresh hook.
            lpPrevMainWndProc = IntPtr.Zero;
          }

          if (needCloseApp)
          {
            needCloseApp = false;
            // WM_CLOSE is posted rather than sent, so the regular message loop handles it after
            // this pump has unwound and the original procedure is back in place.
            UnsafeNativeMethods.PostMessage(mainHandle, (int)WinConstants.WM_CLOSE, 0, 0);

            result = true;
          }

        }
        // Decremented in finally so an exception cannot leave the nesting count raised, which
        // would stop later calls from hooking.
        doEventsCallCount--;
      }

      return result;
    }

    /// <summary>
    /// Each corner arc fits a square of side 2 × cornerRadius at the matching corner, for example 8
    /// × 8 squares for radius 4; arc start angles 180, 270, 0 and 90 give the top-left, top-right,
    /// bottom-right and bottom-left corners. GraphicsPath joins consecutive segments of a figure,
    /// and CloseFigure links the last point back to the first.
    /// </summary>
    public static GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
    {
      GraphicsPath roundedRect = new GraphicsPath();
      roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
      roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
      roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
      roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
      roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
      roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
      roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
      roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
      roundedRect.CloseFigure();
      return roundedRect;
    }

    /// <summary>
    /// A failure is traced and swallowed, so callers continue either way.
    /// </summary>
    public static void FixFPU()
    {
      try
      {
        UnsafeNativeMethods.FixFPU(true);
      }
      catch (Exception ex)
      {
        Tracer.WriteInfoLine("Failed to fix FPU behavior.");
        Tracer.WriteException(ex);
      }
    }

    public static bool IsWow64()
    {
      // A 64-bit process is never WOW64, so only 32-bit processes run the query.
      if (IntPtr.Size != 4)
        return false;

      if (!wow64initialized)
      {
        // Set before the query, so a failed lookup is not retried and isWow64 stays false.
        wow64initialized = true;
        IntPtr moduleHandle = UnsafeNativeMethods.GetModuleHandle("kernel32");

        if (moduleHandle != new IntPtr(-1))
        {
          // Looked up at run time so the code still runs where kernel32 lacks IsWow64Process; a
          // null delegate leaves isWow64 false.
          UnsafeNativeMethods.IsWow64ProcessProc proc = UnsafeNativeMethods.GetProcAddress(moduleHandle, "IsWow64Process");
          if (proc != null)
            proc(UnsafeNativeMethods.GetCurrentProcess(), ref isWow64);
        }
      }
      return isWow64;
    }

    /// <summary>
    /// The shell's UI fonts, Tahoma 8.25 regular and bold.
    /// </summary>
    public static Font FontTahoma
    {
      get { return VisualStyleConstants.FontUI; }
    }

    public static Font FontTahomaBold
    {
      get { return VisualStyleConstants.FontUIBold; }
    }

    /// <summary>
    /// True when the program runs on Wine rather than on Windows: Wine's ntdll exports
    /// wine_get_version.
    /// </summary>
    public static bool IsWine()
    {
      if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        return false;
      IntPtr ntdll = UnsafeNativeMethods.GetModuleHandle("ntdll.dll");
      return ntdll != IntPtr.Zero && UnsafeNativeMethods.GetProcAddress(ntdll, "wine_get_version") != null;
    }

    /// <summary>
    /// True for a 64-bit process, or for a 32-bit process running under WOW64.
    /// </summary>
    public static bool IsUnderWin64()
    {
      return (IntPtr.Size == 8 || IsWow64());
    }

    /// <summary>
    /// Null until DetectProcessorArchitecture first runs; after that the cached value is returned.
    /// </summary>
    private static ProcessorArchitecture? processorArchitecture;

    public static ProcessorArchitecture DetectProcessorArchitecture()
    {
      if (processorArchitecture != null)
        return processorArchitecture.Value;

      NativeMethods.SYSTEMINFO systemInfo;
      // Under WOW64, GetSystemInfo reports the emulated x86 architecture, so the WOW64 flag
      // switches GetInfo to GetNativeSystemInfo to get the real one.
      GetInfo(out systemInfo, IsWow64());

      // Unrecognized architecture codes map to Unknown, and that answer is cached too.
      switch (systemInfo.wProcessorArchitecture)
      {
        case NativeMethods.PROCESSOR_ARCHITECTURE_INTEL:
          processorArchitecture = ProcessorArchitecture.X86;
          break;
        case NativeMethods.PROCESSOR_ARCHITECTURE_IA64:
          processorArchitecture = ProcessorArchitecture.IA64;
          break;
        case NativeMethods.PROCESSOR_ARCHITECTURE_AMD64:
          processorArchitecture = ProcessorArchitecture.X64;
          break;
        default:
          processorArchitecture = ProcessorArchitecture.Unknown;
          break;
      }

      return processorArchitecture.Value;
    }

    public static void GetInfo(out NativeMethods.SYSTEMINFO systemInfo, bool isWow64Process)
    {
      systemInfo = new NativeMethods.SYSTEMINFO();

      if (isWow64Process)
        UnsafeNativeMethods.GetNativeSystemInfo(ref systemInfo);
      else
        UnsafeNativeMethods.GetSystemInfo(ref systemInfo);
    }

    public static System.Drawing.Icon LoadStdIcon(System.Windows.Forms.MessageBoxIcon icon)
    {
      return LoadStdIcon(icon, false);
    }

    public static System.Drawing.Icon LoadStdIcon(System.Windows.Forms.MessageBoxIcon icon, bool small)
    {
      // 0 comes back for a defined icon with no standard image, such as None; undefined values
      // have already thrown in MessageBoxIconsToWin32.
      int iconIndex = MessageBoxIconsToWin32(icon);
      if (iconIndex == 0)
        return null; // invalid or null icon specified.

      // The API knows only Large and Small icons. In the case of
      // Large, we want to pass 0 for width and height, that will get
      // the "default" size for icons on the user's system (from the registry).
      // If we passed hard-coded values, such as 64 and 64, it would prevent
      // the caller from using icon sizes larger then 64 using the standard icons.
      int width = small ? 16 : 0;

      IntPtr iconHandle = IntPtr.Zero;
      try
      {
        iconHandle = UnsafeNativeMethods.LoadImage(IntPtr.Zero,
          (System.IntPtr)iconIndex, ImageIcon,
          width, width, LoadImageFlags);

        // Icon.FromHandle does not own the handle, and the handle is destroyed in finally, so a
        // clone that owns its own copy is returned.
        if (iconHandle != IntPtr.Zero)
          return (System.Drawing.Icon)System.Drawing.Icon.FromHandle(iconHandle).Clone();
      }
      finally
      {
        if (iconHandle != IntPtr.Zero)
          UnsafeNativeMethods.DestroyIcon(iconHandle);
      }

      return null;
    }

    private static int MessageBoxIconsToWin32(System.Windows.Forms.MessageBoxIcon icon)
    {
      // Undefined values throw InvalidEnumArgumentException. Error, Warning and Information share
      // values with Hand, Exclamation and Asterisk, so they take the same cases.
      if (!System.Enum.IsDefined(typeof(System.Windows.Forms.MessageBoxIcon), icon))
        throw new InvalidEnumArgumentException("Icons", (int)icon, typeof(System.Windows.Forms.MessageBoxIcon));

      switch (icon)
      {
        case System.Windows.Forms.MessageBoxIcon.Exclamation:
          return 101;
        case System.Windows.Forms.MessageBoxIcon.Asterisk:
          return 104;
        case System.Windows.Forms.MessageBoxIcon.Hand:
          return 103;
        case System.Windows.Forms.MessageBoxIcon.Question:
          return 102;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Asks the shell for an icon by path and attributes; with SHGFI_USEFILEATTRIBUTES the file
    /// need not exist, because the icon comes from the name and the attributes passed. Any failure
    /// is swallowed and gives null.
    /// </summary>
    public static Icon GetIcon(string path, int fileAttributes, IconSize size, int addFlags)
    {
      NativeMethods.SHFILEINFOW shfi = new NativeMethods.SHFILEINFOW();

      int flags = NativeMethods.SHGFI_ICON | NativeMethods.SHGFI_USEFILEATTRIBUTES | addFlags;
      Icon result = null;

      try
      {
        if (IconSize.Small == size) flags += NativeMethods.SHGFI_SMALLICON;

        UnsafeNativeMethods.SHGetFileInfoW(path, fileAttributes, ref shfi,
          Marshal.SizeOf(shfi), flags);

        // A clone is returned because the shell's handle is destroyed in finally.
        result = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
      }
      catch
      {
        // Swallow all exceptions
      }
      finally
      {
        UnsafeNativeMethods.DestroyIcon(shfi.hIcon);
      }

      return result;
    }

    public static Icon GetFileIcon(string fileName, IconSize size, bool shortcut)
    {
      return GetIcon(fileName, NativeMethods.FILE_ATTRIBUTE_NORMAL, size, shortcut ? 0x8000 : 0);
    }

    public static Icon GetFolderIcon(string folderName, IconSize size, bool open)
    {
      // open adds SHGFI_OPENICON, which asks for the open-folder image.
      return GetIcon(folderName, NativeMethods.FILE_ATTRIBUTE_DIRECTORY, size, open ? NativeMethods.SHGFI_OPENICON : 0);
    }

    public static Icon GetDriveIcon(string driveName, IconSize size)
    {
      return GetIcon(driveName, NativeMethods.FILE_ATTRIBUTE_DEVICE, size, 0);
    }

    public static IList<string> GetNetworkComputers()
    {
      IntPtr buffer = IntPtr.Zero;
      int servers;
      int total;
      try
      {
        Type st = typeof(NativeMethods.SERVER_INFO_101);
        int stSize = Marshal.SizeOf(st);
        // Level 101 fills SERVER_INFO_101 records, -1 asks for all entries in one buffer, and the
        // search is limited to the current user's domain.
        int err = UnsafeNativeMethods.NetServerEnum(null, 101,
          out buffer, -1, out servers, out total, 0x00403000,
          Environment.UserDomainName, IntPtr.Zero);

        // A nonzero status becomes a MessageException carrying the system text for that code;
        // finally still frees the buffer.
        if (err != 0)
          throw new MessageException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
            UtilsSR.ErrorGetComputers, new System.ComponentModel.Win32Exception(err).Message));

        List<string> result = new List<string>(servers);

        // Walks the buffer by record size; the address is held as a 64-bit value, so this
        // arithmetic works for either pointer width.
        for (long i = buffer.ToInt64(); i < buffer.ToInt64() + (long)servers * stSize; i += stSize)
        {
          // For example, with 3 servers and a record size of 24, records are read at buffer,
          // buffer + 24 and buffer + 48.
          NativeMethods.SERVER_INFO_101 serverInfo =
            (NativeMethods.SERVER_INFO_101)Marshal.PtrToStructure(new System.IntPtr(i),
              st);

          result.Add(serverInfo.sv101_name);
        }

        return result;
      }
      finally
      {
        // Runs on success and on error alike.
        UnsafeNativeMethods.NetApiBufferFree(buffer);
        buffer = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Classic when the app or the OS theme is off; otherwise DWM composition decides: a failing
    /// call gives XP, composition off gives Classic, composition on gives AeroBased.
    /// </summary>
    public static AppStyleType GetWinCurrentTheme()
    {
      if (ClassicProbe())
        return AppStyleType.Classic;

      bool res = false;
      try
      {
        UnsafeNativeMethods.DwmIsCompositionEnabled(ref res);
      }
      catch
      {
        return AppStyleType.XP;
      }

      if (!res)
        return AppStyleType.Classic;

      return AppStyleType.AeroBased;
    }

    /// <summary>
    /// Any exception from the theme calls counts as classic.
    /// </summary>
    private static bool ClassicProbe()
    {
      try
      {
        return !UnsafeNativeMethods.IsAppThemed() || !UnsafeNativeMethods.IsThemeActive();
      }
      catch
      {
        return true;
      }
    }

    public static void GetAvailableMemory(out ulong totalPhysical, out ulong availPaginal, out ulong availVirtual)
    {
      // All three outputs start at zero, so a failed GlobalMemoryStatusEx leaves zeros behind.
      totalPhysical = 
        availPaginal =
        availVirtual = 0;

      // Major version 5 and later use GlobalMemoryStatusEx; older systems use GlobalMemoryStatus,
      // whose 32-bit counts are widened to ulong.
      if (Environment.OSVersion.Version.Major >= 5)
      {
        NativeMethods.MEMORYSTATUSEX statex = new NativeMethods.MEMORYSTATUSEX();
        // GlobalMemoryStatusEx requires dwLength to hold the structure size before the call.
        statex.dwLength = (uint)Marshal.SizeOf(statex);
        if (UnsafeNativeMethods.GlobalMemoryStatusEx(ref statex))
        {
          totalPhysical = statex.ullTotalPhys;
          availPaginal = statex.ullAvailPageFile;
          availVirtual = statex.ullAvailVirtual;
        }
      }
      else
      {
        NativeMethods.MEMORYSTATUS status = new NativeMethods.MEMORYSTATUS();
        UnsafeNativeMethods.GlobalMemoryStatus(ref status);
        totalPhysical = status.dwTotalPhys;
        availPaginal = status.dwAvailPageFile;
        availVirtual = status.dwAvailVirtual;
      }
    }

    /// <summary>
    /// For a 100 MB request, the page file needs at least 116 MB free and virtual memory at least
    /// 100 MB. Zeros from a failed query make it return false for any size, 0 included, since 0 is
    /// below 16 MB.
    /// </summary>
    public static bool CheckMemoryAvailable(ulong sizeInBytes)
    {
      ulong mTotal = 0;
      ulong mAvailPage = 0;
      ulong mAvailVirt = 0;

      GetAvailableMemory(out mTotal, out mAvailPage, out mAvailVirt);

      // If less than 16 MB would remain in the available page file, or there is not
      // enough virtual memory, that's too close to the end. Don't allow the operation.
      if (mAvailPage < (sizeInBytes + 16 * 1024 * 1024) ||
          mAvailVirt < sizeInBytes)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Gets the username of a user in the form of domain\username.
    /// </summary>
    public static string GetLoggedUserName()
    {
      // If reading the domain throws, the failure is traced and the bare user name is returned.
      string userDomainName = null;
      try
      {
        userDomainName = Environment.UserDomainName;
      }
      catch (PlatformNotSupportedException ex)
      {
        Tracer.WriteException(ex);
      }
      catch (InvalidOperationException ex)
      {
        Tracer.WriteException(ex);
      }

      // An empty or missing domain gives just the user name; otherwise domain D and user U give
      // D\U.
      if (string.IsNullOrEmpty(userDomainName))
        return Environment.UserName;
      else
        return userDomainName + "\\" + Environment.UserName;
    }

    public static void SetProcessDPIAware()
    {
      // The call is skipped below major version 6, and a false return is only logged as a warning.
      if (Environment.OSVersion.Version.Major >= 6 && !UnsafeNativeMethods.SetProcessDPIAware())
        Tracer.WriteWarningLine("Unable to set SetProcessDPIAware");
    }
  }
}
