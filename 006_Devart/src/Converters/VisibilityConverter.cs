/*
 * Converts a FrameworkElement to Visible when its actual width is smaller than the width it wants,
 * that is, when its content does not fit. For example, an actual width of 80 with a desired width
 * of 120 gives Visible. A null value gives Collapsed, and any other non-element value throws.
 * Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;

namespace Converters
{
	internal class VisibilityConverter : IValueConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return Visibility.Collapsed;

			FrameworkElement e = (FrameworkElement)value;
			// Measuring with infinite space makes DesiredSize the element's unconstrained natural
			// size.
			e.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			if (e.ActualWidth < e.DesiredSize.Width)
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

}
