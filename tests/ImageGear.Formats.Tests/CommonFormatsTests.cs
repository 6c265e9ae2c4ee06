using System.IO;
using System.Linq;
using System.IO.Compression;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

// The tests register their filters in the one process-wide ImGearFileFormats.Filters list: they run one
// at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
            ImGearFileFormats.Filters.Add(new MUB());
            ImGearFileFormats.Filters.Add(new ESB());
            ImGearFileFormats.Filters.Add(new VVB());
            ImGearFileFormats.Filters.Add(new YZB());
            ImGearFileFormats.Filters.Add(new MWB());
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
        public void GreyPageIsSavedAsBmpIndicesOverAGreyPalette()
        {
            ImGearRasterPage page = new ImGearRasterPage(6, 2, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            for (int i = 0; i < 6; i++)
            {
                ((byte[])page.DIB.GetRaster(1).Content)[page.DIB.GetRaster(1).Offset + i] = (byte)(40 * i + 3);
            }
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);

            stream.Position = 0;
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(203, ((byte[])loaded.DIB.GetRaster(1).Content)[loaded.DIB.GetRaster(1).Offset + 5]);
            Assert.Equal(203, loaded.DIB.Palette[203].Red);
            Assert.Equal(203, loaded.DIB.Palette[203].Blue);
        }

        [Fact]
        public void BmpWithTheCoreHeaderFindsItsPixelsPastThreeBytePaletteEntries()
        {
            ImGearRasterPage page = new ImGearRasterPage(6, 2, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            for (int i = 0; i < 6; i++)
            {
                ((byte[])page.DIB.GetRaster(1).Content)[page.DIB.GetRaster(1).Offset + i] = (byte)(40 * i + 3);
            }
            // Header type 0 is the 12-byte core header, whose palette entries have no reserved byte.
            ImGearControlParameter headerType = ImGearFileFormats.Filters.Get(ImGearFormats.BMP).Parameters.GetByName("ReverseScanOrder");
            MemoryStream stream = new MemoryStream();
            headerType.Value = 0;
            try
            {
                ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
            }
            finally
            {
                headerType.Value = 1;
            }

            stream.Position = 0;
            ImGearArrayRef row = ImGearFileFormats.LoadPage(stream, 0).DIB.GetRaster(1);
            Assert.Equal(new byte[] { 3, 43, 83, 123, 163, 203 }, ((byte[])row.Content).Skip(row.Offset).Take(6).ToArray());
        }

        [Fact]
        public void BmpRunLengthRunPastTheRowEndGoesOnInTheNextRow()
        {
            // A 4x3 8-bit run-length file with a two-entry palette: one run of 12 pixels of index 1,
            // then end of line and end of bitmap.
            byte[] file = { (byte)'B', (byte)'M', 68, 0, 0, 0, 0, 0, 0, 0, 62, 0, 0, 0,
                40, 0, 0, 0, 4, 0, 0, 0, 3, 0, 0, 0, 1, 0, 8, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 0, 0, 0, 0, 0, 0, 0,
                0, 0, 0, 0, 255, 255, 255, 0,
                12, 1, 0, 0, 0, 1 };
            ImGearPage loaded = ImGearFileFormats.LoadPage(new MemoryStream(file), 0);
            for (int y = 0; y < 3; y++)
            {
                ImGearArrayRef row = loaded.DIB.GetRaster(y);
                Assert.Equal(new byte[] { 1, 1, 1, 1 }, ((byte[])row.Content).Skip(row.Offset).Take(4).ToArray());
            }
        }

        [Fact]
        public void BmpFourBitRunLengthSkipFromAnOddPixelKeepsThePixelsAroundIt()
        {
            // An 8x1 4-bit run-length file with an eight-entry palette: one pixel of index 5, a skip
            // of 3, four pixels of index 7, then end of line and end of bitmap.
            byte[] file = new byte[98];
            byte[] header = { (byte)'B', (byte)'M', 98, 0, 0, 0, 0, 0, 0, 0, 86, 0, 0, 0,
                40, 0, 0, 0, 8, 0, 0, 0, 1, 0, 0, 0, 1, 0, 4, 0, 2, 0, 0, 0, 12, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 8, 0, 0, 0, 0, 0, 0, 0 };
            header.CopyTo(file, 0);
            new byte[] { 1, 0x50, 0, 2, 3, 0, 4, 0x77, 0, 0, 0, 1 }.CopyTo(file, 86);
            ImGearArrayRef row = ImGearFileFormats.LoadPage(new MemoryStream(file), 0).DIB.GetRaster(0);
            Assert.Equal(new byte[] { 5, 0, 0, 0, 7, 7, 7, 7 }, ((byte[])row.Content).Skip(row.Offset).Take(8).ToArray());
        }

        [Fact]
        public void BmpThirtyTwoBitBitfieldsTakeEachChannelFromItsMask()
        {
            // A 2x1 file whose masks put red in the first byte of each pixel and blue in the third.
            byte[] file = { (byte)'B', (byte)'M', 74, 0, 0, 0, 0, 0, 0, 0, 66, 0, 0, 0,
                40, 0, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 1, 0, 32, 0, 3, 0, 0, 0, 8, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
                255, 0, 0, 0, 0, 255, 0, 0, 0, 0, 255, 0,
                10, 20, 30, 0, 40, 50, 60, 0 };
            ImGearArrayRef row = ImGearFileFormats.LoadPage(new MemoryStream(file), 0).DIB.GetRaster(0);
            Assert.Equal(new byte[] { 10, 20, 30, 40, 50, 60 }, ((byte[])row.Content).Skip(row.Offset).Take(6).ToArray());
        }

        [Fact]
        public void CmykPageIsConvertedToRgbRowsForBmp()
        {
            // Ten pixels: the converted rows are padded to whole four bytes as the BMP rows are.
            ImGearRasterPage page = new ImGearRasterPage(10, 1, new ImGearColorSpace(ImGearColorSpaceIDs.CMYK), new[] { 8, 8, 8, 8 }, true);
            byte[] cmyk = { 74, 104, 134, 164 };
            System.Array.Copy(cmyk, 0, (byte[])page.DIB.GetRaster(0).Content, page.DIB.GetRaster(0).Offset + 36, 4);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);

            stream.Position = 0;
            ImGearArrayRef row = ImGearFileFormats.LoadPage(stream, 0).DIB.GetRaster(0);
            // Each colour is its ink and the black taken off white: (255 - 74) * (255 - 164) / 255 for red.
            Assert.Equal(new byte[] { 65, 54, 43 }, ((byte[])row.Content).Skip(row.Offset + 27).Take(3).ToArray());
        }

        [Fact]
        public void GifRoundTripKeepsEveryIndexAndThePalette()
        {
            ImGearRasterPage page = new ImGearRasterPage(37, 5, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
            ImGearRGBQuad[] palette = new ImGearRGBQuad[256];
            for (int i = 0; i < 256; i++)
            {
                palette[i] = new ImGearRGBQuad(i, 255 - i, i / 2);
            }
            page.DIB.Palette = palette;
            for (int y = 0; y < 5; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < 37; x++)
                {
                    ((byte[])row.Content)[row.Offset + x] = (byte)(x < 20 ? 7 : x * y * 13);
                }
            }
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.GIF);

            stream.Position = 0;
            Assert.Equal(ImGearFormats.GIF, ImGearFileFormats.Detect(stream).ID);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(palette[200].Green, loaded.DIB.Palette[200].Green);
            for (int y = 0; y < 5; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int x = 0; x < 37; x++)
                {
                    Assert.Equal(((byte[])expected.Content)[expected.Offset + x], ((byte[])actual.Content)[actual.Offset + x]);
                }
            }
        }

        [Fact]
        public void GifMetadataUpdateReplacesTheCommentBeforeTheFirstImage()
        {
            // One white pixel, its comment "old" before the image.
            byte[] gif = { 71, 73, 70, 56, 57, 97, 1, 0, 1, 0, 0x80, 0, 0, 0, 0, 0, 255, 255, 255,
                0x21, 0xFE, 3, (byte)'o', (byte)'l', (byte)'d', 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0, 0x3B };
            ImGearMetadataHead metadata = ImGearFileFormats.LoadPage(new MemoryStream(gif), 0).Metadata;
            ((ImGearMetadataTree)metadata.Child).Children.L(ImGearGIFTagIDs.gifeHeaderExtension).Data = "new";
            MemoryStream updated = new MemoryStream();
            new MUB().FO(FH.ZB(new MemoryStream(gif)), FH.ZB(updated), metadata, 0);

            updated.Position = 0;
            ImGearMetadataTree tree = (ImGearMetadataTree)ImGearFileFormats.LoadPage(updated, 0).Metadata.Child;
            Assert.Equal("new", tree.Children.L(ImGearGIFTagIDs.gifeHeaderExtension).Data);
            Assert.Equal(gif.Length, updated.Length);
        }

        [Fact]
        public void GifSecondPageIsFoundPastTheFirstPagesPlainText()
        {
            // A 1x1 page with a text "hi" before it, then a 2x1 page.
            byte[] gif = { 71, 73, 70, 56, 57, 97, 2, 0, 1, 0, 0x80, 0, 0, 0, 0, 0, 255, 255, 255,
                0x21, 1, 12, 0, 0, 0, 0, 2, 0, 1, 0, 1, 1, 0, 1, 2, (byte)'h', (byte)'i', 0,
                0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0, 0x2C, 0, 0, 0, 0, 2, 0, 1, 0, 0, 2, 2, 4, 10, 0, 0x3B };

            Assert.Equal(2, ImGearFileFormats.LoadPage(new MemoryStream(gif), 1).DIB.Width);
        }

        [Fact]
        public void SunRasterRunLengthRoundTripKeepsEveryRgbSample()
        {
            // Row 0 is one long run of 0x80 bytes, longer than a run can say; row 1 has no runs.
            ImGearRasterPage page = MakeRgbPage(300, 2);
            ImGearArrayRef first = page.DIB.GetRaster(0);
            for (int i = 0; i < 900; i++)
            {
                ((byte[])first.Content)[first.Offset + i] = 0x80;
            }
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.RAS << 16 | (int)ImGearCompressions.RLE));

            stream.Position = 0;
            Assert.Equal(ImGearFormats.RAS, ImGearFileFormats.Detect(stream).ID);
            Assert.True(stream.Length < 32 + 2 * 900);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(300, loaded.DIB.Width);
            for (int y = 0; y < 2; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                for (int i = 0; i < 900; i++)
                {
                    Assert.Equal(((byte[])expected.Content)[expected.Offset + i], ((byte[])actual.Content)[actual.Offset + i]);
                }
            }
        }

        [Fact]
        public void PngSaveWritesEveryRgbSampleAsOneZlibStream()
        {
            // The chunk names come from the encrypted string table, which this build lacks, so a
            // saved PNG is checked here through its image data chunk, the second one.
            ImGearRasterPage page = MakeRgbPage(300, 40);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PNG);

            stream.Position = 0;
            Assert.Equal(ImGearFormats.PNG, ImGearFileFormats.Detect(stream).ID);
            byte[] file = stream.ToArray();
            int headerLength = file[8] << 24 | file[9] << 16 | file[10] << 8 | file[11];
            int dataStart = 8 + 12 + headerLength;
            int dataLength = file[dataStart] << 24 | file[dataStart + 1] << 16 | file[dataStart + 2] << 8 | file[dataStart + 3];
            Assert.Equal(0x78, file[dataStart + 8]);
            MemoryStream rows = new MemoryStream();
            using (DeflateStream inflater = new DeflateStream(new MemoryStream(file, dataStart + 10, dataLength - 6), CompressionMode.Decompress))
            {
                inflater.CopyTo(rows);
            }
            byte[] pixels = rows.ToArray();
            Assert.Equal(40 * 901, pixels.Length);
            for (int y = 0; y < 40; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                Assert.Equal(0, pixels[y * 901]);
                for (int i = 0; i < 900; i++)
                {
                    Assert.Equal(((byte[])expected.Content)[expected.Offset + i], pixels[y * 901 + 1 + i]);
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
