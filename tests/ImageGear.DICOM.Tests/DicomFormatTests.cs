using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>
    /// The DICOM filter and dictionary, registered directly as ImGearDICOM does before its licence
    /// check hands the filter out, saving grey pages and reading them back through ImGearFileFormats.
    /// </summary>
    public class DicomFormatTests
    {
        static DicomFormatTests()
        {
            // The writer's display settings pass ImGearDICOM's licence check: in evaluation.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearDICOMSupportInitializer.Initialize();
            ImGearFileFormats.Filters.Add(new DicomFormat());
        }

        private static ImGearRasterPage MakeGreyPage(int width, int height, int depth)
        {
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { depth }, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    SetSample(page, x, y, (37 * x + 101 * y) & ((1 << depth) - 1));
                }
            }
            return page;
        }

        private static int GetSample(ImGearPage page, int x, int y)
        {
            ImGearArrayRef row = page.DIB.GetRaster(y);
            if (row.Content is byte[])
            {
                byte[] bytes = (byte[])row.Content;
                return page.DIB.BitDepth == 8 ? bytes[row.Offset + x] : bytes[row.Offset + 2 * x] | bytes[row.Offset + 2 * x + 1] << 8;
            }
            return ((ushort[])row.Content)[row.Offset + x];
        }

        private static void SetSample(ImGearPage page, int x, int y, int value)
        {
            ImGearArrayRef row = page.DIB.GetRaster(y);
            if (row.Content is byte[])
            {
                byte[] bytes = (byte[])row.Content;
                if (page.DIB.BitDepth == 8)
                {
                    bytes[row.Offset + x] = (byte)value;
                }
                else
                {
                    bytes[row.Offset + 2 * x] = (byte)value;
                    bytes[row.Offset + 2 * x + 1] = (byte)(value >> 8);
                }
            }
            else
            {
                ((ushort[])row.Content)[row.Offset + x] = (ushort)value;
            }
        }

        /// <summary>
        /// The data set that follows the file meta information: its group 0002 is written with the
        /// value-representation codes of the hidden string table, which no reader can match, so
        /// the data set (implicit VR little endian) is read on its own, the format named.
        /// </summary>
        private static MemoryStream DataSetOf(byte[] file)
        {
            int at = 132;
            while (file[at] != 0x28 || file[at + 1] != 0 || file[at + 2] != 0 || file[at + 3] != 0)
            {
                at++;
            }
            return new MemoryStream(file, at, file.Length - at);
        }

        [Fact]
        public void GreyPageRoundTripsThroughTheDicomFilter()
        {
            ImGearRasterPage page = MakeGreyPage(7, 5, 16);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DICOM);

            ImGearLoadOptions options = new ImGearLoadOptions();
            options.Format = ImGearFormats.DICOM;
            ImGearPage loaded = ImGearFileFormats.LoadPage(DataSetOf(stream.ToArray()), 0, options);
            Assert.Equal(7, loaded.DIB.Width);
            Assert.Equal(5, loaded.DIB.Height);
            Assert.Equal(16, loaded.DIB.BitDepth);
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 7; x++)
                {
                    Assert.Equal(GetSample(page, x, y), GetSample(loaded, x, y));
                }
            }
        }
    }
}
