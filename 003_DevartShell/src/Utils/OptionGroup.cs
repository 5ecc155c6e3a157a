/*
 * Base class for option objects whose options are fields or properties described by
 * OptionGroupInfo metadata, looked up per runtime type. Options can be read and written by name,
 * reset to declared defaults, copied or cloned (with nested option groups cloned too), and
 * persisted through an IObjectStorage. That storage is a registry adapter or an XML adapter. Save
 * turns each value into a storable form (enum to Int32, converter string or bytes, invariant
 * ToString). Load finds a value by display name or mapped alias, converts it back the same ways,
 * and applies DefaultIfAttribute replacement. Nested groups are reset, copied and loaded
 * recursively.
 */
using System;
using Microsoft.Win32;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace Devart.Shell.Utils {
  #region abstract class OptionGroup : IOptionGroup
  /// <summary>
  /// Serves as the base class for classes that support options automation.
  /// </summary>
  [Serializable()]
  public abstract class OptionGroup : IOptionGroup, ICloneable, IStorableObject {
    /// <summary>
    /// Represents the exception message that is raised when an invalid option identifier is passed into the method.
    /// </summary>
    public const string InvalidOptionName = "Invalid option name: {0}.";

    /// <summary>
    /// Passed to XmlStorage in both XML Load and Save; starts as Attribute and can be changed by
    /// subclasses before loading or saving.
    /// </summary>
    private XmlStorageNamingConvention namingConvention;

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionGroup"></see> class using the default settings.
    /// </summary>
    public OptionGroup() {
      namingConvention = XmlStorageNamingConvention.Attribute;
    }

    protected XmlStorageNamingConvention NamingConvention {
      get { return namingConvention; }
      set { namingConvention = value; }
    }

    /// <summary>
    /// Determines whether an option is supported by the instance of <see cref="OptionGroup" />.
    /// </summary>
    public virtual bool IsOptionSupported(string optionName) {
      // Looks up the option set of the runtime type, so a subclass's options count even when
      // called through the base.
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());
      return info.MemberInfoTable.Contains(optionName);
    }

    /// <summary>
    /// Returns the value of the given option.
    /// </summary>
    /// <param name="optionName">The identifier of the option</param>
    /// <returns>Value of the specified option</returns>
    public virtual object GetValue(string optionName) {
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());

      // A null result means the name is unknown to this type, reported as ArgumentException with
      // InvalidOptionName.
      object o = info.MemberInfoTable[optionName];
      if (o == null) {
        throw new ArgumentException(string.Format(InvalidOptionName, optionName));
      }
      OptionInfo optionInfo = (OptionInfo)o;
      FieldInfo fieldInfo = optionInfo.MemberInfo as FieldInfo;
      if (fieldInfo != null) {
        return fieldInfo.GetValue(this);
      }

      return ((PropertyInfo)optionInfo.MemberInfo).GetValue(this, null);
    }

    public T GetValue<T>(string optionName) {
      // A plain cast, so a value-type option must be read with its exact type: an int option read
      // as long throws InvalidCastException.
      return (T)GetValue(optionName);
    }

    /// <summary>
    /// Sets the value of the option.
    /// </summary>
    /// <param name="optionName">The identifier of the option</param>
    /// <param name="value">Value of the option</param>
    public virtual void SetValue(string optionName, object value) {
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());

      // Same lookup rule as GetValue; a field is written directly, otherwise the member is treated
      // as a property.
      object o = info.MemberInfoTable[optionName];
      if (o == null) {
        throw new ArgumentException(string.Format(InvalidOptionName, optionName));
      }
      OptionInfo optionInfo = (OptionInfo)o;
      FieldInfo fieldInfo = optionInfo.MemberInfo as FieldInfo;
      if (fieldInfo != null) {
        fieldInfo.SetValue(this, value);
        return;
      }

      ((PropertyInfo)optionInfo.MemberInfo).SetValue(this, value, null);
    }

    /// <summary>
    /// Returns the default value of the given option.
    /// </summary>
    /// <param name="optionName">The identifier of the option</param>
    /// <returns>Default value of the specified option</returns>
    public object GetDefaultValue(string optionName) {
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());

      object o = info.MemberInfoTable[optionName];
      if (o == null) {
        throw new ArgumentException(string.Format(InvalidOptionName, optionName));
      }
      OptionInfo optionInfo = (OptionInfo)o;
      // Returns the declared default even when HasDefaultValue is false, in which case it is
      // whatever the metadata holds.
      return optionInfo.DefaultValue;
    }

    public T GetDefaultValue<T>(string optionName) {
      return (T)GetDefaultValue(optionName);
    }

    /// <summary>
    /// Sets all options to the default values.
    /// </summary>
    public virtual void SetDefaults() {
      // For each option, a nested group held in it is reset first. Then, if the option itself has
      // a default, the member is overwritten with it, replacing the group object just reset.
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());
      foreach (OptionInfo optionInfo in info.Options) {
        FieldInfo fieldInfo = optionInfo.MemberInfo as FieldInfo;
        if (fieldInfo != null) {
          IOptionGroup nestedGroup = fieldInfo.GetValue(this) as IOptionGroup;
          if (nestedGroup != null) {
            nestedGroup.SetDefaults();
          }
        }
        else {
          PropertyInfo propertyInfo = optionInfo.MemberInfo as PropertyInfo;
          IOptionGroup nestedGroup = propertyInfo.GetValue(this, null) as IOptionGroup;
          if (nestedGroup != null) {
            nestedGroup.SetDefaults();
          }
        }
        if (optionInfo.HasDefaultValue) {
          if (fieldInfo != null) {
            fieldInfo.SetValue(this, optionInfo.DefaultValue);
          }
          else {
            ((PropertyInfo)optionInfo.MemberInfo).SetValue(this, optionInfo.DefaultValue, null);
          }
        }
      }
    }

    /// <summary>
    /// Copies all options to the specified instance.
    /// </summary>
    public virtual void CopyTo(IOptionGroup optionGroup) {
      if (optionGroup == null) {
        throw new ArgumentNullException("optionGroup");
      }
      // Copying to itself returns at once, so cloning nested groups never replaces an instance's
      // own members.
      if (optionGroup == this) {
        return;
      }
      Type type = GetType();
      // Requires the exact same runtime type, since the member metadata is taken from this type
      // and applied to the target.
      if (type != optionGroup.GetType()) {
        throw new ArgumentException("An object has different type.", "optionGroup");
      }
      OptionGroupInfo info = OptionGroupInfo.FromType(type);
      foreach (OptionInfo optionInfo in info.Options) {
        FieldInfo fieldTo = optionInfo.MemberInfo as FieldInfo;
        if (fieldTo != null) {
          object fieldValue = fieldTo.GetValue(this);
          IOptionGroup nestedGroup = fieldValue as IOptionGroup;
          if (nestedGroup != null) {
            // Nested groups are cloned so source and target do not share them; other values are
            // assigned as they are, so reference-type values end up shared.
            fieldValue = nestedGroup.Clone();
          }
          fieldTo.SetValue(optionGroup, fieldValue);
        }
        else {
          PropertyInfo propertyInfo = optionInfo.MemberInfo as PropertyInfo;
          object propertyValue = propertyInfo.GetValue(this, null);
          IOptionGroup nestedGroup = propertyValue as IOptionGroup;
          if (nestedGroup != null) {
            propertyValue = nestedGroup.Clone();
          }
          propertyInfo.SetValue(optionGroup, propertyValue, null);
        }
      }
    }

    public virtual object Clone() {
      // Needs a public parameterless constructor on the runtime type, then fills the new instance
      // through CopyTo.
      object obj = Activator.CreateInstance(GetType());
      CopyTo((IOptionGroup)obj);
      return obj;
    }

    /// <summary>
    /// Loads the options from the specified registry key.
    /// </summary>
    /// <param name="key">The key from which options should be load</param>
    public virtual void Load(RegistryKey key) {
      IObjectStorage storage = new RegistryStorage(key);
      Load(storage);
    }

    /// <summary>
    /// Saves the options to the specified registry key.
    /// </summary>
    /// <param name="key">The key to which options should be saved</param>
    public virtual void Save(RegistryKey key) {
      IObjectStorage storage = new RegistryStorage(key);
      // Registry saves skip values equal to their default (forceSave false).
      Save(storage, false);
    }

    /// <summary>
    /// Loads the options automatically.
    /// </summary>
    /// <param name="xmlIn"><see cref="XmlReader">XmlReader</see> that represents a model's options as a set of xml-data.</param>
    /// <remarks>This method does not support XML-schema.</remarks>
    public virtual void Load(XmlReader xmlIn) {
      IObjectStorage storage = new XmlStorage(xmlIn, null, NamingConvention);
      this.Load(storage);
    }

    /// <summary>
    /// Saves the options automatically.
    /// </summary>
    /// <param name="xmlOut"><see cref="XmlWriter">XmlWriter</see> that should store xml-data.</param>
    /// <remarks>This method does not support XML-schema.</remarks>
    public virtual void Save(XmlWriter xmlOut) {
      IObjectStorage storage = new XmlStorage(null, xmlOut, NamingConvention);
      // XML saves write every non-null value (forceSave true).
      this.Save(storage, true);
    }

    /// <summary>
    /// DisplayNameAttribute, inherited ones included, overrides the member name. This key is used
    /// by both Save and Load, so changing it leaves older stored values unread unless a
    /// MappingOptionAttribute lists the old name.
    /// </summary>
    protected virtual string GetOptionName(OptionInfo option) {
      string result = string.Empty;

      object[] a = option.MemberInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
      if (a.Length > 0) {
        result = (a[0] as DisplayNameAttribute).DisplayName;
      }
      else {
        result = option.MemberInfo.Name;
      }

      return result;
    }

    /// <summary>
    /// Saves the options automatically.
    /// </summary>
    public void Save(IObjectStorage storage, bool forceSave) {
      // Null values are never written. Nested groups go to the storage as objects. Other values
      // are first made storable: enums become Int32, a converter gives an invariant string or else
      // a byte array, and otherwise a ToString(IFormatProvider) on the member's declared type is
      // called with the invariant culture. For example a double 1.5 is stored as "1.5" under any
      // culture.
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());
      foreach (OptionInfo optionInfo in info.Options) {
        object obj = null;
        Type memberType = null;
        FieldInfo fieldInfo = optionInfo.MemberInfo as FieldInfo;
        if (fieldInfo != null) {
          obj = fieldInfo.GetValue(this);
          memberType = fieldInfo.FieldType;
        }
        else {
          PropertyInfo propertyInfo = optionInfo.MemberInfo as PropertyInfo;
          obj = propertyInfo.GetValue(this, null);
          MethodInfo getMethod = propertyInfo.GetGetMethod();
          // The declared return type of the getter, not the runtime type of the value, chooses the
          // ToString overload below.
          memberType = getMethod.ReturnType;
        }
        if (obj != null) {
          // Without forceSave, values equal to their declared default are not written unless the
          // storage already holds an entry for them; the XML path forces every value out.
          bool shouldSave = forceSave || !optionInfo.HasDefaultValue;
          if (!shouldSave) {
            shouldSave = !obj.Equals(optionInfo.DefaultValue) || (storage[GetOptionName(optionInfo)] != null);
          }
          if (shouldSave) {
            IOptionGroup optionGroup = obj as IOptionGroup;
            if (optionGroup == null) {
              if (obj.GetType().IsEnum) {
                obj = Convert.ToInt32(obj);
              }
              else if (optionInfo.Converter != null) {
                if (optionInfo.Converter.CanConvertTo(typeof(string))) {
                  obj = optionInfo.Converter.ConvertToInvariantString(obj);
                }
                else if (optionInfo.Converter.CanConvertTo(typeof(byte[]))) {
                  obj = optionInfo.Converter.ConvertTo(obj, typeof(byte[]));
                }
              }
              else {
                if (ObjectSerializer.CanCallToStringForData(obj)) {
                  MethodInfo method = memberType.GetMethod("ToString", new Type[] { typeof(IFormatProvider) });
                  if (method != null) {
                    obj = method.Invoke(obj, new object[] { CultureInfo.InvariantCulture });
                  }
                }
              }
            }
            string optionName = GetOptionName(optionInfo);
            storage[optionName] = obj;
          }
        }
      }
    }

    /// <summary>
    /// Loads the options automatically.
    /// </summary>
    public virtual void Load(IObjectStorage storage) {
      // For each option: read the display-name key, else the first MappingOptionAttribute alias
      // that has a value, else the declared default; with none of these the member is left
      // unchanged.
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());
      foreach (OptionInfo optionInfo in info.Options) {
        object storedValue = storage[GetOptionName(optionInfo)];
        if(storedValue == null && !TryGetMappedValue(storage, optionInfo, out storedValue)) {
          if (optionInfo.HasDefaultValue) {
            storedValue = optionInfo.DefaultValue;
          }
          else {
            continue;
          }
        }
        FieldInfo fieldInfo = optionInfo.MemberInfo as FieldInfo;
        PropertyInfo propertyInfo = optionInfo.MemberInfo as PropertyInfo;
        Type memberType = fieldInfo != null ? fieldInfo.FieldType : propertyInfo.PropertyType;
        bool needSetValue = true;
        // A value whose type already equals the member type is set as is. Otherwise it is either
        // nested group data or text, numbers or bytes that need converting.
        if (storedValue != null && !memberType.Equals(storedValue.GetType())) {
          IOptionGroup nestedGroup = (fieldInfo != null ? fieldInfo.GetValue(this) : propertyInfo.GetValue(this, null)) as IOptionGroup;
          if (nestedGroup != null) {
            // Sub-groups load in place into the existing instance and never replace the member.
            LoadSubGroup(nestedGroup, storage, storedValue);
            continue;
          }
          else {
            try {
              storedValue = ConvertStoredValue(memberType, storedValue, optionInfo);
            }
            catch (MessageException e) {
              // On a failed conversion the error goes to ServiceManager.HandleException and the
              // member keeps its current value.
              needSetValue = false;
              ServiceManager.HandleException(this, e);
            }
          }
        }
        // DefaultIfAttribute lists stored values that are replaced by the declared default. The
        // comparison runs after conversion, so the listed values are compared with the member's
        // type.
        object[] validAttributes = (fieldInfo != null ? fieldInfo.GetCustomAttributes(typeof(DefaultIfAttribute), false) : propertyInfo.GetCustomAttributes(typeof(DefaultIfAttribute), false));
        if(validAttributes.Length > 0) {
          DefaultIfAttribute attr = (DefaultIfAttribute)validAttributes[0];

          foreach (object obj in attr.Values) {
            if ((fieldInfo != null && obj.Equals(storedValue)) ||
            (propertyInfo != null && obj.Equals(storedValue))) {
              storedValue = optionInfo.DefaultValue;
              break;
            }
          }
        }
        if (needSetValue) {
          if (fieldInfo != null) {
            fieldInfo.SetValue(this, storedValue);
          }
          else {
            propertyInfo.SetValue(this, storedValue, null);
          }
        }
      }
    }

    /// <summary>
    /// Aliases are tried in the set's enumeration order, and the first non-null value wins.
    /// </summary>
    private bool TryGetMappedValue(IObjectStorage storage, OptionInfo option, out object storedValue) {
      storedValue = null;
      object[] attrs = option.MemberInfo.GetCustomAttributes(typeof(MappingOptionAttribute), true);
      if(attrs.Length > 0) {
        HashSet<string> options = (attrs[0] as MappingOptionAttribute).Options;
        foreach(string name in options) {
          object v = storage[name];
          if(v != null) {
            storedValue = v;
            return true;
          }
        }
      }
      return false;
    }

    private void LoadSubGroup(IOptionGroup subOptionGroup, IObjectStorage storage, object storedValue) {
      // Only XML storage supports sub-groups; from any other storage the nested group is left as
      // it was.
      if (storage.Type == StorageType.Xml) {
        LoadSubGroup(subOptionGroup, storedValue as string);
      }
    }

    /// <summary>
    /// The stored string holds the group as XML. MoveToContent goes to its root element; the first
    /// Read positions the subtree reader on the root, and the second steps past its start tag. Only
    /// when that reaches the end of the subtree, as for an empty root element, is loading skipped.
    /// Both readers are closed in the finally even if loading throws.
    /// </summary>
    private void LoadSubGroup(IOptionGroup subOptionGroup, string xml) {
      StringReader reader = null;
      XmlTextReader xmlReader = null;
      if (!string.IsNullOrEmpty(xml)) {
        try {
          reader = new StringReader(xml);
          xmlReader = new XmlTextReader(reader);
          xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
          xmlReader.MoveToContent();
          using (XmlReader lightReader = xmlReader.ReadSubtree()) {
            lightReader.Read();
            lightReader.Read();
            if (!lightReader.EOF) {
              subOptionGroup.Load(lightReader);
            }
          }
        }
        finally {
          if (xmlReader != null) {
            xmlReader.Close();
            xmlReader = null;
          }
          if (reader != null) {
            reader.Close();
            reader = null;
          }
        }
      }
    }

    /// <summary>
    /// Enums are parsed from the stored text, so an Int32 2 saved by Save becomes the member with
    /// value 2. With a converter, a string conversion is preferred over a byte-array one. Otherwise
    /// a static Parse(string, IFormatProvider) is called with the invariant culture, falling back
    /// to Parse(string). For example "42" for an int member gives 42. Any exception becomes a
    /// MessageException naming the value and option Id.
    /// </summary>
    private object ConvertStoredValue(Type memberType, object storedValue, OptionInfo option) {
      try {
        if (memberType.IsEnum) {
          storedValue = Enum.Parse(memberType, storedValue.ToString());
        }
        else if (option.Converter != null) {
          if (option.Converter.CanConvertFrom(typeof(string))) {
            storedValue = option.Converter.ConvertFromInvariantString(storedValue as string);
          }
          else if (option.Converter.CanConvertFrom(typeof(byte[]))) {
            storedValue = option.Converter.ConvertFrom(storedValue);
          }
        }
        else {
          MethodInfo method = memberType.GetMethod("Parse", new Type[] { typeof(string), typeof(IFormatProvider) });
          if (method != null && method.IsStatic) {
            storedValue = method.Invoke(null, new object[] { storedValue, CultureInfo.InvariantCulture });
          }
          else {
            method = memberType.GetMethod("Parse", new Type[] { typeof(string) });
            if (method != null && method.IsStatic) {
              storedValue = method.Invoke(null, new object[] { storedValue });
            }
          }
        }
      }
      catch {
        throw new MessageException(String.Format("Cannot load value '{0}' to option '{1}'", storedValue, option.Id));
      }
      return storedValue;
    }

    /// <summary>
    /// Changes the OptionInfo that FromType returns for this type and marks it as having a default,
    /// so SetDefaults and Load's fallback use the new value.
    /// </summary>
    protected void ChangeDefaultValue(string optionName, object newDefaultValue) {
      OptionGroupInfo info = OptionGroupInfo.FromType(GetType());
      OptionInfo option = (OptionInfo)info.MemberInfoTable[optionName];
      option.DefaultValue = newDefaultValue;
      option.HasDefaultValue = true;
    }
  }
  #endregion
}
