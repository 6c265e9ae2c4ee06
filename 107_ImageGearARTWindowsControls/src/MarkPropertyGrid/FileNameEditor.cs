/*
 * Property-grid editor for a file-name string. It shows a read-only text box next to a "..."
 * button that opens a file dialog. A chosen file is written to the property, and the property's
 * change notifications write the value back into the text box. The box and the property stay in
 * step through both TextChanged and PropertyChanged. The button is hidden when the property
 * becomes read-only.
 */
namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using Microsoft.Win32;


	internal class FileNameEditor : ValueEditorBase
	{
        protected TextBox txt;
        protected Button btn;
		StackPanel pnl;

		public FileNameEditor(PropertyGridLabel label, PropertyItem property)
			: base(label, property)
		{
			// Subscribed before the controls exist, so a later Value or CanWrite change on the
			// property drives the text box and button.
			this.Property.PropertyChanged+=new PropertyChangedEventHandler(property_PropertyChanged);
			this.Property.ValueError+=new EventHandler<ExceptionEventArgs>(property_ValueError);
  
			txt = new TextBox();
            txt.Margin = new Thickness(0);
			txt.MaxWidth = 150;
			txt.MinWidth = 100;
			txt.VerticalAlignment = VerticalAlignment.Center;
			txt.HorizontalAlignment = HorizontalAlignment.Stretch;
			txt.TextChanged += new System.Windows.Controls.TextChangedEventHandler(txt_TextChanged);
			txt.Text = (string)property.Value;
			// Read-only, so the text can change only through the dialog or through property
			// notifications.
			txt.IsReadOnly = true;
			
			pnl = new StackPanel();
			pnl.HorizontalAlignment = HorizontalAlignment.Stretch;
            pnl.Orientation = System.Windows.Controls.Orientation.Horizontal;
			pnl.Children.Add(txt);
			
			btn = new Button();
			btn.HorizontalAlignment = HorizontalAlignment.Right;
			TextBlock sampleText = new TextBlock();
			sampleText.Text = "...";
			btn.Content = sampleText;
			btn.Width = 30;
			pnl.Children.Add(btn);

			btn.Click += new RoutedEventHandler(btn_Click);
			Content = pnl;
		}

		/// <summary>
		/// Pushes the text into the property only when it differs. It then rewrites the box from
		/// the property, so the box shows whatever value the property kept.
		/// </summary>
		void txt_TextChanged(object sender, TextChangedEventArgs e)
		{
			if ((string)Property.Value != txt.Text)
			{
				Property.Value = txt.Text;
			}
			txt.Text = (string)Property.Value;
		}

		private void btn_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "All Files (*.*)|*.*";
			dialog.FilterIndex = 1;
			bool? result = dialog.ShowDialog();
			// ShowDialog returns a nullable bool. Only an explicit true (OK) assigns the chosen
			// file.
			if (result.HasValue && result.Value == true)
			{
				Property.Value = dialog.FileName;
			}
		}

        protected override void ShowEditor(Visibility visibility)
		{
			// Collapsed hides the button with Hidden, which keeps its layout space so the text box
			// does not shift.
			if (visibility == Visibility.Collapsed)
                ShowTextBox();
            else
                ShowButton();
		}

        private void ShowButton()
        {
            btn.Visibility = Visibility.Visible;
            btn.Focus();
        }

        private void ShowTextBox()
        {
            btn.Visibility = Visibility.Hidden;
        }

        private void property_ValueError(object sender, ExceptionEventArgs e)
        {
            // Errors raised while setting the value are reported to the user in a message box.
            MessageBox.Show(e.EventException.Message);
        }

        void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
                txt.Text = (string)Property.Value;

            // A property that turns read-only loses its browse button.
            if (e.PropertyName == "CanWrite" && !Property.CanWrite)
                ShowEditor(Visibility.Collapsed);
        }
	}
}
