using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls;
using ImageGear.Windows.Controls.MarkPropertyGrid;

namespace A
{
    /// <summary>
    /// The editor window of a mark: a grid row for each browsable property of the mark's property
    /// wrapper, its label and the value editor the grid picks for it (EditorService), which writes
    /// back to the mark as it is edited. One editor at a time is selected and shows its full
    /// controls. Measurements are given in the page's resolution.
    /// </summary>
    internal class NEF : Window, IImGearMarkEditorWindow
    {
        private ValueEditorBase selected;

        public ImGearResolution PageResolution { get; set; }

        /// <summary>
        /// Shows the window at the position; a mark that has no property wrapper shows none.
        /// </summary>
        public void Show(ImGearARTMark mark, Point position)
        {
            ArtMarkPropertyWrapper wrapper = ArtMarkPropertyWrapperFactory.GetWrapper(mark, PageResolution);
            if (wrapper == null)
                return;

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 120 });
            foreach (PropertyInfo property in wrapper.GetType().GetProperties())
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                if (PropertyBrowsableAttribute.No.Equals(PropertyItem.GetAttribute<PropertyBrowsableAttribute>(property)))
                    continue;
                PropertyItem item = new PropertyItem(wrapper, property.GetValue(wrapper, null), property, !property.CanWrite);
                PropertyGridLabel label = new PropertyGridLabel { Content = item.DisplayName };
                ValueEditorBase editor = EditorService.GetEditor(item, label);
                editor.PreviewMouseDown += delegate { Select(editor); };
                editor.GotKeyboardFocus += delegate { Select(editor); };

                int row = grid.RowDefinitions.Count;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(label, row);
                Grid.SetRow(editor, row);
                Grid.SetColumn(editor, 1);
                grid.Children.Add(label);
                grid.Children.Add(editor);
            }

            Title = wrapper.GetName();
            Content = new ScrollViewer { Content = grid };
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = position.X;
            Top = position.Y;
            Show();
        }

        private void Select(ValueEditorBase editor)
        {
            if (selected == editor)
                return;
            if (selected != null)
                selected.IsSelected = false;
            selected = editor;
            selected.IsSelected = true;
        }
    }
}
