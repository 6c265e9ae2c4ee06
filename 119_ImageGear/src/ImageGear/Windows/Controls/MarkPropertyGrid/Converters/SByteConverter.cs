/*
 * Supplies the sbyte-specific parse and format hooks that BaseNumberConverter calls. This lets the
 * property grid convert text to and from values between -128 and 127.
 */
using A;
using System;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
  /// <summary>
  /// Represents a two-way converter between 8-bit signed integer strings and 8-bit signed integer values
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  class SByteConverter : BaseNumberConverter
  {
    public SByteConverter() { }
    
    /// <summary>
    /// Text outside the range, such as "128", throws OverflowException.
    /// </summary>
    internal override object FromString(string value, CultureInfo culture) { return SByte.Parse(value, culture); }
    internal override object FromString(string value, NumberFormatInfo formatInfo) { return SByte.Parse(value, System.Globalization.NumberStyles.Integer, formatInfo); }
    /// <summary>
    /// For bases 2, 8 and 16 the digits are read as two's complement, so "FF" in base 16 gives -1.
    /// </summary>
    internal override object FromString(string value, int radix) { return Convert.ToSByte(value, radix); }
    /// <summary>
    /// The value must already be a boxed sbyte, or the unboxing cast fails.
    /// </summary>
    internal override string ToString(object value, NumberFormatInfo formatInfo) { return ((SByte)value).ToString(JGF.B(101), formatInfo); }
    internal override Type TargetType { get { return typeof(SByte); } }
  }
}
