namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// Gives the range that the slider editors allow for a numeric property: 119's attribute, which
	/// the row (PropertyItem) reads, under this part's name.
	/// </summary>
	internal sealed class MinMaxValueAttribute : ImageGear.Windows.Controls.MarkPropertyGrid.ArtMarkPropertyWrapper.MinMaxValueAttribute
	{
		public MinMaxValueAttribute(double min, double max)
			: base(min, max)
		{
		}
	}
}
