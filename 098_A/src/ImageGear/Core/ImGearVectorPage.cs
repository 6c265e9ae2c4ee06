using System;

namespace ImageGear.Core
{
    /// <summary>A page of drawing elements, which is turned into pixels when it is rasterized.</summary>
    [Serializable]
    public abstract class ImGearVectorPage : ImGearPage
    {
        /// <summary>The drawing the page holds, for the filters that save it as it is; null when it holds none they know.</summary>
        public virtual object WB
        {
            get { return null; }
        }

        private object artPageXml;

        private int[,] artBackgroundColors;

        /// <summary>Keeps the annotation page XML of the page and the background colours of its marks.</summary>
        internal void SB(object pageXml, int[,] backgroundColors)
        {
            artPageXml = pageXml;
            artBackgroundColors = backgroundColors;
        }

        /// <summary>The annotation page XML the page keeps, or null.</summary>
        internal object RB()
        {
            return artPageXml;
        }

        /// <summary>The page as pixels at the page's own depth and resolution.</summary>
        public abstract ImGearRasterPage Rasterize();

        /// <summary>The page as pixels of bitDepth bits at the given resolution.</summary>
        public abstract ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY);
    }
}
