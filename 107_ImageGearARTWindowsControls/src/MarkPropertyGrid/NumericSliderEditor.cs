/*
 * Edits an integer property with a text box beside a slider that is shown only while the editor is
 * active. Text edits, slider moves and property changes each update the other two: typed text is
 * parsed and range-checked, slider positions are truncated to whole numbers, and a "Value" change
 * on the property resets both controls. The equality checks before each write to Property.Value
 * keep these handlers from feeding the same value back to each other. Value errors reported by the
 * property are shown in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    class NumericSliderEditor : ValueEditorBase
    {

        private object  currentValue;
        private StackPanel  pnl;
		protected TextBox  txt;
		protected Slider  sld;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericSliderEditor"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        public NumericSliderEditor(PropertyGridLabel label, PropertyItem property): base(label, property)
        {
            // The property's value must be a boxed int, because the (int) unboxing casts below
            // fail for any other type.
            this.currentValue = property.Value;
            property.PropertyChanged += new PropertyChangedEventHandler(property_PropertyChanged);
            property.ValueError += new EventHandler<ExceptionEventArgs>(property_ValueError);
            this.txt = new TextBox();
            this.txt.Height = 24;
            this.txt.MinWidth = 40;
            this.txt.BorderThickness = new System.Windows.Thickness(0);
            this.txt.Margin = new System.Windows.Thickness(0);
            this.txt.VerticalAlignment = VerticalAlignment.Center;
            this.txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.txt.Text = this.currentValue.ToString();

            this.txt.TextChanged += new TextChangedEventHandler(txt_TextChanged);

            // Grey text marks a property that cannot be written.
            if (Property.CanWrite)
            {
                this.txt.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                this.txt.Foreground = new SolidColorBrush(Colors.Gray);
            }



            this.txt.Text = currentValue.ToString();
            this.pnl = new StackPanel();
            this.pnl.Orientation = System.Windows.Controls.Orientation.Horizontal;
            this.pnl.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.pnl.Children.Add(this.txt);

            this.pnl.Background = new SolidColorBrush(Colors.Transparent);
  

           this.sld = new Slider();
            
            this.sld.Minimum = property.MinValue;
            this.sld.Maximum = property.MaxValue;
            // Hidden rather than Collapsed, so the slider keeps its layout space while ShowEditor
            // has not made it visible.
            this.sld.Visibility = Visibility.Hidden;
            this.sld.Margin = new System.Windows.Thickness(0);
            this.sld.VerticalAlignment = VerticalAlignment.Center;
            this.sld.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.sld.MinWidth = 70;
            this.sld.Orientation = System.Windows.Controls.Orientation.Horizontal;

            


            // Attached before the initial value is set, so that assignment can already raise
            // sld_ValueChanged; the slider then equals the property, so nothing is written back.
            this.sld.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
            
            this.sld.Value = (int)property.Value;
            
            this.pnl.Children.Add(this.sld);

            Content = pnl;

        }

        /// <summary>
        /// Handles the TextChanged event of the Text control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            // Example with MinValue 0 and MaxValue 10: "7" is written to the property, "12" stays
            // in the box but is not written, "abc" is replaced with the current value, and an
            // empty box stays empty so a new number can be typed.
            int newValue;
            bool canParse = Int32.TryParse(txt.Text, out newValue);
            if (canParse && (newValue >= Property.MinValue && newValue <= Property.MaxValue) && ((int)Property.Value != newValue))
            {
                this.Property.Value = newValue;
            }

            if (!canParse && txt.Text.Length > 0)
            {
                txt.Text = Property.Value.ToString();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the sld control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs&lt;System.Double&gt;"/> instance containing the event data.</param>
        void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is truncated, so a position of 3.8 shows and is stored as 3.
            txt.Text = ((int)e.NewValue).ToString();
            if ((int)this.Property.Value != (int)e.NewValue)
            {
                this.Property.Value = (int)e.NewValue;
            }
        }

        /// <summary>
        /// Shows the editor.
        /// </summary>
        /// <param name="visibility">The visibility.</param>
        protected override void ShowEditor(Visibility visibility)
        {
            // When the editor hides, the text box is reset to the property value, discarding any
            // out-of-range or empty entry left in it.
            sld.Visibility = visibility;
            if (visibility != Visibility.Visible)
            {
                this.txt.Text = Property.Value.ToString();
            }
        }

        
        #region PropertyEvents

        void property_ValueError(object sender, ExceptionEventArgs e)
        {
            MessageBox.Show(e.EventException.Message); 
        }

        void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored; a "Value" change re-syncs the cached value, the
            // slider and the text.
            if (e.PropertyName == "Value")
            {
                this.currentValue = Property.Value;
                this.sld.Value = (int)currentValue;
                txt.Text = ((int)currentValue).ToString();
            }
        }
        #endregion

    }
}
