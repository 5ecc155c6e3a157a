/*
 * Declares the option contracts. Option groups read and write values by name, give defaults, copy
 * themselves and load or save through a registry key or XML, and profiles add a name, file path
 * and status. Attributes mark persistent members, give sort orders and category descriptions, and
 * fetch display texts from static members of a resource class by name, falling back to the name
 * itself. A category provider holds categories by Guid and raises events as they are added,
 * removed or changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace Devart.Shell
{
	/// <summary>
	/// Can be copied both through ICloneable and into an existing group with CopyTo.
	/// </summary>
	public interface IOptionGroup : ICloneable
	{
		object GetValue(string optionName);
		T GetValue<T>(string optionName);
		void SetValue(string optionName, object value);
		bool IsOptionSupported(string optionName);
		object GetDefaultValue(string optionName);
		T GetDefaultValue<T>(string optionName);
		void SetDefaults();
		void CopyTo(IOptionGroup optionGroup);
		void Load(RegistryKey key);
		void Load(XmlReader xmlIn);
		void Save(RegistryKey key);
		void Save(XmlWriter xmlOut);
	}

	public interface IOptionGroupsContainer
	{
		ICollection<IOptionGroup> EmbeddedGroups { get; }
		void RegisterOptionGroup(IOptionGroup options);
	}

	public enum ProfileStatus
	{
		None,
		Read,
		Load
	}

	public interface IOptionProfile : IOptionGroup
	{
		string ProfileName { get; set; }
		string FilePath { get; set; }
		ProfileStatus Status { get; set; }
		/// <summary>
		/// Nullable, so besides true and false it can be unset.
		/// </summary>
		bool? IsInvisible { get; set; }
		Guid ProviderId { get; }
		bool IsFileEqual(IOptionProfile profile);
		bool IsOptionsEqual(IOptionProfile profile);
		void CopyOptionsTo(IOptionProfile profile);
		bool Load();
		void Save();
	}

	public interface IProfileOptionGroup
	{
		IOptionProfile ActiveProfile { get; }
	}

	public class OptionsChangedEventArgs : EventArgs
	{
		public OptionsChangedEventArgs(string optionGroupId, IOptionGroup optionGroup)
		{
			OptionGroupId = optionGroupId;
			OptionGroup = optionGroup;
		}

		public string OptionGroupId { get; private set; }
		public IOptionGroup OptionGroup { get; private set; }
	}

	/// <summary>
	/// Marks a field or property of an option group or object that is saved and loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class PersistentAttribute : Attribute
	{
	}

	/// <summary>
	/// A text taken from a static string property of a resource class by its name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class StringResourceAttribute : Attribute
	{
		private readonly Type resourceClass;
		private readonly string name;

		public StringResourceAttribute(Type resourceClass, string name)
		{
			this.resourceClass = resourceClass;
			this.name = name;
		}

		public string GetValue()
		{
			// Static members of any visibility are found; instance members are not.
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			// The property is tried before the field, so a property wins over a field of the same
			// name.
			PropertyInfo property = resourceClass.GetProperty(name, flags);
			if (property != null)
				return (string)property.GetValue(null, null);
			FieldInfo field = resourceClass.GetField(name, flags);
			// With no such member the name itself is returned: for a resource class lacking a
			// Title member, GetValue returns "Title".
			return field != null ? (string)field.GetValue(null) : name;
		}
	}

	/// <summary>
	/// The three subclasses add no members and differ only in type, so reflection can ask for each
	/// kind of text apart.
	/// </summary>
	public class NameAttribute : StringResourceAttribute
	{
		public NameAttribute(Type resourceClass, string name)
			: base(resourceClass, name)
		{
		}
	}

	public class ShortDescriptionAttribute : StringResourceAttribute
	{
		public ShortDescriptionAttribute(Type resourceClass, string name)
			: base(resourceClass, name)
		{
		}
	}

	public class FullDescriptionAttribute : StringResourceAttribute
	{
		public FullDescriptionAttribute(Type resourceClass, string name)
			: base(resourceClass, name)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class SortOrderAttribute : Attribute
	{
		public SortOrderAttribute(int order)
		{
			Order = order;
		}

		public int Order { get; private set; }
	}

	/// <summary>
	/// Describes an option category of an option group class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class CategoryInfoAttribute : Attribute
	{
		public CategoryInfoAttribute(string id, string name)
		{
			Id = id;
			Name = name;
			// SortOrder stays -1 unless set as a named argument, as in SortOrder = 2;
			// AllowMultiple lets one target carry several categories.
			SortOrder = -1;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		public int SortOrder { get; set; }
		public bool OverrideBaseDefinition { get; set; }
	}

	public enum CategoryShape
	{
		Rectangle,
		Ellipse
	}

	public interface ICategory
	{
		Guid Id { get; }
		string Name { get; }
		CategoryShape Shape { get; }
		Color Color { get; }
	}

	public interface ICategoryProvider
	{
		/// <summary>
		/// The changed category arrives in EventArgs&lt;ICategory&gt;.Value.
		/// </summary>
		event EventHandler<EventArgs<ICategory>> CategoryAdded;
		event EventHandler<EventArgs<ICategory>> CategoryRemoved;
		event EventHandler<EventArgs<ICategory>> CategoryChanged;
		int Count { get; }
		IEnumerable<ICategory> GetCategories();
		ICategory GetCategory(Guid id);
		void Add(ICategory category);
		bool Remove(ICategory category);
		bool Update(Guid id, ICategory category);
		void ResetToDefaults();
	}
}
