using System;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Processing.ImageClean;
using Xunit;

namespace ImageGear.Processing.Tests
{
    /// <summary>The document clean-up (ImGearIC) on bitonal pages: ink 0 on white 1.</summary>
    public class ImageCleanTests
    {
        private static ImGearRasterPage MakePage(int width, int height, Func<int, int, bool> ink)
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { 1 }, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(1, 1);
                    pixel[0] = ink(x, y) ? 0 : 1;
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            }
            return page;
        }

        private static int Ink(ImGearRasterPage page)
        {
            int count = 0;
            for (int y = 0; y < page.DIB.Height; y++)
            {
                for (int x = 0; x < page.DIB.Width; x++)
                {
                    count += page.DIB.GetPixelCopy(x, y)[0] == 0 ? 1 : 0;
                }
            }
            return count;
        }

        [Fact]
        public void AutoCropKeepsTheInkWithAMarginABlackPageIsInvertedAndSpecksAreCounted()
        {
            ImGearRasterPage page = MakePage(40, 30, (x, y) => x >= 10 && x < 20 && y >= 8 && y < 13);
            ImGearIC.AutoCrop(page);
            Assert.Equal(14, page.DIB.Width);
            Assert.Equal(9, page.DIB.Height);
            Assert.Equal(50, Ink(page));
            Assert.Equal(0, page.DIB.GetPixelCopy(2, 2)[0]);

            // A page 75% ink is left alone at a bound of 80% and inverted at 50%.
            ImGearRasterPage dark = MakePage(20, 10, (x, y) => x < 15);
            ImGearIC.InvertBlackImage(dark, 80);
            Assert.Equal(150, Ink(dark));
            ImGearIC.InvertBlackImage(dark, 50);
            Assert.Equal(50, Ink(dark));

            // Two specks of at most 3 pixels across; the block is no noise.
            ImGearRasterPage specks = MakePage(30, 20, (x, y) => x == 3 && y == 3 || (x == 10 || x == 11) && y == 10 || x >= 20 && x < 26 && y >= 5 && y < 9);
            Assert.Equal(2, ImGearIC.CheckForNoise(specks, 3));

            ImGearException e = Assert.Throws<ImGearException>(() => ImGearIC.AutoCrop(new ImGearRasterPage(4, 4, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { 8 }, true)));
            Assert.Equal(ImGearErrorCodes.IP_FUNCTION_NOT_APPLICABLE_TO_DIB, e.ErrorCode);
        }

        [Fact]
        public void WhiteTextOnABlackBoxIsTurnedBlackOnWhite()
        {
            // Two white letters in a black box; the letters and a margin of 10 around them invert.
            ImGearRasterPage page = MakePage(120, 60, (x, y) =>
                x >= 10 && x < 100 && y >= 10 && y < 50 && !((x >= 30 && x < 42 || x >= 50 && x < 62) && y >= 22 && y < 38));
            ImGearIC.InvertWhiteText(page, 50, 20, 10);
            Assert.Equal(0, page.DIB.GetPixelCopy(35, 30)[0]);
            Assert.Equal(1, page.DIB.GetPixelCopy(25, 15)[0]);
            Assert.Equal(0, page.DIB.GetPixelCopy(15, 30)[0]);
            Assert.Equal(1, page.DIB.GetPixelCopy(5, 5)[0]);
        }

        [Fact]
        public void RoundPunchHolesDottedLinesAndRulesAreCleared()
        {
            // A round hole 21 pixels across, a square of the same size and a bar.
            ImGearRasterPage page = MakePage(100, 60, (x, y) =>
                (x - 15) * (x - 15) + (y - 15) * (y - 15) <= 110 || x >= 50 && x <= 70 && y >= 5 && y <= 25 || x >= 10 && x < 90 && y >= 45 && y < 48);
            ImGearICPunchHoleOptions holes = new ImGearICPunchHoleOptions();
            holes.Unit = ImGearICUnits.PIXEL;
            holes.MinDiameter = 10;
            holes.MaxDiameter = 30;
            ImGearIC.RemovePunchHoles(page, holes);
            Assert.Equal(1, page.DIB.GetPixelCopy(15, 15)[0]);
            Assert.Equal(21 * 21 + 80 * 3, Ink(page));

            // Six dots in a row make a dotted line; a lone dot lies on no line and stays.
            ImGearRasterPage dots = MakePage(80, 60, (x, y) =>
            {
                int dy = y - 20;
                int dx = (x - 5) % 10 - 5;
                bool onLine = x >= 10 && x < 65 && dx * dx + dy * dy <= 6;
                return onLine || (x - 30) * (x - 30) + (y - 50) * (y - 50) <= 6;
            });
            ImGearICDotLineOptions dotted = new ImGearICDotLineOptions();
            dotted.Unit = ImGearICUnits.PIXEL;
            dotted.MinDiameter = 3;
            dotted.MaxDiameter = 8;
            ImGearIC.RemoveDotLines(dots, dotted);
            Assert.Equal(21, Ink(dots));
            Assert.Equal(0, dots.DIB.GetPixelCopy(30, 50)[0]);

            // A rule 2 pixels thick with a stem standing on it, and a short bar: only the rule goes.
            ImGearRasterPage ruled = MakePage(120, 60, (x, y) =>
                x >= 5 && x < 115 && (y == 30 || y == 31) || x >= 50 && x < 53 && y >= 15 && y < 30 || x >= 20 && x < 40 && y == 50);
            ImGearICLineOptions lines = new ImGearICLineOptions();
            lines.Unit = ImGearICUnits.PIXEL;
            lines.MaxWidth = 5;
            lines.MinLength = 50;
            ImGearIC.RemoveLines(ruled, lines);
            Assert.Equal(45 + 20, Ink(ruled));
            Assert.Equal(1, ruled.DIB.GetPixelCopy(80, 30)[0]);
        }

        [Fact]
        public void ScannerBordersAreCleared()
        {
            // A dark strip down the left edge and a band along the top; the text block stays.
            ImGearRasterPage page = MakePage(100, 80, (x, y) => x < 6 || y < 4 && x >= 20 && x < 80 || x >= 40 && x <= 60 && y >= 30 && y <= 40);
            ImGearIC.CleanBorders(page, new ImGearICBorderOptions(10, 10, 10, 10, 5, 3));
            Assert.Equal(21 * 11, Ink(page));
            Assert.Equal(100, page.DIB.Width);
            Assert.Equal(0, page.DIB.GetPixelCopy(40, 30)[0]);
        }

        [Fact]
        public void UpsideDownLeftAlignedTextIsTurned()
        {
            // Right-aligned lines of words: a left-aligned page seen upside down.
            int[][] words = { new[] { 30, 40, 44, 54 }, new[] { 10, 20, 24, 34, 44, 54 }, new[] { 20, 30, 36, 54 } };
            ImGearRasterPage page = MakePage(60, 40, (x, y) =>
            {
                int line = (y - 4) / 10;
                if (y < 4 || line > 2 || (y - 4) % 10 > 5)
                {
                    return false;
                }
                for (int i = 0; i < words[line].Length; i += 2)
                {
                    if (x >= words[line][i] && x <= words[line][i + 1])
                    {
                        return true;
                    }
                }
                return false;
            });
            ImGearIC.TextAutoOrientation(page, ImGearICDocumentType.LEFT_ALIGNED);
            Assert.Equal(0, page.DIB.GetPixelCopy(5, 35)[0]);
            Assert.Equal(1, page.DIB.GetPixelCopy(54, 4)[0]);
        }
    }
}
