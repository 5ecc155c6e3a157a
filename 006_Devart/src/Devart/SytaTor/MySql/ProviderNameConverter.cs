/*
 * Limits a string property to the names in MySqlOptionGroup.AdoNetProviders. Conversion in either
 * direction returns the matching list entry, or the first entry when nothing matches.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Devart.Shell.Utils;

namespace Devart.SytaTor.MySql
{
	public class ProviderNameConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType.Equals(typeof(string));
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType.Equals(typeof(string));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The destination type is ignored, so this does the same normalising as ConvertFrom.
			return ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// The match is exact and case-sensitive, so null or "odbc data provider" yields
		/// "dotConnect for MySql".
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			foreach (string s in MySqlOptionGroup.AdoNetProviders)
				if (((string)value) == s)
					return s;
			return MySqlOptionGroup.AdoNetProviders[0];
		}
	}
}
