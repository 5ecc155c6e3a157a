/*
 * Resolves IAction implementations by type through a private IocServiceProvider layered over the
 * given service provider, and falls back to an optional outer IActionService when the inner one
 * cannot supply a type. Registrations only ever go into the inner provider, so this class never
 * writes to an outer service. A lookup checks its own registrations, then whatever the wrapped
 * provider can supply, then the outer chain, and fails with InvalidOperationException when none of
 * them has the action.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace Devart.IoC {
  public class ActionService : IActionService {

    #region Fields

    private readonly IocServiceProvider innerSvcProvider;
    private readonly IActionService outerActionService;

    #endregion

    #region Constructors

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ActionService(IServiceProvider svcProvider)
      : this(svcProvider, null) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ActionService(IServiceProvider svcProvider, IActionService actionSvc) {
      this.outerActionService = actionSvc;
      // The wrapped provider becomes the parent: an IocContainer is chained as one, and any other
      // provider is queried through GetService, so actions it exposes also count as found here.
      this.innerSvcProvider = new IocServiceProvider(svcProvider);
    }

    #endregion

    #region IActionService Members

    public IAction this[Type actionType] {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return GetAction(actionType); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IAction GetAction(Type actionType) {
      if (innerSvcProvider.CanResolve(actionType))
        return (IAction)innerSvcProvider.Resolve(actionType);
      if (outerActionService != null)
        return outerActionService.GetAction(actionType);
      throw new InvalidOperationException(string.Format("Action {0} not found", actionType));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T GetAction<T>() where T : IAction {
      return (T)GetAction(typeof(T));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAction(Type actionType) {
      return innerSvcProvider.CanResolve(actionType)
        || (outerActionService != null && outerActionService.HasAction(actionType));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAction<T>() where T : IAction {
      return HasAction(typeof(T));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAction<TAction>() where TAction : IAction {
      RegisterAction(typeof(TAction));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAction(Type actionType) {
      // Registers the type as its own implementor with the Singletone lifestyle. The first
      // GetAction builds it through its widest resolvable constructor, and later calls return that
      // same object. Registering a type the inner provider already holds throws ArgumentException.
      innerSvcProvider.Add(actionType, actionType, IocLifestyle.Singletone);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAction(Type actionType, IAction action) {
      innerSvcProvider.Add(actionType, action);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAction(Type actionType, Type actionInstanceType) {
      innerSvcProvider.Add(actionType, actionInstanceType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterAction(Type actionType) {
      // Removes only the inner registration; an outer service that also has the type still answers
      // GetAction and HasAction.
      innerSvcProvider.Remove(actionType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ExecuteAction(Type actionType, params object[] args) {
      IAction action = GetAction(actionType);
      // GetAction throws when nothing supplies the type, so an unknown action raises
      // InvalidOperationException here instead of returning false.
      return action != null && action.Execute(args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ExecuteAction<T>(params object[] args) where T : IAction {
      return ExecuteAction(typeof(T), args);
    }

    #endregion

  }
}
