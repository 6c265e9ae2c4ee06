using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// A page of an Office document as a vector page: the SVG document the page was built in
    /// (Content, an OIE) over a DIB of the page's size at 96 DPI. It is drawn and rasterized by the
    /// WPF renderer a presentation display registers (ImGearVectorPage.WpfRenderer) from its WPF
    /// content VB, the page's render cache, which the Word page releases. Written from its callers
    /// (PowerPointFormatFilter, the Word, Excel and PowerPoint documents and pages). No file turns the SVG document into
    /// WPF content, so VB stays empty and the renderer gives no raster page.
    /// </summary>
    internal class OBE : ImGearVectorPage
    {
        public OBE(OIE content)
        {
            this.Content = content;
            int width = Math.Max(1, (int)Math.Ceiling(content.TN.L));
            int height = Math.Max(1, (int)Math.Ceiling(content.TN.K));
            this.YB = ImGearDIB.M(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.IG_IDEAL_RGB_I), new int[] { 8, 8, 8 }, false);
        }

        /// <summary>
        /// The SVG document of the page.
        /// </summary>
        public OIE Content { get; private set; }

        /// <summary>
        /// A copy over a copy of the SVG document, made with the same page settings.
        /// </summary>
        public override ImGearPage Clone()
        {
            OIE copy = new OIE(this.Content.TN);
            copy.UQ = this.Content.UQ;
            foreach (System.Xml.XmlNode node in this.Content.ChildNodes)
                copy.AppendChild(copy.ImportNode(node, true));
            return new OBE(copy);
        }

        public override ImGearRasterPage Rasterize()
        {
            return WpfRenderer != null ? WpfRenderer.C(this) : null;
        }

        /// <summary>
        /// The renderer draws the page at its own size and depth (BY.C is its one raster form), so
        /// the resolution and depth asked for are those of the page.
        /// </summary>
        public override ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY)
        {
            return this.Rasterize();
        }

        internal ImGearRasterPage HC(double resolutionX, double resolutionY)
        {
            return this.Rasterize();
        }

        internal ImGearRasterPage HC(ImGearDoublePoint origin, ImGearSize size, double resolutionX, double resolutionY, int bitDepth)
        {
            return this.Rasterize();
        }

        internal override ImGearRasterPage NB(int bitDepth, double resFactorX, double resFactorY)
        {
            return this.Rasterize();
        }

        internal override void LB(ZX drawParams)
        {
            if (WpfRenderer != null)
                WpfRenderer.B(this, drawParams);
        }
    }
}
