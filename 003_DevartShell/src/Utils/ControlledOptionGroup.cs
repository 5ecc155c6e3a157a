using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Provides class that acts as an adapter for the <see cref="IOptionGroup"/> and <see cref="IOptionGroupController"/> for simplify option values getting and setting.
  /// </summary>
  public sealed class ControlledOptionGroup : IOptionGroup, ICloneable
  {
    /// <summary>
    /// Reads, writes and default lookups go through the controller. Persistence, defaults reset and
    /// copying go straight to the wrapped group and bypass the controller.
    /// </summary>
    private IOptionGroup baseOptionGroup;
    private IOptionGroupController controller;
    private object context;

    private ControlledOptionGroup()
    {
    }

    /// <summary>
    /// Creates new instance of the <see cref="ControlledOptionGroup"/>.
    /// </summary>
    /// <param name="optionGroup">The instance of the <see cref="OptionGroup"/>.</param>
    /// <param name="context">The context that will be available in the current embedded <see cref="IOptionGroupController"/>.</param>
    /// <returns>Returns the instance of the <see cref="ControlledOptionGroup"/>.</returns>
    public static ControlledOptionGroup Create(OptionGroup optionGroup, object context)
    {
      if (optionGroup == null)
      {
        throw new ArgumentNullException("optionGroup");
      }

      // Uses the controller declared on the group's type. If the type declares none, Controller is
      // null and the overload below throws ArgumentNullException.
      return Create(optionGroup, OptionGroupInfo.FromType(optionGroup.GetType()).Controller, context);
    }

    /// <summary>
    /// Creates new instance of the <see cref="ControlledOptionGroup"/>.
    /// </summary>
    /// <param name="optionGroup">The instance of the <see cref="IOptionGroup"/>.</param>
    /// <param name="controller">The instance of the <see cref="IOptionGroupController"/>.</param>
    /// <param name="context">The context that will be available in the current embedded <see cref="IOptionGroupController"/>.</param>
    /// <returns>Returns the instance of the <see cref="ControlledOptionGroup"/>.</returns>
    public static ControlledOptionGroup Create(IOptionGroup optionGroup, IOptionGroupController controller, object context)
    {
      if (optionGroup == null)
      {
        throw new ArgumentNullException("optionGroup");
      }

      if (controller == null)
      {
        throw new ArgumentNullException("controller");
      }

      ControlledOptionGroup controlledOptionGroup = new ControlledOptionGroup();

      controlledOptionGroup.baseOptionGroup = optionGroup;
      controlledOptionGroup.controller = controller;
      controlledOptionGroup.context = context;
      
      return controlledOptionGroup;
    }

    #region Properties

    ///<summary>
    ///Gets the base <see cref="IOptionGroup"/> for the option group.
    ///</summary>
    ///<value>The base option group.</value>
    public IOptionGroup BaseOptionGroup
    {
      get { return baseOptionGroup; }
    }

    /// <summary>
    /// Gets the <see cref="IOptionGroupController"/> implementation for the option group.
    /// </summary>
    /// <value>The <see cref="IOptionGroupController"/> implementation.</value>
    public IOptionGroupController Controller
    {
      get { return controller; }
    }

    /// <summary>
    /// Gets or sets the custom reference to the option group context.
    /// </summary>
    /// <value>The context.</value>
    public object Context
    {
      get { return context; }
      set { context = value; }
    }

    #endregion

    #region IOptionGroup Members

    public object GetValue(string optionName)
    {
      return controller.GetValue(context, baseOptionGroup, optionName);
    }

    public T GetValue<T>(string optionName)
    {
      return (T)controller.GetValue(context, baseOptionGroup, optionName);
    }

    public void SetValue(string optionName, object value)
    {
      // The last argument to the controller is always null from this wrapper.
      controller.SetValue(context, baseOptionGroup, optionName, value, null);
    }

    /// <summary>
    /// Support is decided by the wrapped group alone; the controller is not consulted.
    /// </summary>
    public bool IsOptionSupported(string optionName)
    {
      return baseOptionGroup.IsOptionSupported(optionName);
    }

    public object GetDefaultValue(string optionName)
    {
      return controller.GetDefaultValue(context, baseOptionGroup, optionName);
    }

    public T GetDefaultValue<T>(string optionName)
    {
      return (T)controller.GetDefaultValue(context, baseOptionGroup, optionName);
    }

    public void SetDefaults()
    {
      baseOptionGroup.SetDefaults();
    }

    public void CopyTo(IOptionGroup optionGroup)
    {
      baseOptionGroup.CopyTo(optionGroup);
    }

    public void Load(RegistryKey key)
    {
      baseOptionGroup.Load(key);
    }

    public void Load(XmlReader xmlIn)
    {
      baseOptionGroup.Load(xmlIn);
    }

    public void Save(RegistryKey key)
    {
      baseOptionGroup.Save(key);
    }

    public void Save(XmlWriter xmlOut)
    {
      baseOptionGroup.Save(xmlOut);
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// The wrapped group must implement ICloneable, otherwise the cast throws. The controller and
    /// context are shared with the clone rather than copied.
    /// </summary>
    public object Clone()
    {
      return ControlledOptionGroup.Create((IOptionGroup)((ICloneable)baseOptionGroup).Clone(), controller, context);
    }

    #endregion
  }
}
