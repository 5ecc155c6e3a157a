/*
 * Marks a class for registration by IocContainer.ScanAssembly under the given component type. The
 * class itself is the implementor, and the lifestyle is Singletone unless another is given. One
 * class can carry several of these to register under several types.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.IoC {

  [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
  public class IocRegisterAttribute : Attribute {

    readonly Type componentType;
    public Type ComponentType {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return componentType; }
    }

    readonly IocLifestyle lifestyle;
    public IocLifestyle Lifestyle {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return lifestyle; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocRegisterAttribute(Type componentType)
      : this(componentType, IocLifestyle.Singletone) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocRegisterAttribute(Type componentType, IocLifestyle lifestyle) {
      this.componentType = componentType;
      this.lifestyle = lifestyle;
    }
  }
}
