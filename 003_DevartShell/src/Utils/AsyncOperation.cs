using System;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using Devart.Shell.Interfaces.Utils;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Base class for a long time operations performed i.e. in background thread
  /// </summary>
  public abstract class AsyncOperation : IAsyncOperation
  {
    #region Fields

    /// <summary>
    /// Name is read and written under lock(this); the setter refuses changes while the operation is
    /// running.
    /// </summary>
    protected string name = String.Empty;
    #region Instance management
    /// <summary>
    /// UI target used to marshal events back to the foreground thread; never null after
    /// construction.
    /// </summary>
    private ISynchronizeInvoke isiTarget;
    #endregion

    #region Access to object state
    private bool completeFlag;
    private bool cancelledFlag;
    private bool cancelAcknowledgedFlag;
    #endregion
    #endregion

    /// <summary>
    /// trying to support nested operations. - nestedOperation.Cancel() when "this.Cancel()" can call this issue bug
    /// </summary>
    private IAsyncOperation nestedOperation;
    /// <summary>
    /// Set per Start call; when true, InternalStart runs synchronously on the calling thread.
    /// </summary>
    protected bool inCurrentThread;
    protected Thread startThread;
    protected Thread jobThread;
    private bool failedFlag;
    private bool isRunning;

    #region Instance management
    /// <summary>
    /// True only for the duration of an Invoke call; events are then raised directly instead of
    /// through BeginInvoke.
    /// </summary>
    protected bool inMainThread;
    protected EventHandler<AsyncOperationEventArgs> doneEventHandler;
    #endregion

    private EventHandler<CancelEventArgs> startOperationHandler;
    private EventHandler<AsyncOperationEventArgs> completedHandler;
    private EventHandler<AsyncOperationEventArgs> canceledHandler;
    private EventHandler<AsyncExceptionEventArgs> failedHandler;

    /// <summary>
    /// The long time work of the operation.
    /// </summary>
    protected abstract void DoWork();

    #region Constructor
    /// <summary>
    /// Constructs a new <c>AsyncOperation</c>.
    /// </summary>
    public AsyncOperation(ISynchronizeInvoke target)
    {
      // A null target falls back to the target of the registered IAsyncOperationService, so that
      // service must be loaded before such an operation is constructed.
      if (target == null)
      {
        IAsyncOperationService asyncService = (IAsyncOperationService)ServiceManager.GetService(typeof(IAsyncOperationService));
        if (asyncService == null)
          throw new InvalidOperationException("IAsyncOperationService is not loaded.");

        isiTarget = asyncService.Target;
      }
      else
       isiTarget = target;
      isRunning = false;
    }
    #endregion

    #region Events to raise on this object
    #region StartOperation
    /// <summary>
    /// Raised immediately before an operation starts. Operations are raised in the foreground thread.
    /// </summary>
    public event EventHandler<CancelEventArgs> StartOperation
    {
      add
      {
        // Lock-free add: retry until CompareExchange confirms no other thread replaced the
        // delegate between reading and writing it.
        EventHandler<CancelEventArgs> prevHandler;
        EventHandler<CancelEventArgs> currentHandler = startOperationHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<CancelEventArgs> newValue = (EventHandler<CancelEventArgs>)Delegate.Combine(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref startOperationHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
      remove
      {
        // Lock-free remove, same retry pattern as add.
        EventHandler<CancelEventArgs> prevHandler;
        EventHandler<CancelEventArgs> currentHandler = startOperationHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<CancelEventArgs> newValue = (EventHandler<CancelEventArgs>)Delegate.Remove(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref startOperationHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
    }
    #endregion
    #region Completed
    /// <summary>
    /// Raised immediately after an operation completes. Operations are raised in the foreground thread.
    /// </summary>
    public event EventHandler<AsyncOperationEventArgs> Completed
    {
      add
      {
        EventHandler<AsyncOperationEventArgs> prevHandler;
        EventHandler<AsyncOperationEventArgs> currentHandler = completedHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<AsyncOperationEventArgs> newValue = (EventHandler<AsyncOperationEventArgs>)Delegate.Combine(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref completedHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
      remove
      {
        EventHandler<AsyncOperationEventArgs> prevHandler;
        EventHandler<AsyncOperationEventArgs> currentHandler = completedHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<AsyncOperationEventArgs> newValue = (EventHandler<AsyncOperationEventArgs>)Delegate.Remove(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref completedHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
    }
    #endregion
    #region Canceled
    /// <summary>
    /// Raised immediately after an operation is cancelled. Operations are raised in the foreground thread.
    /// </summary>
    public event EventHandler<AsyncOperationEventArgs> Canceled
    {
      add
      {
        EventHandler<AsyncOperationEventArgs> prevHandler;
        EventHandler<AsyncOperationEventArgs> currentHandler = canceledHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<AsyncOperationEventArgs> newValue = (EventHandler<AsyncOperationEventArgs>)Delegate.Combine(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref canceledHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
      remove
      {
        EventHandler<AsyncOperationEventArgs> prevHandler;
        EventHandler<AsyncOperationEventArgs> currentHandler = canceledHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<AsyncOperationEventArgs> newValue = (EventHandler<AsyncOperationEventArgs>)Delegate.Remove(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref canceledHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
    }
    #endregion
    #region Done
    /// <summary>
    /// Raised immediately after an operation has ceased. Operations may be cancelled or failed, so this event may be raised even if the operation has not completed.
    /// Operations are raised in the foreground thread.
    /// </summary>
    public event EventHandler<AsyncOperationEventArgs> Done
    {
      add
      {
        // Unlike the other events, Done uses a plain += and is not protected against concurrent
        // subscription.
        doneEventHandler += value;
      }
      remove
      {
        doneEventHandler -= value;
      }
    }
    #endregion
    #region Failed
    /// <summary>
    /// Raised immediately after an operation has caused an exception to be thrown. Operations are raised in the foreground thread.
    /// </summary>
    public event EventHandler<AsyncExceptionEventArgs> Failed
    {
      add
      {
        EventHandler<AsyncExceptionEventArgs> prevHandler;
        EventHandler<AsyncExceptionEventArgs> currentHandler = failedHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<AsyncExceptionEventArgs> newValue = (EventHandler<AsyncExceptionEventArgs>)Delegate.Combine(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref failedHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
      remove
      {
        EventHandler<AsyncExceptionEventArgs> prevHandler;
        EventHandler<AsyncExceptionEventArgs> currentHandler = failedHandler;
        do
        {
          prevHandler = currentHandler;
          EventHandler<AsyncExceptionEventArgs> newValue = (EventHandler<AsyncExceptionEventArgs>)Delegate.Remove(
            prevHandler, value);
          currentHandler = System.Threading.Interlocked.CompareExchange
            (ref failedHandler, newValue, prevHandler);
        } while (currentHandler != prevHandler);
      }
    }
    #endregion
    #endregion

    #region Properties
    /// <summary>
    /// Indicates if cancellation has been requested.
    /// </summary>
    public bool CancelRequested
    {
      get
      {
        // The flags are shared between the start thread and the job thread, so reads go through
        // the same lock(this) used by the writers.
        lock (this)
          return cancelledFlag;
      }
    }
    /// <summary>
    /// Indicates if operation is not running.
    /// </summary>
    public bool IsDone
    {
      get
      {
        lock (this)
          return !isRunning;
      }
    }
    /// <summary>
    /// Gets the name of async operation
    /// </summary>
    public string Name
    {
      get
      {
        lock (this)
          return name;
      }
      set
      {
        lock (this)
        {
          // Nested lock(this) is fine because Monitor is reentrant on the same thread.
          if (IsDone)
            name = value;
          else
            throw new InvalidOperationException();
        }
      }
    }
    /// <summary>
    /// Gets if the operation is being done in a start thread.
    /// </summary>
    public bool IsInStartThread
    {
      get { return Thread.CurrentThread == startThread; }
    }
    /// <summary>
    /// Gets if the operation is being done in a job thread.
    /// </summary>
    public bool IsInJobThread
    {
      get { return Thread.CurrentThread == jobThread; }
    }
    /// <summary>
    /// Indicates if operation has successfully completed.
    /// </summary>
    public bool HasCompleted
    {
      get { lock (this) return completeFlag; }
    }
    /// <summary>
    /// Gets the <c>ISynchronizeInvoke</c> used for trait.
    /// </summary>
    protected ISynchronizeInvoke Target
    {
      get { return isiTarget; }
    }
    /// <summary>
    /// Clears invocation lists of all public events, so they can be garbeged. This should be called by any inheriting object before it is unloaded.
    /// </summary>
    protected void ClearInvocationListOfEvents()
    {
      // RemoveAll of a delegate from itself yields null, detaching every subscriber.
      startOperationHandler = (EventHandler<CancelEventArgs>)Delegate.RemoveAll(startOperationHandler, startOperationHandler);
      doneEventHandler = (EventHandler<AsyncOperationEventArgs>)Delegate.RemoveAll(doneEventHandler, doneEventHandler);
      failedHandler = (EventHandler<AsyncExceptionEventArgs>)Delegate.RemoveAll(failedHandler, failedHandler);
      completedHandler = (EventHandler<AsyncOperationEventArgs>)Delegate.RemoveAll(completedHandler, completedHandler);
      canceledHandler = (EventHandler<AsyncOperationEventArgs>)Delegate.RemoveAll(canceledHandler, canceledHandler);
    }
    #endregion

    #region Methods
    
    #region Operation management

    /// <summary>
    /// Раздел описывает делегат вызова операции, его реализацию и порядок вызовов:
    /// 
    /// У класса AsyncOperation есть метод Start - он начинает запуск класса наследника
    /// в отдельном потоке. Вызывается реализация класса-наследника DoWork.
    /// Этот наследник может реализовывать любое длительное действие (например опрос сервера, поиск на сервере).
    /// 
    /// Любые эксепшионы, которые возникают внутри метода DoWork должны атоматически
    /// пробрасываться в "foreground"-нить.

    /// Метод Start используется для запуска операции, подлежащий переносу в другую нить.
    /// Этот метод является публичным и используется для запуска операции. Внутри метод вызывается
    /// в нити MainThread
    /// </summary>
    /// <param name="inCurrentThread">запустить операцию в текущем потоке</param>
    public void Start(bool inCurrentThread = false)
    {
      lock (this)
      {
        // Check-and-set under the lock so two concurrent Start calls cannot both pass; the second
        // gets AlreadyRunningException.
        if (isRunning)
          throw new AlreadyRunningException();
        isRunning = true;  //set flag before starting background thread
      }
      try
      {
        cancelledFlag = false;
        this.inCurrentThread = inCurrentThread;
        CancelEventArgs e = new CancelEventArgs();
        // StartOperation handlers may veto by setting Cancel; the veto surfaces as
        // OperationCanceledException handled below.
        OnStart(e);
        if (e.Cancel)
          throw new OperationCanceledException();
        IAsyncOperationService asyncService = (IAsyncOperationService)ServiceManager.GetService(typeof(IAsyncOperationService));
        if (asyncService == null)
          throw new InvalidOperationException("IAsyncOperationService is not loaded.");
        asyncService.RegisterOperation(this);
      }
      catch (Exception e)
      {
        // On a veto, Canceled is raised synchronously here, before Done; any failure also resets
        // isRunning via DoneOperation and is rethrown to the caller.
        if (e is OperationCanceledException)
        {
          Tracer.WriteInfoLine("Cancel {0} async operation", name);
          cancelledFlag = true;
          if (canceledHandler != null)
            canceledHandler(this, new AsyncOperationEventArgs(this));
        }
        DoneOperation();
        throw;
      }
      // Recorded only after startup succeeded, so IsInStartThread is false during OnStart.
      startThread = Thread.CurrentThread;
      if (inMainThread || inCurrentThread)
        this.InternalStart();
      else
        new MethodInvoker(this.InternalStart).BeginInvoke(null, null);
    }

    /// <summary>
    /// Аналогичен Start, но используется когда необходимо вызвать метод саму операцию в MainThread
    /// </summary>
    public void Invoke()
    {
      // The finally restores the flag even when Start throws, so later Start calls marshal events
      // again.
      inMainThread = true;
      try
      {
        Start(false);
      }
      finally
      {
        inMainThread = false;
      }
    }

    /// <summary>
    /// We want to inject operation to this operation - for example: "Connect to infobright" may become "Reconnect to infobright" if we need to download schema from server 
    /// </summary>
    public virtual void InjectOperation(IAsyncOperation op, Action startMethod = null)
    {
      // Remembered so that Cancel on this operation also cancels the injected one.
      nestedOperation = op;
      try
      {
        if (startMethod != null)
          startMethod();
        else if (inMainThread)
          op.Invoke();
        else
          ((AsyncOperation)op).Start(true);
      }
      finally
      {
        op = null;
      }
    }
    #endregion

    #region Cancelling
    /// <summary>
    /// Cancels operation.
    /// </summary>
    public void Cancel()
    {
      // The nested operation is cancelled outside the lock to avoid holding this monitor while it
      // takes its own.
      if(nestedOperation != null)
        nestedOperation.Cancel();
      lock (this)
      {
        if (!cancelledFlag)
        {
          Tracer.WriteInfoLine("Cancel {0} async operation", name);
          cancelledFlag = true;
          try
          {
            // Exceptions from DoCancel are only traced, so Cancel never throws because of an
            // override.
            DoCancel();
          }
          catch (Exception e)
          {
            Tracer.WriteException(e);
          }
        }
      }
    }
    /// <summary>
    /// Cancels operation and waits for it to acknowledge the cancellation.
    /// </summary>
    public bool CancelAndWait()
    {
      lock (this)
      {
        Cancel();
        // Waiting from the job thread would deadlock, since that thread is the one that must clear
        // isRunning.
        if (!IsInJobThread)
          while (!IsDone)
            Monitor.Wait(this, 500);
        // True means the operation ended without completing (cancelled or failed).
        return !HasCompleted;
      }
    }
    /// <summary>
    /// Wait until operation has completed or been cancelled.
    /// </summary>
    public bool WaitUntilDone()
    {
      // From inside the job thread the work cannot finish while we wait, so the current state is
      // returned at once.
      if (IsInJobThread)
        return HasCompleted;
      lock (this)
      {
        while (!IsDone)
          Monitor.Wait(this, 500);
      }
      return HasCompleted;
    }
    #endregion
    #region Protected method
    #region Raise events
    #region OnStart
    /// <summary>
    /// Called immediately before an operation starts. This method raises the <c>StartOperation</c> event, passing in the <paramref name="e"/> parameter. Set <c>e.Cancel</c> to
    /// <see langword="true"/> to cancel the operation.
    /// </summary>
    protected virtual void OnStart(CancelEventArgs e)
    {
      // Off the UI thread, StartOperation is raised through BeginInvoke and runs later, so a
      // Cancel set by those handlers is not seen by Start.
      if (Target.InvokeRequired)
        FireAsync(startOperationHandler, this, e);
      else if (startOperationHandler != null)
        startOperationHandler(this, e);
    }
    #endregion
    /// <summary>
    /// Action to be taken when the <see cref="Cancel"/> method is called for operation. If overridden,
    /// this method must call the base class method before returning.
    /// </summary>
    protected virtual void DoCancel()
    {
      cancelledFlag = true;
    }
    /// <summary>
    /// Acknowledgement that the operation cancelled,
    /// typically from within the <see cref="DoWork"/> method. This method raises the <see cref="Canceled"/> event.
    /// </summary>
    protected void AcknowledgeCancel()
    {
      // isRunning is cleared here, before InternalStart reaches DoneOperation, so waiters may wake
      // before Done is raised.
      lock (this)
      {
        cancelAcknowledgedFlag = true;
        isRunning = false;
        Monitor.Pulse(this);
        if (inMainThread)
        {
          if (canceledHandler != null)
            canceledHandler(this, new AsyncOperationEventArgs(this));
        }
        else
          FireAsync(canceledHandler, this, new AsyncOperationEventArgs(this));
      }
    }

    #endregion
    #region Invoking helper methods
    /// <summary>
    /// Helper method for asynchronously passing events to the foreground thread. A null delegate will be ignored and a null <c>IAsyncResult</c> returned.
    /// </summary>
    /// <param name="dlg">The delegate to be passed.</param>
    /// <param name="pList">Parameter list to be passed.</param>
    /// <returns>The result of the asynchronous invocation.</returns>
    protected IAsyncResult FireAsync(Delegate dlg, params object[] pList)
    {
      if (dlg != null)
      {
        try
        {
          // BeginInvoke failures (for example a disposed target) are traced and yield null rather
          // than reaching the job thread.
          return Target.BeginInvoke(dlg, pList);
        }
        catch (Exception e)
        {
          Tracer.WriteException(e);
          return null;
        }
      }
      else
      {
        return null;
      }
    }
    /// <summary>
    /// Hepler method, executing method in main thread
    /// </summary>
    protected IAsyncResult ExecuteInMainThread(Delegate method, params object[] args)
    {
      if (method == null) return null;
      // In the main thread the method runs synchronously and null is returned.
      if (inMainThread)
        method.DynamicInvoke(args);
      else
        return FireAsync(method, args);
      return null;
    }
    #endregion

    #region Raise the events
    /// <summary>
    /// Raises the <see cref="Completed"/> event. Overriders should ensure that this method is called.
    /// </summary>
    protected virtual void OnCompleted(AsyncOperationEventArgs e)
    {
      if (inMainThread)
      {
        if (completedHandler != null)
          completedHandler(this, e);
      }
      else
        FireAsync(completedHandler, this, e);
    }
    /// <summary>
    /// Raises the <see cref="Done"/> event. Overriders should ensure that this method is called.
    /// </summary>
    protected virtual void OnDone(AsyncOperationEventArgs e)
    {
      if (inMainThread)
      {
        if (doneEventHandler != null)
          doneEventHandler(this, e);
      }
      else
        FireAsync(doneEventHandler, this, e);
    }

    /// <summary>
    /// Raises the <see cref="Failed"/> event. Overriders should ensure that this method is called.
    /// </summary>
    /// <param name="e">An <see cref="AsyncExceptionEventArgs"/> containing the exception causing the failure.</param>
    protected virtual void OnFailed(AsyncExceptionEventArgs e)
    {
      if (inMainThread)
      {
        if (failedHandler != null)
          failedHandler(this, e);
      }
      else
        FireAsync(failedHandler, this, e);
    }
    #endregion
    #endregion
    #region Private implementation
    /// <summary>
    /// The method invoked by <see cref="Start"/> using <c>MethodInvoker.BeginInvoke</c>. This provides the target for the job thread and
    /// passes exceptions into the foreground thread.
    /// </summary>
    private void InternalStart()
    {
      // Thread culture comes from ServiceManager so formatting inside DoWork matches the shell.
      jobThread = Thread.CurrentThread;
      jobThread.CurrentCulture = ServiceManager.CultureInfo;
      try
      {
        // A Cancel that arrives between Start and this point skips DoWork entirely.
        completeFlag = cancelAcknowledgedFlag = failedFlag = false;
        if (!cancelledFlag)
        {
          DoWork();
        }
        else
          AcknowledgeCancel();
      }
      catch (Exception e)
      {
        // Failed is raised first; errors from its handlers are swallowed so the original exception
        // wins.
        try { FailOperation(e); } catch { }
        // if doWork's excption is a SystemException, we should rethrow it
        if (e is SystemException)
        {
          DoneOperation();
          throw;
        }
      }

      bool completed;
      lock (this)
        completed = !cancelAcknowledgedFlag && !failedFlag;
      if (completed)
        CompleteOperation();
      DoneOperation();
    }
    /// <summary>
    /// Called (indirectly) by <see cref="InternalStart"/> when the operation has completed.
    /// </summary>
    private void CompleteOperation()
    {
      lock (this)
      {
        completeFlag = true;
        isRunning = false;
        Monitor.Pulse(this);
      }
      OnCompleted(new AsyncOperationEventArgs(this));
    }
    /// <summary>
    /// Called (indirectly) by <see cref="InternalStart"/> when the operation has failed.
    /// </summary>
    private void FailOperation(Exception e)
    {
      lock (this)
      {
        failedFlag = true;
        isRunning = false;
        Monitor.Pulse(this);
        // Failed is raised while still holding the lock; in main-thread mode its handlers
        // therefore run under this monitor.
        OnFailed(new AsyncExceptionEventArgs(this, e));
      }
    }
    /// <summary>
    /// Called (indirectly) by <see cref="InternalStart"/> when the operation has ceased.
    /// </summary>
    private void DoneOperation()
    {
      lock (this)
      {
        isRunning = false;
        Monitor.Pulse(this);
      }
      // This should always happen after any operation Completed, Cancelled, or Failed event.
      OnDone(new AsyncOperationEventArgs(this));
      lock (this)
      {	// Clear thread references on any "final" action
        startThread = null;
        jobThread = null;
      }
      // Guarded so shutdown after the service is unloaded does not fail.
      if (ServiceManager.IsServiceLoaded(typeof(IAsyncOperationService)))
        ServiceManager.AsyncOperations.UnregisterOperation(this);
    }
    #endregion
    #endregion
  }
}
