using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Processing;
using Xunit;

// The evaluation module's state and the licence are process-wide, and RasterPageTests shows the
// check refusing: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageGear.Core.Tests
{
    /// <summary>Pages of few bits a sample through the core's pixel conversion, in evaluation mode.</summary>
    public class DepthTests
    {
        [Theory]
        [InlineData(1)]
        [InlineData(4)]
        public void IndexedPageConvertedToRgbTakesItsPaletteColours(int depth)
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            // A bitonal page keeps an int a pixel; a 4-bit one a byte.
            ImGearRasterPage page = new ImGearRasterPage(5, 2, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { depth }, true);
            ImGearRGBQuad[] palette = new ImGearRGBQuad[1 << depth];
            for (int i = 0; i < palette.Length; i++)
            {
                palette[i] = new ImGearRGBQuad(200 - i, 10 * i, 90);
            }
            page.DIB.Palette = palette;
            ImGearArrayRef row = page.DIB.GetRaster(1);
            for (int x = 0; x < 5; x++)
            {
                SK.R(row.Content, row.Offset + x, x % palette.Length);
            }

            ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(ImGearColorSpaceIDs.RGB));
            Assert.Equal(new[] { 8, 8, 8 }, page.DIB.ChannelDepths);
            for (int x = 0; x < 5; x++)
            {
                ImGearPixel pixel = page.DIB.GetPixelCopy(x, 1);
                ImGearRGBQuad entry = palette[x % palette.Length];
                Assert.Equal(new[] { (int)entry.Red, entry.Green, entry.Blue }, new[] { pixel[0], pixel[1], pixel[2] });
            }
        }
    }
}
