/*
 * Property-grid editor for a Color value: a colour swatch above three collapsed rows for red,
 * green and blue, each with a text box and a 0–255 slider. The rows appear on focus only when the
 * property is writable. The sliders are the source of truth: a slider change rebuilds an opaque
 * colour, repaints the swatch, writes it to the property and echoes the number into its box.
 * Typing a valid number moves the slider, which then runs the same path. GetValue pushes
 * currentValue out to the controls, and the initialized flag blocks property writes during
 * construction and while an outside change is applied.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using FE = System.Windows.FrameworkElement;
using View = System.Windows.Controls.StackPanel;
using PropBrowser = System.Windows.Controls.ScrollViewer;


namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
   internal class ColorEditor : ValueEditorBase
   {
      private object currentValue;
      System.Windows.Controls.StackPanel pnl;
      System.Windows.Controls.StackPanel[] pnlColor;
      System.Windows.Controls.TextBox[] boxColor;
      System.Windows.Controls.Slider[] sldColor;
      System.Windows.Controls.Border sampleRectangle;

      bool initialized = false;
      public ColorEditor(PropertyGridLabel label, PropertyItem property) :
         base(label, property)
      {
         currentValue = property.Value;
         property.PropertyChanged += new PropertyChangedEventHandler(property_PropertyChanged);
         property.ValueError += new EventHandler<ExceptionEventArgs>(property_ValueError);
         Color color = (Color)currentValue;

         pnlColor = new StackPanel[3];
         boxColor = new TextBox[3];
         sldColor = new Slider[3];

         CreateColorPanel("Red", 0);
         CreateColorPanel("Green", 1);
         CreateColorPanel("Blue", 2);

         sampleRectangle = new Border();
         sampleRectangle.Height = 24;
         sampleRectangle.HorizontalAlignment = HorizontalAlignment.Stretch;
         sampleRectangle.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
         sampleRectangle.BorderThickness = new Thickness(1);
         sampleRectangle.CornerRadius = new CornerRadius(3);
         // This placeholder colour is replaced by the current colour when GetValue runs just
         // below.
         sampleRectangle.Background = new SolidColorBrush(System.Windows.Media.Colors.Blue);
         sampleRectangle.Margin = new Thickness(2);

         // Moving the sliders here fires sld_ValueChanged and SetValue, but initialized is still
         // false, so the property is not written during construction.
         GetValue();

         pnl = new StackPanel();
         pnl.Children.Add(sampleRectangle);
         for (int i = 0; i < 3; ++i)
         {
            int idx = pnl.Children.Add(pnlColor[i]);
         }

         this.Content = pnl;

         // From this point on, slider changes are written back to the property.
         initialized = true;
      }
      protected override void OnGotFocus(RoutedEventArgs e)
      {
         base.OnGotFocus(e);
         // For a read-only property the rows stay collapsed.
         if (Property.CanWrite)
            ShowEditor(Visibility.Visible);
      }
      /// <summary>
      /// Stores the row's panel, text box and slider at the given index (0 red, 1 green, 2 blue).
      /// The handlers find the channel by comparing the sender with these arrays.
      /// </summary>
      private void CreateColorPanel(string name, int index)
      {
         StackPanel pnl = new StackPanel();
         pnl.Orientation = Orientation.Horizontal;
         pnl.Visibility = Visibility.Collapsed;
         pnl.HorizontalAlignment = HorizontalAlignment.Stretch;

         TextBlock txt = new TextBlock();
         txt.Text = name;
         txt.Width = 35;
         txt.VerticalAlignment = VerticalAlignment.Center;
         pnl.Children.Add(txt);

         TextBox box = new TextBox();
         box.TextChanged += new TextChangedEventHandler(box_TextChanged);
         box.LostFocus += new RoutedEventHandler(box_LostFocus);
         box.Width = 30;
         box.Margin = new Thickness(2);
         pnl.Children.Add(box);

         Slider sld = new Slider();
         sld.Minimum = 0;
         sld.Maximum = 255;
         sld.MinWidth = 80;
         sld.Margin = new Thickness(2);
         sld.VerticalAlignment = VerticalAlignment.Center;
         sld.HorizontalAlignment = HorizontalAlignment.Stretch;
         sld.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
         sld.LostFocus += new RoutedEventHandler(sld_LostFocus);
         int idx = pnl.Children.Add(sld);

         pnlColor[index] = pnl;
         boxColor[index] = box;
         sldColor[index] = sld;
      }

      /// <summary>
      /// Resets every box and slider from currentValue, so text left invalid or out of range is
      /// discarded. For example, typed "300" is restored to the last valid value.
      /// </summary>
      void box_LostFocus(object sender, RoutedEventArgs e)
      {
         GetValue();
      }

      /// <summary>
      /// A number from 0 to 255 moves the matching slider. An out-of-range number stays as typed
      /// until focus leaves the box. Non-numeric text resets the controls at once, while empty text
      /// is allowed so the box can be cleared mid-edit.
      /// </summary>
      void box_TextChanged(object sender, TextChangedEventArgs e)
      {
         TextBox txt = (TextBox)sender;
         int val;
         bool parsed = int.TryParse(txt.Text, out val);
         if (parsed)
         {
            if (val >= 0 && val <= 255)
            {
               for (int i = 0; i < 3; i++)
               {
                  if (txt == boxColor[i])
                  {
                     // Skipping an equal value ends the loop when sld_ValueChanged echoes the same
                     // number back into this box.
                     if (sldColor[i].Value != val)
                     {
                        sldColor[i].Value = val;
                     }
                  }
               }
            }
         }
         if (!parsed && txt.Text.Length > 0)
         {
            GetValue();
         }
      }

      void sld_LostFocus(object sender, RoutedEventArgs e)
      {
      }

      /// <summary>
      /// Slider values are doubles and are truncated both here and in SetValue's byte casts, so
      /// 127.6 becomes 127 in each place.
      /// </summary>
      void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
      {
         SetValue();
         Slider sld = (Slider)sender;
         for (int i = 0; i < 3; i++)
         {
            if (sld == sldColor[i])
            {
               string str = ((int)sld.Value).ToString();
               // This check matches the guard in box_TextChanged and stops the box and slider from
               // updating each other endlessly.
               if (boxColor[i].Text != str)
               {
                  boxColor[i].Text = str;
               }
            }
         }
      }
      /// <summary>
      /// Builds the colour from all three sliders with alpha fixed at 255, so the result is always
      /// opaque.
      /// </summary>
      private void SetValue()
      {
         var c = (Color)currentValue;
         c = Color.FromArgb(255, (byte)sldColor[0].Value, (byte)sldColor[1].Value, (byte)sldColor[2].Value);
         currentValue = c;

         sampleRectangle.Background = new SolidColorBrush(c);

         // Left off during construction and during property_PropertyChanged, so values read from
         // the property are not written back to it.
         if (initialized)
            Property.Value = currentValue;
      }
      /// <summary>
      /// Each slider assignment that changes a value fires sld_ValueChanged, so SetValue can run up
      /// to three times here.
      /// </summary>
      private void GetValue()
      {
         var c = (Color)currentValue;
         sldColor[0].Value = c.R;
         sldColor[1].Value = c.G;
         sldColor[2].Value = c.B;
         for (int i = 0; i < 3; i++)
         {
            boxColor[i].Text = ((int)sldColor[i].Value).ToString();
         }

         sampleRectangle.Background = new SolidColorBrush(c);

      }

      protected override void ShowEditor(Visibility visibility)
      {
         for (int i = 0; i < 3; i++)
            pnlColor[i].Visibility = visibility;
      }
      void property_ValueError(object sender, ExceptionEventArgs e)
      {
         MessageBox.Show(e.EventException.Message);
      }

      /// <summary>
      /// Reacts only when the incoming value differs from the editor's own, so a value the editor
      /// just wrote is skipped. currentValue is assigned again after GetValue because the SetValue
      /// calls inside GetValue overwrite it with colours built from the sliders.
      /// </summary>
      void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "Value")
            if ((Color)currentValue != (Color)Property.Value)
            {
               bool wasInitialized = initialized;
               initialized = false;
               currentValue = Property.Value;
               GetValue();
               currentValue = Property.Value;
               initialized = wasInitialized;
            }
      }

   }

}
