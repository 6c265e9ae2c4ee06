/*
 * Int32 converter for the property grid. It supplies the parse hooks BaseNumberConverter calls, by
 * culture, by NumberFormatInfo or by radix, and formats output with the format string from the
 * public resources.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
   internal class Int32Converter : BaseNumberConverter
   {
      public Int32Converter()
      {
      }

      internal override object FromString(string value, CultureInfo culture)
      {
         return Int32.Parse(value, culture);
      }

      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      internal override object FromString(string value, NumberFormatInfo formatInfo)
      {
         // NumberStyles.Integer allows surrounding whitespace and a leading sign but no group
         // separators or decimal point, so "1,000" and "1.5" throw.
         return Int32.Parse(value, System.Globalization.NumberStyles.Integer, formatInfo);
      }

      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      internal override object FromString(string value, int radix)
      {
         // Convert.ToInt32 accepts radix 2, 8, 10 or 16 only, and for 16 it also accepts a "0x"
         // prefix.
         return Convert.ToInt32(value, radix);
      }

      internal override string ToString(object value, NumberFormatInfo formatInfo)
      {
         return ((Int32)value).ToString(ImGearPublicRes.GetString(ImGearPublicStringId.ImGearPublicStringIdFloatingPointFormat), formatInfo);
      }

      internal override Type TargetType
      {
         get
         {
            return typeof(Int32);
         }
      }
   }
}
