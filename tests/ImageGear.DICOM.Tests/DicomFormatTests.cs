using System.IO;
using A;
using ImageGear.ART;
using ImageGear.Display;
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
            ImGearFileFormats.Filters.Add(new NVB());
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
        /// The data set that follows the file meta information, from the length of its first group:
        /// group 0002 is written with the value-representation codes of the hidden string table,
        /// which no reader can match, so the data set (implicit VR little endian) is read on its own.
        /// </summary>
        private static MemoryStream DataSetOf(byte[] file, int firstGroup = 0x28)
        {
            int at = 132;
            while (file[at] != firstGroup || file[at + 1] != 0 || file[at + 2] != 0 || file[at + 3] != 0 || file[at + 4] != 4)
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

        /// <summary>
        /// The pixel data's fragment after its empty offset-table item. Encapsulated syntaxes are
        /// written with explicit VR, whose codes are hidden strings, so the data set can't be read
        /// back: the fragment is checked on its own.
        /// </summary>
        private static byte[] FragmentOf(byte[] file)
        {
            int at = FragmentAt(file);
            byte[] fragment = new byte[System.BitConverter.ToInt32(file, at - 4)];
            System.Array.Copy(file, at, fragment, 0, fragment.Length);
            return fragment;
        }

        private static int FragmentAt(byte[] file)
        {
            int at = file.Length - 8;
            while (file[at] != 0xE0 || file[at + 1] != 0x7F || file[at + 2] != 0x10 || file[at + 3] != 0)
            {
                at--;
            }
            while (file[at] != 0xFE || file[at + 1] != 0xFF || file[at + 2] != 0 || file[at + 3] != 0xE0)
            {
                at++;
            }
            at += 8 + System.BitConverter.ToInt32(file, at + 4);
            return at + 8;
        }

        [Fact]
        public void RleSaveWritesOnePackBitsSegmentPerBytePlane()
        {
            ImGearRasterPage page = MakeGreyPage(7, 5, 8);
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.DICOM << 16 | (int)ImGearCompressions.RLE));

            byte[] fragment = FragmentOf(stream.ToArray());
            Assert.Equal(1, System.BitConverter.ToInt32(fragment, 0));
            Assert.Equal(64, System.BitConverter.ToInt32(fragment, 4));
            for (int y = 0; y < 5; y++)
            {
                // Each row is one literal run of its 7 samples.
                Assert.Equal(6, fragment[64 + 8 * y]);
                for (int x = 0; x < 7; x++)
                {
                    Assert.Equal(GetSample(page, x, y), fragment[65 + 8 * y + x]);
                }
            }
        }

        [Fact]
        public void JpegLosslessFrameReadsBackItsSixteenBitSamplesWhereItStands()
        {
            ImGearRasterPage page = MakeGreyPage(7, 5, 16);
            MemoryStream stream = new MemoryStream();
            ImGearControlParameter syntax = ImGearFileFormats.Filters.Get(ImGearFormats.DICOM).Parameters.GetByName(StringTable.Get(208307));
            syntax.Value = ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS;
            try
            {
                ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DICOM);
            }
            finally
            {
                syntax.Value = ImGearDICOMTransferSyntaxes.DEFAULT;
            }

            // The reader hands the JPEG filter the data set's stream standing at the frame.
            byte[] file = stream.ToArray();
            FH source = FH.CC(file, 0, file.Length, XY.A);
            source.SB(FragmentAt(file), EZ.A);
            NVB jpeg = new NVB();
            HY info = jpeg.OO(source, 0, false, jpeg.MO());
            ImGearRasterPage loaded = jpeg.RO(info);
            jpeg.QO(loaded, source, info);
            Assert.Equal(16, loaded.DIB.BitDepth);
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 7; x++)
                {
                    Assert.Equal(GetSample(page, x, y), GetSample(loaded, x, y));
                }
            }
        }
        private static ImGearMetadataTree DataSetTreeOf(ImGearPage page)
        {
            return (ImGearMetadataTree)((ImGearMetadataTree)page.Metadata.Child).Children.LookUp(7);
        }

        /// <summary>
        /// An annotation group saved as an overlay plane of a page's data set (ImGearDICOM.SaveOverlay
        /// burns it in) is saved with the page and loaded back as a one-bit page. The marks are added
        /// the way AddMark adds them after the annotation licence check, which LoadOverlay's marks pass.
        /// </summary>
        [Fact]
        public void ArtGroupSavedAsAnOverlayLoadsBackAsItsBits()
        {
            ImGearLoadOptions options = new ImGearLoadOptions();
            options.Format = ImGearFormats.DICOM;
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(MakeGreyPage(16, 8, 8), stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DICOM);
            ImGearRasterPage page = (ImGearRasterPage)ImGearFileFormats.LoadPage(DataSetOf(stream.ToArray()), 0, options);
            ImGearARTPage art = new ImGearARTPage();
            art.AddToGroupByName(new AnnotationConversion.MarkEntry(new ImGearARTRectangle(new ImGearRectangle(4, 2, 6, 3), new ImGearRGBQuad(255, 255, 255)), ImGearARTCoordinatesType.IMAGE_COORD, art.NextMarkId()), "Overlay");

            ImGearDICOM.SaveOverlay(art, page);
            stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DICOM);
            ImGearPage reloaded = ImGearFileFormats.LoadPage(DataSetOf(stream.ToArray()), 0, options);
            ImGearRasterPage bits = ImGearDICOM.Load_OverlayRasterPageINT(0, DataSetTreeOf(reloaded));

            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 16; x++)
                {
                    Assert.Equal(x >= 4 && x < 10 && y >= 2 && y < 5 ? 1 : 0, ((int[])bits.DIB.GetRaster(y).Content)[x]);
                }
            }
        }

        /// <summary>
        /// A display's flip and displayed area saved as a presentation state, with a patient name
        /// from the user's metadata (the reader detects a data set of 132 bytes or more), and
        /// loaded into another display of the page.
        /// </summary>
        [Fact]
        public void PresentationStateSavedFromOneDisplayLoadsIntoAnother()
        {
            ImGearLoadOptions options = new ImGearLoadOptions();
            options.Format = ImGearFormats.DICOM;
            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(MakeGreyPage(16, 8, 8), stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DICOM);
            ImGearRasterPage page = (ImGearRasterPage)ImGearFileFormats.LoadPage(DataSetOf(stream.ToArray()), 0, options);
            ImGearPageDisplay display = new ImGearPageDisplay(page);
            display.Orientation.Value = ImGearOrientationModes.TopRight;
            display.Layout.ImageRect = new ImGearRectangle(2, 1, 10, 6);
            ImGearMetadataTree dataSet = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 7);
            dataSet.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.PatientName, "Presentation^State^Of^The^Grey^Test^Page", (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.PersonName, true));
            ImGearMetadataHead user = new ImGearMetadataHead(ImGearMetadataFormats.DICOM);
            user.Child = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 48);
            ((ImGearMetadataTree)user.Child).Children.Add(dataSet);

            stream = new MemoryStream();
            ImGearDICOM.SavePresState(stream, ImGearDICOM.PreparePresStateMetadata(page, display, user, ImGearPresStateOptions.None));
            ImGearPageDisplay shown = new ImGearPageDisplay(page);
            ImGearDICOM.LoadPresState(DataSetOf(stream.ToArray(), 0x10), page, shown, ImGearPresStateOptions.None);

            Assert.Equal(ImGearOrientationModes.TopRight, shown.Orientation.Value);
            Assert.Equal(new[] { 2, 1, 11, 6 }, new[] { shown.Layout.ImageRect.Left, shown.Layout.ImageRect.Top, shown.Layout.ImageRect.Right, shown.Layout.ImageRect.Bottom });
        }
    }
}
