/*
 * Three TypeConverter subclasses turn an Encoding, an int array and a Color into one string and
 * back, writing and reading numbers with the invariant culture. Each accepts a string source. Any
 * other source or target type is passed to the base TypeConverter. Converting to a string happens
 * only when the destination is string and the value has the expected type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Converts an Encoding to its web name and back.
	/// </summary>
	public class EncodingConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string name = value as string;
			// GetEncoding throws for a name it does not know. ConvertTo writes WebName, so its
			// output reads back here.
			return name != null ? Encoding.GetEncoding(name) : base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			Encoding encoding = value as Encoding;
			if (destinationType == typeof(string) && encoding != null)
				return encoding.WebName;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts an int[] to a comma-separated list and back.
	/// </summary>
	public class ArrayIntConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			// Empty pieces are dropped and each piece is trimmed, so " 1, 2,,3" gives {1, 2, 3}
			// and an empty string gives an empty array. A piece holding only spaces, as in "1,
			// ,2", is not dropped and makes int.Parse throw.
			return text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			int[] values = value as int[];
			// The values are joined with a bare comma, so {1, 2, 3} becomes "1,2,3", which
			// ConvertFrom reads back.
			if (destinationType == typeof(string) && values != null)
				return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts a Color to its name, or to its ARGB number when it has none, and back.
	/// </summary>
	public class ColorDataConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			int argb;
			if (int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
				return Color.FromArgb(argb);
			return Color.FromName(text.Trim());
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Color) {
				Color color = (Color)value;
				// An unnamed color is written as its signed ARGB number. For example, opaque red
				// made with FromArgb(255, 255, 0, 0) gives "-65536", which ConvertFrom parses back
				// through FromArgb.
				return color.IsNamedColor ? color.Name : color.ToArgb().ToString(CultureInfo.InvariantCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
