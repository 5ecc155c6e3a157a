/*
 * Copies, loads and saves the two style sets of a wrapped editor-styles option group: the set
 * returned by GetStyles(false) and the one returned by GetStyles(true). Each public method handles
 * the false set first with an empty suffix, then the true set with the suffix "Dark". Both sets
 * therefore share one registry subkey or one storage or XML namespace, and differ only by the
 * suffix added to each style name. Loading only overwrites SerializationString on entries already
 * in the dictionaries, so names missing from the source keep their current values.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell
{
	public class EditorStylesAggregate
	{
		private IEditorStylesOptionGroup instance;

		public EditorStylesAggregate(IEditorStylesOptionGroup instance)
		{
			this.instance = instance;
		}

		public void CopyTo(IOptionGroup optionGroup)
		{
			// The cast throws InvalidCastException if the target is not an
			// IEditorStylesOptionGroup. The destination receives Clone() results rather than the
			// source's own element objects.
			IEditorStylesOptionGroup destinationOptionGroup = (IEditorStylesOptionGroup)optionGroup;
			IDictionary<string, ColoredElement> destination = destinationOptionGroup.GetStyles(false);
			IDictionary<string, ColoredElement> source = instance.GetStyles(false);
			// Clearing first drops names the destination has but the source lacks; without it, Add
			// would also throw on any key present in both.
			destination.Clear();
			foreach (KeyValuePair<string, ColoredElement> item in source)
				destination.Add(item.Key, item.Value.Clone());
			destination = destinationOptionGroup.GetStyles(true);
			source = instance.GetStyles(true);
			destination.Clear();
			foreach (KeyValuePair<string, ColoredElement> item in source)
				destination.Add(item.Key, item.Value.Clone());
		}

		public void Load(Microsoft.Win32.RegistryKey key)
		{
			// A null dictionary skips that set, so a group that provides only one set still loads.
			IDictionary<string, ColoredElement> styles = instance.GetStyles(false);
			if (styles != null)
				LoadInternal(key, instance.StylesOptionName, String.Empty, styles);
			styles = instance.GetStyles(true);
			if (styles != null)
				LoadInternal(key, instance.StylesOptionName, "Dark", styles);
		}

		public void Load(Devart.Shell.Utils.IObjectStorage storage)
		{
			IDictionary<string, ColoredElement> styles = instance.GetStyles(false);
			if (styles != null)
				LoadInternal(storage, String.Empty, styles);
			styles = instance.GetStyles(true);
			if (styles != null)
				LoadInternal(storage, "Dark", styles);
		}

		public void Save(Microsoft.Win32.RegistryKey key)
		{
			IDictionary<string, ColoredElement> styles = instance.GetStyles(false);
			if (styles != null)
				SaveInternal(key, instance.StylesOptionName, String.Empty, styles);
			styles = instance.GetStyles(true);
			if (styles != null)
				SaveInternal(key, instance.StylesOptionName, "Dark", styles);
		}

		public void Save(System.Xml.XmlWriter xmlOut)
		{
			IDictionary<string, ColoredElement> styles = instance.GetStyles(false);
			if (styles != null)
				SaveInternal(xmlOut, String.Empty, styles);
			styles = instance.GetStyles(true);
			if (styles != null)
				SaveInternal(xmlOut, "Dark", styles);
		}

		/// <summary>
		/// OpenSubKey returns null when the subkey was never saved, and then nothing is loaded.
		/// Values are read as name plus suffix: a style "Keyword" is read from "Keyword" in the
		/// light pass and from "KeywordDark" in the dark pass. A stored value that is not a string
		/// makes the cast throw.
		/// </summary>
		private void LoadInternal(Microsoft.Win32.RegistryKey key, string stylesOptionName, string idSuffix, IDictionary<string, ColoredElement> styles)
		{
			using (Microsoft.Win32.RegistryKey styleKey = key.OpenSubKey(stylesOptionName))
				if (styleKey != null)
				{
					foreach (string name in styles.Keys)
					{
						string value = (string)styleKey.GetValue(name + idSuffix);
						if (value != null)
							styles[name].SerializationString = value;
					}
				}
		}

		/// <summary>
		/// The Contains check keeps the indexer from being read for ids that were never stored, so
		/// those styles keep their defaults.
		/// </summary>
		private void LoadInternal(Devart.Shell.Utils.IObjectStorage storage, string idSuffix, IDictionary<string, ColoredElement> styles)
		{
			foreach (string name in styles.Keys)
			{
				string styleId = name + idSuffix;
				if (storage.Contains(styleId))
					styles[name].SerializationString = (string)storage[styleId];
			}
		}

		/// <summary>
		/// CreateSubKey opens or creates the subkey, so saving always writes. Values for names no
		/// longer in the dictionary are left in the key.
		/// </summary>
		private void SaveInternal(Microsoft.Win32.RegistryKey key, string stylesOptionName, string idSuffix, IDictionary<string, ColoredElement> styles)
		{
			using (Microsoft.Win32.RegistryKey styleKey = key.CreateSubKey(stylesOptionName))
				foreach (KeyValuePair<string, ColoredElement> element in styles)
					styleKey.SetValue(element.Key + idSuffix, element.Value.SerializationString);
		}

		/// <summary>
		/// Each style becomes one property element whose member-name attribute is the name plus
		/// suffix and whose text is the serialization string. The caller writes the enclosing
		/// element.
		/// </summary>
		private void SaveInternal(System.Xml.XmlWriter xmlOut, string idSuffix, IDictionary<string, ColoredElement> styles)
		{
			foreach (KeyValuePair<string, ColoredElement> element in styles)
			{
				xmlOut.WriteStartElement(Devart.Shell.Utils.XmlStorageGeneral.PropertyXmlElement);
				xmlOut.WriteAttributeString(Devart.Shell.Utils.XmlStorageGeneral.MemberNameXmlAtribute, element.Key + idSuffix);
				xmlOut.WriteValue(element.Value.SerializationString);
				xmlOut.WriteEndElement();
			}
		}
	}
}
