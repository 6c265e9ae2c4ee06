using System.Windows;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// The value cell of a property grid row. The grid marks one editor selected at a time; a
	/// selected editor shows its full controls (ShowEditor), the others only their value.
	/// </summary>
	internal abstract class ValueEditorBase : ContentControl, IPropertyValueEditor
	{
		private bool isSelected;

		protected ValueEditorBase(PropertyGridLabel label, PropertyItem property)
		{
			Label = label;
			Property = property;
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.VerticalAlignment = VerticalAlignment.Center;
		}

		public PropertyGridLabel Label { get; private set; }

		public PropertyItem Property { get; private set; }

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				ShowEditor(value ? Visibility.Visible : Visibility.Hidden);
			}
		}

		protected virtual void ShowEditor(Visibility visibility)
		{
		}
	}
}
