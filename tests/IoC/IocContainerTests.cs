/*
 * Tests IocContainer on small types declared here: constructor injection from the container itself
 * or from its parent, lifestyles, concurrent resolution, missing or unresolvable components,
 * assembly scanning by attribute, temporary resolve scopes, and retrying after a constructor
 * throws. The helper types hold static counters and signals that the tests read to see how often
 * and when the container constructs them.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Devart.IoC;
using Xunit;

namespace Devart.Tests.IoC {

  public interface IGreeter { string Greet(); }
  public interface INameSource { string Name { get; } }
  public class FixedName : INameSource { public string Name => "world"; }
  /// <summary>
  /// Greeter's only constructor needs an INameSource, so resolving IGreeter also has to resolve
  /// that dependency.
  /// </summary>
  public class Greeter : IGreeter {
    readonly INameSource names;
    public Greeter(INameSource names) { this.names = names; }
    public string Greet() => "hello " + names.Name;
  }

  public interface IScanned { }
  /// <summary>
  /// The attribute registers Scanned as IScanned with the Transient lifestyle when an assembly is
  /// scanned.
  /// </summary>
  [IocRegister(typeof(IScanned), IocLifestyle.Transient)]
  public class Scanned : IScanned { }

  /// <summary>
  /// A resolver that answers null gives a registration that exists but yields no instance.
  /// </summary>
  public class NoInstance : IIocResolver {
    public object Resolve(IocContainer container, IocRegistration registration) => null;
  }

  public interface IFlaky { }
  public class Flaky : IFlaky {
    public static int Calls;
    /// <summary>
    /// Calls is static and counts every construction; only the first one throws.
    /// </summary>
    public Flaky() { if (++Calls == 1) throw new InvalidOperationException("first"); }
  }

  public interface ISlow { }
  public class Slow : ISlow {
    public static readonly ManualResetEventSlim Entered = new ManualResetEventSlim(), Go = new ManualResetEventSlim();
    /// <summary>
    /// The constructor signals Entered, then blocks until Go is set, which keeps a resolution in
    /// progress for as long as the test needs.
    /// </summary>
    public Slow() { Entered.Set(); Go.Wait(); }
  }

  public class IocContainerTests {

    [Fact]
    public void ResolvesWithConstructorInjectionFromItselfAndParent() {
      var own = new IocContainer();
      own.Add(typeof(INameSource), typeof(FixedName));
      own.Add(typeof(IGreeter), typeof(Greeter));
      Assert.Equal("hello world", own.Resolve<IGreeter>().Greet());

      var parent = new IocContainer();
      parent.Add(typeof(INameSource), typeof(FixedName));
      var child = new IocContainer(parent);
      child.Add(typeof(IGreeter), typeof(Greeter));
      // The child builds Greeter itself and takes its INameSource from the parent container.
      Assert.Equal("hello world", child.Resolve<IGreeter>().Greet());
    }

    [Fact]
    public void SingletoneKeepsOneInstanceTransientBuildsNew() {
      var container = new IocContainer();
      container.Add(typeof(INameSource), typeof(FixedName), IocLifestyle.Singletone);
      container.Add(typeof(IGreeter), typeof(Greeter), IocLifestyle.Transient);
      Assert.Same(container.Resolve<INameSource>(), container.Resolve<INameSource>());
      Assert.NotSame(container.Resolve<IGreeter>(), container.Resolve<IGreeter>());

      // Another thread's lookup waits for a running resolution and then gets the same instance.
      var slow = new IocContainer();
      // This registration gives no lifestyle; the Assert.Same check below requires that it hands
      // out one shared instance.
      slow.Add(typeof(ISlow), typeof(Slow));
      // LongRunning runs each task on its own thread, so the blocked Slow constructor holds no
      // thread-pool thread the second lookup could need.
      var first = Task.Factory.StartNew(() => slow.Resolve<ISlow>(), TaskCreationOptions.LongRunning);
      Slow.Entered.Wait();
      var second = Task.Factory.StartNew(() => slow.TryResolve<ISlow>(), TaskCreationOptions.LongRunning);
      // A lookup still pending after 200 ms shows that TryResolve is waiting for the running
      // construction rather than building its own instance.
      Assert.False(second.Wait(200));
      Slow.Go.Set();
      Assert.Same(first.Result, second.Result);
    }

    [Fact]
    public void MissingComponentThrows() {
      var error = Assert.Throws<ComponentNotFoundException>(() => new IocContainer().Resolve(typeof(IGreeter)));
      Assert.Equal(typeof(IGreeter), error.ComponentType);

      var container = new IocContainer();
      container.Add(typeof(INameSource), new NoInstance(), IocLifestyle.Transient);
      container.Add(typeof(IGreeter), typeof(Greeter));
      // INameSource is registered but its resolver gives null, so Greeter's dependency cannot be
      // met.
      Assert.Throws<ComponentNotResolvableException>(() => container.Resolve<IGreeter>());
    }

    [Fact]
    public void ScanAssemblyRegistersMarkedClasses() {
      var container = new IocContainer();
      container.ScanAssembly(Assembly.GetExecutingAssembly(), true);
      Assert.IsType<Scanned>(container.Resolve<IScanned>());
      // The Transient lifestyle from the attribute makes each Resolve build a new Scanned.
      Assert.NotSame(container.Resolve<IScanned>(), container.Resolve<IScanned>());
    }

    [Fact]
    public void ResolveScopeLastsUntilDisposed() {
      var container = new IocContainer();
      var instance = new FixedName();
      using (new IocResolveScope(container, typeof(INameSource), instance))
        Assert.Same(instance, container.Resolve<INameSource>());
      // Once the scope is disposed, the instance it supplied can no longer be resolved.
      Assert.False(container.CanResolve(typeof(INameSource)));
    }

    [Fact]
    public void FailedResolveDoesNotHideTheComponent() {
      var container = new IocContainer();
      container.Add(typeof(IFlaky), typeof(Flaky));
      // The constructor's exception comes back wrapped in TargetInvocationException.
      Assert.Throws<TargetInvocationException>(() => container.Resolve<IFlaky>());
      // The failed first attempt is not kept, so the second Resolve constructs again and succeeds,
      // leaving Calls at 2.
      Assert.IsType<Flaky>(container.Resolve<IFlaky>());
      Assert.Equal(2, Flaky.Calls);
    }
  }
}
