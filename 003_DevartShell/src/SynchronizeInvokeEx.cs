/*
 * Runs delegates on the thread that constructed the object by routing them through a hidden,
 * message-only Windows Forms control whose handle that thread owns. When nobody handles Invoking
 * or Invoked, calls go straight to the control; otherwise each call is wrapped in an InvokeInfo
 * and sent through Invoker, which raises the events around the real call. The one-element argument
 * arrays carrying those wrappers are pooled, up to sixteen, returned from Invoker through
 * InvokeInfo.Free to OnParametersFreed and taken again by MakeInvokeParams. After Dispose,
 * InvokeRequired, Invoke, BeginInvoke and EndInvoke throw ObjectDisposedException.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Devart.Common;

namespace Devart.Shell {
  public class SynchronizeInvokeEx : ISynchronizeInvokeEx, ISynchronizeInvoke, IDisposable {
    /// <summary>
    /// Caps the pool of reusable argument arrays; OnParametersFreed keeps at most this many.
    /// </summary>
    private const int MaxFreeParams = 16;

    private Thread initThread;
    private bool transferException;
    private MarshalControl marshalControl;
    private InvokeDelegate invokeDelegate;
    /// <summary>
    /// Pool slots; each non-null entry is a one-element object array whose only element is its
    /// InvokeInfo. The array itself is the lock for every pool access.
    /// </summary>
    private object[] freeParams;
    /// <summary>
    /// Counts the non-null slots in freeParams and only changes while that lock is held.
    /// </summary>
    private int numFreeParams;

    public event EventHandler<SyncInvokeEventArgs> Invoking;
    public event EventHandler<SyncInvokeCompleteEventArgs> Invoked;
    public event EventHandler<SyncInvokeCompleteEventArgs> UnhandledError;

    public SynchronizeInvokeEx() {
      initThread = Thread.CurrentThread;
      marshalControl = new MarshalControl();
      // Creating the control here binds its handle to the constructing thread, which makes
      // InvokeRequired true on other threads and makes Invoke run calls on this one.
      marshalControl.CreateControl();

      invokeDelegate = Invoker;
      freeParams = new object[MaxFreeParams];
    }

    #region ISynchronizeInvoke Members

    public bool InvokeRequired {
      get {
        if(marshalControl == null)
          throw new ObjectDisposedException("SynchronizeInvokeEx");
        return marshalControl.InvokeRequired;
      }
    }

    public IAsyncResult BeginInvoke(Delegate method, object[] args) {
      if(marshalControl == null)
        throw new ObjectDisposedException("SynchronizeInvokeEx");

      // The handler check is made per call, so adding a handler only affects calls started
      // afterwards.
      if(Invoking == null && Invoked == null)
        return marshalControl.BeginInvoke(method, args);
      else
        return marshalControl.BeginInvoke(invokeDelegate, MakeInvokeParams(method, args));
    }

    public object EndInvoke(IAsyncResult result) {
      if(marshalControl == null)
        throw new ObjectDisposedException("SynchronizeInvokeEx");

      return marshalControl.EndInvoke(result);
    }

    public object Invoke(Delegate method, object[] args) {
      if(marshalControl == null)
        throw new ObjectDisposedException("SynchronizeInvokeEx");

      if(Invoking == null && Invoked == null)
        return marshalControl.Invoke(method, args);
      else
        return marshalControl.Invoke(invokeDelegate, MakeInvokeParams(method, args));
    }

    #endregion ISynchronizeInvoke Members

    public Thread SyncThread {
      get { return initThread; }
    }

    public bool TransferException {
      get { return transferException; }
      set { transferException = value; }
    }

    public bool IsDisposed {
      get { return marshalControl == null; }
    }

    /// <summary>
    /// Runs on the sync thread. The exception from DynamicInvoke (a TargetInvocationException when
    /// the target throws) is rethrown unchanged so it reaches the caller's Invoke or EndInvoke,
    /// while Invoked fires in finally either way, with a null exception on success.
    /// </summary>
    private object Invoker(InvokeInfo info) {
      if(Invoking != null)
        Invoking(this, new SyncInvokeEventArgs(info.Thread, info.Delegate, info.Args));
      Exception exception = null;
      try {
        return info.Delegate.DynamicInvoke(info.Args);
      } catch(Exception e) {
        exception = e;
        throw;
      } finally {
        if(Invoked != null)
          Invoked(this, new SyncInvokeCompleteEventArgs(info.Thread, info.Delegate, info.Args, exception));
        // The wrapper goes back to the pool only after the events have read it, since the next
        // MakeInvokeParams may overwrite its fields.
        info.Free();
      }
    }

    private void OnParametersFreed(object[] parameters) {
      lock(freeParams) {
        // While a slot is empty, the array goes into the first empty one.
        if(numFreeParams != MaxFreeParams) {
          for(int i = 0; i < MaxFreeParams; i++) {
            if(freeParams[i] == null) {
              freeParams[i] = parameters;
              ++numFreeParams;
              break;
            }
          }
        } else {
          // With the pool full, an array still in generation 0 is dropped; an older one replaces
          // the pooled array of the lowest generation younger than itself. Example: freed array in
          // generation 2, pool generations 1, 1, 0: the third slot is picked and the loop stops at
          // that 0. The displaced array is dropped and the count stays at sixteen.
          int generation = GC.GetGeneration(parameters);
          if(generation > 0) {
            int freeIndex = -1;
            // Starts above any generation the runtime reports, so the first younger slot always
            // qualifies.
            int minGeneration = 10;
            for(int i = 0; i < MaxFreeParams; ++i) {
              int freeGeneration = GC.GetGeneration(freeParams[i]);
              if(generation > freeGeneration && freeGeneration < minGeneration) {
                freeIndex = i;
                minGeneration = freeGeneration;
                if(freeGeneration == 0)
                  break;
              }
            }
            if(freeIndex >= 0)
              freeParams[freeIndex] = parameters;
          }
        }
      }
    }

    private object[] MakeInvokeParams(Delegate method, object[] args) {
      InvokeInfo info = null;
      object[] parameters = null;
      lock(freeParams) {
        // Takes the first pooled array; its first element is the InvokeInfo it was built with.
        if(numFreeParams > 0) {
          for(int i = 0; i < MaxFreeParams; i++) {
            if(freeParams[i] != null) {
              parameters = (object[])freeParams[i];
              info = (InvokeInfo)parameters[0];
              freeParams[i] = null;
              --numFreeParams;
              break;
            }
          }
        }
      }
      // With nothing pooled, a new wrapper and its one-element array are built and linked through
      // InvokerArgs, so Free can later return this same array.
      if(info == null) {
        info = new InvokeInfo(this, method, args);
        parameters = new object[] { info };
        info.InvokerArgs = parameters;
      }
      else {
        // Reuse overwrites every field Free cleared, recording the calling thread for the event
        // arguments.
        info.Thread = Thread.CurrentThread;
        info.Delegate = method;
        info.Args = args;
      }
      // The returned array is the argument list for invokeDelegate, so Invoker receives the
      // InvokeInfo as its single parameter.
      return parameters;
    }

    private delegate object InvokeDelegate(InvokeInfo info);

    /// <summary>
    /// Reparents the new handle to HWND_MESSAGE, making it a message-only window that is never
    /// shown yet still receives the messages Control.Invoke posts.
    /// </summary>
    private sealed class MarshalControl : Control {
      protected override void OnHandleCreated(EventArgs e) {
        base.OnHandleCreated(e);
        UnsafeNativeMethods.SetParent(Handle, NativeMethods.HWND_MESSAGE);
      }
    }

    /// <summary>
    /// Carries one wrapped call's target, arguments and calling thread from MakeInvokeParams to
    /// Invoker.
    /// </summary>
    private sealed class InvokeInfo {

      public Thread Thread;
      public Delegate Delegate;
      public object[] Args;
      public object[] InvokerArgs;
      private SynchronizeInvokeEx syncInvoke;

      public InvokeInfo(SynchronizeInvokeEx syncInvoke, Delegate @delegate, object[] args) {
        this.Thread = Thread.CurrentThread;
        this.Delegate = @delegate;
        this.Args = args;
        this.syncInvoke = syncInvoke;
      }

      /// <summary>
      /// Drops the caller's argument array, left as the call made it, before pooling the wrapper,
      /// so nothing it held stays reachable from the pool.
      /// </summary>
      public void Free() {
        this.Thread = null;
        this.Delegate = null;
        this.Args = null;
        // Passes back the one-element array linked in MakeInvokeParams, so both it and this
        // wrapper can be reused.
        this.syncInvoke.OnParametersFreed(this.InvokerArgs);
      }
    }

    #region IDisposable Members

    /// <summary>
    /// Disposing the control destroys its handle; the null marshalControl is what IsDisposed and
    /// the member checks test, SyncThread then returns null, and a second call only clears
    /// initThread again.
    /// </summary>
    public void Dispose() {
      initThread = null;
      if(marshalControl != null) {
        marshalControl.Dispose();
        marshalControl = null;
      }
    }
    #endregion
  }
}
