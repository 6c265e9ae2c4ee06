using System;
using A;
using ImageGear.Core;
using ImageGear.Processing;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// A page of a PDF document as the PDF filter loads it: it keeps its page in the engine (JC),
    /// is saved as PDF as it is, and is drawn into pixels when it is rasterized.
    /// </summary>
    public sealed class ImGearPDFPage : ImGearVectorPage, IDisposable
    {
        internal QPD JC;

        private ImGearRasterPage raster;

        internal ImGearPDFPage(QPD page, ImGearMetadataFormats format)
        {
            JC = page;
            Metadata.Format = format;
        }

        internal QPD m_page
        {
            get { return JC; }
        }

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDPage_GetDictionary(IntPtr page);

        /// <summary>The page's media box.</summary>
        internal ImGearPDFFixedRect LC
        {
            get { return JC.MediaBox; }
        }

        /// <summary>The page's content elements, to change and write back with SetContent.</summary>
        public ImGearPDEContent GetContent()
        {
            return JC.WZ();
        }

        public bool SetContent()
        {
            return JC.YZ();
        }

        public void ReleaseContent()
        {
            JC.AAB();
        }

        /// <summary>The page's dictionary in the document's object layer.</summary>
        public ImGearPDFBasDict GetDictionary()
        {
            return new ImGearPDFBasDict(CPDPage_GetDictionary(JC.C));
        }

        /// <summary>The pixels of the page rasterized at the filter's resolution.</summary>
        public override ImGearDIB DIB
        {
            get
            {
                if (raster == null)
                {
                    raster = Rasterize();
                }
                return raster.DIB;
            }
        }

        public override ImGearRasterPage Rasterize()
        {
            return Rasterize(24, ImGearPDF.O, ImGearPDF.O);
        }

        /// <summary>Draws the page on white at the resolution given, as RGB, or gray for 8 bits and less.</summary>
        public override ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY)
        {
            ImGearPDFFixedRect box = JC.MediaBox;
            int width = Math.Max(1, (int)Math.Round(ImGearPDF.FixedToDouble(Math.Abs(box.Right - box.Left)) * resolutionX / ImGearPDF.L));
            int height = Math.Max(1, (int)Math.Round(ImGearPDF.FixedToDouble(Math.Abs(box.Top - box.Bottom)) * resolutionY / ImGearPDF.L));
            int stride = width * 3;
            byte[] data = new byte[stride * height];
            JC.DrawToMem(ImGearPDFSmoothFlags.NONE, 0xFFFFFFu, width, height, data, stride);
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                Array.Copy(data, y * stride, row.Content, row.Offset, stride);
            }
            page.DIB.ImageResolution = new ImGearResolution(resolutionX, 1, resolutionY, 1, ImGearResolutionUnits.INCHES);
            if (bitDepth <= 8)
            {
                ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(ImGearColorSpaceIDs.Gy));
            }
            return page;
        }

        /// <summary>Releases the page, then the document's reference the page held (as GPD.VT does).</summary>
        public void Dispose()
        {
            JC.Dispose();
            JC.NV.Dispose();
        }
    }
}
