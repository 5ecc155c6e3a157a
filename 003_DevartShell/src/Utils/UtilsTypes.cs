/*
 * Gathers shared types: two MAPI structures laid out for passing to native mail calls, small enums
 * for icon size, HTTP operations, asynchronous buffer state and layout flags, generic predicate
 * and hash delegates, string comparer interfaces with a sort mode, delegates for building
 * hierarchy children and adding image strips, and an interface for editor style option groups.
 * Nothing here holds behavior; the types only fix shapes that other code fills in.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Devart.Shell.Utils;
using Devart.Common;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Field order and types follow the Simple MAPI file attachment record; with sequential layout,
  /// reordering or retyping a field changes the memory image native code reads.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal struct MapiFileDesc
  {
    public uint ulReserved;
    public uint flFlags;
    public uint nPosition;

    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszPathName;

    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszFileName;

    public IntPtr lpFileType;
  }

  /// <summary>
  /// CharSet.Ansi with LPStr marshals each string as a single-byte ANSI pointer; the pointer fields
  /// for originator, recipients and files are raw IntPtr values that the caller has to allocate and
  /// fill.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct MapiMessage
  {
    public uint ulReserved;
    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszSubject;
    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszNoteText;
    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszMessageType;
    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszDateReceived;
    [MarshalAs(UnmanagedType.LPStr)]
    public string lpszConversationID;
    public uint flFlags;
    public IntPtr lpOriginator;
    public uint nRecipCount;
    public IntPtr lpRecips;
    public uint nFileCount;
    public IntPtr lpFiles;
  }

  public enum IconSize
  {
    Large,
    Small
  }

  public enum HttpOperation
  {
    /// <summary>
    /// Marked obsolete, so any use compiles with a warning that points to GetLatestVersionExtra.
    /// </summary>
    [Obsolete("Use the GetLatestVersionExtra operation instead of this one.")]
    GetLatestVersion,
    GetFile,
    GetFileInfo,
    GetRestrictedFile,
    GetRestrictedFileInfo,
    GetLatestVersionExtra
  };

  public enum BufferAsyncOperationState
  {
    None,
    Running,
    Completed,
    Failed
  }

  /// <summary>
  /// Flags enum: Size combines Width and Height (2 | 4 = 6) and Layout adds Location (1 | 2 | 4 =
  /// 7), so each part is tested by masking.
  /// </summary>
  [Flags]
  public enum LayoutInfo
  {
    None = 0,
    Location = 1,
    Width = 2,
    Height = 4,
    Size = Width | Height,
    Layout = Location | Width | Height
  }

  public delegate bool BinaryPredicate<T>(T op1, T op2);
  public delegate int GetHashCode<T>(T obj);

  public interface IStringComparer : IComparer
  {
    bool SortMode { get; set; }

    void ResetCompareOptions();
  }

  public interface IStringComparer<T> : IComparer<T>
  {
    bool SortMode { get; set; }

    void SetCompareOptions(T source);

    void ResetCompareOptions();
  }

  public delegate System.Collections.IList CreateChildrenDelegate(INode parentNode, bool recursive, bool rootBranch, ref HierarchyErrorAction errorAction);

  internal delegate void AddImageStripDelegate(string assemblyFullName, string resourceName, int stripId, Color transparentColor);
}

namespace Devart.Shell
{
  #region appearance and styles
  public interface IEditorStylesOptionGroup : IOptionGroup, ICloneable
  {
    string StylesOptionName { get; }

    IDictionary<string, ColoredElement> ActiveStyles { get; }

    string FontName { get; set; }

    float FontSize { get; set; }

    IDictionary GetDefaults(out string fontName, out float fontSize);

    IDictionary<string, ColoredElement> GetStyles(bool dark);
  }
  #endregion
}
