/*
 * Tests the shell's background operations and its UI-thread synchronizer. Job records each event
 * together with whether it ran on the UI thread it was given, so the asserted lists show both
 * order and thread. Start runs DoWork on another thread while the events land on the UI thread.
 * Invoke runs everything on the calling UI thread, and a cancel replaces Completed with Canceled.
 * The last test drives SynchronizeInvokeEx directly through Invoke, BeginInvoke/EndInvoke, a
 * failing call and disposal.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Devart.Shell;
using Devart.Shell.Utils;
using Xunit;

namespace Devart.Tests.Shell {

  // A status-bar operation that records its events with the thread they ran on.
  class Job : AsyncUIOperation {
    public readonly List<string> Events = new List<string>();
    /// <summary>
    /// Working is set once DoWork has reported its status, so a test can cancel mid-work; Ended is
    /// set by the Done handler, the last event.
    /// </summary>
    public readonly ManualResetEventSlim Working = new ManualResetEventSlim(), Ended = new ManualResetEventSlim();
    public Thread WorkThread;
    public bool Registered, UntilCanceled;

    public Job(Thread ui) {
      Name = "job";
      // Appends " on ui" only when the handler runs on the thread passed in, giving entries such
      // as "start on ui".
      Func<string, string> on = name => name + (Thread.CurrentThread == ui ? " on ui" : "");
      StartOperation += (s, e) => Events.Add(on("start"));
      StatusTextChanged += (s, text) => Events.Add(on(text));
      Completed += (s, e) => Events.Add(on("completed"));
      Canceled += (s, e) => Events.Add(on("canceled"));
      Done += (s, e) => { Events.Add(on("done")); Ended.Set(); };
    }

    protected override void DoWork() {
      WorkThread = Thread.CurrentThread;
      // Read from inside DoWork, so it shows whether the operation is listed as running by its
      // name while the work is still in progress.
      Registered = ServiceManager.AsyncOperations.IsRunning(Name);
      StatusText = "working";
      Working.Set();
      if (UntilCanceled) {
        // Polls every 10 ms until a cancel arrives, then acknowledges it so the operation ends as
        // canceled rather than completed.
        while (!CancelRequested)
          Thread.Sleep(10);
        AcknowledgeCancel();
      }
    }
  }

  [Collection("Shell")]
  public class BackgroundWorkTests {

    [Fact]
    public void OperationWorksInTheBackgroundAndReportsOnTheUiThread() {
      Thread ui = ShellServices.EnsureServices().SyncThread;
      var job = new Job(ui);
      job.Start();
      Assert.True(job.Ended.Wait(10000));
      Assert.Equal(new[] { "start on ui", "working on ui", "completed on ui", "done on ui" }, job.Events);
      Assert.NotSame(ui, job.WorkThread);
      Assert.NotSame(Thread.CurrentThread, job.WorkThread);
      Assert.True(job.Registered);
      Assert.True(job.HasCompleted);

      // Invoke runs the work on the UI thread that calls it and raises the events there at once.
      var here = new Job(ui);
      ShellServices.OnUi(() => { here.Invoke(); return 0; });
      Assert.Same(ui, here.WorkThread);
      Assert.Equal(new[] { "start on ui", "working on ui", "completed on ui", "done on ui" }, here.Events);
    }

    [Fact]
    public void CancelEndsTheWorkWithCanceledInsteadOfCompleted() {
      Thread ui = ShellServices.EnsureServices().SyncThread;
      var job = new Job(ui) { UntilCanceled = true };
      job.Start();
      Assert.True(job.Working.Wait(10000));
      Assert.True(job.CancelAndWait());
      Assert.True(job.Ended.Wait(10000));
      Assert.Equal(new[] { "start on ui", "working on ui", "canceled on ui", "done on ui" }, job.Events);
      Assert.False(job.HasCompleted);

      // A cancel that comes before the work begins skips it, and the operation ends as canceled.
      var early = new Job(ui);
      // The cancel comes from the StartOperation handler, before DoWork, so no "working" event is
      // recorded.
      early.StartOperation += (s, e) => early.Cancel();
      ShellServices.OnUi(() => { early.Invoke(); return 0; });
      Assert.Equal(new[] { "start on ui", "canceled on ui", "done on ui" }, early.Events);
      Assert.False(early.HasCompleted);
    }

    [Fact]
    public void SynchronizerRunsCallsOnItsThreadAroundInvokingAndInvoked() {
      var own = ShellServices.OnUi(() => new SynchronizeInvokeEx());
      Thread ui = own.SyncThread;
      var seen = new List<string>();
      own.Invoking += (s, e) => seen.Add("invoking " + (Thread.CurrentThread == ui));
      own.Invoked += (s, e) => seen.Add("invoked " + (e.Exception != null));
      Assert.True(own.InvokeRequired);
      Assert.False(ShellServices.OnUi(() => own.InvokeRequired));

      Func<Thread> where = () => Thread.CurrentThread;
      Assert.Same(ui, own.Invoke(where, null));
      Assert.Same(ui, own.EndInvoke(own.BeginInvoke(where, null)));
      Func<int> fail = () => { throw new InvalidOperationException("no"); };
      var error = Assert.ThrowsAny<Exception>(() => own.Invoke(fail, null));
      // The failure may arrive wrapped in one or more TargetInvocationException layers; peeling
      // them off reaches the exception the delegate threw.
      while (error is TargetInvocationException)
        error = error.InnerException;
      Assert.IsType<InvalidOperationException>(error);
      // Each of the three calls raises Invoking on the synchronizer's thread and Invoked
      // afterwards; only the failing third call carries an exception.
      Assert.Equal(new[] { "invoking True", "invoked False", "invoking True", "invoked False", "invoking True", "invoked True" }, seen);
      // The caller's argument array is left as the call made it, so it can be used again.
      Func<string, string> echo = text => text;
      var args = new object[] { "x" };
      Assert.Equal("x", own.Invoke(echo, args));
      Assert.Equal("x", own.Invoke(echo, args));

      ShellServices.OnUi(() => { own.Dispose(); return 0; });
      Assert.True(own.IsDisposed);
      Assert.Throws<ObjectDisposedException>(() => own.Invoke(where, null));
    }
  }
}
