/*
 * Declares the action contracts that ActionService serves, the lifestyle choice for registrations,
 * and the resolver contract IocContainer calls to build a component.
 */
using System;

namespace Devart.IoC {
  public interface IDynamicTextAction : IAction {
    string Text { get; }
  };

  public interface ILatchedAction : IAction {
    bool Latched { get; }
  };

  public interface IVisibleAction : IAction {
    bool Visible { get; }
  };

  public enum IocLifestyle {
    /// <summary>
    /// Singletone keeps the first built object in the registration for reuse; Transient makes the
    /// default resolver build a new object on every resolve.
    /// </summary>
    Singletone,
    Transient
  }

  public interface IIocResolver {
    /// <summary>
    /// Called while the owning container's lock is held; returning null makes Resolve throw
    /// ComponentNotFoundException.
    /// </summary>
    object Resolve(IocContainer container, IocRegistration registration);
  }

  public interface IAction {
    bool Enabled { get; }
    string Description { get; }

    bool Execute(params object[] args);
  }

  public interface IActionService {
    IAction this[Type actionType] { get; }

    void RegisterAction<TAction>() where TAction : IAction;
    void RegisterAction(Type actionType);
    void RegisterAction(Type actionType, IAction action);
    void RegisterAction(Type actionType, Type actionInstanceType);
    void UnregisterAction(Type actionType);

    bool HasAction(Type actionType);
    bool HasAction<T>() where T : IAction;

    IAction GetAction(Type actionType);
    T GetAction<T>() where T : IAction;

    bool ExecuteAction(Type actionType, params object[] args);
    bool ExecuteAction<T>(params object[] args) where T : IAction;
  }
}
