/*
 * Copies the public fields and properties marked with PersistentAttribute between an object and an
 * IObjectStorage by reflection. Both directions key each member by its DisplayName, else its own
 * name, and build a TypeConverter from TypeConverterAttribute, so what SaveObject writes under a
 * name LoadObject reads back. Saving turns enums into Int32 and other values into
 * invariant-culture strings where it can. Loading reverses this through the converter, Enum.Parse
 * or a static Parse method.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace Devart.Shell.Utils {
	/// <summary>
	/// Provides object serialization.
	/// </summary>
	public class ObjectSerializer {

		public static void SaveObject(IObjectStorage storage, object objectToSave, bool force)
		{
			Type objType = objectToSave.GetType();

			// GetMembers yields public members of every kind; members other than fields and
			// properties leave value null and are never written.
			MemberInfo[] members = objType.GetMembers();
			foreach (MemberInfo memInfo in members)
			{
				MemberTypes memberType = memInfo.MemberType;


				TypeConverter converter = null;

				object[] attrs = memInfo.GetCustomAttributes(typeof(PersistentAttribute), true);
				if (attrs.Length > 0)
				{
					attrs = memInfo.GetCustomAttributes(typeof(TypeConverterAttribute), true);
					if (attrs.Length > 0)
					{
						TypeConverterAttribute tca = attrs[0] as TypeConverterAttribute;
						// The converter is built from ConverterTypeName through its parameterless
						// constructor and is then used for both the default value and the stored
						// form.
						ConstructorInfo constructor = Type.GetType(tca.ConverterTypeName).GetConstructor(Type.EmptyTypes);
						converter = (TypeConverter)constructor.Invoke(Type.EmptyTypes);
					}

					string name = string.Empty;
					attrs = memInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
					if (attrs.Length > 0)
					{
						name = (attrs[0] as DisplayNameAttribute).DisplayName;
					}
					else
					{
						name = memInfo.Name;
					}
					object value = null;
					Type valueType = null;
					switch (memberType)
					{
						case MemberTypes.Field:
							FieldInfo fi = objType.GetField(memInfo.Name);
							value = fi.GetValue(objectToSave);
							valueType = fi.FieldType;
							break;

						case MemberTypes.Property:
							PropertyInfo pi = objType.GetProperty(memInfo.Name);
							value = pi.GetValue(objectToSave, null);

							MethodInfo get = pi.GetGetMethod();
							valueType = get.ReturnType;
							break;
					}

					bool proceed = true;
					object defVal = null;
					// The default is run through the converter too, so it is compared in the
					// member's own type; a string default goes through the invariant-culture
					// parse.
					attrs = memInfo.GetCustomAttributes(typeof(DefaultValueAttribute), true);
					if (attrs.Length > 0)
					{
						DefaultValueAttribute dva = attrs[0] as DefaultValueAttribute;
						if (converter != null)
						{
							string defValue = dva.Value as string;
							if (defValue != null)
							{
								defVal = converter.ConvertFromInvariantString(defValue);
							}
							else
							{
								defVal = converter.ConvertFrom(dva.Value);
							}
						}
						else
						{
							defVal = dva.Value;
						}
						// A value equal to its default is skipped unless force is set, or unless
						// storage already holds a different value. That way a stale stored value
						// gets overwritten back to the default. A null default matches only a null value.
						proceed = !object.Equals(defVal, value) ? true : force;
						if (!proceed)
						{
							object storageData = storage[name];
							if (storageData != null)
							{
								proceed = !storageData.Equals(value) ? true : force;
							}
						}
					}
					// Null values are never written, so a member that becomes null keeps whatever
					// value storage already holds.
					if (proceed && value != null)
					{
						if (value.GetType().IsEnum)
						{
							// Enums take precedence over a converter and are stored as their Int32
							// value.
							value = Convert.ToInt32(value);
						}
						else if (converter != null) {
							value = converter.ConvertToInvariantString(value);
						} else if (CanCallToStringForData(value)) {
							MethodInfo toStringMethod = valueType.GetMethod("ToString", new Type[] { typeof(IFormatProvider) });
							if (toStringMethod != null) {
								value = toStringMethod.Invoke(value, new object[] { CultureInfo.InvariantCulture });
							}
						}
						storage[name] = value;
					}
				}
			}
		}

		public static void SaveObject(IObjectStorage storage, object objectToSave) {
			SaveObject(storage, objectToSave, false);
		}

		public static void LoadObject(IObjectStorage storage, object Object)
		{
			Type objType = Object.GetType();
			PropertyInfo prInfo = null;

			MemberInfo[] members = objType.GetMembers();
			foreach (MemberInfo memInfo in members)
			{
				MemberTypes memberType = memInfo.MemberType;

				object[] attrs = memInfo.GetCustomAttributes(typeof(PersistentAttribute), true);
				if (attrs.Length == 0)
				{
					continue;
				}

				TypeConverter converter = null;
				attrs = memInfo.GetCustomAttributes(typeof(TypeConverterAttribute), true);
				if (attrs.Length > 0)
				{
					TypeConverterAttribute tca = attrs[0] as TypeConverterAttribute;
					ConstructorInfo constructor = Type.GetType(tca.ConverterTypeName).GetConstructor(Type.EmptyTypes);
					converter = (TypeConverter)constructor.Invoke(Type.EmptyTypes);
				}

				string name = string.Empty;
				attrs = memInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
				if (attrs.Length > 0)
				{
					name = (attrs[0] as DisplayNameAttribute).DisplayName;
				}
				else
				{
					name = memInfo.Name;
				}

				Type valueType = null;
				switch (memberType)
				{
					case MemberTypes.Field:
						FieldInfo fi = objType.GetField(memInfo.Name);
						valueType = fi.FieldType;
						break;

					case MemberTypes.Property:
						prInfo = objType.GetProperty(memInfo.Name);

						MethodInfo get = prInfo.GetGetMethod();
						valueType = get.ReturnType;
						break;
				}
				// Names absent from storage leave the member as it is.
				if (storage.Contains(name))
				{
					object storedValue = storage[name];
					if (storedValue == null)
					{
						// A null stored value leaves its member as it is, and the load goes on.
						continue;
					}
					object data = null;

					if (converter != null)
					{
						// A converter is tried first, and it expects the stored value to be a
						// string.
						data = converter.ConvertFromInvariantString(storedValue as string);
					}
					else if (valueType.IsEnum)
					{
						// Enum.Parse accepts both the number SaveObject writes, such as "2", and a
						// member name.
						data = Enum.Parse(valueType, storedValue.ToString());
					}
					else if (storedValue.GetType().Equals(valueType))
					{
						data = storedValue;
					}
					else
					{
						// Parsing uses InvariantCulture to match the invariant ToString in
						// SaveObject. Parse(string) is the fallback, and when neither static
						// method exists, data stays null.
						MethodInfo parseMethod = valueType.GetMethod("Parse", new Type[] { typeof(string), typeof(IFormatProvider) });
						bool isStatic = parseMethod != null && parseMethod.IsStatic;
						if (isStatic)
						{
							data = parseMethod.Invoke(null, new object[] { storedValue, CultureInfo.InvariantCulture });
						}
						else
						{
							parseMethod = valueType.GetMethod("Parse", new Type[] { typeof(string) });
							isStatic = parseMethod != null && parseMethod.IsStatic;
							if (isStatic)
							{
								data = parseMethod.Invoke(null, new object[] { storedValue });
							}
						}

					}
					switch (memberType)
					{
						case MemberTypes.Field:
							FieldInfo tmpFInfo = objType.GetField(memInfo.Name);
							tmpFInfo.SetValue(Object, data);
							break;

						case MemberTypes.Property:
							// A property is left unchanged when no conversion produced a value.
							if (data != null)
							{
								prInfo.SetValue(Object, data, null);
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns false only for bool, whose value SaveObject stores as is.
		/// </summary>
		public static bool CanCallToStringForData(object data) {
			return !(data is bool);
		}
	}
}
