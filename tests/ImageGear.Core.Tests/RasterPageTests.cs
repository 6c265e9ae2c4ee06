using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Processing;
using Xunit;

namespace ImageGear.Core.Tests
{
    public class RasterPageTests
    {
        private static ImGearRasterPage MakeRgbPage(int width, int height)
        {
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(3, 8);
                    pixel[0] = 10 * x;
                    pixel[1] = 10 * y;
                    pixel[2] = 200;
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            }
            return page;
        }

        [Fact]
        public void DibPixelsRoundTripAndCloneIsDeep()
        {
            ImGearRasterPage page = MakeRgbPage(3, 2);
            Assert.Equal(new[] { 20, 10, 200 }, Samples(page.DIB.GetPixelCopy(2, 1)));

            ImGearPixelArray row = page.DIB.GetRowCopy(0, 1, 3);
            page.DIB.UpdateRowFrom(0, 0, row);
            Assert.Equal(new[] { 10, 10, 200 }, Samples(page.DIB.GetPixelCopy(1, 0)));

            ImGearRasterPage copy = (ImGearRasterPage)page.Clone();
            page.DIB.UpdatePixelFrom(0, 0, new ImGearPixel(3, 8));
            Assert.Equal(new[] { 0, 10, 200 }, Samples(copy.DIB.GetPixelCopy(0, 0)));
        }

