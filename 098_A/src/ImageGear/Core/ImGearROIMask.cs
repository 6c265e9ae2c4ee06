using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A region given by a mask DIB placed with its top-left corner at (left, top): a point is in
    /// it where the mask's first channel is not 0.
    /// </summary>
    [Serializable]
    public class ImGearROIMask : ImGearROI
    {
        private readonly int left;
        private readonly int top;
        private readonly ImGearDIB mask;

        public ImGearROIMask(int left, int top, ImGearDIB mask)
        {
            this.left = left;
            this.top = top;
            this.mask = mask;
        }

        /// <summary>
        /// A mask of width by height: 255 where marked[top + y, left + x] is set, else 0.
        /// </summary>
        internal static ImGearDIB H(int width, int height, bool[,] marked, int left, int top)
        {
            ImGearDIB result = ImGearDIB.M(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { 8 }, true);
            ImGearPixel on = new ImGearPixel(1, 8);
            on[0] = 255;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (marked[top + y, left + x])
                    {
                        result.UpdatePixelFrom(x, y, on);
                    }
                }
            }
            return result;
        }

        public override ImGearRectangle BoundRectangle
        {
            get { return new ImGearRectangle(left, top, mask.Width, mask.Height); }
        }

        public override bool PointInRegion(int x, int y)
        {
            x -= left;
            y -= top;
            return x >= 0 && y >= 0 && x < mask.Width && y < mask.Height && mask.GetPixelCopy(x, y)[0] != 0;
        }
    }
}
