/*
 * Declares the Win32 functions, structures and constants that the program calls. Most functions
 * are bare DllImport declarations. Most of the managed wrappers around a private extern first
 * check IsWindows and, when it is false, return a fixed value standing for success or failure, so
 * the native library is never called there. The structures in NativeMethods copy native layouts
 * field by field and are passed by ref to the calls that fill them. The enums at the end hold
 * message, window-index and key codes that callers pass as plain integers.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  /// <summary>
  /// Win32 calls. A few that the program reaches on every platform answer in managed code when
  /// the platform is not Windows, since the Windows libraries are absent there.
  /// </summary>
  public static class UnsafeNativeMethods
  {
    /// <summary>
    /// Read once, when the type is initialized; only Win32NT counts as Windows here.
    /// </summary>
    private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

    /// <summary>
    /// The GetDeviceCaps index whose answer is replaced when the platform is not Windows.
    /// </summary>
    private const int LOGPIXELSX = 88;
    /// <summary>
    /// The mask of every floating-point exception bit of the control word, used by FixFPU both as
    /// the new value and as the mask.
    /// </summary>
    private const int _MCW_EM = 0x0008001F;

    /// <summary>
    /// Shape of a window procedure handed to SetWindowLong*. The native side keeps only a function
    /// pointer, so the caller must hold a reference to the delegate for as long as it stays
    /// installed.
    /// </summary>
    public delegate int WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    public delegate int Hook(int code, IntPtr wParam, IntPtr lParam);

    public delegate bool IsWow64ProcessProc(IntPtr hProcess, ref bool wow64Process);

    /// <summary>
    /// Values for EnableMenuItem, combined with |, for example MF_GRAYED | MF_DISABLED = 0x3.
    /// </summary>
    [Flags]
    public enum MF
    {
      MF_ENABLED = 0x0,
      MF_GRAYED = 0x1,
      MF_DISABLED = 0x2
    }

    #region kernel32

    [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
    private static extern int NativeQueryPerformanceFrequency(ref long frequency);

    public static int QueryPerformanceFrequency(ref long frequency)
    {
      // Stopwatch.Frequency counts the ticks per second of Stopwatch.GetTimestamp, so a frequency
      // and counter taken through these two wrappers always share a unit; 1 is the nonzero BOOL
      // for success.
      if (!IsWindows)
      {
        frequency = Stopwatch.Frequency;
        return 1;
      }
      return NativeQueryPerformanceFrequency(ref frequency);
    }

    [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
    private static extern int NativeQueryPerformanceCounter(ref long count);

    public static int QueryPerformanceCounter(ref long count)
    {
      // A Stopwatch timestamp, so counter differences divided by the frequency above still give
      // seconds.
      if (!IsWindows)
      {
        count = Stopwatch.GetTimestamp();
        return 1;
      }
      return NativeQueryPerformanceCounter(ref count);
    }

    [DllImport("kernel32.dll", EntryPoint = "GetModuleHandleW", CharSet = CharSet.Unicode)]
    public static extern IntPtr GetModuleHandle(string moduleName);

    /// <summary>
    /// CharSet.Ansi is needed because export names are looked up as narrow strings.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
    private static extern IntPtr NativeGetProcAddress(IntPtr hModule, string procName);

    /// <summary>
    /// Returns null when the module does not export the function.
    /// </summary>
    public static IsWow64ProcessProc GetProcAddress(IntPtr hModule, string procName)
    {
      // The pointer is wrapped as an IsWow64ProcessProc whatever procName is, so procName must
      // name a function with exactly that signature.
      IntPtr proc = NativeGetProcAddress(hModule, procName);
      if (proc == IntPtr.Zero)
        return null;
      return (IsWow64ProcessProc)Marshal.GetDelegateForFunctionPointer(proc, typeof(IsWow64ProcessProc));
    }

    [DllImport("kernel32.dll")]
    public static extern IntPtr GetCurrentProcess();

    [DllImport("kernel32.dll")]
    public static extern int GetCurrentThreadId();

    [DllImport("kernel32.dll")]
    public static extern int CloseHandle(IntPtr handle);

    [DllImport("kernel32.dll")]
    public static extern void GetSystemInfo(ref NativeMethods.SYSTEMINFO systemInfo);

    [DllImport("kernel32.dll")]
    public static extern void GetNativeSystemInfo(ref NativeMethods.SYSTEMINFO systemInfo);

    [DllImport("kernel32.dll")]
    public static extern bool GlobalMemoryStatusEx(ref NativeMethods.MEMORYSTATUSEX buffer);

    [DllImport("kernel32.dll")]
    public static extern void GlobalMemoryStatus(ref NativeMethods.MEMORYSTATUS buffer);

    #endregion

    #region user32

    [DllImport("user32.dll", EntryPoint = "GetDC")]
    private static extern IntPtr NativeGetDC(IntPtr hWnd);

    public static IntPtr GetDC(IntPtr hWnd)
    {
      // A zero device context tells callers there is nothing to draw on.
      if (!IsWindows)
        return IntPtr.Zero;
      return NativeGetDC(hWnd);
    }

    [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
    private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hdc);

    public static int ReleaseDC(IntPtr hWnd, IntPtr hdc)
    {
      // Reports a successful release, so code that pairs GetDC with ReleaseDC runs the same way on
      // both platforms.
      if (!IsWindows)
        return 1;
      return NativeReleaseDC(hWnd, hdc);
    }

    [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
    private static extern bool NativeSetProcessDPIAware();

    public static bool SetProcessDPIAware()
    {
      // Reports success, since there is no process DPI setting to change there.
      if (!IsWindows)
        return true;
      return NativeSetProcessDPIAware();
    }

    [DllImport("user32.dll", EntryPoint = "GetIconInfo")]
    private static extern bool NativeGetIconInfo(IntPtr hIcon, ref NativeMethods.ICONINFO iconInfo);

    public static bool GetIconInfo(IntPtr hIcon, ref NativeMethods.ICONINFO iconInfo)
    {
      // No icon handles exist there, so the call fails and iconInfo stays as the caller left it.
      if (!IsWindows)
        return false;
      return NativeGetIconInfo(hIcon, ref iconInfo);
    }

    [DllImport("user32.dll", EntryPoint = "DestroyIcon")]
    private static extern bool NativeDestroyIcon(IntPtr hIcon);

    public static bool DestroyIcon(IntPtr hIcon)
    {
      if (!IsWindows)
        return false;
      return NativeDestroyIcon(hIcon);
    }

    [DllImport("user32.dll", EntryPoint = "SetParent")]
    private static extern IntPtr NativeSetParent(IntPtr hWndChild, IntPtr hWndNewParent);

    public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
    {
      // Zero is the value Win32 returns when reparenting fails.
      if (!IsWindows)
        return IntPtr.Zero;
      return NativeSetParent(hWndChild, hWndNewParent);
    }

    [DllImport("user32.dll")]
    public static extern short GetKeyState(int virtualKey);

    [DllImport("user32.dll")]
    public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);

    [DllImport("user32.dll")]
    public static extern int EnableMenuItem(IntPtr hMenu, int idEnableItem, MF enable);

    [DllImport("user32.dll")]
    public static extern bool GetWindowRect(IntPtr hWnd, ref NativeMethods.RECT rect);

    [DllImport("user32.dll")]
    public static extern bool GetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement);

    [DllImport("user32.dll", EntryPoint = "CallWindowProcW")]
    public static extern int CallWindowProc(IntPtr prevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Tells which of the A and W forms below to use on a window, so messages keep the character
    /// set the window was created with.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern bool IsWindowUnicode(IntPtr hWnd);

    /// <summary>
    /// The plain forms take 32-bit values; the Ptr forms take pointer-sized ones. With GWL_WNDPROC
    /// they install a new window procedure and return the old one, which CallWindowProc then takes
    /// as prevWndFunc.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowLongW(IntPtr hWnd, int index, WndProc newProc);

    [DllImport("user32.dll")]
    public static extern int SetWindowLongW(IntPtr hWnd, int index, int newLong);

    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowLongA(IntPtr hWnd, int index, WndProc newProc);

    [DllImport("user32.dll")]
    public static extern int SetWindowLongA(IntPtr hWnd, int index, int newLong);

    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, WndProc newProc);

    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, IntPtr newLong);

    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, WndProc newProc);

    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, IntPtr newLong);

    /// <summary>
    /// The int hWnd of 0 matches messages of any window of the calling thread; removeMsg chooses
    /// whether the message is taken off the queue.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "PeekMessageW")]
    public static extern bool PeekMessage(ref NativeMethods.Message msg, int hWnd, int msgFilterMin, int msgFilterMax, int removeMsg);

    [DllImport("user32.dll")]
    public static extern bool GetMessageW(ref NativeMethods.Message msg, int hWnd, int msgFilterMin, int msgFilterMax);

    [DllImport("user32.dll")]
    public static extern bool GetMessageA(ref NativeMethods.Message msg, int hWnd, int msgFilterMin, int msgFilterMax);

    [DllImport("user32.dll")]
    public static extern bool TranslateMessage(ref NativeMethods.Message msg);

    [DllImport("user32.dll")]
    public static extern IntPtr DispatchMessageW(ref NativeMethods.Message msg);

    [DllImport("user32.dll")]
    public static extern IntPtr DispatchMessageA(ref NativeMethods.Message msg);

    [DllImport("user32.dll", EntryPoint = "PostMessageW")]
    public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    [DllImport("user32.dll", EntryPoint = "LoadImageW")]
    public static extern IntPtr LoadImage(IntPtr hInst, IntPtr name, int type, int cx, int cy, int load);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr FindWindowW(string className, string windowName);

    [DllImport("user32.dll")]
    public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

    /// <summary>
    /// The hook delegate must be kept referenced until UnhookWindowsHookEx, as the native side
    /// calls it through a pointer.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetWindowsHookExW")]
    public static extern IntPtr SetWindowsHookEx(int idHook, Hook lpfn, IntPtr hMod, int threadId);

    [DllImport("user32.dll")]
    public static extern int CallNextHookEx(IntPtr hhk, int code, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    public static extern bool UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("user32.dll", EntryPoint = "GetUpdateRect")]
    private static extern int NativeGetUpdateRect(IntPtr hWnd, ref Rectangle rect, int erase);

    /// <summary>
    /// Off Windows there is no update region to ask for: 0, so the paint goes the usual way.
    /// </summary>
    public static int GetUpdateRect(IntPtr hWnd, ref Rectangle rect, int erase)
    {
      if (!IsWindows)
        return 0;
      return NativeGetUpdateRect(hWnd, ref rect, erase);
    }

    [DllImport("user32.dll")]
    public static extern IntPtr BeginPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint);

    [DllImport("user32.dll")]
    public static extern bool EndPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint);

    #endregion

    #region gdi32

    [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
    private static extern int NativeGetDeviceCaps(IntPtr hdc, int index);

    /// <summary>
    /// Off Windows the screen counts as 96 DPI.
    /// </summary>
    public static int GetDeviceCaps(IntPtr hdc, int index)
    {
      // Horizontal pixels per inch reads as 96; every other index reads as 0.
      if (!IsWindows)
        return index == LOGPIXELSX ? 96 : 0;
      return NativeGetDeviceCaps(hdc, index);
    }

    [DllImport("gdi32.dll", EntryPoint = "GetObjectW")]
    public static extern int GetObject(IntPtr hgdiobj, int size, ref NativeMethods.BITMAP bitmap);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr hObject);

    #endregion

    #region shell32, psapi, netapi32, dwmapi, uxtheme, msvcrt

    [DllImport("shell32.dll", EntryPoint = "SHGetFileInfoW", CharSet = CharSet.Unicode)]
    private static extern IntPtr NativeSHGetFileInfoW(string path, int fileAttributes, ref NativeMethods.SHFILEINFOW fileInfo, int fileInfoSize, int flags);

    /// <summary>
    /// Off Windows there is no shell, so the call fails as it does on Windows: it returns zero and
    /// leaves fileInfo unfilled.
    /// </summary>
    public static IntPtr SHGetFileInfoW(string path, int fileAttributes, ref NativeMethods.SHFILEINFOW fileInfo, int fileInfoSize, int flags)
    {
      if (!IsWindows)
        return IntPtr.Zero;
      return NativeSHGetFileInfoW(path, fileAttributes, ref fileInfo, fileInfoSize, flags);
    }

    /// <summary>
    /// size and bytesReturned are in bytes: a 1024-entry array is passed as 4096, and 400 returned
    /// bytes mean 100 process ids.
    /// </summary>
    [DllImport("psapi.dll")]
    public static extern bool EnumProcesses([Out] uint[] processIds, uint size, out uint bytesReturned);

    /// <summary>
    /// The server list comes back in a buffer the library allocates; it holds entriesRead
    /// SERVER_INFO_101 records and must be released with NetApiBufferFree.
    /// </summary>
    [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
    public static extern int NetServerEnum(string serverName, int level, out IntPtr buffer, int prefMaxLength,
      out int entriesRead, out int totalEntries, int serverType, string domain, IntPtr resumeHandle);

    [DllImport("netapi32.dll")]
    public static extern int NetApiBufferFree(IntPtr buffer);

    [DllImport("dwmapi.dll")]
    public static extern int DwmIsCompositionEnabled(ref bool enabled);

    [DllImport("uxtheme.dll")]
    public static extern bool IsAppThemed();

    [DllImport("uxtheme.dll")]
    public static extern bool IsThemeActive();

    /// <summary>
    /// Cdecl is needed because msvcrt exports use the C calling convention; this import has no
    /// non-Windows wrapper.
    /// </summary>
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int _controlfp(int newControl, int mask);

    /// <summary>
    /// Masks (or unmasks) all floating-point exceptions. Some drivers and components unmask them,
    /// and GDI+ then throws on ordinary arithmetic.
    /// </summary>
    public static void FixFPU(bool maskExceptions)
    {
      // Only the bits under the mask change: true sets every exception-mask bit, so exceptions are
      // masked, while false clears them, so they are raised. Bits outside the mask stay as they
      // were.
      _controlfp(maskExceptions ? _MCW_EM : 0, _MCW_EM);
    }

    #endregion
  }

  /// <summary>
  /// Win32 structures and constants used with UnsafeNativeMethods.
  /// </summary>
  public static class NativeMethods
  {
    /// <summary>
    /// The parent handle that makes a window message-only, with no place on screen.
    /// </summary>
    public static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

    public const int WM_DESTROY = 0x0002;

    /// <summary>
    /// Compared with SYSTEMINFO.wProcessorArchitecture to tell 32-bit x86, Itanium and x64 apart.
    /// </summary>
    public const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
    public const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
    public const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;

    /// <summary>
    /// SHGetFileInfoW flags, combined with |; for example SHGFI_ICON | SHGFI_SMALLICON = 0x101 asks
    /// for the small icon.
    /// </summary>
    public const int SHGFI_LARGEICON = 0x0;
    public const int SHGFI_SMALLICON = 0x1;
    public const int SHGFI_OPENICON = 0x2;
    /// <summary>
    /// Makes the shell answer from fileAttributes instead of reading the path, so the path need not
    /// exist.
    /// </summary>
    public const int SHGFI_USEFILEATTRIBUTES = 0x10;
    public const int SHGFI_ICON = 0x100;

    /// <summary>
    /// Passed as fileAttributes together with SHGFI_USEFILEATTRIBUTES, for example
    /// FILE_ATTRIBUTE_DIRECTORY for a folder icon.
    /// </summary>
    public const int FILE_ATTRIBUTE_DIRECTORY = 0x10;
    public const int FILE_ATTRIBUTE_DEVICE = 0x40;
    public const int FILE_ATTRIBUTE_NORMAL = 0x80;

    /// <summary>
    /// Sequential layout keeps the native field order these calls write into.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
      public int left;
      public int top;
      public int right;
      public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Message
    {
      /// <summary>
      /// The native POINT member is spread over pt_x and pt_y so the struct has no nested type.
      /// </summary>
      public IntPtr hwnd;
      public int message;
      public IntPtr wParam;
      public IntPtr lParam;
      public int time;
      public int pt_x;
      public int pt_y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
      /// <summary>
      /// Must be set to the struct's marshalled size before GetWindowPlacement, or the call fails.
      /// </summary>
      public int length;
      public int flags;
      public int showCmd;
      public int ptMinPosition_x;
      public int ptMinPosition_y;
      public int ptMaxPosition_x;
      public int ptMaxPosition_y;
      public int rcNormalPosition_left;
      public int rcNormalPosition_top;
      public int rcNormalPosition_right;
      public int rcNormalPosition_bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMINFO
    {
      /// <summary>
      /// The IntPtr and UIntPtr fields make this struct's size follow the bitness of the process,
      /// as the native one does.
      /// </summary>
      public ushort wProcessorArchitecture;
      public ushort wReserved;
      public uint dwPageSize;
      public IntPtr lpMinimumApplicationAddress;
      public IntPtr lpMaximumApplicationAddress;
      public UIntPtr dwActiveProcessorMask;
      public uint dwNumberOfProcessors;
      public uint dwProcessorType;
      public uint dwAllocationGranularity;
      public ushort wProcessorLevel;
      public ushort wProcessorRevision;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHFILEINFOW
    {
      /// <summary>
      /// An icon handle returned here belongs to the caller and is freed with DestroyIcon.
      /// </summary>
      public IntPtr hIcon;
      public int iIcon;
      public uint dwAttributes;
      /// <summary>
      /// Inline fixed-length UTF-16 buffers of 260 and 80 characters. fileInfoSize must be the
      /// marshalled size of the whole struct.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
      public string szDisplayName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
      public string szTypeName;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ICONINFO
    {
      /// <summary>
      /// bool marshals as a 4-byte BOOL, matching the native field.
      /// </summary>
      public bool fIcon;
      public int xHotspot;
      public int yHotspot;
      /// <summary>
      /// GetIconInfo creates both bitmaps, and the caller deletes them with DeleteObject.
      /// </summary>
      public IntPtr hbmMask;
      public IntPtr hbmColor;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAP
    {
      /// <summary>
      /// Filled by GetObject when size is this struct's marshalled size; bmBits is only set for
      /// bitmaps whose pixels are reachable in memory.
      /// </summary>
      public int bmType;
      public int bmWidth;
      public int bmHeight;
      public int bmWidthBytes;
      public ushort bmPlanes;
      public ushort bmBitsPixel;
      public IntPtr bmBits;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVER_INFO_101
    {
      /// <summary>
      /// The string fields are pointers into the NetServerEnum buffer, so they have to be read
      /// before that buffer is freed.
      /// </summary>
      public int sv101_platform_id;
      [MarshalAs(UnmanagedType.LPWStr)]
      public string sv101_name;
      public int sv101_version_major;
      public int sv101_version_minor;
      public int sv101_type;
      [MarshalAs(UnmanagedType.LPWStr)]
      public string sv101_comment;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MEMORYSTATUSEX
    {
      /// <summary>
      /// Must hold the struct's marshalled size before GlobalMemoryStatusEx is called.
      /// </summary>
      public uint dwLength;
      public uint dwMemoryLoad;
      public ulong ullTotalPhys;
      public ulong ullAvailPhys;
      public ulong ullTotalPageFile;
      public ulong ullAvailPageFile;
      public ulong ullTotalVirtual;
      public ulong ullAvailVirtual;
      public ulong ullAvailExtendedVirtual;
    }

    /// <summary>
    /// The SIZE_T fields are declared as uint: GlobalMemoryStatus is only called on systems older
    /// than major version 5, which are 32-bit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MEMORYSTATUS
    {
      /// <summary>
      /// dwLength is filled in by GlobalMemoryStatus itself.
      /// </summary>
      public uint dwLength;
      public uint dwMemoryLoad;
      public uint dwTotalPhys;
      public uint dwAvailPhys;
      public uint dwTotalPageFile;
      public uint dwAvailPageFile;
      public uint dwTotalVirtual;
      public uint dwAvailVirtual;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PAINTSTRUCT
    {
      /// <summary>
      /// Filled by BeginPaint and handed back unchanged to EndPaint; hdc is valid only between the
      /// two calls.
      /// </summary>
      public IntPtr hdc;
      public bool fErase;
      public RECT rcPaint;
      public bool fRestore;
      public bool fIncUpdate;
      /// <summary>
      /// The native 32-byte reserved block, kept inline so the struct size matches.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
      public byte[] rgbReserved;
    }
  }

  public enum WinConstants
  {
    /// <summary>
    /// The SetWindowLong index that replaces a window procedure; WM_CLOSE is posted to ask a window
    /// to close.
    /// </summary>
    GWL_WNDPROC = -4,
    WM_CLOSE = 0x0010
  }

  public enum WinMessages
  {
    /// <summary>
    /// Messages a replaced window procedure looks at before passing the rest to CallWindowProc.
    /// </summary>
    WM_PAINT = 0x000F,
    WM_ERASEBKGND = 0x0014
  }

  public enum VirtualKeys
  {
    /// <summary>
    /// Passed to GetKeyState; a negative result, with the high bit set, means the key is down.
    /// </summary>
    SHIFT = 0x10,
    CONTROL = 0x11,
    MENU = 0x12
  }
}
