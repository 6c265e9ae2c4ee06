using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats.DICOM;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>
    /// The display LUTs of a grey page: its display settings' modality rescale and VOI window, and
    /// ImGearDICOM's pseudocolour palettes.
    /// </summary>
    public class DisplayLutTests
    {
        static DisplayLutTests()
        {
            // The display settings pass ImGearDICOM's licence check: in evaluation.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
        }

        [Fact]
        public void ModalityRescaleAndVoiWindowMapSamplesToTheDisplay()
        {
            ImGearRasterPage page = new ImGearRasterPage(4, 4, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
            ImGearDICOMDisplaySettings settings = new ImGearDICOMDisplaySettings();
            settings.Modality = new ImGearModalityTransform();
            settings.Modality.Rescale = new ImGearLinearTransform(2, -100);
            settings.VOI = new ImGearVOITransform();
            settings.VOI.Window = new ImGearVOIWindow(128, 64);

            // Sample s is 2 s - 100 after the rescale; the window spans 96..159 of those values.
            ImGearFullLUT lut = (ImGearFullLUT)settings.BuildSummaryLUT(page.DIB);
            Assert.Equal(0, lut[98]);
            Assert.Equal(8, lut[99]);
            Assert.Equal(130, lut[114]);
            Assert.Equal(255, lut[131]);

            settings.Inverted = true;
            ImGearFullLUT inverted = (ImGearFullLUT)settings.BuildSummaryLUT(page.DIB);
            for (int i = 0; i < 256; i++)
            {
                Assert.Equal(255 - lut[i], inverted[i]);
            }
        }

        [Fact]
        public void CloneWithAPresentationLutMapsSamplesAsTheOriginalDoes()
        {
            ImGearRasterPage page = new ImGearRasterPage(4, 4, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
            ImGearDICOMDisplaySettings settings = new ImGearDICOMDisplaySettings();
            settings.VOI = new ImGearVOITransform();
            settings.VOI.Window = new ImGearVOIWindow(128, 64);
            settings.PresentationLUT = new ImGearFullLUT(8, false, 8, false);
            for (int i = 0; i < 256; i++)
            {
                settings.PresentationLUT[i] = 255 - i;
            }

            ImGearFullLUT lut = (ImGearFullLUT)settings.BuildSummaryLUT(page.DIB);
            ImGearFullLUT cloned = (ImGearFullLUT)settings.Clone().BuildSummaryLUT(page.DIB);
            for (int i = 0; i < 256; i++)
            {
                Assert.Equal(lut[i], cloned[i]);
            }
        }

        [Fact]
        public void InvertedDisplayIsTakenIntoTheSamplesOnceAndLeavesThemUnsigned()
        {
            ImGearRasterPage page = new ImGearRasterPage(2, 1, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 12 }, true);
            page.DIB.Signed = true;
            ImGearPixel pixel = new ImGearPixel(1, 12);
            pixel[0] = -100;
            page.DIB.UpdatePixelFrom(0, 0, pixel);
            ImGearDICOMDisplaySettings settings = new ImGearDICOMDisplaySettings();
            settings.VOI = new ImGearVOITransform();
            settings.VOI.Window = new ImGearVOIWindow(0, 400);
            settings.Inverted = true;
            settings.UpdateDisplaySummaryLUT(page.DIB);
            int expected = settings.DisplaySummaryLUT[-100];
            page.DICOMDisplaySettings = settings;

            page.ApplyDICOMDisplaySettings();

            Assert.Equal(expected, page.DIB.GetPixelCopy(0, 0)[0]);
            Assert.False(page.DIB.Signed);
            Assert.Null(page.DICOMDisplaySettings);
        }

        [Fact]
        public void PseudocolorLutTakesOnlyEightBitTables()
        {
            ImGearRGBLUT lut = new ImGearRGBLUT(new ImGearFullLUT(8, false, 8, false), new ImGearFullLUT(8, false, 8, false), new ImGearFullLUT(8, false, 8, false));
            ImGearDICOM.BuildPseudocolorLUT(ImGearPseudocolorSchemes.OilFilm, lut);
            Assert.Equal(new[] { 128, 192, 64 }, new[] { lut.RedLUT[64], lut.GreenLUT[64], lut.BlueLUT[64] });
            Assert.Equal(new[] { 111, 90, 200 }, new[] { lut.RedLUT[200], lut.GreenLUT[200], lut.BlueLUT[200] });

            ImGearRGBLUT deep = new ImGearRGBLUT(new ImGearFullLUT(12, false, 8, false), new ImGearFullLUT(12, false, 8, false), new ImGearFullLUT(12, false, 8, false));
            Assert.Throws<ImGearException>(() => ImGearDICOM.BuildPseudocolorLUT(ImGearPseudocolorSchemes.OilFilm, deep));
        }
    }
}
