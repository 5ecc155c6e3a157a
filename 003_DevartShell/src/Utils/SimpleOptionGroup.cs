namespace Devart.Shell.Utils
{
	using System;
	using System.Globalization;
	using System.Collections;
   using System.ComponentModel;
	using Microsoft.Win32;
	using System.Reflection;
   using System.Xml;

	/// <summary>
	/// This class simplifies implementation of custom IOptionGroup interface.
	/// </summary>
	/// <example>
	/// <code>
	/// public class MyOptionGroup : SimpleOptionGroup, IOptionGroup 
	/// {
	///    public const string parameter1 = "parameter1"; // property name
	///    public const int defaultValue1 = -1; // default property value
	///    
	///    public MyOptionGroup()
	///    {
	///       // adding option(property) sign and default value to option collection
	///       AddOption(parameter1, defaultValue1);
	///    }
	/// 
	///    public int Parameter1
	///    {
	///       get
	///       {
	///          return GetValue&lt;int&gt;(parameter1);
	///       }
	/// 
	///       set
	///       {
	///          SetValue(parameter1, value);
	///       }
	///    }
	/// }
	/// </code>
	/// </example>
   public class SimpleOptionGroup : IOptionGroup, ICloneable, IStorableObject
	{
      private class Option
      {
			public object Value;
			public object DefaultValue;

			private bool typeConverterInitialized;
			private TypeConverter typeConverter;

			public Option(object defaultValue)
         {
		 		// Value and DefaultValue start as the same object; SetDefaults later copies
		 		// DefaultValue back by reference.
		 		this.Value = this.DefaultValue = defaultValue;
         }

			public TypeConverter TypeConverter
			{
				get
				{
					// The lookup runs once, even when it finds no converter; a null result is
					// cached as well.
					if (!typeConverterInitialized)
					{
						typeConverterInitialized = true;

						if (DefaultValue != null)
						{
							TypeConverterAttribute optionTypeConverterAttr =
								Attribute.GetCustomAttribute(DefaultValue.GetType(), typeof(TypeConverterAttribute), true) as TypeConverterAttribute;

							if (optionTypeConverterAttr != null)
							{
								this.typeConverter = OptionGroupInfo.GetTypeConverter(optionTypeConverterAttr);
							}
						}
					}

					return this.typeConverter;
				}
			}
      }

      private Hashtable optionTable = new Hashtable();

		/// <summary>
		/// Asociates specified option with its default value. Called in constructor.
		/// </summary>
		/// <param name="optionName">Name of the option.</param>
		/// <param name="defaultValue">Default value of the option.</param>
      public void AddOption(string optionName, object defaultValue)
		{
			// Hashtable.Add throws on a duplicate name, so each option can be added only once.
			this.optionTable.Add(optionName, new Option(defaultValue));
		}

      /// <summary>
      /// Changes the default value of the specified option.
      /// </summary>
      /// <param name="optionName">Name of the option.</param>
      /// <param name="defaultValue">New default value.</param>
      protected void ChangeDefaultValue(string optionName, object defaultValue)
      {
         ((Option)this.optionTable[optionName]).DefaultValue = defaultValue;
      }

      #region IOptionGroup Members

		/// <summary>
		/// Gets the option value.
		/// </summary>
		/// <param name="optionName">Name of the option.</param>
		/// <returns>The option value.</returns>
		public virtual object GetValue(string optionName)
		{
			Option option = this.optionTable[optionName] as Option;

			if (option == null)
			{
				throw new ArgumentException(string.Format("Invalid option name: {0}.", optionName), optionName);
			}

			return option.Value;
		}

      /// <summary>
      /// Gets the option value.
      /// </summary>
      /// <typeparam name="T">Type of the option value.</typeparam>
      /// <param name="optionName">Name of the option.</param>
      /// <returns>The option value.</returns>
      public T GetValue<T>(string optionName)
      {
         // Throws InvalidCastException when the stored type differs from T, for example after
         // SetValue with another type.
         return (T)GetValue(optionName);
      }

		/// <summary>
		/// Sets the option value.
		/// </summary>
		/// <param name="optionName">Name of the option.</param>
      /// <param name="value">The new option value.</param>
		public virtual void SetValue(string optionName, object value)
		{
			Option option = this.optionTable[optionName] as Option;

			if (option == null)
			{
				throw new ArgumentException(string.Format("Invalid option name: {0}.", optionName), optionName);
			}

			option.Value = value;
		}

		/// <summary>
		/// Defines whether the option is supported by the current option group.
		/// </summary>
		/// <param name="optionName">Name of the option.</param>
		/// <returns>True, if option supported, otherwise false.</returns>
		public virtual bool IsOptionSupported(string optionName)
		{
			return this.optionTable.Contains(optionName);
		}

		/// <summary>
		/// Gets the option default value.
		/// </summary>
		/// <param name="optionName">Name of the option.</param>
		/// <returns>The option default value.</returns>
		public object GetDefaultValue(string optionName)
		{
			Option option = this.optionTable[optionName] as Option;

			if (option == null)
			{
				throw new ArgumentException(string.Format("Invalid option name: {0}.", optionName), optionName);
			}

			return option.DefaultValue;
		}

      /// <summary>
      /// Gets the option default value.
      /// </summary>
      /// <typeparam name="T">Type of the option value.</typeparam>
      /// <param name="optionName">Name of the option.</param>
      /// <returns>The option default value.</returns>
      public T GetDefaultValue<T>(string optionName)
      {
         return (T)GetDefaultValue(optionName);
      }

		/// <summary>
		/// Resets all option to default values.
		/// </summary>
		public virtual void SetDefaults()
		{
			foreach (Option option in this.optionTable.Values)
			{
				option.Value = option.DefaultValue;
			}
		}

		/// <summary>
      /// Copies current option to specified option group.
		/// </summary>
      /// <param name="optionGroup">The destination option group.</param>             
		public virtual void CopyTo(IOptionGroup optionGroup)
		{
         if (optionGroup == null)
            throw new ArgumentNullException("optionGroup");

			// Copies current values only; the destination keeps its own defaults and throws for
			// names it does not support.
			foreach (DictionaryEntry optionEntry in this.optionTable)
			{
				optionGroup.SetValue((string)optionEntry.Key, ((Option)optionEntry.Value).Value);
			}
		}
		
		/// <summary>
		/// Loads(performs deserialization) options from the specified registry key. 
		/// This mehod is actually calls <see cref="Load(IObjectStorage)"/>. 
		/// </summary>
		/// <param name="key">Source registry key.</param>
		public virtual void Load(RegistryKey key)
		{
			IObjectStorage storage = new RegistryStorage(key);
			
			this.Load(storage);
		}

      /// <summary>
      /// Loads(performs deserialization) options from the specified XML. 
      /// This mehod is actually calls <see cref="Load(IObjectStorage)"/>. 
      /// </summary>
      /// <param name="xmlIn">The <see cref="XmlReader"/> that stores serialized options data.</param>
      public virtual void Load(XmlReader xmlIn)
      {
         IObjectStorage storage = new XmlStorage(xmlIn, null);

         this.Load(storage);
      }

		/// <summary>
		/// Loads(performs deserialization) options from the specified object storage. The object 
		/// storage is a kind of data provider of the actual options data.
		/// </summary>
		/// <param name="storage">Source object storage.</param>
		public virtual void Load(IObjectStorage storage)
		{
         foreach (DictionaryEntry optionEntry in this.optionTable)
			{
				string optionName = (string)optionEntry.Key;
				Option option = (Option)optionEntry.Value;

				// Options with a null default are never loaded, because their type cannot be
				// known.
				if (option.DefaultValue != null)
				{
					Type optionType = option.DefaultValue.GetType();
					object storedValue = storage[optionName];

					if (storedValue != null)
					{
						// Values whose type already matches the default's type are kept as they
						// are; for example, an int read back from the registry is used directly.
						if (!(optionType.Equals(storedValue.GetType())))
						{
							if (optionType.IsEnum)
							{
								// Handles both the name and the numeric text, so an enum saved as
								// an int by Save loads back.
								storedValue = Enum.Parse(optionType, storedValue.ToString());
							}
							else
							{
                        if (option.TypeConverter != null)
                        {
                           // The `as string` cast passes null when the stored value is not a
                           // string.
                           storedValue = option.TypeConverter.ConvertFromInvariantString(storedValue as string);
                        }
                        else
                        {
									// The invariant-culture Parse overload is tried first, so the
									// number formats match what Save writes.
									MethodInfo parseMethod = optionType.GetMethod("Parse", new Type[] {typeof(string), typeof(IFormatProvider)});

									if (parseMethod != null && parseMethod.IsStatic)
									{
										storedValue = parseMethod.Invoke(null, new object[] {storedValue, CultureInfo.InvariantCulture});
									}
									else
									{
										parseMethod = optionType.GetMethod("Parse", new Type[] {typeof(string)});

										if (parseMethod != null && parseMethod.IsStatic)
										{
											storedValue = parseMethod.Invoke(null, new object[] {storedValue});
										}
									}
								}
							}
						}
						
						// When no conversion applies, the mismatched value is still assigned as it
						// was read.
						option.Value = storedValue;
					}
				}
			}		
		}
		
		/// <summary>
		/// Saves options to the registry key.
		/// This mehod is actually calls <see cref="Save(IObjectStorage, bool)"/> with 
		/// the second parameter set to <see langword="false"/>. 
		/// </summary>
		/// <param name="key">Destination registry key.</param>
		public virtual void Save(RegistryKey key)
		{
			IObjectStorage storage = new RegistryStorage(key);
			this.Save(storage, false);
		}

      /// <summary>
      /// Saves options to the XML.
      /// This mehod is actually calls <see cref="Save(IObjectStorage, bool)"/> with 
      /// the second parameter set to <see langword="true"/>. 
      /// </summary>
      /// <param name="xmlOut">The <see cref="XmlWriter"/>, which will receive a serialized options data.</param>
      public virtual void Save(XmlWriter xmlOut)
      {
         IObjectStorage storage = new XmlStorage(null, xmlOut);
         this.Save(storage, true);
      }

		/// <summary>
		/// Saves(performs serialization) options to the specified object storage. The object 
		/// storage is a kind of consumer of the actual options data.
		/// </summary>
		/// <param name="storage">Destination object storage.</param>
		/// <param name="forceSave">When set to <see langword="false"/> the values that are equal to default value are not saved.</param>
		public void Save(IObjectStorage storage, bool forceSave)
		{
			foreach (DictionaryEntry optionEntry in this.optionTable)
			{
				string optionName = (string)optionEntry.Key;
				Option option = (Option)optionEntry.Value;
				object currentValue = option.Value;

				if (currentValue != null)
				{
					// Null values are never written. Without forceSave, values equal to the
					// default are skipped unless the storage already holds an entry for them.
					if (forceSave || (option.DefaultValue == null) || (!currentValue.Equals(option.DefaultValue)) || (storage[optionName] != null))
					{
					   if (currentValue.GetType().IsEnum)
					   {
						   // Enums are saved as their integer value; Load turns them back with
						   // Enum.Parse.
						   currentValue = Convert.ToInt32(currentValue);
					   }
                  else if (option.TypeConverter != null && option.TypeConverter.CanConvertTo(typeof(string)))
                  {
                     currentValue = option.TypeConverter.ConvertToInvariantString(currentValue);
                  }
                  else if (ObjectSerializer.CanCallToStringForData(currentValue))
                  {
                     MethodInfo methodToString = currentValue.GetType().GetMethod("ToString", new Type[] {typeof(IFormatProvider)});

                     if (methodToString != null)
                     {
                        currentValue = methodToString.Invoke(currentValue, new object[] {CultureInfo.InvariantCulture});
                     }
                  }

					   storage[optionName] = currentValue;
					}
				}
			}
		}

      #endregion
		
		/// <summary>
		/// Makes an exact copy of this option group.
		/// </summary>
		/// <returns>The copy of this option group.</returns>
		public virtual object Clone()
		{
			// Needs a public parameterless constructor in the runtime type, which is expected to
			// add the same options.
			object clone = Activator.CreateInstance(this.GetType());
			this.CopyTo((IOptionGroup)clone);
			return clone;
		}
   }
}
