using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    /// <summary>
    /// Grid editor for a property shown as text: a string, or a value its type converter reads
    /// from text. The text is applied when the box loses focus; text the converter or the
    /// property rejects is reset to the current value.
    /// </summary>
    internal class StringValueEditor : ValueEditorBase
    {
        TextBox txt;

        public StringValueEditor(PropertyGridLabel label, PropertyItem property)
            : base(label, property)
        {
            txt = new TextBox();
            txt.IsReadOnly = !property.CanWrite;
            txt.BorderThickness = new Thickness(0);
            txt.HorizontalAlignment = HorizontalAlignment.Stretch;
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.Text = Format(property.Value);
            txt.LostFocus += new RoutedEventHandler(txt_LostFocus);
            property.PropertyChanged += delegate { txt.Text = Format(Property.Value); };
            this.Content = txt;
        }

        static string Format(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!Property.CanWrite || txt.Text == Format(Property.Value))
                return;
            object value;
            try
            {
                value = Property.PropertyType == typeof(string) ? txt.Text :
                    TypeDescriptor.GetConverter(Property.PropertyType).ConvertFromString(null, CultureInfo.CurrentCulture, txt.Text);
            }
            catch (Exception)
            {
                txt.Text = Format(Property.Value);
                return;
            }
            Property.Value = value;
            txt.Text = Format(Property.Value);
        }
    }
}
