using System;
using System.Reflection;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.FreqIP;
using Xunit;

namespace ImageGear.Processing.Tests
{
    public class FrequencyProcessingTests
    {
        /// <summary>
        /// Starts behind the FFT's licence check (which only a licence passes): the state that a
        /// licensed InitializeFFTW leaves, the transform bound to FFTW and the flag set.
        /// </summary>
        private static void StartBehindLicence(bool started = true)
        {
            Type rye = typeof(ImGearFrequencyProcessing).Assembly.GetType("A.RYE");
            FieldInfo transform = rye.GetField("transform", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo transform2D = rye.GetMethod("Transform2D", BindingFlags.NonPublic | BindingFlags.Static);
            transform.SetValue(null, Delegate.CreateDelegate(transform.FieldType, transform2D));
            rye.GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, started);
        }

        private static ImGearRasterPage MakeGrayPage(int width, int height, Func<int, int, int> value)
        {
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new int[] { 8 }, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(1, 8);
                    pixel[0] = value(x, y);
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            }
            return page;
        }

        [Fact]
        public void InitializeFftwStopsWithoutLicenceEvenInEvaluation()
        {
            StartBehindLicence(false);
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearException e = Assert.Throws<ImGearException>(() => ImGearFrequencyProcessing.InitializeFFTW());
            Assert.Equal(ImGearErrorCodes.S_NOLICENSE, e.ErrorCode);
        }

        [Fact]
        public void FftRoundTripGivesBackTheValues()
        {
            StartBehindLicence();
            ImGearComplexObject value = new ImGearComplexObject(4, 2);
            for (int row = 0; row < 2; row++)
            {
                ImGearArrayRef raster = value.GetRealDataRaster(row);
                for (int x = 0; x < 4; x++)
                    ((double[])raster.Content)[raster.Offset + x] = row * 4 + x;
            }

            ImGearComplexObject spectrum = ImGearFrequencyProcessing.ForwardFFT(value, ImGearFFTScalingMethods.UNITY, true);
            ImGearArrayRef dc = spectrum.GetRealDataRaster(0);
            // Centred, so (0,0) holds the alternating sum: 0-1+2-3-4+5-6+7 = 0; the plain sum 28 moves to (2,1).
            Assert.Equal(28.0, ((double[])spectrum.GetRealDataRaster(1).Content)[spectrum.GetRealDataRaster(1).Offset + 2], 9);
            Assert.Equal(0.0, ((double[])dc.Content)[dc.Offset], 9);

            ImGearComplexObject back = ImGearFrequencyProcessing.InverseFFT(spectrum, ImGearFFTScalingMethods.N, true);
            ImGearArrayRef last = back.GetRealDataRaster(1);
            Assert.Equal(7.0, ((double[])last.Content)[last.Offset + 3], 9);
            Assert.Equal(5.0, ((double[])last.Content)[last.Offset + 1], 9);
        }

        [Fact]
        public void PhaseImageSpreadsTheQuarterTurns()
        {
            // 1, i, -1 and -i have the phases 0, pi/2, pi and -pi/2, which spread over 0..255.
            ImGearComplexObject value = new ImGearComplexObject(4, 1);
            ImGearArrayRef re = value.GetRealDataRaster(0);
            ImGearArrayRef im = value.GetImaginaryDataRaster(0);
            ((double[])re.Content)[re.Offset] = 1;
            ((double[])im.Content)[im.Offset + 1] = 1;
            ((double[])re.Content)[re.Offset + 2] = -1;
            ((double[])im.Content)[im.Offset + 3] = -1;
            ImGearPage page = value.ToImage(ImGearCoObjConvType.PHASE);
            Assert.Equal(new[] { 85, 170, 255, 0 }, new[] { page.DIB.GetPixelCopy(0, 0)[0], page.DIB.GetPixelCopy(1, 0)[0], page.DIB.GetPixelCopy(2, 0)[0], page.DIB.GetPixelCopy(3, 0)[0] });
        }

        [Fact]
        public void LowPassFilterSmoothsAnEdge()
        {
            StartBehindLicence();
            ImGearRasterPage page = MakeGrayPage(16, 16, (x, y) => x < 8 ? 0 : 200);
            ImGearFrequencyProcessing.LowPassFilter(page, ImGearFreqIPFilterBrands.BUTTERWORTH, 0.2, 2, 0.5);
            int before = page.DIB.GetPixelCopy(7, 5)[0];
            int after = page.DIB.GetPixelCopy(8, 5)[0];
            Assert.InRange(before, 1, 199);
            Assert.InRange(after, 1, 199);
        }

        [Fact]
        public void HighPassFilterKeepsFineStripesAndDropsTheMean()
        {
            StartBehindLicence();
            ImGearRasterPage page = MakeGrayPage(16, 16, (x, y) => x % 2 == 0 ? 0 : 200);
            ImGearFrequencyProcessing.HighPassFilter(page, ImGearFreqIPFilterBrands.IDEAL, 0.5, 2, 0.5);
            // The stripes lie at the highest frequency and pass; the mean 100 goes, so they swing about 0.
            Assert.Equal(100, page.DIB.GetPixelCopy(1, 5)[0]);
            Assert.Equal(0, page.DIB.GetPixelCopy(0, 5)[0]);
        }
    }
}
