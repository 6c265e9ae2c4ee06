using System;
using System.Globalization;
using System.Text;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
   /// <summary>
   /// Creates a <see cref="TypeConverter"/> for the floating point based <see cref="Decimal"/> type.
   /// </summary>
   internal class DecimalConverter : BaseNumberConverter
   {
      #region "Constructors"

      /// <summary>
      /// Initializes a new instance of the <see cref="DecimalConverter"/> class.
      /// </summary>
      public DecimalConverter()
      {
      }

      #endregion

      #region "Overriden methods"

      /// <summary>
      /// Specifies if hex representation should be used. <see langword="true" /> if yes, otherwise <see langword="false" />.
      /// </summary>
      internal override bool AllowHex
      {
         get { return false; }
      }

      /// <summary>
      /// Specifies the type supported by converter.
      /// </summary>
      internal override Type TargetType
      {
         get { return typeof(decimal); }
      }

      internal override object FromString(string value, CultureInfo culture)
      {
         // With only a culture, decimal.Parse uses NumberStyles.Number, which accepts group
         // separators but not exponents.
         return decimal.Parse(value, culture);
      }

      internal override object FromString(string value, NumberFormatInfo formatInfo)
      {
         // NumberStyles.Float accepts a sign, a decimal point and an exponent such as 1.5E3.
         // Unlike the culture overload above, it accepts no group separators.
         return decimal.Parse(value, System.Globalization.NumberStyles.Float, formatInfo);
      }

      internal override object FromString(string value, int radix)
      {
         return System.Convert.ToDecimal(value, System.Globalization.CultureInfo.CurrentCulture);
      }

      internal override string ToString(object value, NumberFormatInfo formatInfo)
      {
         Decimal decimalValue = (Decimal)value;
         return decimalValue.ToString(ImGearPublicRes.GetString(ImGearPublicStringId.ImGearPublicStringIdFloatingPointFormat), formatInfo);
      }

      #endregion
   }
}
