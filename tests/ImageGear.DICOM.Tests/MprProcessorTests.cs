using System;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats.DICOM;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>
    /// Multi-planar reconstruction from a stack of grey slices, requested as the MPR controllers
    /// (108, 120) request their planes. Each voxel holds x + 10 y + 50 z, so every plane's pixels
    /// tell where in the volume they were taken. Runs under Mono on the Media3D stand-in
    /// (stubs/PresentationCore) copied beside the tests.
    /// </summary>
    public class MprProcessorTests
    {
        static MprProcessorTests()
        {
            // The planes' display settings pass ImGearDICOM's licence check: in evaluation.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
        }

        private sealed class SliceStack : ImGearDocumentPageArray
        {
        }

        private static int Voxel(int x, int y, int z)
        {
            return x + 10 * y + 50 * z;
        }

        /// <summary>Slices of width by height, page by page; pixel (column, row) of page n is voxel(column, row, n).</summary>
        private static SliceStack MakeStack(int width, int height, int count, Func<int, int, int, int> voxel)
        {
            SliceStack stack = new SliceStack();
            for (int n = 0; n < count; n++)
            {
                ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 8 }, true);
                for (int row = 0; row < height; row++)
                {
                    ImGearArrayRef raster = page.DIB.GetRaster(row);
                    for (int column = 0; column < width; column++)
                    {
                        ((byte[])raster.Content)[raster.Offset + column] = (byte)voxel(column, row, n);
                    }
                }
                stack.Add(page);
            }
            return stack;
        }

        private static void AssertPlane(ImGearRasterPage plane, int width, int height, Func<int, int, int> expected)
        {
            Assert.Equal(width, plane.DIB.Width);
            Assert.Equal(height, plane.DIB.Height);
            for (int row = 0; row < height; row++)
            {
                ImGearArrayRef raster = plane.DIB.GetRaster(row);
                for (int column = 0; column < width; column++)
                {
                    Assert.Equal(expected(column, row), ((byte[])raster.Content)[raster.Offset + column]);
                }
            }
        }

        [Fact]
        public void PlanesOfASliceStackHoldItsVoxels()
        {
            // Four axial slices of 6 x 5: a row across them gives the coronal plane, a column the
            // sagittal one, each through all the slices.
            ImGearMprProcessor axial = new ImGearMprProcessor(MakeStack(6, 5, 4, Voxel), ImGearMprViewType.Axial);
            AssertPlane(axial.GetPlane(0, 2, 6, 2, 0, 4, ImGearMprViewType.Axial, false, true), 6, 4, (x, z) => Voxel(x, 2, z));
            AssertPlane(axial.GetPlane(3, 0, 3, 5, 0, 4, ImGearMprViewType.Axial, false, true), 5, 4, (y, z) => Voxel(3, y, z));

            // The same volume as five coronal slices (rows going up through z): a row across them
            // gives the axial plane.
            ImGearMprProcessor coronal = new ImGearMprProcessor(MakeStack(6, 4, 5, (x, z, y) => Voxel(x, y, z)), ImGearMprViewType.Coronal);
            ImGearRasterPage plane = coronal.GetPlane(0, 2, 6, 2, 0, 5, ImGearMprViewType.Coronal, false, true);
            AssertPlane(plane, 6, 5, (x, y) => Voxel(x, y, 2));
            Assert.NotNull(plane.DICOMDisplaySettings);
        }

        [Fact]
        public void SliceRangeBoundsThePlaneAndRotationTransposesIt()
        {
            ImGearMprProcessor axial = new ImGearMprProcessor(MakeStack(6, 5, 4, Voxel), ImGearMprViewType.Axial);
            AssertPlane(axial.GetPlane(0, 2, 6, 2, 1, 3, ImGearMprViewType.Axial, false, true), 6, 2, (x, z) => Voxel(x, 2, z + 1));
            AssertPlane(axial.GetPlane(3, 0, 3, 5, 0, 4, ImGearMprViewType.Axial, true, true), 4, 5, (z, y) => Voxel(3, y, z));
        }

        [Fact]
        public void LineRunningPastTheSlicesIsCutAtTheirEdge()
        {
            // As the controllers' lines do when the shown part is shifted: the row stays a row.
            ImGearMprProcessor axial = new ImGearMprProcessor(MakeStack(6, 5, 4, Voxel), ImGearMprViewType.Axial);
            AssertPlane(axial.GetPlane(0, 2, 9, 2, ImGearMprViewType.Axial, false, true), 6, 4, (x, z) => Voxel(x, 2, z));
        }

        [Fact]
        public void StacksThatAreNoVolumeAreRefused()
        {
            Assert.Throws<ImGearException>(() => ImGearMprProcessor.ValidatePages(MakeStack(6, 5, 1, Voxel)));

            SliceStack uneven = MakeStack(6, 5, 3, Voxel);
            uneven[1] = MakeStack(5, 5, 1, Voxel)[0];
            Assert.Throws<ImGearException>(() => new ImGearMprProcessor(uneven, ImGearMprViewType.Axial));

            // 12- and 16-bit slices are stored alike, but are no common depth.
            SliceStack mixed = new SliceStack();
            mixed.Add(new ImGearRasterPage(6, 5, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 12 }, true));
            mixed.Add(new ImGearRasterPage(6, 5, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 16 }, true));
            Assert.Throws<ImGearException>(() => ImGearMprProcessor.ValidatePages(mixed));
        }
    }
}
