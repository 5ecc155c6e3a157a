/*
 * Builds a component by reflection. It picks the widest constructor whose parameter types the
 * container can all resolve, resolves each argument from the container, invokes the constructor
 * and, for Singletone registrations, stores the result back in the registration. The chosen
 * constructor and its parameters are cached in the resolver, and IocContainer's Add overloads
 * create a fresh resolver for each registration, so the cache belongs to that one registration.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Devart.IoC {

  public class DefaultIocResolver : IIocResolver {

    private readonly IocContainer container;
    private ConstructorInfo constructor;
    private ParameterInfo[] parameters;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DefaultIocResolver(IocContainer container) {
      this.container = container;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsParamsResolvable(ParameterInfo[] parameters) {
      foreach (ParameterInfo parameter in parameters) {
        // CanResolve reports false for a type whose resolution is in progress, so a constructor
        // that takes its own component type, directly or through a cycle, is rejected here.
        if (!container.CanResolve(parameter.ParameterType))
          return false;
      }
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Resolve(IocContainer container, IocRegistration registration) {
      // A registered instance or an already built singleton is returned without touching
      // constructors.
      if (registration.Instance != null)
        return registration.Instance;
      if (this.constructor == null && registration.ImplementorType != null)
        this.constructor = FindResolvableConstructor(registration.ImplementorType, out this.parameters);
      if (this.constructor == null)
        throw new ComponentNotResolvableException(registration.ComponentType);
      var args = new object[this.parameters.Length];
      try {
        for (int i = 0; i < args.Length; i++) {
          args[i] = container.Resolve(this.parameters[i].ParameterType);
        }
      }
      catch (ComponentNotFoundException) {
        // A dependency vanished since the constructor was chosen, so drop the cache and choose
        // again. If the same constructor is chosen again, or none is left, this throws
        // ComponentNotResolvableException.
        ConstructorInfo failed = this.constructor;
        this.constructor = registration.ImplementorType != null ? FindResolvableConstructor(registration.ImplementorType, out this.parameters) : null;
        if (this.constructor == failed) {
          this.constructor = null;
          throw new ComponentNotResolvableException(registration.ComponentType);
        }
        return Resolve(container, registration);
      }
      object instance = this.constructor.Invoke(args);
      // Transient registrations leave Instance unset, so every call runs the cached constructor
      // again and returns a new object.
      if (registration.Lifestyle == IocLifestyle.Singletone)
        registration.Instance = instance;
      return instance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private ConstructorInfo FindResolvableConstructor(Type implementorType, out ParameterInfo[] parameters) {
      ConstructorInfo constructor = null;
      ConstructorInfo[] constructors = implementorType.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
      parameters = new ParameterInfo[0];
      foreach (ConstructorInfo currConstructor in constructors) {
        ParameterInfo[] currParams = currConstructor.GetParameters();
        // Because parameters starts empty, the first resolvable constructor is always taken. After
        // that, only a constructor with at least as many parameters can replace it, so ties go to
        // the later one. Example: constructors (), (IA) and (IA, IB) with IB unregistered end with
        // (IA).
        if (currParams.Length >= parameters.Length || constructor == null) {
          if (IsParamsResolvable(currParams)) {
            parameters = currParams;
            constructor = currConstructor;
          }
        }
      }
      return constructor;
    }
  }
}
