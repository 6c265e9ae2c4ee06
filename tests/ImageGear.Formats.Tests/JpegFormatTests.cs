using System;
using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// The JPEG filter, registered directly as ImGearCommonFormats.Initialize does after its
    /// licence check, saved and read back through ImGearFileFormats.
    /// </summary>
    public class JpegFormatTests
    {
        /// <summary>A 16x16 progressive JPEG (yellow at the top to blue at the bottom) made by another encoder.</summary>
        private const string ProgressiveFile = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAMCAgMCAgMDAwMEAwMEBQgFBQQEBQoHBwYIDAoMDAsKCwsNDhIQDQ4RDgsLEBYQERMUFRUVDA8XGBYUGBIUFRT/2wBDAQMEBAUEBQkFBQkUDQsNFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBQUFBT/wgARCAAQABADAREAAhEBAxEB/8QAFgABAQEAAAAAAAAAAAAAAAAAAAcI/8QAGAEBAAMBAAAAAAAAAAAAAAAAAAQFBwj/2gAMAwEAAhADEAAAAaLkc4Zz62oh/8QAFRABAQAAAAAAAAAAAAAAAAAAABX/2gAIAQEAAQUCvLy8vP/EABURAQEAAAAAAAAAAAAAAAAAAAAT/9oACAEDAQE/AbLLLP/EABYRAAMAAAAAAAAAAAAAAAAAAAAWYv/aAAgBAgEBPwFYkWJFiRYk/8QAFRABAQAAAAAAAAAAAAAAAAAAADL/2gAIAQEABj8CpSlP/8QAFhAAAwAAAAAAAAAAAAAAAAAAABHw/9oACAEBAAE/IYZDIZDP/9oADAMBAAIAAwAAABD+3//EABURAQEAAAAAAAAAAAAAAAAAAABx/9oACAEDAQE/ELWtb//EABQRAQAAAAAAAAAAAAAAAAAAACD/2gAIAQIBAT8QAB//xAAUEAEAAAAAAAAAAAAAAAAAAAAg/9oACAEBAAE/EBJJ/9k=";

        static JpegFormatTests()
        {
            ImGearFileFormats.Filters.Add(new NVB());
        }

        private static int LargestDifference(byte[] expected, ImGearArrayRef actual)
        {
            int largest = 0;
            for (int i = 0; i < expected.Length; i++)
            {
                largest = Math.Max(largest, Math.Abs(expected[i] - ((byte[])actual.Content)[actual.Offset + i]));
            }
            return largest;
        }

        [Fact]
        public void JpegRoundTripKeepsRgbPixelsWithinTheLoss()
        {
            ImGearRasterPage page = new ImGearRasterPage(40, 21, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < 21; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < 40; x++)
                {
                    byte[] content = (byte[])row.Content;
                    content[row.Offset + 3 * x] = (byte)(6 * x);
                    content[row.Offset + 3 * x + 1] = (byte)(10 * y);
                    content[row.Offset + 3 * x + 2] = (byte)(x < 20 ? 200 : 60);
                }
            }
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG);

            stream.Position = 0;
            Assert.Equal(ImGearFormats.JPEG, ImGearFileFormats.Detect(stream).ID);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(40, loaded.DIB.Width);
            Assert.Equal(21, loaded.DIB.Height);
            for (int y = 0; y < 21; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                byte[] samples = new byte[120];
                Array.Copy((byte[])expected.Content, expected.Offset, samples, 0, 120);
                Assert.InRange(LargestDifference(samples, loaded.DIB.GetRaster(y)), 0, 40);
            }
        }

        [Fact]
        public void LosslessJpegKeepsEveryGreySample()
        {
            ImGearRasterPage page = new ImGearRasterPage(23, 11, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
            ImGearRGBQuad[] palette = new ImGearRGBQuad[256];
            for (int i = 0; i < 256; i++)
            {
                palette[i] = new ImGearRGBQuad(i, i, i);
            }
            page.DIB.Palette = palette;
            for (int y = 0; y < 11; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < 23; x++)
                {
                    ((byte[])row.Content)[row.Offset + x] = (byte)(9 * x + 17 * y);
                }
            }
            NVB filter = (NVB)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
            NVB.LVB options = (NVB.LVB)filter.MO();
            options.QB = 1;
            MemoryStream stream = new MemoryStream();
            filter.BP(page, FH.ZB(stream), 0, ImGearCompressions.JPEG, ImGearSavingModes.OVERWRITE, null, options);

            stream.Position = 0;
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            for (int y = 0; y < 11; y++)
            {
                ImGearArrayRef expected = page.DIB.GetRaster(y);
                byte[] samples = new byte[23];
                Array.Copy((byte[])expected.Content, expected.Offset, samples, 0, 23);
                Assert.Equal(0, LargestDifference(samples, loaded.DIB.GetRaster(y)));
            }
        }

        [Fact]
        public void JpegCommentOfThePageMetadataIsWrittenAndReadBack()
        {
            ImGearRasterPage page = new ImGearRasterPage(9, 9, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            ImGearMetadataTree root = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, 0);
            ImGearMetadataTree comment = new ImGearMetadataTree(ImGearMetadataFormats.Options, 0xFFFE);
            comment.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 350, "scanned page 3", ImGearNativeDataTypes.ASCII, false));
            root.Children.Add(comment);
            page.Metadata.Children.Add(root);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG);

            NVB filter = (NVB)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
            ImGearMetadataHead head = filter.DO(FH.ZB(new MemoryStream(stream.ToArray())), 0, null);
            ImGearMetadataTree read = ((ImGearMetadataTree)head.Children[0]).Children.M(0xFFFE);
            Assert.Equal("scanned page 3", read.Children.L(350).Data);
        }

        [Fact]
        public void ProgressiveJpegFromAnotherEncoderDecodesEveryScan()
        {
            ImGearPage loaded = ImGearFileFormats.LoadPage(new MemoryStream(Convert.FromBase64String(ProgressiveFile)), 0);
            Assert.Equal(16, loaded.DIB.Width);
            // Row 0 is yellow, row 8 halfway and row 15 blue, as the other encoder's decoder reads them.
            Assert.InRange(LargestDifference(new byte[] { 255, 255, 0 }, loaded.DIB.GetRaster(0)), 0, 12);
            Assert.InRange(LargestDifference(new byte[] { 121, 120, 136 }, loaded.DIB.GetRaster(8)), 0, 12);
            Assert.InRange(LargestDifference(new byte[] { 0, 0, 254 }, loaded.DIB.GetRaster(15)), 0, 12);
        }
    }
}
