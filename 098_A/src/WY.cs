using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The bitonal DIB: one channel of one bit. Each row is an int array F[y] of one element a
    /// pixel, 0 or 1, which GetRaster hands out as the row's samples.
    /// </summary>
    [Serializable]
    public class WY : ImGearDIB
    {
        /// <summary>The rows.</summary>
        public int[][] F;

        public WY(int width, int height, ImGearColorSpace colorSpace, bool allocate)
            : base(width, height, colorSpace, new int[] { 1 })
        {
            F = new int[height][];
            if (allocate)
            {
                AllocateImage();
            }
        }

        /// <summary>The rows as run lists of their ink pixels (see WYRows).</summary>
        public WYRows Rows
        {
            get { return new WYRows(this); }
        }

        public override ImGearArrayRef GetRaster(int row)
        {
            return new ImGearArrayRef(F[row], 0);
        }

        /// <summary>The first row; the rows of a bitonal DIB are separate arrays.</summary>
        public override ImGearArrayRef GetImage()
        {
            return GetRaster(0);
        }

        public override void AllocateImage()
        {
            for (int y = 0; y < Height; y++)
            {
                F[y] = WN.O(Width);
            }
        }

        public override object Clone()
        {
            WY copy = new WY(Width, Height, (ImGearColorSpace)ColorSpace.Clone(), false);
            ImGearDIB.N(copy, this);
            for (int y = 0; y < Height; y++)
            {
                copy.F[y] = F[y] == null ? null : WN.P(F[y]);
            }
            return copy;
        }
    }
}
