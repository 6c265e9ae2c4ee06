/*
 * Converts strings to bool for the mark property grid. Only string input is handled here: it is
 * trimmed and parsed, and any other input goes to the TypeConverter base.
 */
using A;
using System;
using System.Globalization;
using System.ComponentModel;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
  /// <summary>
  /// Represents a two-way converter between Boolean strings and Boolean values
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  class BooleanConverter : TypeConverter
  {
    public BooleanConverter() { }
    
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return (sourceType == typeof(string)) ? true : base.CanConvertFrom(context, sourceType); }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string) {
        string valueString = ((string)value).Trim();

        // Boolean.Parse matches "true" or "false" ignoring case, so " TRUE " gives true after
        // trimming. Other text is rethrown as a FormatException whose message holds the untrimmed
        // input and which wraps the original exception.
        try { return Boolean.Parse(valueString); }

        catch (FormatException exc) { throw new FormatException(string.Format(JGF.B(624), (string)value, JGF.B(679)), exc); }
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
