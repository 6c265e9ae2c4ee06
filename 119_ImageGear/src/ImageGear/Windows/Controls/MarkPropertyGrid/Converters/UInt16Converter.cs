/*
 * Supplies the ushort-specific parse and format hooks that BaseNumberConverter calls. This lets
 * the property grid convert text to and from values between 0 and 65535.
 */
using A;
using System;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
  /// <summary>
  /// Represents a two-way converter between 16-bit unsigned integer strings and 16-bit unsigned integer values
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  class UInt16Converter : BaseNumberConverter
  {
    public UInt16Converter() { }

    internal override object FromString(string value, CultureInfo culture) { return UInt16.Parse(value, culture); }
    /// <summary>
    /// NumberStyles.Integer allows surrounding whitespace and a leading sign, but "-1" falls
    /// outside the unsigned range and throws OverflowException.
    /// </summary>
    internal override object FromString(string value, NumberFormatInfo formatInfo) { return UInt16.Parse(value, NumberStyles.Integer, formatInfo); }
    /// <summary>
    /// In base 16, "FFFF" gives 65535.
    /// </summary>
    internal override object FromString(string value, int radix) { return Convert.ToUInt16(value, radix); }
    /// <summary>
    /// The value must already be a boxed ushort, or the unboxing cast fails.
    /// </summary>
    internal override string ToString(object value, NumberFormatInfo formatInfo) { return ((UInt16)value).ToString(JGF.B(101), formatInfo); }
    internal override Type TargetType { get { return typeof(UInt16); } }
  }
}
