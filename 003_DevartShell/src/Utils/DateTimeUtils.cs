/*
 * Reads DateTime and DateTimeOffset values as a DateTime, builds and parses offsets, and expands
 * one-letter TimeSpan format specifiers. Whether DateTimeOffset is available is probed once and
 * cached.
 */
using System;

namespace Devart.Shell.Utils
{
	public static class DateTimeUtils
	{
		/// <summary>
		/// Null means not yet probed. The first read of IsDateTimeOffsetSupported sets true or
		/// false, and later reads reuse that value.
		/// </summary>
		private static bool? dateTimeOffsetSupported = null;

		public static Type GetDateTimeOffsetType()
		{
			return typeof(DateTimeOffset);
		}

		public static bool IsDateTimeOffsetSupported
		{
			get
			{
				if (!dateTimeOffsetSupported.HasValue)
				{
					try
					{
						GetDateTimeOffsetType();
						dateTimeOffsetSupported = true;
					}
					catch
					{
						// Any exception from the probe counts as unsupported.
						dateTimeOffsetSupported = false;
					}
				}
				return dateTimeOffsetSupported.Value;
			}
		}

		public static string WarningMessage
		{
			get
			{
				return UtilsSR.DateTimeOffsetNotsupported;
			}
		}

		/// <summary>
		/// A DateTime is returned as is, and a DateTimeOffset gives its clock time with the offset
		/// dropped. Anything else goes to Convert.ToDateTime, which throws for values it cannot
		/// convert.
		/// </summary>
		public static DateTime GetDateTime(object value)
		{
			if (value is DateTime)
				return (DateTime)value;
			DateTime? dateTime = null;
			if (IsDateTimeOffsetSupported)
				dateTime = ConvertToDateTimeFromOffset(value);
			if (dateTime == null)
				return Convert.ToDateTime(value);
			else
				return dateTime.Value;
		}

		public static bool IsDateTimeOffset(Type type)
		{
			return IsDateTimeOffsetSupported && type == GetDateTimeOffsetType();
		}

		public static object GetDateTimeOffset(DateTime dateTime, TimeSpan offset)
		{
			// Only the ticks are used, so the Kind of dateTime is ignored. The constructor throws
			// if the offset is not whole minutes or lies outside ±14 hours.
			return new DateTimeOffset(dateTime.Ticks, offset);
		}

		public static object ParseDateTimeOffset(string strValue, IFormatProvider format)
		{
			return DateTimeOffset.Parse(strValue, format);
		}

		/// <summary>
		/// Only the TimeSpan specifiers c, g and G are expanded; other letters and longer formats
		/// are returned unchanged. The flag selects a form without optional bracketed parts.
		/// </summary>
		public static string ExpandTimeFormat(string format, bool forDevExpress)
		{
			if (format.Length == 1)
				switch (format[0])
				{
					case 'c':
						if (!forDevExpress)
							return "[-][d’.’]hh’:’mm’:’ss[‘.’fffffff]";
						else
							return "d.hh:mm:ss.fffffff";
					case 'g':
						if (!forDevExpress)
							return "[-][d’:’]h’:’mm’:’ss[.FFFFFFF]";
						else
							return "d.h:mm:ss.fffffff";
					case 'G':
						if (!forDevExpress)
							return "[-]d’:’hh’:’mm’:’ss.fffffff";
						else
							return "d.hh:mm:ss.fffffff";
					default:
						return format;
				}
			return format;
		}

		private static DateTime? ConvertToDateTimeFromOffset(object value)
		{
			if(value is DateTimeOffset)
				return ((DateTimeOffset)value).DateTime;
			return null;
		}
	}
}
