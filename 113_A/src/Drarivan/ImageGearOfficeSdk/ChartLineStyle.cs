using DocumentFormat.OpenXml.Drawing.Charts;

namespace Drarivan.ImageGearOfficeSdk
{
	/// <summary>
	/// The line width in points for a chart, picked by chart style number. When no style is given
	/// it stays at 2.25.
	/// </summary>
	class ChartLineStyle
	{
		private double _lineWidth;
		/******************************************/

		public ChartLineStyle()
		{
			LineWidth = 2.25;
		}
		public double LineWidth
		{
			get { return _lineWidth; }
			private set { _lineWidth = value; }
		}

		/******************************************/

		public void Apply(Style style)
		{
			// A missing or empty style keeps the current width.
			if (style == null || style.Val == null || !style.Val.HasValue)
				return;

			Apply(style.Val.Value);
		}
		/// <summary>
		/// Ranges are inclusive: 1 to 8 gives 2.25, 25 to 31 gives 5.25, and any other value, 0
		/// included, gives 3.75.
		/// </summary>
		private void Apply(byte styleId)
		{
			//Styles 1 to 8 use a line width of 2.25pt.
			if (styleId >= 1 && styleId <= 8)
			{
				LineWidth = 2.25;
				return;
			}

			//Styles 25 to 31 use a line width of 5.25pt.
			if (styleId >= 25 && styleId < 32)
			{
				LineWidth = 5.25;
				return;
			}
			//All other styles use a line width of 3.75pt.
			LineWidth = 3.75;
		}
	}


}
