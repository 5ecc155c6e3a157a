/*
 * One container entry; Instance holds a fixed object, a built singleton or a creator callback.
 */
using System;

namespace Devart.IoC {
  
  public class IocRegistration {
    public Type ComponentType { get; set; }
    public IocLifestyle Lifestyle { get; set; }
    public IIocResolver Resolver { get; set; }
    public Type ImplementorType { get; set; }
    public object Instance { get; set; }
  }

}
