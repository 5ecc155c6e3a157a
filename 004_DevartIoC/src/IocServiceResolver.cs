using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace Devart.IoC {
  
  /// <summary>
  /// Shared stateless resolver for services added by callback.
  /// </summary>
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
    public object Resolve(IocContainer container, IocRegistration registartion) {
      // Returns the resolver itself, not the container, for the provider's own registrations.
      if (registartion.ComponentType == typeof(IServiceContainer) || registartion.ComponentType == typeof(IServiceProvider) || registartion.ComponentType == container.GetType())
        return this;
      object result = registartion.Instance;
      if (result is ServiceCreatorCallback) {
        // The result replaces the callback, so the callback runs at most once, even under
        // Transient.
        result = ((ServiceCreatorCallback)result)(container as IServiceContainer, registartion.ComponentType);
        registartion.Instance = result;
      }
      return result;
    }
  }
}
