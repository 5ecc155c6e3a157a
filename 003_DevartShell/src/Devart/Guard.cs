/*
 * Static argument checks: null arguments raise ArgumentNullException, and other violations raise
 * ArgumentException with a message that one helper builds in the invariant culture.
 */
using System;
using System.Globalization;

namespace Devart
{
	public static class Guard
	{
		/// <summary>
		/// Returns the value unchanged, so a check can sit inside an assignment or a constructor
		/// call.
		/// </summary>
		public static T ArgumentNotNull<T>(T value, string name) where T : class
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
			return value;
		}

		private static void ThrowArgumentException(string message, params string[] args)
		{
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, message, args));
		}

		public static void ArgumentNotNullOrEmpty(string value, string name)
		{
			// Checked before Length, so a null string gives ArgumentNullException rather than a
			// null dereference.
			ArgumentNotNull(value, name);
			if (value.Length == 0)
			{
				ThrowArgumentException("Argument '{0}' can't be empty.", name);
			}
		}

		public static void ArgumentNotNegative(int value, string name)
		{
			if (value < 0)
			{
				ThrowArgumentException("Argument '{0}' can't be less than zero", name);
			}
		}

		public static void CheckObjectType(Type type, object obj)
		{
			Type actualType = obj.GetType();
			// IsAssignableFrom also accepts subclasses and implemented interfaces.
			if (!type.IsAssignableFrom(actualType))
			{
				ThrowArgumentException("Argument of type '{0}' is not compatible with type '{1}'.", actualType.FullName, type.FullName);
			}
		}

		public static void CheckObjectType<T>(object obj)
		{
			CheckObjectType(typeof(T), obj);
		}
	}
}
