using System;
using ImageGear.ART.Windows.Controls.MarkPropertyGrid;
using ImageGear.Core;
using Xunit;

// Mono's type loader can deadlock when two test classes load the WPF parts at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageGear.ART.Windows.Controls.Tests
{
	// A row of 107's mark property grid is 119's row: it reads the range this part's wrappers give
	// and tells this part's editors of a value the wrapper refuses.
	public class MarkPropertyGridTests
	{
		[Fact]
		public void RowReadsTheWrappersRangeAndReportsARefusedValue()
		{
			var wrapper = new PropertyWrapperEllipse(new ImGearARTEllipse(new ImGearRectangle(1, 1, 10, 10), new ImGearRGBQuad(0, 0, 0)), null);
			var row = new PropertyItem(wrapper, wrapper.BorderWidth, typeof(PropertyWrapperEllipse).GetProperty("BorderWidth"), false);
			Assert.Equal("Width", row.DisplayName);
			Assert.Equal(0.0, row.MinValue);
			Assert.Equal(10.0, row.MaxValue);

			Exception refused = null;
			row.ValueError += (sender, e) => refused = e.EventException;
			row.Value = "wide";
			Assert.IsType<ArgumentException>(refused);
			row.Value = 3;
			Assert.Equal(3, wrapper.BorderWidth);
		}

		[Fact]
		public void PickingAUnitRefreshesTheStatisticsRows()
		{
			var page = new ImGearRasterPage(40, 40, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
			var wrapper = new PropertyWrapperEllipse(new ImGearARTEllipse(new ImGearRectangle(1, 1, 30, 20), new ImGearRGBQuad(0, 0, 0)), page);
			var row = new PropertyItem(wrapper, wrapper.BoundsPerimeter, typeof(PropertyWrapperEllipse).GetProperty("BoundsPerimeter"), false);
			object shown = row.Value;

			wrapper.StatisticsMeasurementUnits = ImGearARTMeasurementUnit.Centimeter;

			Assert.NotEqual(shown, wrapper.BoundsPerimeter);
			Assert.Equal(wrapper.BoundsPerimeter, row.Value);
		}
	}
}
