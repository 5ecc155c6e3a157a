/*
 * Extends IocContainer into an IServiceContainer: services added by instance or by creator
 * callback become ordinary registrations, and GetService maps onto TryResolve, so it returns null
 * instead of throwing. A parent that is itself an IocContainer is chained through the base class.
 * Any other IServiceProvider is kept aside and asked through GetService after the container chain
 * fails, both in CanResolve and in ResolveCore. Promoted add and remove calls are forwarded to the
 * parent's IServiceContainer when one can be found.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Devart.IoC {

  [Guid("D2F7B53C-68B9-4c45-8485-9C1838CB6F0B")]
  public class IocServiceProvider : IocContainer, IServiceContainer {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocServiceProvider(IServiceProvider parentProvider)
      : base(parentProvider as IocContainer) {
      if (!(parentProvider is IocContainer))
        this.parentProvider = parentProvider;
      // Together with the base constructor's IocContainer entry, the provider answers four types
      // with itself, and disposal skips these entries.
      Add(typeof(IServiceProvider), this);
      Add(typeof(IServiceContainer), this);
      Add(typeof(IocServiceProvider), this);
    }

    IServiceProvider parentProvider;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IServiceContainer GetParentServiceContainer() {
      // Only a non-container parent is asked, first as a service and then by cast. With an
      // IocContainer parent this yields null, so promote has no effect there.
      IServiceContainer result = parentProvider != null ? (IServiceContainer)parentProvider.GetService(typeof(IServiceContainer)) : null;
      if (result == null)
        result = parentProvider as IServiceContainer;
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SetParent(IServiceProvider parentProvider) {
      // Either kind of parent can be set only once, and only while no parent of either kind is
      // set.
      if (this.parentProvider != null || parent != null)
        throw new InvalidOperationException("Parent container cannot be changed");
      if (parentProvider is IocContainer) {
        base.SetParent(parentProvider as IocContainer);
        return;
      }
      this.parentProvider = parentProvider;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanResolve(Type serviceType) {
      bool result = base.CanResolve(serviceType);
      if (!result && parentProvider != null)
        return parentProvider.GetService(serviceType) != null;
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override object ResolveCore(Type serviceType) {
      object result = base.ResolveCore(serviceType);
      if (result == null && parentProvider != null)
        result = parentProvider.GetService(serviceType);
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetService(Type serviceType) {
      return TryResolve(serviceType);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) {
      if (promote && GetParentServiceContainer() != null) {
        // Promotion is forwarded before the argument checks, so the parent container validates the
        // arguments.
        GetParentServiceContainer().AddService(serviceType, callback, promote);
        return;
      }

      if (serviceType == null)
        throw new ArgumentNullException("serviceType");
      if (callback == null)
        throw new ArgumentNullException("callback");

      // The callback itself is stored as the instance, and IocServiceResolver runs it on first
      // resolve and replaces it with the created service.
      AddCore(serviceType, null, callback, IocServiceResolver.Instance, IocLifestyle.Singletone);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddService(Type serviceType, ServiceCreatorCallback callback) {
      AddService(serviceType, callback, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddService(Type serviceType, object serviceInstance, bool promote) {
      if (promote && GetParentServiceContainer() != null) {
        GetParentServiceContainer().AddService(serviceType, serviceInstance, promote);
        return;
      }

      if (serviceType == null)
        throw new ArgumentNullException("serviceType");
      if (serviceInstance == null)
        throw new ArgumentNullException("serviceInstance");

      Add(serviceType, serviceInstance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddService(Type serviceType, object serviceInstance) {
      AddService(serviceType, serviceInstance, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveService(Type serviceType, bool promote) {
      if (promote && GetParentServiceContainer() != null) {
        GetParentServiceContainer().RemoveService(serviceType, promote);
        return;
      }

      if (serviceType == null)
        throw new ArgumentNullException("serviceType");

      Remove(serviceType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveService(Type serviceType) {
      RemoveService(serviceType, false);
    }
  }
}
