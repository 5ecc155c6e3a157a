using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using Wintellect.PowerCollections;
using ParameterInfo = System.Reflection.ParameterInfo;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Provides with methods to convert given object to component to be able to
	/// browse it using standart grid in properties window.
	/// </summary>
	public class BrowseComponentBuilder
	{
		#region Name constants

		private const string AssemblyName = "Devart.BrowseObjects";

		#endregion

		#region Class implementation

		private System.Collections.Hashtable assemblies = new System.Collections.Hashtable();

		/// <summary>
		/// Component's container class.
		/// </summary>
		private Container container = new Container();

		/// <summary>
		/// Remaps converted classes.
		/// Key - source class type, value - converted class type.
		/// </summary>
		private Dictionary<Type, Pair<Type, Dictionary<string, MemberInfo>>> generatedTypes =
			new Dictionary<Type, Pair<Type, Dictionary<string, MemberInfo>>>();

		private static BrowseComponentBuilder instance;

		AssemblyName assemblyName;
		AppDomain domain;

		private BrowseComponentBuilder()
		{
			domain = System.Threading.Thread.GetDomain();
			assemblyName = new AssemblyName();
			assemblyName.Name = AssemblyName;
		}

		/// <summary>
		/// Returns browse component for given detail config.
		/// </summary>
		/// <param name="sourceObject">Source object.</param>
		/// <param name="explicitBrowsable">Filter values ​​that are displayed in such properties (True value <b>Brows able</b>).</param>
		/// <returns>Component with properties from source object.</returns>
		/// <remarks>Data type DateTime, conversion wrapper object is String.</remarks>
		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName, bool explicitBrowsable)
		{
			return GetBrowseComponent(typeName, sourceObject, componentName, null, explicitBrowsable);
		}

		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName)
		{
			return GetBrowseComponent(typeName, sourceObject, componentName, null, false);
		}

		/// <summary>
		/// Returns browse component for given detail config.
		/// </summary>
		/// <param name="sourceObject">Source object.</param>
		/// <param name="componentName">Name for result component.</param>
		/// <param name="additionalMembers">Members that aren't present in source object and displayed in grid (maybe null).</param>
		/// <param name="explicitBrowsable">Filter values ​​that are displayed in such properties (True value <b>Brows able</b>).</param>
		/// <returns>Component with properties from source object.</returns>
		/// <remarks>Data type DateTime, conversion wrapper object is String.</remarks>
		public static IComponent GetBrowseComponent(string typeName, object sourceObject, string componentName, object additionalMembers, bool explicitBrowsable)
		{
			// The builder is created lazily on first use and is shared by every later call, so all
			// generated types and their member maps live for the lifetime of the application
			// domain.
			if (instance == null)
			{
				instance = new BrowseComponentBuilder();
			}
			Type sourceType = sourceObject.GetType();
			Type browseType;
			Pair<Type, Dictionary<string, MemberInfo>> browseTypeAndMap;
			// Generated types are cached by source type only, so the first call's type name,
			// additional members and explicitBrowsable setting decide the shape for every later
			// call with the same source type.
			if (!instance.generatedTypes.TryGetValue(sourceType, out browseTypeAndMap))
			{
				Dictionary<string, MemberInfo> membersMap = new Dictionary<string, MemberInfo>();
				browseType = instance.BuildBrowseType(typeName, sourceType, additionalMembers, explicitBrowsable, membersMap);
				browseTypeAndMap.First = browseType;
				browseTypeAndMap.Second = membersMap;
				instance.generatedTypes[sourceType] = browseTypeAndMap;
			}
			else
			{
				browseType = browseTypeAndMap.First;
			}

			// The generated constructor takes no arguments, so the default CreateInstance overload
			// is enough here.
			Component browseComponent = (Component)Activator.CreateInstance(browseType);
			// Both assign steps read the member map stored above, so they must run after the cache
			// entry exists.
			instance.AssignProperties(sourceObject, browseComponent, additionalMembers);
			instance.AssignFields(sourceObject, browseComponent, additionalMembers);
			// The site lets the property grid show componentName as the object's name.
			browseComponent.Site = new Site(browseComponent, instance.container, componentName);
			return browseComponent;
		}

		/// <summary>
		/// Creates new assembly.
		/// </summary>
		/// <returns>New assembly.</returns>
		private AssemblyBuilder CreateNewAssembly()
		{
			AssemblyBuilder assembly = domain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
			ModuleBuilder module = assembly.DefineDynamicModule(AssemblyName);
			assemblies.Add(assembly, module);
			return assembly;
		}

		/// <summary>
		/// Method to create destination class. Based on all properties of inputting object.
		/// Generated class is inherited from Component.
		/// </summary>
		/// <param name="sourceType">Source object type.</param>
		/// <param name="explicitBrowsable">Filter values ​​that are displayed in such properties (True value <b>Brows able</b>).</param>
		/// <returns>Dynamical generated type for browse object.</returns>
		private Type BuildBrowseType(string typeName, Type sourceType, object additionalMembers, bool explicitBrowsable, Dictionary<string, MemberInfo> membersMap)
		{
			AssemblyBuilder assembly = null;
			// An assembly is reused only if it doesn't already hold a type with this name;
			// otherwise a fresh assembly is created, because one module can't define the same type
			// name twice.
			foreach (AssemblyBuilder curAssembly in assemblies.Keys)
			{
				if (curAssembly.GetType(typeName, false) == null)
				{
					assembly = curAssembly;
					break;
				}
			}
			if (assembly == null)
			{
				assembly = CreateNewAssembly();
			}
			ModuleBuilder assemblyModuleBuilder = assemblies[assembly] as ModuleBuilder;

			string fullName = typeName;

			// generate automatic type in module
			TypeBuilder typeBuilder =
				assemblyModuleBuilder.DefineType(fullName, TypeAttributes.Public, typeof(Component));

			ConstructorBuilder constructorBuilder =
				typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, null);
			ILGenerator ilGenerator = constructorBuilder.GetILGenerator();
			ilGenerator.Emit(OpCodes.Ldarg_0);
			Type objType = typeof(object);
			// The constructor calls the object constructor rather than the Component one, so the
			// Component base constructor body never runs.
			ilGenerator.Emit(OpCodes.Call, objType.GetConstructors()[0]);
			ilGenerator.Emit(OpCodes.Ret);

			// create properties & fields in type
			int membersCount = 0;
			FieldInfo[] fieldsInfo = sourceType.GetFields(BindingFlags.Instance | BindingFlags.Public);
			membersCount = fieldsInfo.Length;
			FieldInfo[] additionalFieldsInfo = null;
			if (additionalMembers != null)
			{
				additionalFieldsInfo = additionalMembers.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
				membersCount += additionalFieldsInfo.Length;
			}

			// Source members come first and additional members follow, so where a display name
			// repeats, the later additional member overwrites the earlier entry in the member map.
			FieldInfo[] fieldsAll = new FieldInfo[membersCount];
			fieldsInfo.CopyTo(fieldsAll, 0);
			if (additionalFieldsInfo != null)
			{
				additionalFieldsInfo.CopyTo(fieldsAll, fieldsInfo.Length);
			}
			// Fields are processed before properties, so a property whose display name matches a
			// field's display name replaces that field in the member map.
			CreateMembers(ilGenerator, typeBuilder, fieldsAll, explicitBrowsable, membersMap);

			PropertyInfo[] propertiesInfo = sourceType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			membersCount = propertiesInfo.Length;
			PropertyInfo[] additionalPropertiesInfo = null;
			if (additionalMembers != null)
			{
				additionalPropertiesInfo = additionalMembers.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
				membersCount += additionalPropertiesInfo.Length;
			}

			PropertyInfo[] propertiesAll = new PropertyInfo[membersCount];
			propertiesInfo.CopyTo(propertiesAll, 0);
			if (additionalPropertiesInfo != null)
			{
				additionalPropertiesInfo.CopyTo(propertiesAll, propertiesInfo.Length);
			}
			CreateMembers(ilGenerator, typeBuilder, propertiesAll, explicitBrowsable, membersMap);
			
			return typeBuilder.CreateType();
		}

		/// <summary>
		/// Creates members into type.
		/// </summary>
		/// <param name="ilGenerator">Generator.</param>
		/// <param name="typeBuilder">Type.</param>
		/// <param name="members">Members for create properties based on.</param>
		private void CreateMembers(ILGenerator ilGenerator, TypeBuilder typeBuilder, MemberInfo[] members, bool explicitBrowsable, Dictionary<string, MemberInfo> membersMap)
		{
			CustomAttributeBuilder readOnlyAttribBuilder = new CustomAttributeBuilder(
				typeof(ReadOnlyAttribute).GetConstructors()[0], new object[] { true } );
			// The parenthesize attribute constructor is chosen by its index, and the code falls
			// back to index 0 when index 1 turns out to be the parameterless one. This is because
			// the order of GetConstructors is not fixed.
			ConstructorInfo parenthesizeConstructor = typeof(ParenthesizePropertyNameAttribute).GetConstructors()[1];
			ParameterInfo[] parameters = parenthesizeConstructor.GetParameters();
			if (parameters.Length == 0) {
				parenthesizeConstructor =typeof(ParenthesizePropertyNameAttribute).GetConstructors()[0];
			}

			CustomAttributeBuilder parenthesizeNameAttribBuilder = new CustomAttributeBuilder(
				parenthesizeConstructor, new object[] { true } );

			foreach (MemberInfo member in members)
			{
				if (IsBrowsable(member, explicitBrowsable))
				{
					Type memberType;
					if (member.MemberType == MemberTypes.Field)
					{
						memberType = ((FieldInfo)member).FieldType;
					}
					else
					{
						memberType = ((PropertyInfo)member).PropertyType;
					}

					// DateTime members are exposed as string properties, and SetValues converts
					// their values with ToString to match.
					if (memberType == typeof(DateTime))
					{
						memberType = typeof(string);
					}

					object[] nameAttributes = member.GetCustomAttributes(typeof(DisplayNameAttribute), true);
					string propertyName;
					if (nameAttributes.Length > 0)
					{
						propertyName = (nameAttributes[0] as DisplayNameAttribute).DisplayName;
					}
					else
					{
						propertyName = ChangeDisplayMemberName(member.Name);
					}
					PropertyBuilder propertyBuilder = typeBuilder.DefineProperty(
						propertyName, PropertyAttributes.None, memberType, null);
					// The map is keyed by display name, and SetValues finds each source member
					// through the name of the generated property.
					membersMap[propertyName] = member;

					//readonly attribute to generated property
					propertyBuilder.SetCustomAttribute(readOnlyAttribBuilder);

					//parenthesize property name attribute for some properties
					object[] parenthAttributes = member.GetCustomAttributes(typeof(ParenthesizePropertyNameAttribute), true);
					if (parenthAttributes.Length > 0)
					{
						propertyBuilder.SetCustomAttribute(parenthesizeNameAttribBuilder);
					}

					// The backing field and the accessors use the source member's own name, while
					// the property itself uses the display name.
					FieldBuilder fieldBuilder = typeBuilder.DefineField(
						"m_" + member.Name, memberType, FieldAttributes.Private);

					// build getter
					MethodBuilder getMethodBuilder = typeBuilder.DefineMethod("get_" + member.Name,
						MethodAttributes.Public, CallingConventions.Standard, memberType, null);
					ilGenerator = getMethodBuilder.GetILGenerator();
					ilGenerator.Emit(OpCodes.Ldarg_0);
					ilGenerator.Emit(OpCodes.Ldfld, fieldBuilder);
					ilGenerator.Emit(OpCodes.Ret);
					propertyBuilder.SetGetMethod(getMethodBuilder);

					// build setter
					MethodBuilder setMethodBuilder = typeBuilder.DefineMethod("set_" + member.Name,
						MethodAttributes.Public, CallingConventions.Standard, null, new Type[] { memberType });
					ilGenerator = setMethodBuilder.GetILGenerator();
					ilGenerator.Emit(OpCodes.Ldarg_0);
					ilGenerator.Emit(OpCodes.Ldarg_1);
					ilGenerator.Emit(OpCodes.Stfld, fieldBuilder);
					ilGenerator.Emit(OpCodes.Ret);
					propertyBuilder.SetSetMethod(setMethodBuilder);
				}
			}
		}

		/// <summary>
		/// This inserts a space before each non-lowercase character that follows a lowercase one.
		/// For example, "RowCount" becomes "Row Count" and "IDValue" stays "IDValue". The pos
		/// counter is advanced an extra step for each inserted space, so it keeps pointing into
		/// displayName.
		/// </summary>
		private string ChangeDisplayMemberName(string name)
		{
			bool previousWasLower = false;
			string displayName = name;
			int pos = 0;
			foreach (char c in name.ToCharArray())
			{
				if (Char.IsLower(c))
				{
					previousWasLower = true;
				}
				else
				{
					if (previousWasLower)
					{
						displayName = displayName.Insert(pos++, " ");
					}
					previousWasLower = false;
				}
				pos++;
			}
			return displayName;
		}

		/// <summary>
		/// A property with no Browsable attribute is looked up again on the base type of its
		/// declaring type by name, until an attribute is found. Fields are checked only once. If no
		/// attribute is found, the member is shown only when explicitBrowsable is false.
		/// </summary>
		private bool IsBrowsable(MemberInfo member, bool explicitBrowsable)
		{
			object[] atr = new object[0];
			while (atr.Length == 0 && member != null)
			{
				atr = member.GetCustomAttributes(typeof(BrowsableAttribute), false);
				if (atr.Length > 0)
				{
					return ((BrowsableAttribute)atr[0]).Browsable;
				}
				else if (member.MemberType != MemberTypes.Property)
				{
					break;
				}
				else
				{
					member = member.DeclaringType.BaseType.GetProperty(member.Name);
				}
			}

			return !explicitBrowsable;
		}

		/// <summary>
		/// Method assigns properties from source object to created component.
		/// Call only after method BuildBrowseType.
		/// </summary>
		/// <param name="sourceObject">Source object.</param>
		/// <param name="browseComponent">Component to assign properties to.</param>
		/// <remarks>Data type DateTime, conversion wrapper object is String.</remarks>
		private void  AssignProperties(object sourceObject, Component browseComponent, object additionalMembers)
		{
			PropertyInfo[] sourceProperties = sourceObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] addProperties = null;
			if (additionalMembers != null)
			{
				addProperties = (additionalMembers).GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			}
			PropertyInfo[] destProperties = browseComponent.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			
			Pair<Type, Dictionary<string, MemberInfo>> genType = generatedTypes[sourceObject.GetType()];
			Dictionary<string, MemberInfo> membersMap = genType.Second;

			SetValues(browseComponent, destProperties, sourceObject, sourceProperties, membersMap);

			if (addProperties != null)
			{
				SetValues(browseComponent, destProperties, additionalMembers, addProperties, membersMap);
			}			
		}

		private void AssignFields(object sourceObject, Component browseComponent, object additionalMembers)
		{
			FieldInfo[] sourceFields = sourceObject.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
			FieldInfo[] addFields = null;
			if (additionalMembers != null)
			{
				addFields = (additionalMembers).GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
			}
			PropertyInfo[] destProperties = browseComponent.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

			Pair<Type, Dictionary<string, MemberInfo>> genType = generatedTypes[sourceObject.GetType()];
			Dictionary<string, MemberInfo> membersMap = genType.Second;

			if (sourceFields.Length > 0)
			{
				SetValues(browseComponent, destProperties, sourceObject, sourceFields, membersMap);
			}

			if ((addFields != null) && (addFields.Length > 0))
			{
				SetValues(browseComponent, destProperties, additionalMembers, addFields, membersMap);
			}
		}

		private void SetValues(object destObject, PropertyInfo[] destProperties, object sourceObject, MemberInfo[] sourceMembers, Dictionary<string, MemberInfo> membersMap)
		{
			Type sourceType = sourceObject.GetType();
			foreach (PropertyInfo destProperty in destProperties)
			{
				// Only generated properties.
				if (destProperty.DeclaringType == typeof(Component)) continue;

				MemberInfo sourceMember = membersMap[destProperty.Name];

				// Each call handles only the members of the object passed in, so the source object
				// and the additional members are filled in by separate passes.
				if (Array.IndexOf(sourceMembers, sourceMember) == -1) continue;

				object value = null;
				// If a getter throws, the exception is swallowed and the property is set to null.
				try
				{
					if (sourceMember.MemberType == MemberTypes.Field)
					{
						value =((FieldInfo)sourceMember).GetValue(sourceObject);
					}
					else
					{
						value = ((PropertyInfo)sourceMember).GetValue(sourceObject, null);
					}
				}
				catch (Exception)
				{
				}

				Type type;
				if (sourceMember.MemberType == MemberTypes.Field)
				{
					type = ((FieldInfo)sourceMember).FieldType;
				}
				else
				{
					type = ((PropertyInfo)sourceMember).PropertyType;
				}

				if (value != null && type == typeof(DateTime))
				{
					value = value.ToString();
				}

				// A null value assigned to a value-type property makes SetValue store the default
				// value of that type.
				destProperty.SetValue(destObject, value, null);
			}
		}

		#endregion

		#region Site inner class

		/// <summary>
		/// Special class to provide for component site.
		/// </summary>
		private class Site : ISite, IServiceProvider
		{
			/// <summary>
			/// Component to which this site is bound.
			/// </summary>
			private IComponent component;

			/// <summary>
			/// Internal using only.
			/// </summary>
			private Container container;

			/// <summary>
			/// Internal using only.
			/// </summary>
			private string name;

			/// <summary>
			/// Constructor that initializes fields.
			/// </summary>
			/// <param name="component">Component.</param>
			/// <param name="container">Container.</param>
			/// <param name="name">Name.</param>
			internal Site(IComponent component, Container container, string name)
			{
				this.component = component;
				this.container = container;
				this.name = name;
			}

			#region ISite Members

			/// <summary>
			/// Component.
			/// </summary>
			public IComponent Component
			{
				get { return component; }
			}

			/// <summary>
			/// Container.
			/// </summary>
			public IContainer Container
			{
				get { return this.container; }
			}

			/// <summary>
			/// Design mode property.
			/// </summary>
			public bool DesignMode
			{
				get { return false; }
			}

			/// <summary>
			/// Component's name.
			/// </summary>
			public string Name
			{
				get { return name; }
				set
				{
					if (value != null && name != null && value.Equals(name))
					{
						return;
					}
					name = value;
				}
			}

			#endregion

			#region IServiceProvider Members

			/// <summary>
			/// Implementation all members of IServiceProvider interface.
			/// </summary>
			/// <param name="service">Type of service.</param>
			/// <returns>Object or null.</returns>
			public object GetService(Type service)
			{
				if (service == typeof(ISite))
				{
					return this;
				}
				return null;
			}

			#endregion
		}

		#endregion
	}
}
