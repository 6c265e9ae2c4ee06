using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// The TIFF filter, registered directly as ImGearCommonFormats.Initialize does after its
    /// licence check, saved and read back through ImGearFileFormats.
    /// </summary>
    public class TiffFormatTests
    {
        static TiffFormatTests()
        {
            ImGearFileFormats.Filters.Add(new GTB());
            // JPEG strips take their options from the JPEG filter.
            ImGearFileFormats.Filters.Add(new NVB());
        }

        private static ImGearPage RoundTrip(ImGearRasterPage page, ImGearSavingFormats format)
        {
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, format);
            stream.Position = 0;
            Assert.Equal(ImGearFormats.TIFF, ImGearFileFormats.Detect(stream).ID);
            return ImGearFileFormats.LoadPage(stream, 0);
        }

        [Theory]
        [InlineData(ImGearSavingFormats.TIF_LZW)]
        [InlineData(ImGearSavingFormats.TIF_PACKED)]
        public void RoundTripKeepsEveryRgbSample(ImGearSavingFormats format)
        {
            ImGearRasterPage page = new ImGearRasterPage(9, 4, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < 4; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int i = 0; i < 27; i++)
                {
                    ((byte[])row.Content)[row.Offset + i] = (byte)(i < 12 ? 50 : 31 * y + 7 * i);
                }
            }
            page.DIB.ImageResolution = new ImGearResolution(300, 1, 300, 1, ImGearResolutionUnits.INCHES);
            ImGearPage loaded = RoundTrip(page, format);
            Assert.Equal(9, loaded.DIB.Width);
            // The resolution goes through the XResolution, YResolution and ResolutionUnit tags.
            ImGearResolution resolution = loaded.DIB.ImageResolution;
            Assert.Equal(ImGearResolutionUnits.INCHES, resolution.Units);
            Assert.Equal(300.0, (double)resolution.XNumerator / resolution.XDenominator);
            Assert.Equal(300.0, (double)resolution.YNumerator / resolution.YDenominator);
            Assert.Equal(4, loaded.DIB.Height);
            for (int y = 0; y < 4; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int i = 0; i < 27; i++)
                {
                    Assert.Equal(((byte[])expected.Content)[expected.Offset + i], ((byte[])actual.Content)[actual.Offset + i]);
                }
            }
        }

        [Fact]
        public void JpegRoundTripKeepsRgbPixelsWithinTheLoss()
        {
            ImGearRasterPage page = new ImGearRasterPage(240, 160, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < 160; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int i = 0; i < 720; i++)
                {
                    ((byte[])row.Content)[row.Offset + i] = (byte)(i % 3 == 0 ? y : i % 3 == 1 ? i / 3 : 150);
                }
            }
            // Larger than one strip: each strip is a JPEG stream of its own.
            ImGearPage loaded = RoundTrip(page, ImGearSavingFormats.TIF_JPG);
            Assert.Equal(240, loaded.DIB.Width);
            Assert.Equal(160, loaded.DIB.Height);
            for (int y = 0; y < 160; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int i = 0; i < 720; i++)
                {
                    Assert.InRange(((byte[])actual.Content)[actual.Offset + i] - ((byte[])expected.Content)[expected.Offset + i], -24, 24);
                }
            }
        }

        [Fact]
        public void G4RoundTripKeepsEveryBitonalPixel()
        {
            ImGearRasterPage page = new ImGearRasterPage(40, 6, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 1 }, true);
            for (int y = 0; y < 6; y++)
            {
                for (int x = 0; x < 40; x++)
                {
                    ((int[])page.DIB.GetRaster(y).Content)[x] = (x / (y + 2)) % 2;
                }
            }
            ImGearPage loaded = RoundTrip(page, ImGearSavingFormats.TIF_G4);
            Assert.Equal(40, loaded.DIB.Width);
            for (int y = 0; y < 6; y++)
            {
                Assert.Equal((int[])page.DIB.GetRaster(y).Content, (int[])loaded.DIB.GetRaster(y).Content);
            }
        }
    }
}
