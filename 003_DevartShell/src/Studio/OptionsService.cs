using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace Devart.Shell
{
	/// <summary>
	/// Names an option group class, by which the options service finds it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class OptionGroupAttribute : Attribute
	{
		public string Name { get; set; }
	}
}

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The program's option groups by name. A group is the class that carries
	/// [OptionGroup(Name = ...)] in a loaded assembly; it is made on first use with its defaults,
	/// loaded from the registry under the shell's root and saved there on every change. A name that
	/// no class carries has a group with no options.
	/// </summary>
	public class OptionsService : IOptionsService
	{
		private readonly Dictionary<string, IOptionGroup> groups = new Dictionary<string, IOptionGroup>();
		private readonly string registryRoot;

		public OptionsService(string registryRoot)
		{
			this.registryRoot = registryRoot;
		}

		public event EventHandler<OptionsChangedEventArgs> OptionsChanged;

		public IOptionGroup GetOptionGroup(string optionGroupId)
		{
			lock (groups) {
				IOptionGroup group;
				if (!groups.TryGetValue(optionGroupId, out group)) {
					Type type = FindGroupType(optionGroupId);
					group = type != null ? (IOptionGroup)Activator.CreateInstance(type, true) : new Utils.SimpleOptionGroup();
					group.SetDefaults();
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(GroupKey(optionGroupId)))
						if (key != null)
							group.Load(key);
					groups.Add(optionGroupId, group);
				}
				return group;
			}
		}

		private static Type FindGroupType(string optionGroupId)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e) {
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type type in types) {
					var attribute = (OptionGroupAttribute)Attribute.GetCustomAttribute(type, typeof(OptionGroupAttribute), false);
					if (attribute != null && attribute.Name == optionGroupId && typeof(IOptionGroup).IsAssignableFrom(type) && !type.IsAbstract)
						return type;
				}
			}
			return null;
		}

		private string GroupKey(string optionGroupId)
		{
			return registryRoot + @"Options\" + optionGroupId;
		}

		public object GetValue(string optionGroupId, string optionName)
		{
			return GetOptionGroup(optionGroupId).GetValue(optionName);
		}

		public object GetDefaultValue(string optionGroupId, string optionName)
		{
			return GetOptionGroup(optionGroupId).GetDefaultValue(optionName);
		}

		public void SetValue(string optionGroupId, string optionName, object value)
		{
			IOptionGroup group = GetOptionGroup(optionGroupId);
			group.SetValue(optionName, value);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GroupKey(optionGroupId)))
				group.Save(key);
			if (OptionsChanged != null)
				OptionsChanged(this, new OptionsChangedEventArgs(optionGroupId, group));
		}
	}
}
