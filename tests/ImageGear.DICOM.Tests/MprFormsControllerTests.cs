using System;
using ImageGear.Core;
using ImageGear.Dicom.Forms;
using ImageGear.Evaluation;
using ImageGear.Formats.DICOM;
using ImageGear.Windows.Forms;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>
    /// The WinForms MPR controllers (108) over a stack of axial slices: a sagittal controller shows
    /// in its page view the plane through the column its page number names. Each voxel holds
    /// x + 10 y + 50 z, so the plane's pixels tell where they were taken.
    /// </summary>
    public class MprFormsControllerTests
    {
        static MprFormsControllerTests()
        {
            // The planes' display settings pass ImGearDICOM's licence check: in evaluation.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
        }

        private sealed class SliceStack : ImGearDocumentPageArray
        {
        }

        private static SliceStack MakeAxialStack(int width, int height, int count)
        {
            SliceStack stack = new SliceStack();
            for (int z = 0; z < count; z++)
            {
                ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
                for (int y = 0; y < height; y++)
                {
                    ImGearArrayRef raster = page.DIB.GetRaster(y);
                    for (int x = 0; x < width; x++)
                    {
                        ((byte[])raster.Content)[raster.Offset + x] = (byte)(x + 10 * y + 50 * z);
                    }
                }
                stack.Add(page);
            }
            return stack;
        }

        [Fact]
        public void SagittalControllerShowsTheColumnPlaneOfItsPage()
        {
            ImGearPageView view = new ImGearPageView();
            ImGearMprSagittalController sagittal = new ImGearMprSagittalController(view);
            sagittal.SetPages(MakeAxialStack(6, 5, 4), ImGearMprViewType.Axial);
            Assert.Equal(6, sagittal.PageCount);

            sagittal.PageNumber = 3;

            ImGearPage plane = view.Page;
            Assert.Equal(5, plane.DIB.Width);
            Assert.Equal(4, plane.DIB.Height);
            for (int z = 0; z < 4; z++)
            {
                ImGearArrayRef raster = plane.DIB.GetRaster(z);
                for (int y = 0; y < 5; y++)
                {
                    Assert.Equal(3 + 10 * y + 50 * z, ((byte[])raster.Content)[raster.Offset + y]);
                }
            }
            Assert.Throws<ArgumentOutOfRangeException>(() => sagittal.PageNumber = 6);
        }
    }
}
