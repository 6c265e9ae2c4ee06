using System.IO;
using System.Linq;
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
        public void DeflateRoundTripKeepsEveryRowOfEveryStrip()
        {
            // Larger than one strip: each strip's rows follow on from the last strip's.
            ImGearRasterPage page = new ImGearRasterPage(240, 160, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            for (int y = 0; y < 160; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < 240; x++)
                {
                    ((byte[])row.Content)[row.Offset + x] = (byte)(y + x);
                }
            }
            ImGearPage loaded = RoundTrip(page, ImGearSavingFormats.TIF_DEFLATE);
            Assert.Equal(160, loaded.DIB.Height);
            for (int y = 0; y < 160; y++)
            {
                ImGearArrayRef actual = loaded.DIB.GetRaster(y);
                Assert.Equal((byte)y, ((byte[])actual.Content)[actual.Offset]);
                Assert.Equal((byte)(y + 239), ((byte[])actual.Content)[actual.Offset + 239]);
            }
        }

        [Fact]
        public void TagsOfThePageMetadataAreWrittenAndReadBackButNotItsTileLayout()
        {
            ImGearRasterPage page = new ImGearRasterPage(9, 4, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            byte[] artist = System.Text.Encoding.ASCII.GetBytes("Dr. Ames\0");
            ImGearMetadataTree tiff = new ImGearMetadataTree(ImGearMetadataFormats.TIFF, 0);
            tiff.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)ImGearTIFTagIDs.ARTIST, artist, ImGearNativeDataTypes.BYTE, false));
            tiff.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)ImGearTIFTagIDs.TILE_WIDTH, 16, ImGearNativeDataTypes.LONG, false));
            page.Metadata.Child = tiff;
            ImGearPage loaded = RoundTrip(page, ImGearSavingFormats.TIF_LZW);
            ImGearMetadataTree read = (ImGearMetadataTree)loaded.Metadata.Child;
            Assert.Equal(ImGearMetadataFormats.TIFF, read.Format);
            Assert.Equal(artist, read.Children.L(ImGearTIFTagIDs.ARTIST).Data);
            Assert.Equal(9, System.Convert.ToInt32(read.Children.L(ImGearTIFTagIDs.IMAGE_WIDTH).Data));
            // The save time in TIFF's own form, "YYYY:MM:DD HH:MM:SS".
            Assert.Matches(@"^\d{4}:\d\d:\d\d \d\d:\d\d:\d\d$", (string)read.Children.L(ImGearTIFTagIDs.DATE_TIME).Data);
            // The strips are the encoder's own layout: an old tile width is not copied.
            Assert.Null(read.Children.L(ImGearTIFTagIDs.TILE_WIDTH));
        }

        /// <summary>
        /// A file of a 2x2 grey page whose pixels are at pixels: the directories one after another
        /// from offset 8 (the first is IFD0, given its entries beyond the page's own), then data.
        /// </summary>
        private static Stream GreyFile(int pixels, byte[] data, int[][] ifd0, params int[][][] directories)
        {
            BinaryWriter file = new BinaryWriter(new MemoryStream());
            file.Write(new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 });
            int[][] page = { new[] { 256, 3, 1, 2 }, new[] { 257, 3, 1, 2 }, new[] { 258, 3, 1, 8 }, new[] { 259, 3, 1, 1 },
                new[] { 262, 3, 1, 1 }, new[] { 273, 4, 1, pixels }, new[] { 279, 4, 1, 4 } };
            foreach (int[][] directory in new[] { page.Concat(ifd0).ToArray() }.Concat(directories))
            {
                file.Write((short)directory.Length);
                foreach (int[] entry in directory)
                {
                    file.Write((short)entry[0]);
                    file.Write((short)entry[1]);
                    file.Write(entry[2]);
                    file.Write(entry[3]);
                }
                file.Write(0);
            }
            file.Write(data);
            file.BaseStream.Position = 0;
            return file.BaseStream;
        }

        [Fact]
        public void ExifGpsAndIptcOfAFileAreReadAsTheirTreesAndWrittenBack()
        {
            // IFD0 at 8 points to an EXIF directory at 134 and a GPS directory at 152, each with
            // one entry held in place; the pixels follow at 170, then the IPTC records (big-endian
            // lengths: record version 4, object name "Test").
            Stream file = GreyFile(170, new byte[] { 1, 2, 3, 4, 0x1C, 2, 0, 0, 2, 0, 4, 0x1C, 2, 5, 0, 4, (byte)'T', (byte)'e', (byte)'s', (byte)'t' },
                new[] { new[] { 33723, 7, 16, 174 }, new[] { 34665, 4, 1, 134 }, new[] { 34853, 4, 1, 152 } },
                new[] { new[] { 36867, 2, 4, 0x333231 } }, new[] { new[] { 1, 2, 2, 'S' } });
            ImGearPage page = ImGearFileFormats.LoadPage(file, 0);
            Assert.Equal(ImGearMetadataFormats.EXIF, ((ImGearMetadataTree)page.Metadata.Child).Children.M(ImGearEXIFTagIDs.EXIF_IFD).Format);
            // Saved again, the page keeps them: the EXIF directory is brought up to the page.
            for (int pass = 0; pass < 2; pass++)
            {
                ImGearMetadataTree tiff = (ImGearMetadataTree)page.Metadata.Child;
                Assert.Equal("123", tiff.Children.M(ImGearEXIFTagIDs.EXIF_IFD).Children.L(36867).Data);
                Assert.Equal("S", tiff.Children.M(ImGearEXIFGPSTagIDs.GPS_IFD).Children.L(ImGearEXIFGPSTagIDs.LatitudeReference).Data);
                Assert.Equal("Test", tiff.Children.M(ImGearTIFTagIDs.IPTC, 2).Children.L(5).Data);
                page = RoundTrip((ImGearRasterPage)page, ImGearSavingFormats.TIF_LZW);
            }
        }

        [Fact]
        public void TagAfterTheIptcTreeIsWrittenAndThePageKeepsItsIptc()
        {
            Stream file = GreyFile(110, new byte[] { 1, 2, 3, 4, 0x1C, 2, 5, 0, 4, (byte)'T', (byte)'e', (byte)'s', (byte)'t' },
                new[] { new[] { 33723, 7, 9, 114 } });
            ImGearPage page = ImGearFileFormats.LoadPage(file, 0);
            ImGearMetadataTree tiff = (ImGearMetadataTree)page.Metadata.Child;
            byte[] artist = System.Text.Encoding.ASCII.GetBytes("Dr. Ames\0");
            tiff.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)ImGearTIFTagIDs.ARTIST, artist, ImGearNativeDataTypes.BYTE, false));
            ImGearMetadataTree read = (ImGearMetadataTree)RoundTrip((ImGearRasterPage)page, ImGearSavingFormats.TIF_LZW).Metadata.Child;
            Assert.Equal(artist, read.Children.L(ImGearTIFTagIDs.ARTIST).Data);
            Assert.Equal("Test", read.Children.M(ImGearTIFTagIDs.IPTC, 2).Children.L(5).Data);
            Assert.Equal("Test", tiff.Children.M(ImGearTIFTagIDs.IPTC, 2).Children.L(5).Data);
        }

        [Fact]
        public void IptcDatasetsLongerThanTheTwoByteLengthAreWrittenInTheExtendedForm()
        {
            // Caption and keyword past 32767 bytes, each with a 4-byte extended length, then the
            // object name.
            byte[] iptc = new byte[] { 0x1C, 2, 120, 0x80, 4, 0, 0, 0x80, 0xE8 }.Concat(Enumerable.Repeat((byte)'a', 33000))
                .Concat(new byte[] { 0x1C, 2, 25, 0x80, 4, 0, 0, 0x9C, 0x40 }).Concat(Enumerable.Repeat((byte)'b', 40000))
                .Concat(new byte[] { 0x1C, 2, 5, 0, 4, (byte)'T', (byte)'e', (byte)'s', (byte)'t' }).ToArray();
            Stream file = GreyFile(110, new byte[] { 1, 2, 3, 4 }.Concat(iptc).ToArray(), new[] { new[] { 33723, 7, iptc.Length, 114 } });
            ImGearPage page = ImGearFileFormats.LoadPage(file, 0);
            for (int pass = 0; pass < 2; pass++)
            {
                ImGearMetadataTree record = ((ImGearMetadataTree)page.Metadata.Child).Children.M(ImGearTIFTagIDs.IPTC, 2);
                Assert.Equal(33000, ((string)record.Children.L(120).Data).Length);
                Assert.Equal(40000, ((string)record.Children.L(25).Data).Length);
                Assert.Equal("Test", record.Children.L(5).Data);
                page = RoundTrip((ImGearRasterPage)page, ImGearSavingFormats.TIF_LZW);
            }
        }

        [Fact]
        public void XmpPacketIsParsedWhenTheLoadOptionsAskAndWrittenBack()
        {
            byte[] packet = System.Text.Encoding.UTF8.GetBytes("<x:xmpmeta xmlns:x='adobe:ns:meta/'><rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#'>"
                + "<rdf:Description rdf:about='' xmlns:dc='http://purl.org/dc/elements/1.1/'><dc:format>image/png</dc:format></rdf:Description></rdf:RDF></x:xmpmeta>");
            Stream file = GreyFile(110, new byte[] { 1, 2, 3, 4 }.Concat(packet).ToArray(),
                new[] { new[] { 700, 1, packet.Length, 114 } });
            ImGearLoadOptions parse = new ImGearLoadOptions { ParseXMP = true };
            Assert.IsType<ImGearMetadataLeaf>(((ImGearMetadataTree)ImGearFileFormats.LoadPage(file, 0).Metadata.Child).Children.LookUp(700));
            ImGearPage page = ImGearFileFormats.LoadPage(file, 0, parse);
            for (int pass = 0; pass < 2; pass++)
            {
                ImGearMetadataTree xmp = ((ImGearMetadataTree)page.Metadata.Child).Children.M(ImGearTIFTagIDs.XMP);
                ImGearMetadataTree format = xmp.Children.M(1, 5, 6);
                Assert.Equal("dc:format", format.Name);
                // A save sets the format entry to the MIME type of the format saved.
                Assert.Equal(pass == 0 ? "image/png" : ImGearFileFormats.Filters.Get(ImGearFormats.TIFF).MIMEType, format.Children.L(ImGearXMPTagIDs.Value).Data);
                MemoryStream saved = new MemoryStream();
                ImGearFileFormats.SavePage(page, saved, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW);
                page = ImGearFileFormats.LoadPage(saved, 0, parse);
            }
        }

        [Fact]
        public void XmpLanguageOfAnAltItemAndFieldsOfAStructAreKeptThroughASave()
        {
            byte[] packet = System.Text.Encoding.UTF8.GetBytes("<x:xmpmeta xmlns:x='adobe:ns:meta/'><rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#'>"
                + "<rdf:Description rdf:about='' xmlns:dc='http://purl.org/dc/elements/1.1/' xmlns:ex='http://example.org/ex/'>"
                + "<dc:title><rdf:Alt><rdf:li xml:lang='fr'>Radio</rdf:li></rdf:Alt></dc:title>"
                + "<ex:scan rdf:parseType='Resource'><ex:dose>12</ex:dose></ex:scan></rdf:Description></rdf:RDF></x:xmpmeta>");
            Stream file = GreyFile(110, new byte[] { 1, 2, 3, 4 }.Concat(packet).ToArray(),
                new[] { new[] { 700, 1, packet.Length, 114 } });
            MemoryStream saved = new MemoryStream();
            ImGearFileFormats.SavePage(ImGearFileFormats.LoadPage(file, 0, new ImGearLoadOptions { ParseXMP = true }), saved, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW);
            ImGearMetadataLeaf written = (ImGearMetadataLeaf)((ImGearMetadataTree)ImGearFileFormats.LoadPage(saved, 0).Metadata.Child).Children.LookUp(700);
            string text = System.Text.Encoding.UTF8.GetString((byte[])written.Data);
            Assert.Contains("xml:lang=\"fr\"", text);
            Assert.Contains(">12</ex:dose>", text);
        }

        [Fact]
        public void DocumentSavedPageByPageReadsBackInOrderWithItsPageNumbers()
        {
            ImGearDocument document = new ImGearDocument();
            for (int i = 0; i < 3; i++)
            {
                ImGearRasterPage page = new ImGearRasterPage(5 + i, 3, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
                ImGearArrayRef row = page.DIB.GetRaster(1);
                ((byte[])row.Content)[row.Offset + 2] = (byte)(10 * i + 1);
                document.Pages.Add(page);
            }
            // Each page after the first is appended to the file the stream holds.
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SaveDocument(document, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW, null);
            stream.Position = 0;
            Assert.Equal(3, ImGearFileFormats.GetPageCount(stream, ImGearFormats.UNKNOWN));
            ImGearDocument loaded = ImGearFileFormats.LoadDocument(stream, 0, -1);
            Assert.Equal(3, loaded.Pages.Count);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(5 + i, loaded.Pages[i].DIB.Width);
                ImGearArrayRef row = loaded.Pages[i].DIB.GetRaster(1);
                Assert.Equal(10 * i + 1, ((byte[])row.Content)[row.Offset + 2]);
                // Every page's PageNumber is rewritten to (index, total) as the file grows.
                ImGearMetadataTree tags = (ImGearMetadataTree)loaded.Pages[i].Metadata.Child;
                System.Array numbers = (System.Array)tags.Children.L(ImGearTIFTagIDs.PAGE_NUMBER).Data;
                Assert.Equal(i, System.Convert.ToInt32(numbers.GetValue(0)));
                Assert.Equal(3, System.Convert.ToInt32(numbers.GetValue(1)));
            }
        }

        [Fact]
        public void PlanarRgbOf32BitSamplesIsReadIntoEveryPixel()
        {
            // A 2x2 page, one strip a plane (PlanarConfiguration 2); sample c of pixel p is
            // 1000 (c + 1) + p.
            BinaryWriter file = new BinaryWriter(new MemoryStream());
            file.Write(new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 });
            int[][] entries = { new[] { 256, 3, 1, 2 }, new[] { 257, 3, 1, 2 }, new[] { 258, 3, 3, 134 }, new[] { 259, 3, 1, 1 },
                new[] { 262, 3, 1, 2 }, new[] { 273, 4, 3, 140 }, new[] { 277, 3, 1, 3 }, new[] { 278, 3, 1, 2 },
                new[] { 279, 4, 3, 152 }, new[] { 284, 3, 1, 2 } };
            file.Write((short)entries.Length);
            foreach (int[] entry in entries)
            {
                file.Write((short)entry[0]);
                file.Write((short)entry[1]);
                file.Write(entry[2]);
                file.Write(entry[3]);
            }
            file.Write(0);
            file.Write(new short[] { 32, 32, 32 }.SelectMany(System.BitConverter.GetBytes).ToArray());
            file.Write(new[] { 164, 180, 196, 16, 16, 16 }.SelectMany(System.BitConverter.GetBytes).ToArray());
            for (int c = 0; c < 3; c++)
            {
                for (int p = 0; p < 4; p++)
                {
                    file.Write(1000 * (c + 1) + p);
                }
            }
            file.BaseStream.Position = 0;
            ImGearPage page = ImGearFileFormats.LoadPage(file.BaseStream, 0);
            for (int y = 0; y < 2; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int i = 0; i < 6; i++)
                {
                    Assert.Equal(1000 * (i % 3 + 1) + 2 * y + i / 3, ((int[])row.Content)[row.Offset + i]);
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

        [Fact]
        public void FaxCompatibleG3IsCodedWithTheFillBitsItsOptionsTagClaims()
        {
            ImGearRasterPage page = new ImGearRasterPage(2432, 6, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 1 }, true);
            for (int y = 0; y < 6; y++)
            {
                for (int x = 0; x < 2432; x++)
                {
                    ((int[])page.DIB.GetRaster(y).Content)[x] = (x / (y + 2)) % 2;
                }
            }
            GTB filter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
            GTB.ZSB options = (GTB.ZSB)filter.MO();
            options.X = true;
            MemoryStream stream = new MemoryStream();
            filter.BP(page, FH.ZB(stream), 0, ImGearCompressions.CCITT_G3, ImGearSavingModes.OVERWRITE, null, options);
            stream.Position = 0;
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            ImGearMetadataTree tags = (ImGearMetadataTree)loaded.Metadata.Child;
            Assert.Equal(4, System.Convert.ToInt32(tags.Children.L(ImGearTIFTagIDs.T4_OPTIONS).Data));
            // With fill bits every end-of-line code (eleven 0s, then 1) ends on a byte boundary.
            string bits = string.Concat(stream.ToArray().Skip(System.Convert.ToInt32(tags.Children.L(ImGearTIFTagIDs.STRIP_OFFSETS).Data))
                .Take(System.Convert.ToInt32(tags.Children.L(ImGearTIFTagIDs.STRIP_BYTE_COUNTS).Data)).Select(b => System.Convert.ToString(b, 2).PadLeft(8, '0')));
            for (int i = bits.IndexOf("000000000001"); i >= 0; i = bits.IndexOf("000000000001", i + 1))
            {
                Assert.Equal(0, (i + 12) % 8);
            }
            for (int y = 0; y < 6; y++)
            {
                Assert.Equal((int[])page.DIB.GetRaster(y).Content, (int[])loaded.DIB.GetRaster(y).Content);
            }
        }
    }
}
