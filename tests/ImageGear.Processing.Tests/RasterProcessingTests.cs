using System;
using ImageGear.Core;
using ImageGear.Evaluation;
using Xunit;

namespace ImageGear.Processing.Tests
{
    /// <summary>The core's processing façade, started in the evaluation module's mode.</summary>
    public class RasterProcessingTests
    {
        private static ImGearRasterPage MakePage(int width, int height, int depth, Func<int, int, int> value)
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { depth }, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(1, depth);
                    pixel[0] = value(x, y);
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            }
            return page;
        }

        [Fact]
        public void GeomDespeckleWearsDownASpeck()
        {
            ImGearRasterPage page = MakePage(9, 9, 8, (x, y) => x == 4 && y == 4 ? 200 : 100);
            ImGearRasterProcessing.GeomDespeckle(page, 2);
            // Each pass moves a pixel one step toward its neighbours: the speck is worn down.
            Assert.Equal(168, page.DIB.GetPixelCopy(4, 4)[0]);
            Assert.Equal(99, page.DIB.GetPixelCopy(3, 4)[0]);
        }

        [Fact]
        public void GaussianBlurSpreadsAnEdgeAndSmoothAveragesIt()
        {
            ImGearRasterPage page = MakePage(8, 3, 8, (x, y) => x < 4 ? 0 : 200);
            ImGearRasterProcessing.GaussianBlur(page, 1.0);
            int[] row = new int[8];
            for (int x = 0; x < 8; x++)
            {
                row[x] = page.DIB.GetPixelCopy(x, 1)[0];
            }
            // Symmetric about the edge, rising, the far ends nearly untouched.
            Assert.Equal(200, row[3] + row[4]);
            Assert.True(row[2] < row[3] && row[3] < row[4] && row[4] < row[5]);
            Assert.InRange(row[0], 0, 2);

            page = MakePage(6, 1, 8, (x, y) => x == 3 ? 90 : 0);
            ImGearRasterProcessing.Smooth(page, 3);
            Assert.Equal(30, page.DIB.GetPixelCopy(2, 0)[0]);
            Assert.Equal(0, page.DIB.GetPixelCopy(1, 0)[0]);
        }

        [Fact]
        public void TiltIsFoundAndTakenOut()
        {
            ImGearRasterPage page = MakePage(9, 5, 8, (x, y) => 100);
            ImGearRasterProcessing.AddTilt(page, 2.0, 1.0);
            Assert.Equal(100 - 8 - 2, page.DIB.GetPixelCopy(0, 0)[0]);

            double xSlope, ySlope, offset;
            ImGearRasterProcessing.FindTilt(page, out xSlope, out ySlope, out offset);
            Assert.Equal(2.0, xSlope, 1);
            Assert.Equal(1.0, ySlope, 1);

            ImGearRasterProcessing.RemoveTilt(page, false);
            Assert.Equal(page.DIB.GetPixelCopy(0, 0)[0], page.DIB.GetPixelCopy(8, 4)[0]);

            // 32-bit samples keep their full range.
            page = MakePage(3, 3, 32, (x, y) => 100);
            ImGearRasterProcessing.AddTilt(page, 2.0, 1.0);
            Assert.Equal(100 - 2 - 1, page.DIB.GetPixelCopy(0, 0)[0]);
        }

        [Fact]
        public void ChangeChannelDepthsScalesOrKeepsTheSamples()
        {
            ImGearRasterPage page = MakePage(2, 1, 8, (x, y) => x == 0 ? 255 : 17);
            ImGearRasterProcessing.ChangeChannelDepths(page, new[] { 16 });
            Assert.Equal(16, page.DIB.ChannelDepths[0]);
            Assert.Equal(65535, ImGearRasterProcessing.CalculateStatistics(page)[0].Max);
            ImGearRasterProcessing.ChangeChannelDepths(page, new[] { 8 }, true);
            Assert.Equal(17, page.DIB.GetPixelCopy(1, 0)[0]);

            ImGearRasterProcessing.ChangeChannelDepths(page, new[] { 4 }, false);
            Assert.Equal(15, page.DIB.GetPixelCopy(1, 0)[0]);
        }

        [Fact]
        public void StatisticsAndHistogramCountTheSamples()
        {
            ImGearRasterPage page = MakePage(4, 3, 8, (x, y) => 10 * x + y);
            ImGearChannelStatistics[] statistics = ImGearRasterProcessing.CalculateStatistics(page);
            Assert.Equal(0, statistics[0].Min);
            Assert.Equal(32, statistics[0].Max64);

            page.ROI = new ImGearROIRectangle(1, 1, 2, 2);
            statistics = ImGearRasterProcessing.CalculateStatistics(page);
            Assert.Equal(11, statistics[0].Min);
            Assert.Equal(22, statistics[0].Max);

            int[] histogram = ImGearRasterProcessing.TabulateHistogram(MakePage(4, 2, 8, (x, y) => x % 2 == 0 ? 7 : 200 + y), 0);
            Assert.Equal(256, histogram.Length);
            Assert.Equal(4, histogram[7]);
            Assert.Equal(2, histogram[201]);
        }

        [Fact]
        public void EqualizeAndStretchSpreadTheLevels()
        {
            ImGearRasterPage page = MakePage(4, 1, 8, (x, y) => 100 + x);
            ImGearRasterProcessing.StretchContrast(page);
            Assert.Equal(new[] { 0, 85, 170, 255 }, Levels(page));

            // A flat region has no range to stretch and stays as it is.
            page = MakePage(4, 1, 8, (x, y) => 100);
            ImGearRasterProcessing.StretchContrast(page);
            Assert.Equal(new[] { 100, 100, 100, 100 }, Levels(page));

            page = MakePage(4, 1, 8, (x, y) => 100 + x);
            ImGearRasterProcessing.EqualizeContrast(page);
            // Each level goes to the share of the samples at or below it.
            Assert.Equal(new[] { 63, 127, 191, 255 }, Levels(page));
        }

        private static int[] Levels(ImGearRasterPage page)
        {
            int[] levels = new int[page.DIB.Width];
            for (int x = 0; x < levels.Length; x++)
            {
                levels[x] = page.DIB.GetPixelCopy(x, 0)[0];
            }
            return levels;
        }

        [Fact]
        public void DeskewStraightensSkewedLines()
        {
            double slope = Math.Tan(4.0 * Math.PI / 180.0);
            // Three black (0) lines, 3 pixels thick, going down to the right by 4 degrees, on white (1).
            ImGearRasterPage page = MakePage(200, 120, 1, (x, y) =>
            {
                double offset = y - 20 - x * slope;
                return offset >= 0 && offset < 3 || offset >= 30 && offset < 33 || offset >= 60 && offset < 63 ? 0 : 1;
            });
            Assert.InRange(ImGearRasterProcessing.FindSkewAngle(page), 3.7, 4.3);
            ImGearException e = Assert.Throws<ImGearException>(() => ImGearRasterProcessing.Deskew(MakePage(4, 4, 8, (x, y) => 0)));
            Assert.Equal(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, e.ErrorCode);

            ImGearRasterProcessing.Deskew(page);
            int longest = 0;
            for (int y = 0; y < 120; y++)
            {
                int ink = 0;
                for (int x = 0; x < 200; x++)
                {
                    ink += page.DIB.GetPixelCopy(x, y)[0] == 0 ? 1 : 0;
                }
                longest = Math.Max(longest, ink);
            }
            // Skewed, a row crosses a line for about 43 pixels; straightened, a line fills its row.
            Assert.InRange(longest, 190, 200);
        }
    }
}
