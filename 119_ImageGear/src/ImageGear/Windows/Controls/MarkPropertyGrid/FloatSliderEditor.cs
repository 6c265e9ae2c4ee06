using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    /// <summary>
    /// Grid editor for a float or double property: a text box, and a slider over MinValue to
    /// MaxValue that is shown only while editing. Both stay in step with Property.Value.
    /// </summary>
    class FloatSliderEditor : ValueEditorBase
    {
        TextBox txt;
        Slider sld;

        public FloatSliderEditor(PropertyGridLabel label, PropertyItem property)
            : base(label, property)
        {
            txt = new TextBox();
            txt.MinWidth = 40;
            txt.BorderThickness = new Thickness(0);
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.Foreground = property.CanWrite ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.Gray);
            txt.Text = Format(property.Value);
            txt.TextChanged += new TextChangedEventHandler(txt_TextChanged);

            sld = new Slider();
            sld.Minimum = property.MinValue;
            sld.Maximum = property.MaxValue;
            sld.MinWidth = 70;
            sld.Visibility = Visibility.Hidden;
            sld.Value = Convert.ToDouble(property.Value, CultureInfo.InvariantCulture);
            sld.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);

            StackPanel pnl = new StackPanel();
            pnl.Orientation = Orientation.Horizontal;
            pnl.Children.Add(txt);
            pnl.Children.Add(sld);
            property.PropertyChanged += new PropertyChangedEventHandler(property_PropertyChanged);
            this.Content = pnl;
        }

        static string Format(object value)
        {
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A number outside MinValue to MaxValue, or text that is no number, is not applied.
        /// </summary>
        void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            double v;
            if (double.TryParse(txt.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v) &&
                v >= Property.MinValue && v <= Property.MaxValue)
                Apply(v);
        }

        void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Apply(e.NewValue);
        }

        /// <summary>
        /// Writes the number in the property's own type, only when it changed, so the change
        /// notice does not loop back.
        /// </summary>
        void Apply(double v)
        {
            object value = Convert.ChangeType(v, Property.PropertyType, CultureInfo.InvariantCulture);
            if (!Equals(value, Property.Value))
                Property.Value = value;
        }

        protected override void ShowEditor(Visibility visibility)
        {
            sld.Visibility = visibility;
            if (visibility != Visibility.Visible)
                txt.Text = Format(Property.Value);
        }

        void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Value")
                return;
            sld.Value = Convert.ToDouble(Property.Value, CultureInfo.InvariantCulture);
            if (!txt.IsKeyboardFocused)
                txt.Text = Format(Property.Value);
        }
    }
}
