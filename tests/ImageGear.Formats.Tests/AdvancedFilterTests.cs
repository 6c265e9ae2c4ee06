using System.IO;
using A;
using ImageGear.Core;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// The advanced formats' Scitex CT (ScitexCtFormat) and fax file (JIB) filters, registered the way
    /// ImGearAdvancedFormats.Initialize does after its licence check.
    /// </summary>
    public class AdvancedFilterTests
    {
        static AdvancedFilterTests()
        {
            ImGearFileFormats.Filters.Add(new ScitexCtFormat());
            ImGearFileFormats.Filters.Add(new JIB());
        }

        [Fact]
        public void ScitexRoundTripKeepsEveryCmykSample()
        {
            // An odd width, so each channel plane of a row carries a pad byte.
            ImGearRasterPage page = new ImGearRasterPage(5, 2, new ImGearColorSpace(ImGearColorSpaceIDs.CMYK), new[] { 8, 8, 8, 8 }, true);
            ImGearArrayRef row = page.DIB.GetRaster(1);
            for (int i = 0; i < 20; i++)
            {
                ((byte[])row.Content)[row.Offset + i] = (byte)(13 * i);
            }
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.SCI_CT << 16));

            stream.Position = 0;
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0, new ImGearLoadOptions { Format = ImGearFormats.SCI_CT });
            Assert.Equal(5, loaded.DIB.Width);
            Assert.Equal(2, loaded.DIB.Height);
            ImGearArrayRef loadedRow = loaded.DIB.GetRaster(1);
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal(((byte[])row.Content)[row.Offset + i], ((byte[])loadedRow.Content)[loadedRow.Offset + i]);
            }
        }

        [Fact]
        public void FaxFileReadsBackTheEncodedRows()
        {
            int width = 24;
            int[][] changes =
            {
                new[] { 6, 3, 10, width, width, width },
                new[] { 8, 0, 4, 12, 23, width, width, width },
            };
            FH data = FH.DC();
            // The 512-byte header: the signature, the height at 6, the width at 8 and encoding 1 (Group 4, bits in
            // file order) at 13.
            byte[] header = new byte[512];
            header[0] = header[1] = 220;
            header[6] = (byte)changes.Length;
            header[8] = (byte)width;
            header[13] = 1;
            data.XB(header);
            QTB encoder = new QTB(data, false, false, width);
            encoder.Q();
            for (int y = 0; y < changes.Length; y++)
            {
                encoder.S(data, changes[y], width, y == changes.Length - 1);
            }
            encoder.R();
            data.PB = 0;

            MemoryStream stream = new MemoryStream();
            data.OB.CopyTo(stream);
            stream.Position = 0;
            Assert.Equal(ImGearFormats.CCITT, ImGearFileFormats.Detect(stream).ID);
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 0);
            Assert.Equal(width, loaded.DIB.Width);
            for (int y = 0; y < changes.Length; y++)
            {
                Assert.Equal(WN.T(changes[y], width), (int[])loaded.DIB.GetRaster(y).Content);
            }
        }
    }
}
