using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using ImageGear.Windows.Controls.MarkPropertyGrid.Converters;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// An editor that picks the value from a combo box; the derived class fills the items.
	/// </summary>
	internal abstract class ComboBoxEditorBase : ValueEditorBase
	{
		protected ComboBox cbo;
		private readonly EnumValueConverter converter = new EnumValueConverter();

		protected ComboBoxEditorBase(PropertyGridLabel label, PropertyItem property)
			: base(label, property)
		{
			cbo = new ComboBox();
			cbo.HorizontalAlignment = HorizontalAlignment.Stretch;
			cbo.IsEnabled = property.CanWrite;
			InitializeCombo();
			SelectValue();
			cbo.SelectionChanged += new SelectionChangedEventHandler(cbo_SelectionChanged);
			property.PropertyChanged += delegate { SelectValue(); };
			Content = cbo;
		}

		public abstract void InitializeCombo();

		protected void LoadItems(System.Collections.IEnumerable items)
		{
			foreach (object item in items)
			{
				cbo.Items.Add(item);
			}
		}

		private object Unwrap(object item)
		{
			return item is EnumWrapper ? converter.ConvertBack(item, Property.PropertyType, null, CultureInfo.CurrentCulture) : item;
		}

		private void SelectValue()
		{
			foreach (object item in cbo.Items)
			{
				if (Equals(Unwrap(item), Property.Value))
				{
					cbo.SelectedItem = item;
					return;
				}
			}
		}

		private void cbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (cbo.SelectedItem != null && !Equals(Unwrap(cbo.SelectedItem), Property.Value))
			{
				Property.Value = Unwrap(cbo.SelectedItem);
			}
		}
	}
}
