using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// Pages of other depths than 8 bits saved through ImGearFileFormats, with the filters
    /// registered directly as ImGearCommonFormats.Initialize does after its licence check.
    /// </summary>
    public class DepthTests
    {
        static DepthTests()
        {
            ImGearFileFormats.Filters.Add(new GTB());
            ImGearFileFormats.Filters.Add(new MUB());
            ImGearFileFormats.Filters.Add(new ZWB());
            ImGearFileFormats.Filters.Add(new SgiFormat());
            ImGearFileFormats.Filters.Add(new PsdFormat());
            ImGearFileFormats.Filters.Add(new NVB());
        }

        private static ImGearRasterPage MakeBitonalPage(int width, int height)
        {
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 1 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < width; x++)
                {
                    SK.R(row.Content, row.Offset + x, (x * 7 + y * 3) % 5 < 2 ? 1 : 0);
                }
            }
            return page;
        }

        private static ImGearPage RoundTrip(ImGearRasterPage page, ImGearSavingFormats format)
        {
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, format);
            stream.Position = 0;
            return ImGearFileFormats.LoadPage(stream, 0);
        }

        [Theory]
        [InlineData(ImGearSavingFormats.TIF_LZW)]
        [InlineData(ImGearSavingFormats.TIF_UNCOMP)]
        [InlineData(ImGearSavingFormats.GIF)]
        public void BitonalRoundTripKeepsEveryPixel(ImGearSavingFormats format)
        {
            ImGearRasterPage page = MakeBitonalPage(37, 5);
            ImGearPage loaded = RoundTrip(page, format);
            Assert.Equal(new[] { 1 }, loaded.DIB.ChannelDepths);
            for (int y = 0; y < 5; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int x = 0; x < 37; x++)
                {
                    Assert.Equal((int)expected.Content.GetValue(expected.Offset + x), (int)actual.Content.GetValue(actual.Offset + x));
                }
            }
        }

        [Theory]
        [InlineData(ImGearFormats.SGI)]
        [InlineData(ImGearFormats.PSD)]
        public void BitonalPageIsWrittenAsBlackAndWhiteGreyWhereTheFormatHasNoOneBitLayout(ImGearFormats format)
        {
            // The bitonal rows hold an int a pixel; they reach the palette conversion as bytes.
            ImGearRasterPage page = MakeBitonalPage(11, 3);
            ImGearPage loaded = RoundTrip(page, (ImGearSavingFormats)((int)format << 16));
            Assert.Equal(ImGearColorSpaceIDs.Gy, loaded.DIB.ColorSpace.Value);
            for (int y = 0; y < 3; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int x = 0; x < 11; x++)
                {
                    Assert.Equal((int)expected.Content.GetValue(expected.Offset + x) * 255, ((byte[])actual.Content)[actual.Offset + x]);
                }
            }
        }

        [Theory]
        [InlineData(4, ImGearSavingFormats.TIF_LZW)]
        [InlineData(2, ImGearSavingFormats.TIF_LZW)]
        [InlineData(2, ImGearSavingFormats.GIF)]
        public void IndexedPageOfFewBitsKeepsItsIndicesAndColours(int depth, ImGearSavingFormats format)
        {
            // Samples of 2 and 4 bits are stored a byte each; TIFF writes 2-bit pages as 4-bit
            // ones, their palette filled up to 16 entries.
            ImGearRasterPage page = new ImGearRasterPage(11, 3, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { depth }, true);
            ImGearRGBQuad[] palette = new ImGearRGBQuad[1 << depth];
            for (int i = 0; i < palette.Length; i++)
            {
                palette[i] = new ImGearRGBQuad(15 * i, 200 - 9 * i, i % 2 * 100);
            }
            page.DIB.Palette = palette;
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 11; x++)
                {
                    ((byte[])page.DIB.GetRaster(y).Content)[page.DIB.GetRaster(y).Offset + x] = (byte)((x + 5 * y) % palette.Length);
                }
            }
            ImGearPage loaded = RoundTrip(page, format);
            Assert.Equal(ImGearColorSpaceIDs.I, loaded.DIB.ColorSpace.Value);
            for (int y = 0; y < 3; y++)
            {
                ImGearArrayRef row = loaded.DIB.GetRaster(y);
                for (int x = 0; x < 11; x++)
                {
                    int index = ((byte[])row.Content)[row.Offset + x];
                    Assert.Equal((x + 5 * y) % palette.Length, index);
                    Assert.Equal(palette[index].Red, loaded.DIB.Palette[index].Red);
                    Assert.Equal(palette[index].Green, loaded.DIB.Palette[index].Green);
                    Assert.Equal(palette[index].Blue, loaded.DIB.Palette[index].Blue);
                }
            }
        }

        [Theory]
        [InlineData(1, ImGearSavingFormats.JPG, 6)]
        [InlineData(2, ImGearSavingFormats.TIF_LZW, 0)]
        public void GreyIndexedPageWrittenAtAnotherDepthKeepsItsGreyLevels(int depth, ImGearSavingFormats format, int loss)
        {
            // The page's grey palette ramp: JPEG writes 8-bit levels, TIFF writes 2-bit pages at 4 bits.
            ImGearRasterPage page = new ImGearRasterPage(16, 8, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { depth }, true);
            int levels = 1 << depth;
            for (int y = 0; y < 8; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < 16; x++)
                {
                    SK.R(row.Content, row.Offset + x, x / 4 % levels);
                }
            }
            ImGearDIB loaded = RoundTrip(page, format).DIB;
            int full = (1 << loaded.ChannelDepths[0]) - 1;
            ImGearArrayRef actual = loaded.GetRaster(4);
            for (int x = 0; x < 16; x++)
            {
                int value = System.Convert.ToInt32(actual.Content.GetValue(actual.Offset + x));
                int grey = loaded.ColorSpace.Value == ImGearColorSpaceIDs.I ? loaded.Palette[value].Red : value * 255 / full;
                Assert.InRange(grey, page.DIB.Palette[x / 4 % levels].Red - loss, page.DIB.Palette[x / 4 % levels].Red + loss);
            }
        }

        [Theory]
        [InlineData(ImGearSavingFormats.BMP)]
        [InlineData(ImGearSavingFormats.GIF)]
        public void SixteenBitGreyPageKeepsTheHighBytesInAnEightBitFormat(ImGearSavingFormats format)
        {
            ImGearRasterPage page = new ImGearRasterPage(6, 2, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 16 }, true);
            for (int x = 0; x < 6; x++)
            {
                ((short[])page.DIB.GetRaster(1).Content)[page.DIB.GetRaster(1).Offset + x] = unchecked((short)(0x2A17 * x + 0x00F0));
            }
            ImGearPage loaded = RoundTrip(page, format);
            Assert.Equal(new[] { 8 }, loaded.DIB.ChannelDepths);
            ImGearArrayRef row = loaded.DIB.GetRaster(1);
            for (int x = 0; x < 6; x++)
            {
                // Above 0x7FFF the short holds a negative number: its high byte still comes through.
                Assert.Equal((0x2A17 * x + 0x00F0) >> 8, ((byte[])row.Content)[row.Offset + x]);
            }
        }

        [Fact]
        public void SignedSixteenBitGreyPageIsOffsetToUnsignedBeforeItsHighBytesAreKept()
        {
            ImGearRasterPage page = new ImGearRasterPage(4, 1, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 16 }, true);
            page.DIB.Signed = true;
            short[] samples = { -32768, -1, 0, 32767 };
            System.Array.Copy(samples, 0, (short[])page.DIB.GetRaster(0).Content, page.DIB.GetRaster(0).Offset, 4);
            ImGearArrayRef row = RoundTrip(page, ImGearSavingFormats.BMP).DIB.GetRaster(0);
            Assert.Equal(new byte[] { 0, 127, 128, 255 }, new[] { ((byte[])row.Content)[row.Offset], ((byte[])row.Content)[row.Offset + 1], ((byte[])row.Content)[row.Offset + 2], ((byte[])row.Content)[row.Offset + 3] });
        }
    }
}
