/*
 * Holds the baseline, marker and width values of one WPF TextLine as plain settable properties.
 * They are copied from the line at construction, together with a height and a start position that
 * the caller supplies.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearOfficeSdk
{
	class LineMetrics
	{
		private double _baseline;
		private double _height;
		private double _markerBaseline;
		private double _markerHeight;
		private double _start;
		private double _width;
		private double _trailingWhitespaceWidth;

		/*************************************************/

		public LineMetrics(TextLine line, double height, double start)
		{
			Baseline = line.Baseline;
			// Height and Start come from the caller, not from the line, so Height may differ from
			// line.Height.
			Height = height;
			MarkerBaseline = line.MarkerBaseline;
			MarkerHeight = line.MarkerHeight;
			Width = line.Width;
			Start = start;
			WidthIncludingTrailingWhitespace = line.WidthIncludingTrailingWhitespace;
		}

		public double Baseline
		{
			get { return _baseline; }
			set { _baseline = value; }
		}
		public double Height
		{
			get { return _height; }
			set { _height = value; }
		}
		public double MarkerBaseline
		{
			get { return _markerBaseline; }
			set { _markerBaseline = value; }
		}
		public double MarkerHeight
		{
			get { return _markerHeight; }
			set { _markerHeight = value; }
		}
		public double Start
		{
			get { return _start; }
			set { _start = value; }
		}
		public double Width
		{
			get { return _width; }
			set { _width = value; }
		}
		/// <summary>
		/// Despite the name of its backing field _trailingWhitespaceWidth, this holds the whole
		/// line width with trailing whitespace included, not just the whitespace part.
		/// </summary>
		public double WidthIncludingTrailingWhitespace
		{
			get { return _trailingWhitespaceWidth; }
			set { _trailingWhitespaceWidth = value; }
		}
	}
}
