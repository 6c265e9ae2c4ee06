namespace A
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;

    using SharpVectors.Runtime;

    /// <summary>
    /// The type converter of <see cref="EmbeddedBitmapData"/>: a bitmap embedded in the written XAML
    /// is its stream's bytes as one base64 string, and is read back from that string.
    /// </summary>
    internal sealed class WHE : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            byte[] bytes = Convert.FromBase64String(text);
            return new EmbeddedBitmapData(new MemoryStream(bytes, 0, bytes.Length, false, true));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is EmbeddedBitmapData)
            {
                MemoryStream stream = ((EmbeddedBitmapData)value).Stream;
                return stream == null ? string.Empty : Convert.ToBase64String(stream.ToArray());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
