/*
 * Converts between strings and byte arrays. Converting to byte[] encodes the string with
 * MiscUtils.EncodeString, and converting from byte[] decodes it with MiscUtils.DecodeString; both
 * use the static key and IV fields.
 */
using System;

namespace Devart.Shell.Utils
{
	public class EncodedStringTypeConverter : System.ComponentModel.TypeConverter
	{
		private static readonly byte[] desKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		private static readonly byte[] desIV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		/// <summary>
		/// Only byte[] counts as a convertible type.
		/// </summary>
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
		{
			return sourceType.Equals(typeof(byte[]));
		}

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
		{
			return destinationType.Equals(typeof(byte[]));
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// destinationType is not checked; a value that is not a string makes the cast throw
			// InvalidCastException.
			return MiscUtils.EncodeString((string)value, desKey, desIV);
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return MiscUtils.DecodeString((byte[])value, desKey, desIV);
		}
	}
}
