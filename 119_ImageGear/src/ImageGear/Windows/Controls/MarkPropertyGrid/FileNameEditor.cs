/*
 * Edits a string property holding a file path. A read-only text box shows the current value, and a
 * "..." button opens a file dialog whose chosen path is written to the property. The box and the
 * property are kept in step both ways, through the property's PropertyChanged event and the box's
 * TextChanged handler. A value error raised by the property is shown in a message box. ShowEditor
 * toggles only the button, and losing write access hides it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class FileNameEditor : ValueEditorBase
    {
        private StackPanel pnl;
        protected TextBox txt;
        protected Button btn;

        public FileNameEditor(PropertyGridLabel label, PropertyItem property) : base(label, property)
        {
            property.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(property_PropertyChanged);
            property.ValueError += new EventHandler<ExceptionEventArgs>(property_ValueError);

            txt = new TextBox();
            txt.Margin = new Thickness(0);
            txt.MaxWidth = 150;
            txt.MinWidth = 100;
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // The handler is attached before Text is set, so the initial assignment already runs
            // txt_TextChanged; the values match then, so nothing is written back.
            txt.TextChanged += new TextChangedEventHandler(txt_TextChanged);
            txt.Text = (String)property.Value;
            // Read-only, so the path changes only through the dialog or a property change, not by
            // typing.
            txt.IsReadOnly = true;

            pnl = new StackPanel();
            pnl.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            pnl.Orientation = System.Windows.Controls.Orientation.Horizontal;
            int i = pnl.Children.Add(txt);

            btn = new Button();
            btn.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            TextBlock t = new TextBlock();
            t.Text = "...";
            btn.Content = t;

            btn.Width = 30;
            pnl.Children.Add(btn);
            btn.Click += new RoutedEventHandler(btn_Click);

            this.Content = pnl;
        }

        void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writes back only on a real difference, so a text update driven by the property does
            // not reassign the same value.
            if (((String)Property.Value) != txt.Text)
            {
                Property.Value = txt.Text;
            }
            // Resyncs the box with whatever Value holds after the assignment.
            txt.Text = (String)Property.Value;
        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "Text File (.txt)|*.txt|All Files|*.*";
            dlg.FilterIndex = 1;
            bool? result = dlg.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled; only true updates the
            // property, and the text box then follows through PropertyChanged.
            if (result.HasValue && result.Value == true)
            {
                Property.Value = dlg.FileName;
            }
        }


        protected override void ShowEditor(System.Windows.Visibility visibility)
        {
            // Collapsed hides the button and any other value shows and focuses it; the text box
            // stays visible in both cases.
            if (visibility == System.Windows.Visibility.Collapsed)
            {
                ShowTextBox();
            }
            else
            {
                ShowButton();
            }
        }

        private void ShowButton()
        {
            btn.Visibility = System.Windows.Visibility.Visible;
            btn.Focus();
        }

        private void ShowTextBox()
        {
            btn.Visibility = System.Windows.Visibility.Collapsed;
        }

        void property_ValueError(object sender, ExceptionEventArgs e)
        {
            MessageBox.Show(e.EventException.Message);
        }

        void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
                txt.Text = (String)Property.Value;
            if (e.PropertyName == "CanWrite")
            {
                // Only losing write access hides the button; regaining it does not show it again
                // here.
                if (!Property.CanWrite)
                {
                    this.ShowEditor(System.Windows.Visibility.Collapsed);
                }
            }
        }
    }
}
