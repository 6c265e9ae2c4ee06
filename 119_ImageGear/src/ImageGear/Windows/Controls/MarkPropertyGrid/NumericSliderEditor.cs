/*
 * Edits an integer property with a text box and a slider kept in step. Typing a valid in-range
 * number or moving the slider writes the property, and its Value change notification pushes the
 * value back into both controls. The slider stays hidden until ShowEditor is called with Visible,
 * and hiding it resets the text to the property's value. Each write checks that the value differs,
 * which stops the three handlers from looping.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    class NumericSliderEditor : ValueEditorBase
    {
        /// <summary>
        /// Last value read from the property, set at construction and on each Value change.
        /// </summary>
        object currentValue;
        StackPanel pnl;

        protected TextBox txt;
        protected Slider sld;

        public NumericSliderEditor(PropertyGridLabel label, PropertyItem property)
            : base(label, property)
        {
            currentValue = property.Value;
            property.PropertyChanged += new PropertyChangedEventHandler(property_PropertyChanged);
            property.ValueError += new EventHandler<ExceptionEventArgs>(property_ValueError);

            txt = new TextBox();
            txt.Height = 24;
            txt.MinWidth = 40;
            txt.BorderThickness = new Thickness(0);
            txt.Margin = new Thickness(0);
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Stretch;
            txt.Text = currentValue.ToString();
            txt.TextChanged += new TextChangedEventHandler(txt_TextChanged);
            txt.Foreground = Property.CanWrite ?
                new SolidColorBrush(Colors.Black) :
                new SolidColorBrush(Colors.Gray);
            txt.Text = currentValue.ToString();

            pnl = new StackPanel();
            pnl.Orientation = Orientation.Horizontal;
            pnl.HorizontalAlignment = HorizontalAlignment.Stretch;
            pnl.Children.Add(txt);
            pnl.Background = new SolidColorBrush(Colors.Transparent);

            sld = new Slider();
            // Bounds come from the property, and txt_TextChanged checks typed numbers against the
            // same bounds.
            sld.Minimum = property.MinValue;
            sld.Maximum = property.MaxValue;
            sld.Visibility = System.Windows.Visibility.Hidden;
            sld.Margin = new Thickness(0);
            sld.VerticalAlignment = VerticalAlignment.Center;
            sld.HorizontalAlignment = HorizontalAlignment.Stretch;
            sld.MinWidth = 70;
            sld.Orientation = Orientation.Horizontal;
            sld.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
            // Set after the handler is attached, so unless the value equals the slider's starting
            // 0 this raises sld_ValueChanged and fills the text box. The cast needs Value to be a
            // boxed int.
            sld.Value = (int)property.Value;
            pnl.Children.Add(sld);

            this.Content = pnl;
        }

        /// <summary>
        /// With a range of 0 to 100, "42" writes 42 and "150" stays in the box without touching the
        /// property. "abc" is replaced by the current value, and an empty box stays empty so the
        /// user can retype.
        /// </summary>
        void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            int v;
            bool isNum = int.TryParse(txt.Text, out v);
            if (isNum)
            {
                if (v >= this.Property.MinValue && v <= this.Property.MaxValue)
                {
                    if ((int)this.Property.Value != v)
                        this.Property.Value = v;
                    return;
                }
            }

            if (!isNum)
            {
                if (txt.Text.Length > 0)
                    txt.Text = this.Property.Value.ToString();
            }
        }

        void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider values are doubles truncated to int, so 42.7 shows as 42. Setting the text
            // raises txt_TextChanged, which may already write the property, so the check below
            // avoids a second write.
            txt.Text = ((int)e.NewValue).ToString();

            if ((int)this.Property.Value != (int)e.NewValue)
                this.Property.Value = (int)e.NewValue;
        }

        protected override void ShowEditor(System.Windows.Visibility visibility)
        {
            sld.Visibility = visibility;
            // Hiding discards out-of-range or partial text by restoring the property's value.
            if (visibility != Visibility.Visible)
            {
                txt.Text = this.Property.Value.ToString();
                return;
            }
        }

        void property_ValueError(object sender, ExceptionEventArgs e)
        {
            MessageBox.Show(e.EventException.Message);
        }

        void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes are handled; setting sld.Value and txt.Text raises their
            // handlers, whose equality checks end the round trip.
            if (e.PropertyName == "Value")
            {
                currentValue = this.Property.Value;
                sld.Value = (int)currentValue;
                txt.Text = ((int)currentValue).ToString();
            }
        }
    }
}
