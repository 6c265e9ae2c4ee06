/*
 * Converter for two-way bindings: Convert wraps the raw value with EnumHelper.GetValueWrapped, and
 * ConvertBack casts to EnumWrapper and returns its Value, so any other input throws
 * InvalidCastException.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
  /// <summary>
  /// Converts value to its enum wrapper.
  /// </summary>
  internal class EnumValueConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return EnumHelper.GetValueWrapped(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return ((EnumWrapper)value).Value;
    }

    #endregion
  }
}
