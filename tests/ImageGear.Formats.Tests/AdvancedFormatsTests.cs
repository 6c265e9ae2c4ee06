using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Formats.Tests
{
    public class AdvancedFormatsTests
    {
        static AdvancedFormatsTests()
        {
            ImGearFileFormats.Filters.Add(new IGB());
            ImGearFileFormats.Filters.Add(new PbmFormat());
            ImGearFileFormats.Filters.Add(new SgiFormat());
            ImGearFileFormats.Filters.Add(new PsdFormat());
            ImGearFileFormats.Filters.Add(new PsbFormat());
            ImGearFileFormats.Filters.Add(new ModcaFormat());
        }

        [Fact]
        public void XbmRoundTripKeepsEveryPixel()
        {
            ImGearRasterPage page = new ImGearRasterPage(11, 3, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 1 }, true);
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 11; x++)
                {
                    ((int[])page.DIB.GetRaster(y).Content)[x] = (x + y) % 3 == 0 ? 1 : 0;
                }
            }
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.XBM << 16));

            stream.Position = 0;
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(11, loaded.DIB.Width);
            for (int y = 0; y < 3; y++)
            {
                Assert.Equal((int[])page.DIB.GetRaster(y).Content, (int[])loaded.DIB.GetRaster(y).Content);
            }
        }

        [Fact]
        public void PbmRoundTripKeepsEveryGreySample()
        {
            ImGearRasterPage page = new ImGearRasterPage(7, 2, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            ImGearArrayRef row = page.DIB.GetRaster(1);
            ((byte[])row.Content)[row.Offset + 6] = 200;
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.PBM << 16));

            stream.Position = 0;
            Assert.Equal(ImGearFormats.PBM, ImGearFileFormats.Detect(stream).ID);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            ImGearArrayRef loadedRow = loaded.DIB.GetRaster(1);
            Assert.Equal(200, ((byte[])loadedRow.Content)[loadedRow.Offset + 6]);
            Assert.Equal(0, ((byte[])loadedRow.Content)[loadedRow.Offset + 5]);
        }

        [Fact]
        public void PlainPbmReadsUnseparatedBitsAndALastSampleWithNoSpaceAfterIt()
        {
            ImGearPage packed = ImGearFileFormats.LoadPage(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("P1\n4 1\n0110")), 0);
            ImGearPage spaced = ImGearFileFormats.LoadPage(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("P1\n4 1\n0 1 1 0\n")), 0);
            Assert.Equal((int[])spaced.DIB.GetRaster(0).Content, (int[])packed.DIB.GetRaster(0).Content);

            ImGearPage grey = ImGearFileFormats.LoadPage(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("P2\n2 1\n255\n7 200")), 0);
            ImGearArrayRef row = grey.DIB.GetRaster(0);
            Assert.Equal(200, ((byte[])row.Content)[row.Offset + 1]);
        }

        [Fact]
        public void SgiRoundTripKeepsEveryRgbSampleCompressedOrNot()
        {
            ImGearRasterPage page = new ImGearRasterPage(5, 2, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            ImGearArrayRef row = page.DIB.GetRaster(0);
            for (int i = 0; i < 15; i++)
            {
                ((byte[])row.Content)[row.Offset + i] = (byte)(i < 6 ? 9 : 17 * i);
            }
            foreach (ImGearCompressions compression in new[] { ImGearCompressions.NONE, ImGearCompressions.RLE })
            {
                MemoryStream stream = new MemoryStream();
                ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.SGI << 16 | (int)compression));

                stream.Position = 0;
                ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
                ImGearArrayRef loadedRow = loaded.DIB.GetRaster(0);
                for (int i = 0; i < 15; i++)
                {
                    Assert.Equal(((byte[])row.Content)[row.Offset + i], ((byte[])loadedRow.Content)[loadedRow.Offset + i]);
                }

                // Saved again with the other compression, the loaded page's file takes that one.
                MemoryStream resaved = new MemoryStream();
                ImGearFileFormats.SavePage((ImGearRasterPage)loaded, resaved, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.SGI << 16 | (int)(compression == ImGearCompressions.RLE ? ImGearCompressions.NONE : ImGearCompressions.RLE)));
                Assert.Equal(compression == ImGearCompressions.RLE ? 0 : 1, resaved.ToArray()[2]);
            }
        }

        [Fact]
        public void PsdAndPsbRoundTripKeepEveryRgbSampleRawOrPackBits()
        {
            ImGearRasterPage page = new ImGearRasterPage(9, 2, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            ImGearArrayRef row = page.DIB.GetRaster(1);
            for (int i = 0; i < 27; i++)
            {
                ((byte[])row.Content)[row.Offset + i] = (byte)(i < 12 ? 40 : 9 * i);
            }
            foreach (ImGearFormats format in new[] { ImGearFormats.PSD, ImGearFormats.PSB })
            {
                foreach (ImGearCompressions compression in new[] { ImGearCompressions.NONE, ImGearCompressions.PACKBITS })
                {
                    MemoryStream stream = new MemoryStream();
                    ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)format << 16 | (int)compression));

                    stream.Position = 0;
                    Assert.Equal(format, ImGearFileFormats.Detect(stream).ID);
                    ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
                    Assert.Equal(ImGearColorSpaceIDs.RGB, loaded.DIB.ColorSpace.Value);
                    ImGearArrayRef loadedRow = loaded.DIB.GetRaster(1);
                    for (int i = 0; i < 27; i++)
                    {
                        Assert.Equal(((byte[])row.Content)[row.Offset + i], ((byte[])loadedRow.Content)[loadedRow.Offset + i]);
                    }
                }
            }
        }

        [Fact]
        public void ModcaRoundTripKeepsEveryPixelInEachFaxCoding()
        {
            ImGearRasterPage page = new ImGearRasterPage(40, 6, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 1 }, true);
            for (int y = 0; y < 6; y++)
            {
                for (int x = 0; x < 40; x++)
                {
                    ((int[])page.DIB.GetRaster(y).Content)[x] = x > 3 * y && x < 30 - y ? 1 : 0;
                }
            }
            // The filter's id and compression numbers are another version's: 7 (the IMG filter's
            // here), 3 for Group 3 one-dimensional rows (after a leading end of line), 4 for Group 4 and
            // 14 for rows coded two-dimensionally after a first one-dimensional one.
            foreach (ImGearCompressions compression in new[] { (ImGearCompressions)3, (ImGearCompressions)4, (ImGearCompressions)14 })
            {
                MemoryStream stream = new MemoryStream();
                ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)(7 << 16 | (int)compression));

                stream.Position = 0;
                ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
                Assert.Equal(40, loaded.DIB.Width);
                for (int y = 0; y < 6; y++)
                {
                    Assert.Equal((int[])page.DIB.GetRaster(y).Content, (int[])loaded.DIB.GetRaster(y).Content);
                }
            }
        }

        [Fact]
        public void ModcaImageDataCountsAByteBeforeABlockOnceTowardItsRecord()
        {
            // Two blocks in a 9-byte record (the first block's own header is not counted), one
            // byte of other data between them, then a record with a third block.
            byte[] data = { 0xFE, 0x92, 0, 2, 1, 2, 0x00, 0xFE, 0x92, 0, 2, 3, 4, 0, 13, 0xD3, 0xEE, 0xFB, 0, 0, 0, 0xFE, 0x92, 0, 1, 5 };
            ImageGear.Formats.Advanced.NLB reader = new ImageGear.Formats.Advanced.NLB(new MemoryStream(data), XY.B, false, 65535, 9);
            for (int i = 1; i <= 5; i++)
            {
                Assert.Equal(i, reader.ReadByte());
            }
        }

        [Fact]
        public void InitialisersUnderTheEvaluationModuleRegisterTheirFilters()
        {
            // As the image processor's InitFormats runs them, behind the licence check that the
            // evaluation module answers.
            ImageGear.Evaluation.ImGearEvaluationManager.Mode = ImageGear.Evaluation.ImGearEvaluationMode.Watermark;
            ImageGear.Evaluation.ImGearEvaluationManager.Initialize();
            int before = ImGearFileFormats.Filters.Count;
            try
            {
                ImGearCameraRawFormats.Initialize();
                ImGearCommonFormats.Initialize();
                ImGearAdvancedFormats.Initialize();
            }
            finally
            {
                ImGearLicense.D(null);
            }
            // Five camera raw filters, eight common and nine advanced ones.
            Assert.Equal(before + 22, ImGearFileFormats.Filters.Count);
            Assert.Equal(ImGearFormats.PNG, ImGearFileFormats.Filters[before + 7].ID);
        }

        [Fact]
        public void InitializeWithoutLicenceOrEvaluationIsRefused()
        {
            ImGearException refused = Assert.Throws<ImGearException>(() => ImGearAdvancedFormats.Initialize());
            Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, refused.ErrorCode);
        }
    }
}
