using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
    /// <summary>
    /// Number converter for uint values.
    /// </summary>
    internal class UInt32Converter : BaseNumberConverter
    {
        public UInt32Converter()
        {
        }
        internal override object FromString(string value, CultureInfo culture)
        {
            // Negative input other than zero throws OverflowException.
            return UInt32.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return UInt32.Parse(value,
                NumberStyles.Integer,
                formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            // Convert.ToUInt32 accepts only radix 2, 8, 10 or 16.
            return Convert.ToUInt32(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // Unboxing requires a boxed uint; a boxed int throws InvalidCastException.
            uint castValue = (uint)value;
            return castValue.ToString(formatInfo);
        }

        internal override Type TargetType
        {
            get 
            {
                return typeof(uint); 
            }
        }
    }

    /// <summary>
    /// Provides a type converter to convert System.TimeSpan objects from
    /// their string representation.
    /// </summary>
    internal class TimeSpanConverter : TypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the TimeSpanConverter class.
        /// </summary>
        public TimeSpanConverter() : base()
        {
        }

        //Overrides the CanConvertFrom method of TypeConverter. 
        //The ITypeDescriptorContext interface provides the context for the 
        //conversion. Typically, this interface is used at design time to 
        //provide information about the design-time container. 
        public override bool CanConvertFrom(ITypeDescriptorContext context, 
            Type sourceType) 
        { 
            if (sourceType == typeof(string)) 
            { 
                return true; 
            } 
            return base.CanConvertFrom(context, sourceType); 
        } 


        public override object ConvertFrom(ITypeDescriptorContext context, 
            CultureInfo culture, object value) 
        { 
            if (value is string) 
            { 
                // Surrounding whitespace is removed before parsing.
                string str = ((string)value).Trim(); 
 
                try 
                { 
                    // Parses with the current culture; the culture argument is not used.
                    // Out-of-range components throw OverflowException, which is not caught here.
                    return TimeSpan.Parse(str); 
                } 
                catch (FormatException) 
                { 
                    // Callers get a plain FormatException; the parser's message is not passed on.
                    throw new FormatException(); 
                } 
 
            } 
            // Non-string values, including null, go to the base converter, which throws
            // NotSupportedException for types it cannot convert.
            return base.ConvertFrom(context, culture, value); 
        } 
    }
}
