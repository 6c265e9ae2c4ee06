/*
 * Converts enum values to EnumWrapper objects and back again; ConvertBack casts directly, so a
 * value that is not an EnumWrapper throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters {
	internal class EnumValueConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			return EnumHelper.GetValueWrapped(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			EnumWrapper wrapper = (EnumWrapper)value;
			return wrapper.Value;
		}
	}
}