        [Fact]
        public void ColourConversionGoesToCmykAndBackInEvaluation()
        {
            StartEvaluation();
            ImGearRasterPage page = MakeRgbPage(2, 1);
            ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(ImGearColorSpaceIDs.CMYK));
            Assert.Equal(4, page.DIB.ChannelCount);
            // (0, 0, 200): no cyan or magenta, full yellow once the key of 55 is taken out.
            Assert.Equal(new[] { 255, 255, 0, 55 }, Samples(page.DIB.GetPixelCopy(0, 0)));

            ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(ImGearColorSpaceIDs.RGB));
            Assert.Equal(new[] { 10, 0, 200 }, Samples(page.DIB.GetPixelCopy(1, 0)));

            // White of 32 bits a channel stays white in gray.
            page = new ImGearRasterPage(1, 1, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 32, 32, 32 }, true);
            ImGearPixel white = new ImGearPixel(3, 32);
            white[0] = white[1] = white[2] = -1;
            page.DIB.UpdatePixelFrom(0, 0, white);
            ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(ImGearColorSpaceIDs.Gy));
            Assert.Equal(-1, page.DIB.GetPixelCopy(0, 0)[0]);
        }

        [Fact]
        public void InvertContrastInvertsOnlyTheRegionInEvaluation()
        {
            StartEvaluation();
            ImGearRasterPage page = MakeRgbPage(3, 3);
            page.ROI = new ImGearROIRectangle(1, 1, 2, 2);
            ImGearRasterProcessing.InvertContrast(page);
            Assert.Equal(new[] { 245, 245, 55 }, Samples(page.DIB.GetPixelCopy(1, 1)));
            Assert.Equal(new[] { 0, 0, 200 }, Samples(page.DIB.GetPixelCopy(0, 0)));
        }

        [Fact]
        public void EncryptScramblesTheRegionAndDecryptRestoresIt()
        {
            ImGearRasterPage page = MakeRgbPage(4, 4);
            page.ROI = new ImGearROIRectangle(1, 1, 2, 2);
            ImGearRasterProcessing.Encrypt(page, "key");
            Assert.NotEqual(new[] { 10, 10, 200 }, Samples(page.DIB.GetPixelCopy(1, 1)));
            Assert.Equal(new[] { 0, 0, 200 }, Samples(page.DIB.GetPixelCopy(0, 0)));

            ImGearRasterProcessing.Decrypt(page, "key");
            Assert.Equal(new[] { 20, 20, 200 }, Samples(page.DIB.GetPixelCopy(2, 2)));
            Assert.Equal(new[] { 10, 10, 200 }, Samples(page.DIB.GetPixelCopy(1, 1)));
        }

        [Fact]
        public void BmpPackerPacksAPageIntoAPackedDibAndBack()
        {
            // Packing takes the page the licence hands out: in trial-dialog evaluation the page itself.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.TrialDialog;
            ImGearEvaluationManager.Initialize();
            ImGearRasterPage page = MakeRgbPage(3, 2);
            page.DIB.ImageResolution = new ImGearResolution(300, 1, 300, 1, ImGearResolutionUnits.INCHES);
            BmpPacker packer = new BmpPacker();
            System.IntPtr packed = packer.Pack(page);
            try
            {
                ImGearDIB dib = packer.Unpack(packed);
                Assert.Equal(3, dib.Width);
                Assert.Equal(new[] { 20, 10, 200 }, Samples(dib.GetPixelCopy(2, 1)));
                Assert.Equal(11811, dib.ImageResolution.XNumerator);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(packed);
            }
        }

        [Fact]
        public void RotationTurnsQuarterAndHalf()
        {
            ImGearRasterPage page = MakeRgbPage(3, 2);
            ImGearDIB turned = ML.B(page.DIB, ImGearRotationValues.VALUE_90);
            Assert.Equal(2, turned.Width);
            Assert.Equal(3, turned.Height);
            // Clockwise: the bottom-left source pixel (0, 1) becomes the top-left one.
            Assert.Equal(new[] { 0, 10, 200 }, Samples(turned.GetPixelCopy(0, 0)));
            Assert.Equal(new[] { 20, 0, 200 }, Samples(turned.GetPixelCopy(1, 2)));

            ImGearDIB half = ML.B(page.DIB, ImGearRotationValues.VALUE_180);
            Assert.Same(page.DIB, half);
            Assert.Equal(new[] { 20, 10, 200 }, Samples(half.GetPixelCopy(0, 0)));

            // A turn by one degree leaves each pixel of a row near the centre in place.
            StartEvaluation();
            page = MakeRgbPage(5, 1);
            ImGearProcessing.Rotate(page, 1.0, ImGearRotationModes.DEST_FULL, null);
            Assert.Equal(new[] { 0, 0, 200 }, Samples(page.DIB.GetPixelCopy(0, 0)));
        }

        [Fact]
        public void ResizeScalesThePageInEvaluation()
        {
            StartEvaluation();
            ImGearRasterPage page = MakeRgbPage(2, 2);
            ImGearProcessing.Resize(page, 4, 4, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.NEAREST_NEIGHBOR));
            Assert.Equal(4, page.DIB.Width);
            Assert.Equal(new[] { 0, 0, 200 }, Samples(page.DIB.GetPixelCopy(1, 1)));
            Assert.Equal(new[] { 10, 10, 200 }, Samples(page.DIB.GetPixelCopy(3, 3)));

            // Averaged white of 32 bits a sample stays white.
            page = new ImGearRasterPage(2, 2, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { 32 }, true);
            ImGearPixel white = new ImGearPixel(1, 32);
            white[0] = -1;
            for (int i = 0; i < 4; i++)
            {
                page.DIB.UpdatePixelFrom(i % 2, i / 2, white);
            }
            ImGearProcessing.Resize(page, 1, 1, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.AVERAGE));
            Assert.Equal(-1, page.DIB.GetPixelCopy(0, 0)[0]);
        }

        [Fact]
        public void MetadataTreeHoldsNodesAndLeavesThroughAPageClone()
        {
            ImGearRasterPage page = MakeRgbPage(1, 1);
            ImGearMetadataTree tiff = new ImGearMetadataTree(ImGearMetadataFormats.TIFF, 0, "TIFF");
            page.Metadata.Children.Add(tiff);
            tiff.Children.AddOrdered(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, 305, "software", ImGearNativeDataTypes.ASCII, true));
            tiff.Children.AddOrdered(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, 256, 1, ImGearNativeDataTypes.LONG, true));

            Assert.Equal(256, tiff.Children[0].Tag);
            Assert.Same(tiff, page.Metadata.Children.M("TIFF"));
            Assert.Same(page.Metadata, tiff.Parent);

            ImGearRasterPage copy = (ImGearRasterPage)page.Clone();
            tiff.Children.Remove(305);
            Assert.Null(tiff.Children.L(305));
            Assert.Equal("software", copy.Metadata.Children.M(0).Children.L(305).Data);
        }

        [Fact]
        public void ProcessingCheckStopsWithoutLicenceAndRunsInEvaluation()
        {
            ImGearRasterPage page = MakeRgbPage(2, 2);
            ImGearRasterProcessingVerifier verifier = ImGearRasterProcessing.Verifier;
            ImGearLicense.D(null);
            ImGearLicense.SetSolutionName("unlicensed");
            ImGearLicense.SetSolutionKey(1, 2, 3, 4);
            ImGearException stopped = Assert.Throws<ImGearException>(() => verifier.CanApplyGaussianBlur(page));
            Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, stopped.ErrorCode);

            StartEvaluation();
            Assert.True(verifier.CanApplyGaussianBlur(page));
            Assert.False(verifier.CanApplyGaussianBlur(new ImGearRasterPage(0, 0, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true)));
        }

        private static void StartEvaluation()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
        }

        private static int[] Samples(ImGearPixel pixel)
        {
            int[] result = new int[pixel.ChannelCount];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = pixel[i];
            }
            return result;
        }
    }
}
