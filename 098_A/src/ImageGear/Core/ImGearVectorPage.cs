using System;

namespace ImageGear.Core
{
    /// <summary>A page of drawing elements, which is turned into pixels when it is rasterized.</summary>
    [Serializable]
    public abstract class ImGearVectorPage : ImGearPage
    {
        /// <summary>The page as pixels at the page's own depth and resolution.</summary>
        public abstract ImGearRasterPage Rasterize();

        /// <summary>The page as pixels of bitDepth bits at the given resolution.</summary>
        public abstract ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY);
    }
}
