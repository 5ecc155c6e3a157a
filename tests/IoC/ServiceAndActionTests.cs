/*
 * Tests an IoC service container and an action registry. A service added with a creation callback
 * is built on first request and then reused, and unknown types are asked of the parent provider.
 * An inner ActionService runs its own registered actions and passes unregistered ones to the outer
 * service it was given. The outer service throws InvalidOperationException for an action it lacks.
 */
using System;
using System.ComponentModel.Design;
using Devart.IoC;
using Xunit;

namespace Devart.Tests.IoC {

  /// <summary>
  /// Counts its runs in Runs so the test can tell which registered instance ran; Execute always
  /// returns true.
  /// </summary>
  public class CountingAction : IAction {
    public int Runs;
    public bool Enabled => true;
    public string Description => "count";
    public bool Execute(params object[] args) { Runs++; return true; }
  }

  public class OtherAction : CountingAction { }

  public class ServiceAndActionTests {

    class PlainProvider : IServiceProvider {
      public object GetService(Type serviceType) => serviceType == typeof(string) ? "from parent" : null;
    }

    [Fact]
    public void AddServiceRunsCallbackOnceAndFallsBackToPlainParent() {
      var provider = new IocServiceProvider(new PlainProvider());
      int calls = 0;
      provider.AddService(typeof(Version), (c, t) => { calls++; return new Version(1, 2); });
      Assert.Equal(new Version(1, 2), provider.GetService(typeof(Version)));
      // The same instance comes back on every request, and calls stays at 1, so the callback's
      // result is kept.
      Assert.Same(provider.GetService(typeof(Version)), provider.GetService(typeof(Version)));
      Assert.Equal(1, calls);
      Assert.Equal("from parent", provider.GetService(typeof(string)));
    }

    [Fact]
    public void ActionsRunLocallyFallThroughAndUnknownThrows() {
      var outer = new ActionService(new PlainProvider());
      var otherAction = new OtherAction();
      outer.RegisterAction(typeof(OtherAction), otherAction);
      var inner = new ActionService(new PlainProvider(), outer);
      inner.RegisterAction<CountingAction>();

      Assert.True(inner.ExecuteAction<CountingAction>());
      Assert.Equal(1, inner.GetAction<CountingAction>().Runs);
      Assert.True(inner.ExecuteAction<OtherAction>());
      Assert.Equal(1, otherAction.Runs);
      Assert.Throws<InvalidOperationException>(() => outer.ExecuteAction<CountingAction>());
    }
  }
}
