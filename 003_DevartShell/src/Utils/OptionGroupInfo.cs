/*
 * Builds and caches reflection metadata for option group types: which public fields and properties
 * carry a PersistentAttribute, their converters, defaults and categories, and which controller
 * type is attached. FromType is the entry point; it runs the private constructor once per type,
 * and the constructor first resolves categories along the inheritance chain, then turns each
 * eligible member into an OptionInfo through CreateOptionInfo and AddOptionToCache. Three static
 * tables are shared by every instance: built infos per type, converter instances per converter
 * type name, and controller instances per controller type. GetDifferentOptions uses the cached
 * option list to report which options differ between two groups of the same type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Holds collection of <see cref="OptionInfo"/> of an <see cref="OptionGroup"/>
  /// </summary>
  public sealed class OptionGroupInfo
  {
    #region Static fields

    /// <summary>
    /// Maps an option group Type to its built OptionGroupInfo; entries are added under a lock in
    /// FromType and never removed.
    /// </summary>
    private static Hashtable typeTable = new Hashtable();
    /// <summary>
    /// Maps a converter type name to one shared TypeConverter instance, so each converter type is
    /// constructed once for all members and all groups.
    /// </summary>
    private static Hashtable typeConverters = new Hashtable();
    /// <summary>
    /// Maps a controller Type to one shared controller instance, so every group whose attribute
    /// names the same controller type gets the same object from Controller.
    /// </summary>
    private static Hashtable controllerTable = new Hashtable();

    #endregion Static fields
    /// <summary>
    /// Holds collection of <see cref="OptionInfo"/>
    /// </summary>
    public Hashtable MemberInfoTable = new Hashtable();
    /// <summary>
    /// Holds array of <see cref="OptionInfo"/>
    /// </summary>
    public List<OptionInfo> Options = new List<OptionInfo>();
    /// <summary>
    /// Holds array of <see cref="CategoryInfoAttribute"/>
    /// </summary>
    public List<CategoryInfoAttribute> Categories = new List<CategoryInfoAttribute>();
    /// <summary>
    /// Stays null when the group type has no OptionGroupControllerAttribute, which makes Controller
    /// return null.
    /// </summary>
    private Type controllerType;

    #region Constructors

    /// <summary>
    /// Both hierarchy walks stop before OptionGroup itself, so attributes and members declared on
    /// OptionGroup or its ancestors are never read.
    /// </summary>
    private OptionGroupInfo(Type optionGroupType)
    {
      Type categoryType = optionGroupType;

      Dictionary<string, CategoryInfoAttribute> categoriesTable = new Dictionary<string, CategoryInfoAttribute>();

      List<CategoryInfoAttribute> categoryAttributes = new List<CategoryInfoAttribute>();

      while (categoryType != null && categoryType != typeof(OptionGroup))
      {
        object[] ca = categoryType.GetCustomAttributes(typeof(CategoryInfoAttribute), false);
        if (ca != null)
        {
          // Inserting at index 0 in reverse order keeps each type's own attribute order while
          // placing base type attributes ahead of derived ones; with derived [A, B] and base [C]
          // the list becomes [C, A, B].
          for (int i = ca.Length - 1; i >= 0; i--)
          {
            categoryAttributes.Insert(0, (CategoryInfoAttribute)ca[i]);
          }
        }
        categoryType = categoryType.BaseType;
      }

      if (categoryAttributes != null)
      {
        for (int i = 0; i < categoryAttributes.Count; i++)
        {
          CategoryInfoAttribute categoryInfoAttribute = categoryAttributes[i];

          // Because base definitions are processed first, a derived attribute with
          // OverrideBaseDefinition replaces the base entry of the same Id, while a repeated Id
          // without it makes Add throw ArgumentException.
          if (categoryInfoAttribute.OverrideBaseDefinition)
          {
            categoriesTable[categoryInfoAttribute.Id] = categoryInfoAttribute;
          }
          else
          {
            categoriesTable.Add(categoryInfoAttribute.Id, categoryInfoAttribute);
          }
        }
        Categories = new List<CategoryInfoAttribute>(categoriesTable.Values);
      }
      
      categoryAttributes = null;

      Dictionary<string, OptionInfo> optionsCache = new Dictionary<string, OptionInfo>();

      Type type = optionGroupType;

      BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

      // The first pass with Instance already returns inherited public instance members, so later
      // passes clear Instance and only add public static members declared on each base type.
      while (type != null && type != typeof(OptionGroup))
      {
        MemberInfo[] members = type.GetMembers(bindingFlags);

        foreach (MemberInfo memberInfo in members)
        {
          OptionInfo info = CreateOptionInfo(optionGroupType, memberInfo, categoriesTable);
          if (info != null)
          {
            AddOptionToCache(info, memberInfo, optionsCache);
          }
        }
        type = type.BaseType;
        bindingFlags &= ~BindingFlags.Instance;
      }

      foreach (KeyValuePair<string, OptionInfo> pair in optionsCache)
      {
        Options.Add(pair.Value);
        MemberInfoTable.Add(pair.Key, pair.Value);
      }

      optionsCache.Clear();
      optionsCache = null;

      // Attributes are looked up with inheritance, and only the first one found supplies the
      // controller type.
      object[] attributes = optionGroupType.GetCustomAttributes(typeof(OptionGroupControllerAttribute), true);

      if (attributes != null && attributes.Length > 0)
      {
        controllerType = ((OptionGroupControllerAttribute)attributes[0]).ControllerType;
      }
    }
    #endregion Constructors

    /// <summary>
    /// Returns null for members that are neither fields nor properties, have no attributes, or lack
    /// a PersistentAttribute; a later attribute of the same kind replaces an earlier one, except
    /// TypeConverterAttribute, where the first one found wins.
    /// </summary>
    private OptionInfo CreateOptionInfo(Type type, MemberInfo memberInfo, Dictionary<string, CategoryInfoAttribute> categoriesTable)
    {
      FieldInfo fieldInfo = memberInfo as FieldInfo;
      PropertyInfo propertyInfo = memberInfo as PropertyInfo;

      if (fieldInfo == null && propertyInfo == null)
      {
        return null;
      }

      object[] attributes = System.Attribute.GetCustomAttributes(memberInfo, true);

      if (attributes == null || attributes.Length == 0)
      {
        return null;
      }

      PersistentAttribute persistentAttribute = null;
      DefaultValueAttribute defaultAttribute = null;
      FullDescriptionAttribute descriptionAttribute = null;
      CategoryAttribute categoryAttribute = null;
      CategoryInfoAttribute categoryInfoAttribute = null;
      SortOrderAttribute orderAttribute = null;
      ShortDescriptionAttribute shortDescriptionAttribute = null;
      BrowsableAttribute browsableAttribute = null;
      StringResourceAttribute stringResourceAttribute = null;
      TypeConverter typeConverter = null;
      DisplayNameAttribute displayNameAttribute = null;
      bool defaultIsValid = false;
      object defaultValue = null;

      foreach (Attribute attribute in attributes)
      {
        if (attribute is PersistentAttribute)
        {
          persistentAttribute = (PersistentAttribute)attribute;
        }
        else if (attribute is DefaultValueAttribute)
        {
          defaultAttribute = (DefaultValueAttribute)attribute;
        }
        else if (attribute is FullDescriptionAttribute)
        {
          descriptionAttribute = (FullDescriptionAttribute)attribute;
        }
        else if (attribute is CategoryAttribute)
        {
          categoryAttribute = (CategoryAttribute)attribute;
        }
        else if (attribute is SortOrderAttribute)
        {
          orderAttribute = (SortOrderAttribute)attribute;
        }
        else if (attribute is ShortDescriptionAttribute)
        {
          shortDescriptionAttribute = (ShortDescriptionAttribute)attribute;
        }
        else if (attribute is BrowsableAttribute)
        {
          browsableAttribute = (BrowsableAttribute)attribute;
        }
        else if (attribute is TypeConverterAttribute)
        {
          if (typeConverter == null)
          {
            typeConverter = GetTypeConverter((TypeConverterAttribute)attribute);
          }
        }
        else if (attribute is NameAttribute || attribute is StringResourceAttribute)
        {
          stringResourceAttribute = (StringResourceAttribute)attribute;
        }
        else if (attribute is DisplayNameAttribute)
        {
          displayNameAttribute = (DisplayNameAttribute)attribute;
        }
      }

      if (persistentAttribute == null)
      {
        return null;
      }

      // With no explicit converter, a fallback is chosen from the member's own type for char,
      // Encoding, int[], Color, Rectangle and Point; other types keep a null converter.
      if (typeConverter == null)
      {
        type = propertyInfo != null ? propertyInfo.PropertyType : fieldInfo.FieldType;
        if (type == typeof(char))
        {
          typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(CharConverter)));
        }
        else if (type == typeof(System.Text.Encoding))
        {
          typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(EncodingConverter)));
        }
        else if (type == typeof(int[]))
        {
          typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(ArrayIntConverter)));
        }
        else if (type == typeof(Color))
        {
          typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(ColorDataConverter)));
        }
        else if (type == typeof(Rectangle))
        {
          typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(RectangleConverter)));
        }
        else if (type == typeof(Point))
        {
          typeConverter = GetTypeConverter(new TypeConverterAttribute(typeof(PointConverter)));
        }
      }

      // A null default is always valid; otherwise it must match the member type exactly or be
      // convertible by the converter. For example, DefaultValue(5) on a long field has an Int32
      // value, so without a converter defaultIsValid is false and the value stays 5.
      if (defaultAttribute != null)
      {
        Type defaultType = fieldInfo != null ? fieldInfo.FieldType : propertyInfo.PropertyType;
        defaultValue = defaultAttribute.Value;
        if (defaultValue == null)
        {
          defaultIsValid = true;
        }
        else
        {
          defaultIsValid = defaultType.Equals(defaultValue.GetType());
          if (!defaultIsValid && typeConverter != null)
          {
            // The assignment inside the condition records convertibility as validity, and the
            // default is stored in converted form only when conversion is possible.
            if (defaultIsValid = typeConverter.CanConvertFrom(defaultValue.GetType()))
            {
              defaultValue = typeConverter.ConvertFrom(defaultValue);
            }
          }
        }
      }

      if (categoryAttribute != null)
      {
        // The category name is looked up against the collected category Ids; an unknown name
        // leaves the category info null instead of failing.
        categoriesTable.TryGetValue(categoryAttribute.Category, out categoryInfoAttribute);
      }

      return new OptionInfo(memberInfo, typeConverter, categoryInfoAttribute, stringResourceAttribute, descriptionAttribute,
        shortDescriptionAttribute, orderAttribute, browsableAttribute, displayNameAttribute, defaultIsValid, defaultValue);
    }

    /// <summary>
    /// Members are keyed by name, and the most derived declaration wins: an entry is replaced only
    /// when the existing one is declared on a strict ancestor of the new member's type, so
    /// same-type or unrelated duplicates keep the first one seen.
    /// </summary>
    private void AddOptionToCache(OptionInfo info, MemberInfo memberInfo, Dictionary<string, OptionInfo> optionsCache)
    {
      if (optionsCache.ContainsKey(memberInfo.Name))
      {
        OptionInfo optionInfo = optionsCache[memberInfo.Name];
        if (optionInfo != null)
        {
          bool isBaseType = IsBaseType(memberInfo.DeclaringType, optionInfo.MemberInfo.DeclaringType);

          if (!isBaseType)
          {
            isBaseType = IsBaseType(optionInfo.MemberInfo.DeclaringType, memberInfo.DeclaringType);
            if (isBaseType)
            {
              optionsCache[memberInfo.Name] = info;
            }
          }
        }
      }
      else
      {
        optionsCache.Add(memberInfo.Name, info);
      }
    }

    /// <summary>
    /// Only strict ancestors match, because the walk starts at nestedType.BaseType; passing the
    /// same type twice returns false.
    /// </summary>
    private static bool IsBaseType(Type baseType, Type nestedType)
    {
      Type optionBaseType = nestedType.BaseType;

      while (optionBaseType != null)
      {
        if (baseType == optionBaseType)
        {
          return true;
        }
        optionBaseType = optionBaseType.BaseType;
      }

      return false;
    }

    /// <summary>
    /// Gets the type converter.
    /// </summary>
    /// <param name="attribute">The instance of TypeConverterAttribute.</param>
    /// <returns>returns <see cref="TypeConverter"/></returns>
    public static TypeConverter GetTypeConverter(TypeConverterAttribute attribute)
    {
      // The cache key is the converter type name, which Type.GetType must be able to resolve, and
      // the converter needs a public parameterless constructor.
      TypeConverter typeConverter = typeConverters[attribute.ConverterTypeName] as TypeConverter;

      if (typeConverter == null)
      {
        ConstructorInfo c = Type.GetType(attribute.ConverterTypeName).GetConstructor(Type.EmptyTypes);
        typeConverter = (TypeConverter)c.Invoke(Type.EmptyTypes);
        typeConverters[attribute.ConverterTypeName] = typeConverter;
      }

      return typeConverter;
    }

    /// <summary>
    /// Determine different options in the passed groups.
    /// </summary>
    /// <typeparam name="TOptionGroup">Type of the option group.</typeparam>
    /// <param name="first">The first option group.</param>
    /// <param name="second">The second option group.</param>
    /// <param name="comparer">The comparer that implements comparing algorithm.</param>
    /// <returns>The collection of <see cref="OptionInfo"/> that different in the passed groups.</returns>
    public static List<OptionInfo> GetDifferentOptions<TOptionGroup>(TOptionGroup first, TOptionGroup second, IOptionGroupEqualityComparer<TOptionGroup> comparer)
      where TOptionGroup : IOptionGroup
    {
      List<OptionInfo> result = new List<OptionInfo>();

      // Null arguments raise NullReferenceException and groups of different runtime types raise
      // ArgumentException before any comparison is made.
      if (first == null || second == null || comparer == null)
      {
        throw new NullReferenceException();
      }

      if (first.GetType() != second.GetType())
      {
        throw new ArgumentException();
      }

      // Metadata comes from the first group's runtime type, and each option is compared by its Id
      // in the order of the Options list.
      OptionGroupInfo info = OptionGroupInfo.FromType(first.GetType());

      foreach (OptionInfo option in info.Options)
      {
        if (!comparer.Compare(first, second, option.Id))
        {
          result.Add(option);
        }
      }

      return result;
    }

    /// <summary>
    /// Gets the option group information for the specified type.
    /// </summary>
    /// <param name="optionGroupType">Type of the option group.</param>
    public static OptionGroupInfo FromType(Type optionGroupType)
    {
      // The constructor runs inside the lock, so concurrent first requests for a type build its
      // info only once and later calls get the cached object.
      lock (typeTable.SyncRoot)
      {
        OptionGroupInfo optionGroupInfo = typeTable[optionGroupType] as OptionGroupInfo;

        if (optionGroupInfo == null)
        {
          optionGroupInfo = new OptionGroupInfo(optionGroupType);
          typeTable.Add(optionGroupType, optionGroupInfo);
        }

        return optionGroupInfo;
      }
    }

    /// <summary>
    /// Gets the controller.
    /// </summary>
    public IOptionGroupController Controller
    {
      get
      {
        // The controller instance is created lazily with a parameterless constructor on first
        // access and then reused from the static table.
        if (controllerType == null)
        {
          return null;
        }

        IOptionGroupController controller = (IOptionGroupController)controllerTable[controllerType];

        if (controller == null)
        {
          controller = (IOptionGroupController)Activator.CreateInstance(controllerType);
          controllerTable[controllerType] = controller;
        }
        return controller;
      }
    }
  }
}
