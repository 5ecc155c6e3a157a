using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Devart.Common;

namespace Devart.Shell.Utils {
  /// <summary>
  /// Helps to track some focus-related information.
  /// </summary>
  public class FocusTracker : IDisposable {
    // first element is receiver, second is loser
    private List<FocusPair> history = new List<FocusPair>(HistorySize);
    private UnsafeNativeMethods.Hook cbtProcDelegate;
    private IntPtr cbtProcHandle;
    private const int HistorySize = 100;

    /// <summary>
    /// Initializes a new instance of the <see cref="FocusTracker"/> class.
    /// </summary>
    public FocusTracker() {
      cbtProcDelegate = new UnsafeNativeMethods.Hook(CbtProcHook);
      cbtProcHandle = UnsafeNativeMethods.SetWindowsHookEx(
        5,
        cbtProcDelegate,
        IntPtr.Zero,
        UnsafeNativeMethods.GetCurrentThreadId());
    }

    private int FindLastIndex(IntPtr receiver) {
      int result = -1;
      if(history.Count > 0) {
        for(int i = history.Count - 1; i >= 0; i--) {
          if(history[i].Receiver == receiver) {
            result = i;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the last one who lost focus when the given control had received it.
    /// </summary>
    /// <param name="receiver">The control that received focus.</param>
    /// <param name="endIndex">The end index.</param>
    /// <returns>The last one who lost focus.</returns>
    public IntPtr GetLastLoser(IntPtr receiver, out int endIndex) {
      IntPtr result = IntPtr.Zero;
      endIndex = -1;
      int index = FindLastIndex(receiver);
      if(index >= 0) {
        result = history[index].Loser;
        endIndex = history.Count - 1 - index;
      }
      return result;
    }

    /// <summary>
    /// Enqueues the specified pair.
    /// </summary>
    /// <param name="pair">The pair.</param>
    private void Enqueue(FocusPair pair) {
      if(history.Count == HistorySize) {
        history.RemoveAt(0);
      }
      history.Add(pair);
    }

    private int CbtProcHook(int code, IntPtr wParam, IntPtr lParam) {
      if(code == 9) { // Set focus event
        Enqueue(new FocusPair(wParam, lParam));
      }
      return UnsafeNativeMethods.CallNextHookEx(cbtProcHandle, code, wParam, lParam);
    }

    public void Dispose() {
      UnsafeNativeMethods.UnhookWindowsHookEx(cbtProcHandle);
    }

    private class FocusPair {
      public FocusPair(IntPtr receiver, IntPtr loser) {
        this.Receiver = receiver;
        this.Loser = loser;
      }

      public IntPtr Receiver {
        get;
        private set;
      }

      public IntPtr Loser {
        get;
        private set;
      }
    }
  }
}
