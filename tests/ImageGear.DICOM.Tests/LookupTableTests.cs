using ImageGear.Core;
using ImageGear.Formats.DICOM;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>The colour-limit LUT of ImGearDICOM: grey between the thresholds, the fill colours beyond.</summary>
    public class LookupTableTests
    {
        [Fact]
        public void ColorLimitsLutFillsBelowAndAboveTheThresholds()
        {
            ImGearRGBLUT lut = new ImGearRGBLUT(new ImGearFullLUT(8, false, 8, false), new ImGearFullLUT(8, false, 8, false), new ImGearFullLUT(8, false, 8, false));
            ImGearPixel low = new ImGearPixel(3, 8);
            low[0] = 255;
            ImGearPixel high = new ImGearPixel(3, 8);
            high[2] = 200;

            ImGearDICOM.BuildColorLimitsLUT(20, low, 230, high, lut);

            Assert.Equal(new[] { 255, 0, 0 }, new[] { lut.RedLUT[20], lut.GreenLUT[20], lut.BlueLUT[20] });
            Assert.Equal(new[] { 100, 100, 100 }, new[] { lut.RedLUT[100], lut.GreenLUT[100], lut.BlueLUT[100] });
            Assert.Equal(new[] { 0, 0, 200 }, new[] { lut.RedLUT[230], lut.GreenLUT[230], lut.BlueLUT[230] });
        }
    }
}
