/*
 * Holds type-to-registration mappings in a locked dictionary and builds components on request,
 * deferring to a parent container for types it lacks. The Add overloads funnel into AddCore, which
 * stores an IocRegistration pairing the component type with an implementor type, a fixed instance
 * or a custom resolver. Resolve then hands that registration to its IIocResolver while holding the
 * container lock. A list of types being resolved breaks self-dependencies, and disposal disposes
 * every held IDisposable instance except the container itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Devart.IoC {

  public class IocException : Exception {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocException(string message)
      : base(message) {
    }
  }

  /// <summary>
  /// Thrown by Resolve when neither this container nor its parents yield a non-null object for the
  /// type.
  /// </summary>
  public class ComponentNotFoundException : IocException {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ComponentNotFoundException(Type componentType)
      : base("IoC Component " + componentType + " not found.") {
      this.componentType = componentType;
    }

    readonly Type componentType;
    public Type ComponentType {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return componentType; }
    }
  }

  /// <summary>
  /// Thrown by DefaultIocResolver when no constructor of the implementor can have all its
  /// parameters resolved.
  /// </summary>
  public class ComponentNotResolvableException : IocException {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ComponentNotResolvableException(Type componentType)
      : base("Can't resolve IoC Component " + componentType + ".") {
      this.componentType = componentType;
    }

    readonly Type componentType;
    public Type ComponentType {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return componentType; }
    }
  }

  public class IocContainer : IDisposable {
    /// <summary>
    /// Searched after this container's own registrations, so a child registration of the same type
    /// shadows the parent's.
    /// </summary>
    protected IocContainer parent;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocContainer()
      : this(null) {
    }

    private readonly Dictionary<Type, IocRegistration> registrations = new Dictionary<Type, IocRegistration>();
    private readonly object lockObj = new object();
    private bool disposed;
    private List<Type> typesBeingResolved = new List<Type>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocContainer(IocContainer parent) {
      this.parent = parent;
      // Each container answers requests for IocContainer with itself, so a dependency of that type
      // gets the container whose registration is being built.
      Add(typeof(IocContainer), this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    ~IocContainer() {
      // From the finalizer, only the disposed flag is set and held instances are left alone.
      Dispose(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SetParent(IocContainer parent) {
      // A parent can be set only while none is set, but passing null always detaches the current
      // one.
      if (parent != null && this.parent != null)
        throw new InvalidOperationException("Parent container cannot be changed");
      this.parent = parent;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(Type componentType, Type implementorType) {
      Add(componentType, implementorType, IocLifestyle.Singletone);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(Type componentType, Type implementorType, IocLifestyle lifestyle) {
      if (implementorType == null)
        throw new ArgumentNullException("implementorType");

      AddCore(componentType, implementorType, null, CreateDefaultResolver(), lifestyle);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(Type componentType, IIocResolver resolver, IocLifestyle lifestyle) {
      if (resolver == null)
        throw new ArgumentNullException("resolver");

      AddCore(componentType, null, null, resolver, lifestyle);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(Type componentType, object implementor) {
      if (implementor == null)
        throw new ArgumentNullException("implementor");

      // The fixed instance is stored in the registration, so the default resolver returns it as is
      // and the container disposes it along with itself.
      AddCore(componentType, null, implementor, CreateDefaultResolver(), IocLifestyle.Singletone);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Remove(Type componentType) {
      if (componentType == null)
        throw new ArgumentNullException("componentType");
      // After disposal Remove does nothing, and removing a registration never disposes its
      // instance.
      if (disposed)
        return;

      lock (lockObj) {
        registrations.Remove(componentType);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear() {
      lock (lockObj) {
        // This also drops the container's own self-registrations, after which resolving
        // IocContainer falls through to the parent.
        registrations.Clear();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool CanResolve(Type componentType) {
      if (componentType == null)
        throw new ArgumentNullException("componentType");

      // A type being resolved right now reports false here, so a constructor that needs it is
      // skipped in favour of another one. The lock makes another thread's resolution wait, so
      // only this thread's own ones count.
      lock (lockObj) {
        if (registrations.ContainsKey(componentType) && !typesBeingResolved.Contains(componentType))
          return true;
      }
      // The parent is also consulted when the type is registered here but is currently being
      // resolved, so a parent registration can satisfy it.
      if (parent != null && parent.CanResolve(componentType))
        return true;

      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T Resolve<T>() {
      return (T)Resolve(typeof(T));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T TryResolve<T>() {
      return (T)TryResolve(typeof(T));
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Resolve(Type componentType) {
      // Add, Remove, Clear and CanResolve take the same lock, so they wait for a running Resolve.
      lock (lockObj) {
        if (componentType == null)
          throw new ArgumentNullException("componentType");

        // ResolveCore calls the resolver, which re-enters Resolve on the same thread for each
        // dependency. The lock is reentrant, so this nesting does not block.
        object result = ResolveCore(componentType);
        // A resolver that returns null is reported the same way as a missing registration.
        if (result == null)
          throw new ComponentNotFoundException(componentType);

        return result;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object TryResolve(Type componentType) {
      if (!CanResolve(componentType))
        return null;
      return Resolve(componentType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScanAssembly(Assembly assembly, bool exportedOnly) {
      Type[] types;
      if (exportedOnly)
        types = assembly.GetExportedTypes();
      else
        types = assembly.GetTypes();

      foreach (Type type in types) {
        // Only attributes declared directly on each type are read. A type may carry several, and
        // each one adds a registration with that type as implementor. A component type registered
        // twice throws ArgumentException and stops the scan, leaving earlier registrations in
        // place.
        IocRegisterAttribute[] attrs = (IocRegisterAttribute[])type.GetCustomAttributes(typeof(IocRegisterAttribute), false);
        foreach (IocRegisterAttribute attr in attrs)
          Add(attr.ComponentType, type, attr.Lifestyle);
      }
    }

    #region Private

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual object ResolveCore(Type componentType) {
      // Marking the type before calling its resolver makes a nested request for the same type skip
      // this registration. That request goes to the parent, or yields null and so
      // ComponentNotFoundException. The finally block clears the mark even when construction
      // throws.
      if (registrations.ContainsKey(componentType) && !typesBeingResolved.Contains(componentType)) {
        typesBeingResolved.Add(componentType);
        try {
          IocRegistration registration = registrations[componentType];
          return registration.Resolver.Resolve(this, registration);
        }
        finally {
          typesBeingResolved.Remove(componentType);
        }
      }
      if (parent != null)
        return parent.Resolve(componentType);
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual IIocResolver CreateDefaultResolver() {
      return new DefaultIocResolver(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void AddCore(Type componentType, Type implementorType, object instance, IIocResolver resolver, IocLifestyle lifestyle) {
      if (componentType == null)
        throw new ArgumentNullException("componentType");
      if (resolver == null)
        throw new ArgumentNullException("resolver");
      lock (lockObj) {
        // Duplicates are checked only in this container, so registering a type the parent already
        // holds is allowed and shadows it. After disposal the registration is silently dropped.
        if (registrations.ContainsKey(componentType))
          throw new ArgumentException("Service already registered", "componentType");
        if (disposed)
          return;

        registrations.Add(componentType, new IocRegistration {
          ComponentType = componentType,
          ImplementorType = implementorType,
          Lifestyle = lifestyle,
          Resolver = resolver,
          Instance = instance
        });
      }
    }


    #endregion

    #region IDisposable Members

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing) {
      if (disposed)
        return;
      disposed = true;
      if (disposing) {
        foreach (var registration in registrations.Values) {
          // This skips every self-registration, including those a subclass adds under other types.
          // Objects a resolver built for Singletone registrations sit in Instance, so they are
          // disposed too.
          if (registration.Instance is IDisposable && registration.Instance != this)
            (registration.Instance as IDisposable).Dispose();
        }
        registrations.Clear();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose() {
      Dispose(true);
    }

    #endregion
  }
}
