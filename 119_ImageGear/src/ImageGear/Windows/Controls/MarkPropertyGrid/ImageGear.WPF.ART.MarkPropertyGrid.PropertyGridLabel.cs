/*
 * Label cell of the mark property grid. It stretches horizontally, centres vertically, and uses an
 * arrow cursor, a 5-unit left margin, no border and the font family named by JGF.B(721).
 */
using System.Windows;
using System.Windows.Media;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
	internal class PropertyGridLabel : System.Windows.Controls.ContentControl {
		public PropertyGridLabel() {
			this.Loaded += PropertyGridLabel_Loaded;

		}

		/// <summary>
		/// Runs on every Loaded event, so these values override any set before the control loads.
		/// </summary>
		private void PropertyGridLabel_Loaded(object sender, RoutedEventArgs e) {
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.IsEnabled = true;
			this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
			this.VerticalAlignment = VerticalAlignment.Center;
			this.VerticalContentAlignment = VerticalAlignment.Center;
			this.Cursor = System.Windows.Input.Cursors.Arrow;
			this.Margin = new Thickness(5, 0, 0, 0);
			this.BorderThickness = new System.Windows.Thickness(0);
			this.FontFamily = new FontFamily(A.JGF.B(721));
		}
	}
}
