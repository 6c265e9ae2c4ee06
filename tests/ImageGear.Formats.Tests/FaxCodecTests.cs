using A;
using ImageGear.Core;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// The CCITT codecs that the TIFF filter hands its bitonal strips to, called directly.
    /// </summary>
    public class FaxCodecTests
    {
        [Fact]
        public void Group4RowsDecodeToTheEncodedPixels()
        {
            // Change lists: element 0 the used length, then change positions ending with the width.
            int width = 40;
            int[][] changes =
            {
                new[] { 6, 3, 10, width, width, width },
                new[] { 8, 0, 4, 12, 39, width, width, width },
                new[] { 4, width, width, width },
                WN.U(Alternating(width), 0, width),
            };
            FH data = FH.DC();
            QTB encoder = new QTB(data, false, false, width);
            encoder.Q();
            for (int y = 0; y < changes.Length; y++)
            {
                encoder.S(data, changes[y], width, y == changes.Length - 1);
            }
            encoder.R();
            int length = (int)data.PB;
            data.PB = 0;

            WY dib = new WY(width, changes.Length, new ImGearColorSpace(ImGearColorSpaceIDs.I), false);
            new XZB(false, false).M(data, length, dib, changes.Length, 0);

            for (int y = 0; y < changes.Length; y++)
            {
                Assert.Equal(WN.T(changes[y], width), dib.F[y]);
            }
            Assert.Equal(1, dib.F[0][3]);
            Assert.Equal(0, dib.F[0][10]);
            Assert.Equal(1, dib.F[1][0]);
            Assert.Equal(0, dib.F[1][39]);
        }

        /// <summary>A row whose every pixel differs from the last: the longest change list.</summary>
        private static int[] Alternating(int width)
        {
            int[] row = new int[width];
            for (int x = 0; x < width; x++)
            {
                row[x] = x & 1;
            }
            return row;
        }
    }
}
