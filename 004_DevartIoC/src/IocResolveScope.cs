/*
 * Registers an external instance in a container for the scope's lifetime and removes that type's
 * registration on Dispose. The constructor throws if the type is already registered.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.IoC {
  public class IocResolveScope : IDisposable {

    private readonly IocContainer container;
    private readonly Type externalType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IocResolveScope(IocContainer container, Type externalType, object externalInstance) {
      this.container = container;
      this.externalType = externalType;
      container.Add(externalType, externalInstance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose() {
      container.Remove(externalType);
    }
  }
}
