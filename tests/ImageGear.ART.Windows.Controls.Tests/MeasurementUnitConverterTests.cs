using ImageGear.ART;
using ImageGear.ART.Windows.Controls;
using ImageGear.Core;
using Xunit;

namespace ImageGear.ART.Windows.Controls.Tests
{
	// The ruler sheets of the WPF property grid set a ruler's aspect ratio through this converter
	// when a measurement unit is picked; it needs no WPF, so it runs here.
	public class MeasurementUnitConverterTests
	{
		static MeasurementUnitConverter Apply(IImGearResolution resolution, ImGearARTMeasurementUnit unit)
		{
			MeasurementUnitConverter converter = new MeasurementUnitConverter();
			converter.Resolution = resolution;
			converter.Unit = unit;
			converter.Apply();
			return converter;
		}

		[Fact]
		public void UnitAspectFollowsThePageResolutionInPixelsPerCentimetre()
		{
			ImGearARTMeasurementUnit cm = ImGearARTMeasurementUnit.Centimeter;
			// 300 by 150 dpi is 118 by 59 pixels a centimetre.
			MeasurementUnitConverter converter = Apply(new ImGearResolution(300, 1, 150, 1, ImGearResolutionUnits.INCHES), cm);

			Assert.Equal(cm.AspectNumerator, converter.AspectNumeratorX);
			Assert.Equal(cm.AspectNumerator, converter.AspectNumeratorY);
			Assert.Equal(cm.AspectDenominator * 118, converter.AspectDenominatorX);
			Assert.Equal(cm.AspectDenominator * 59, converter.AspectDenominatorY);
		}

		[Fact]
		public void PageWithoutResolutionCountsAs300Dpi()
		{
			ImGearARTMeasurementUnit cm = ImGearARTMeasurementUnit.Centimeter;
			MeasurementUnitConverter converter = Apply(new ImGearResolution(ImGearResolutionUnits.NO_ABS), cm);

			Assert.Equal(cm.AspectDenominator * 118, converter.AspectDenominatorX);
			Assert.Equal(cm.AspectDenominator * 118, converter.AspectDenominatorY);
		}
	}
}
