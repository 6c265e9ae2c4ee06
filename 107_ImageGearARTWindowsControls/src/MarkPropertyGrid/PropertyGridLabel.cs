using System.Windows;
using System.Windows.Controls;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// The name cell of a property grid row.
	/// </summary>
	internal class PropertyGridLabel : ContentControl
	{
		public PropertyGridLabel()
		{
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
			this.VerticalAlignment = VerticalAlignment.Center;
			this.VerticalContentAlignment = VerticalAlignment.Center;
			this.Margin = new Thickness(5, 0, 0, 0);
		}
	}
}
