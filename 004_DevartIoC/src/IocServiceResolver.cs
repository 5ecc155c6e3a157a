/*
 * A single stateless resolver for callback-based service registrations. On resolve it invokes a
 * stored ServiceCreatorCallback once and caches the result in the registration; otherwise it
 * returns the stored instance.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace Devart.IoC {
  
  public class IocServiceResolver : IIocResolver {
    private static readonly IocServiceResolver instance = new IocServiceResolver();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IocServiceResolver() {
    }

    public static IocServiceResolver Instance {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return instance; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Resolve(IocContainer container, IocRegistration registration) {
      if (registration.ComponentType == typeof(IServiceContainer) || registration.ComponentType == typeof(IServiceProvider) || registration.ComponentType == container.GetType())
        return this;
      object result = registration.Instance;
      if (result is ServiceCreatorCallback) {
        // The container is passed as IServiceContainer, which is null for a container that does
        // not implement it. A null result is cached as well, so later resolves also fail with
        // ComponentNotFoundException.
        result = ((ServiceCreatorCallback)result)(container as IServiceContainer, registration.ComponentType);
        registration.Instance = result;
      }
      return result;
    }
  }
}
