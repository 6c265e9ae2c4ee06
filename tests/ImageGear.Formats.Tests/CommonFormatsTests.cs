using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// The common formats' filters, registered directly as ImGearCommonFormats.Initialize does
    /// after its licence check, saved and read back through ImGearFileFormats.
    /// </summary>
    public class CommonFormatsTests
    {
        static CommonFormatsTests()
        {
            ImGearFileFormats.Filters.Add(new ZWB());
            ImGearFileFormats.Filters.Add(new ESB());
        }

        private static ImGearRasterPage MakeRgbPage(int width, int height)
        {
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int i = 0; i < 3 * width; i++)
                {
                    ((byte[])row.Content)[row.Offset + i] = (byte)(40 * y + 7 * i);
                }
            }
            return page;
        }

        [Fact]
        public void BmpRoundTripKeepsEveryRgbSample()
        {
            ImGearRasterPage page = MakeRgbPage(5, 3);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);

            stream.Position = 0;
            Assert.Equal(ImGearFormats.BMP, ImGearFileFormats.Detect(stream).ID);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(5, loaded.DIB.Width);
            Assert.Equal(3, loaded.DIB.Height);
            for (int y = 0; y < 3; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int i = 0; i < 15; i++)
                {
                    Assert.Equal(((byte[])expected.Content)[expected.Offset + i], ((byte[])actual.Content)[actual.Offset + i]);
                }
            }
        }

        [Fact]
        public void ClipboardFileRoundTripKeepsThePixels()
        {
            ImGearRasterPage page = MakeRgbPage(4, 2);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.CLP << 16));

            stream.Position = 0;
            Assert.Equal(ImGearFormats.CLP, ImGearFileFormats.Detect(stream).ID);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            ImGearArrayRef expected = page.DIB.GetRaster(1);
            ImGearArrayRef actual = loaded.DIB.GetRaster(1);
            Assert.Equal(((byte[])expected.Content)[expected.Offset + 11], ((byte[])actual.Content)[actual.Offset + 11]);
        }
    }
}
