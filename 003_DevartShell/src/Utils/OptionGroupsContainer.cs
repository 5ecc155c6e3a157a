using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Provides implementation of the composite design pattern to manage embedded option groups.
  /// </summary>
  public class OptionGroupsContainer : IOptionGroupsContainer, IOptionGroup, ICloneable
  {
    /// <summary>
    /// optionGroups holds every embedded group in registration order. saveOptionGroups is the
    /// subset that takes part in Load and Save.
    /// </summary>
    private List<IOptionGroup> optionGroups = new List<IOptionGroup>();
    private List<IOptionGroup> saveOptionGroups = new List<IOptionGroup>();

    #region IOptionGroupsContainer Members

    ///<summary>
    ///Gets a collection of the embedded option groups.
    ///</summary>
    public ICollection<IOptionGroup> EmbeddedGroups
    {
      // Returns a copy, so callers cannot change registration through it.
      get { return new List<IOptionGroup>(optionGroups); }
    }

    ///<summary>
    ///Adds the specified embedded option group instance to the current container instance.
    ///</summary>
    ///<param name="options">A new embedded option group instance.</param>
    /// <exception cref="ArgumentNullException"><paramref name="options"/> can not be null.</exception>
    /// <exception cref="ArgumentException"><paramref name="options"/> already registered.</exception>
    public void RegisterOptionGroup(IOptionGroup options)
    {
      RegisterOptionGroup(options, true);
    }

    /// <summary>
    /// Adds the specified embedded option group instance to the current container instance.
    /// </summary>
    /// <param name="options">A new embedded option group instance.</param>
    /// <param name="saveAndLoad">If true options that implements <see cref="IOptionGroup"/> will be persisted.</param>    
    /// <exception cref="ArgumentNullException"><paramref name="options"/> can not be null.</exception>
    /// <exception cref="ArgumentException"><paramref name="options"/> already registered.</exception>
    protected void RegisterOptionGroup(IOptionGroup options, bool saveAndLoad)
    {
      if (options == null)
      {
        throw new ArgumentNullException();
      }

      // Duplicates are detected with Contains, that is, by the groups' Equals.
      if (optionGroups.Contains(options))
      {
        throw new ArgumentException();
      }

      optionGroups.Add(options);

      if (saveAndLoad)
      {
        saveOptionGroups.Add(options);
      }
    }

    #endregion

    #region IOptionGroup Members

    ///<summary>
    ///Gets the option value.
    ///</summary>
    ///<returns>
    ///Returns <see cref="Object"/> that represents the option value.
    ///</returns>
    ///<param name="optionName">The option name.</param>
    public object GetValue(string optionName)
    {
      // When several embedded groups support the same name, the first registered one wins for
      // reads, writes and defaults.
      foreach (IOptionGroup options in optionGroups)
      {
        if (options.IsOptionSupported(optionName))
        {
          return options.GetValue(optionName);
        }
      }

      throw new InvalidOperationException("Option " + optionName + " not supported");
    }

    ///<summary>
    ///Gets the option value.
    ///</summary>
    ///<returns>
    ///The option value.
    ///</returns>
    ///<param name="optionName">The parameter that specifies an option.</param><typeparam name="T">The type of the option to gets.</typeparam>
    public T GetValue<T>(string optionName)
    {
      return (T)GetValue(optionName);
    }

    ///<summary>
    ///Sets the option value.
    ///</summary>
    ///<param name="optionName">The parameter that specifies an option.</param>
    ///<param name="value">The value.</param>
    public void SetValue(string optionName, object value)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        if (options.IsOptionSupported(optionName))
        {
          options.SetValue(optionName, value);
          return;
        }
      }

      throw new InvalidOperationException("Option " + optionName + " not supported");
    }

    ///<summary>
    ///Determines whether the option supported.
    ///</summary>
    ///<returns>
    /// true if the option supported; otherwise, false.
    ///</returns>
    ///<param name="optionName">The parameter that specifies an option.</param>
    public bool IsOptionSupported(string optionName)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        if (options.IsOptionSupported(optionName))
        {
          return true;
        }
      }

      return false;
    }

    ///<summary>
    ///Gets the default value for the option.
    ///</summary>
    ///<returns>
    ///Returns <see cref="Object"/> that represents the option default value.
    ///</returns>
    ///<param name="optionName">The option name.</param>
    public object GetDefaultValue(string optionName)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        if (options.IsOptionSupported(optionName))
        {
          return options.GetDefaultValue(optionName);
        }
      }

      throw new InvalidOperationException("Option " + optionName + " not supported");
    }

    ///<summary>
    ///Gets the default value for the option.
    ///</summary>
    ///<returns>
    ///The option default value.
    ///</returns>
    ///<param name="optionName">The option name.</param>
    ///<typeparam name="T">The type of the option to gets.</typeparam>
    public T GetDefaultValue<T>(string optionName)
    {
      return (T)GetDefaultValue(optionName);
    }

    ///<summary>
    ///Sets the options to the default values.
    ///</summary>
    public virtual void SetDefaults()
    {
      foreach (IOptionGroup options in optionGroups)
      {
        options.SetDefaults();
      }
    }

    ///<summary>
    ///Copies the content to the specified <see cref="IOptionGroup">option group</see>.
    ///</summary>
    ///<param name="optionGroup">An instance of the <see cref="IOptionGroup">option group</see>.</param>
    public virtual void CopyTo(IOptionGroup optionGroup)
    {
      // The target must be an OptionGroupsContainer, and every embedded group must be ICloneable;
      // otherwise the cast throws.
      OptionGroupsContainer target = (OptionGroupsContainer)optionGroup;

      foreach (IOptionGroup options in optionGroups)
      {
        // Clones are registered in the target and persisted there as their groups are here.
        target.RegisterOptionGroup((IOptionGroup)((ICloneable)options).Clone(), saveOptionGroups.Contains(options));
      }
    }

    /// <summary>
    /// Loads the options from the specified registry key.
    /// </summary>
    /// <param name="key">The <see cref="Microsoft.Win32.RegistryKey"/> that represents registry key.</param>
    public void Load(Microsoft.Win32.RegistryKey key)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        // Groups run in registration order, and all share the same key or stream.
        if (saveOptionGroups.Contains(options))
        {
          options.Load(key);
        }
      }
    }

    ///<summary>
    ///Loads the options from the specified <see cref="XmlReader">XML reader</see>.
    ///</summary>
    ///<param name="xmlIn">The <see cref="XmlReader">XML reader</see> object with which to read. </param>
    public void Load(XmlReader xmlIn)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        if (saveOptionGroups.Contains(options))
        {
          options.Load(xmlIn);
        }
      }
    }

    /// <summary>
    /// Saves the options to the specified registry key.
    /// </summary>
    /// <param name="key">The <see cref="Microsoft.Win32.RegistryKey"/> that represents registry key.</param>
    public void Save(Microsoft.Win32.RegistryKey key)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        if (saveOptionGroups.Contains(options))
        {
          options.Save(key);
        }
      }
    }

    ///<summary>
    ///Saves the options to the specified <see cref="XmlWriter">XML writer</see>.
    ///</summary>
    ///<param name="xmlOut">The <see cref="XmlWriter">XML writer</see> object to which to write.</param>
    public void Save(XmlWriter xmlOut)
    {
      foreach (IOptionGroup options in optionGroups)
      {
        if (saveOptionGroups.Contains(options))
        {
          options.Save(xmlOut);
        }
      }
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public virtual object Clone()
    {
      // A subclass that does not override Clone still gets a plain OptionGroupsContainer back.
      OptionGroupsContainer options = new OptionGroupsContainer();
      CopyTo(options);
      return options;
    }
    #endregion ICloneable Members
  }
}
