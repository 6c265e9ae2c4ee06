using System;

namespace ImageGear.Core
{
    /// <summary>A page of drawing elements, which is turned into pixels when it is rasterized.</summary>
    [Serializable]
    public abstract class ImGearVectorPage : ImGearPage
    {
        /// <summary>The page's DIB: the size and colour format that rasterizing starts from.</summary>
        internal ImGearDIB YB;

        public override ImGearDIB DIB
        {
            get { return YB; }
        }

        /// <summary>
        /// The page's own handling of cropping (KB), drawing (LB), extracting pixels (NB), rotating (MB)
        /// and resizing (PB, QB), whether it saves (HB) and displays (IB), its bits per pixel (TB) and
        /// the kind of filter it comes from (UB). A vector page that does not handle one refuses it.
        /// </summary>
        internal virtual void KB(A.OY cropArea) { ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION); }
        internal virtual void LB(A.ZX drawParams) { ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION); }
        internal virtual ImGearRasterPage NB(int bitDepth, double resFactorX, double resFactorY) { ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION); return null; }
        internal virtual void MB(A.QY rotation) { ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION); }
        internal virtual void PB(int width, int height) { ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION); }
        internal virtual void QB(int width, int height, int offsetLeft, int offsetTop) { ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION); }
        internal virtual bool HB() { return false; }
        internal virtual bool IB() { return false; }
        internal virtual int TB { get { return YB == null ? 0 : YB.BitDepth; } }
        public int ColorDepth { get { return TB; } }

        /// <summary>The renderer of WPF content a presentation display registers, and the page's WPF content (VB).</summary>
        internal static A.BY WpfRenderer { get; set; }
        internal object VB { get; set; }
        internal virtual A.SY UB { get { return A.SY.VVT; } }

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
