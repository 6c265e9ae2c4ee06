/*
 * Edits a floating-point property through a text box and, for writable properties only, a slider
 * that ShowEditor shows or hides. Three handlers keep the text box, the slider and the
 * PropertyItem in step. Typed text and slider moves write the property only when the value
 * differs, and the property's "Value" notification pushes the new value back into both controls,
 * so the updates settle after one round. Read-only properties get a disabled gray text box and no
 * slider.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	internal class FloatSliderEditor : ValueEditorBase
	{
		/// <summary>
		/// Holds the last value seen from the property; CurrentValueToString needs it to hold a
		/// boxed float or double, because unboxing any other type as double throws
		/// InvalidCastException.
		/// </summary>
		private object currentValue = null;

		private StackPanel pnl;
		protected TextBox txt;
		protected Slider sld;

		public FloatSliderEditor(PropertyGridLabel label, PropertyItem property)
			: base(label, property)
		{
			currentValue = property.Value;

			property.PropertyChanged += new PropertyChangedEventHandler(property_PropertyChanged);
			property.ValueError += new EventHandler<ExceptionEventArgs>(property_ValueError);

			txt = new TextBox();

			txt.Height = 24;
			txt.MinWidth = 70;
			txt.MaxWidth = 70;
			txt.BorderThickness = new Thickness(0.0);
			txt.Margin = new Thickness(0.0);
			txt.VerticalAlignment = VerticalAlignment.Center;
			txt.HorizontalAlignment = HorizontalAlignment.Stretch;
			txt.Text = CurrentValueToString();
			txt.TextChanged += new TextChangedEventHandler(txt_TextChanged);
			txt.Foreground = Property.CanWrite ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.Gray);

			txt.Text = CurrentValueToString();

			if (!Property.CanWrite)
			{
				txt.IsEnabled = false;
			}

			pnl = new StackPanel();
			pnl.Orientation = Orientation.Horizontal;
			pnl.HorizontalAlignment = HorizontalAlignment.Stretch;
			pnl.Children.Add(txt);

			pnl.Background = new SolidColorBrush(Colors.Transparent);

			if (Property.CanWrite)
			{
				sld = new Slider();
				sld.Minimum = property.MinValue;
				sld.Maximum = property.MaxValue;

				sld.Visibility = System.Windows.Visibility.Collapsed;

				sld.Margin = new Thickness(0.0);

				sld.VerticalAlignment = VerticalAlignment.Center;
				sld.HorizontalAlignment = HorizontalAlignment.Stretch;

				sld.MinWidth = 70;
				sld.Orientation = Orientation.Horizontal;
				sld.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sld_ValueChanged);
				// Setting Value raises sld_ValueChanged, which rewrites the text with two
				// decimals. WPF coerces a value outside Minimum..Maximum into that range, and the
				// coerced value is then written back to the property.
				sld.Value = Convert.ToSingle(property.Value);

				pnl.Children.Add(sld);
			}

			Content = pnl;
		}

		private void txt_TextChanged(object sender, TextChangedEventArgs e)
		{
			float value;
			bool result = float.TryParse(txt.Text, out value);

			// Text is applied only when it parses under the current culture, lies within
			// MinValue..MaxValue and differs from the stored value; for example, with a maximum of
			// 10, typing "12" keeps the text but writes nothing.
			if (result && value >= Property.MinValue && value <= Property.MaxValue && Convert.ToSingle(Property.Value) != value)
			{
				Property.Value = value;
			}

			// Non-empty text that does not parse is replaced with the property's plain ToString
			// form, while an empty box is left as it is.
			if (!result && txt.Text.Length > 0)
				txt.Text = Property.Value.ToString();

		}

		private void sld_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			txt.Text = ((float)e.NewValue).ToString("F2");

			if (Convert.ToSingle(Property.Value) != (float)e.NewValue)
			{
				Property.Value = (float)e.NewValue;
			}
		}


		protected override void ShowEditor(Visibility visibility)
		{
			if (sld != null)
			{
				sld.Visibility = visibility;
			}
			// Hiding the editor discards any typed text that was not accepted and shows the stored
			// value with two decimals.
			if (visibility != System.Windows.Visibility.Visible)
			{
				txt.Text = CurrentValueToString();
			}
		}


		void property_ValueError(object sender, ExceptionEventArgs e)
		{
			System.Windows.MessageBox.Show(e.EventException.Message);
		}

		void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				currentValue = Property.Value;
				// sld is null for read-only properties, so it is only updated when present.
				if (sld != null)
					sld.Value = Convert.ToSingle(currentValue);
				txt.Text = CurrentValueToString();
			}
		}

		private string CurrentValueToString()
		{
			double f = 0.0;

			if (currentValue.GetType() == typeof(float))
			{
				f = (float)currentValue;
			}
			else
			{
				f = (double)currentValue;
			}

			string strVal = f.ToString("F2");
			return strVal;
		}
	}
}
