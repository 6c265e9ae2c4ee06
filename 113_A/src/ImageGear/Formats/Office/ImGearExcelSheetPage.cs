/*
 * Gives one spreadsheet sheet as a vector page whose rendered form is built lazily. The page keeps
 * its owning document and sheet data. The first drawing, rasterizing or cloning call runs
 * LoadRenderedPage, which calls document.DB with the sheet data, wraps sheetData.SvgDocument in an
 * OBE, caches it and then delegates to it. ReleaseRenderCache drops that cache so it can be
 * rebuilt later. Copies made by Clone have no document or sheet data, so they keep the cache they
 * were given. Rotation and cropping always throw UNSUPPORTED_OPERATION.
 */
using A;
using ImageGear.Core;

namespace ImageGear.Formats.Office
{
    public class ImGearExcelSheetPage : ImGearVectorPage
    {
        /// <summary>
        /// Null for pages made by Clone. When null, the constructor keeps the passed page as the
        /// render cache.
        /// </summary>
        private ImGearExcelSheetDocument document;
        private LZC sheetData;
        private OBE renderedPage;
        /// <summary>
        /// Set to true only by Clone. It stops ReleaseRenderCache from dropping a cache that could
        /// not be rebuilt.
        /// </summary>
        private bool isStandaloneCopy;

        internal ImGearExcelSheetPage(ImGearExcelSheetDocument document, LZC sheetData, OBE page)
        {
            this.document = document;
            this.sheetData = sheetData;
            // YB is taken from the passed page right away, before any lazy load happens.
            base.YB = page.DIB;
            isStandaloneCopy = false;
            // With an owning document, the passed page is not cached, so the first use rebuilds it
            // from sheetData.
            if (document == null)
            {
                renderedPage = page;
            }
        }

        internal override SY UB
        {
            get
            {
                if (renderedPage == null)
                {
                    LoadRenderedPage();
                }
                if (renderedPage != null)
                {
                    return renderedPage.UB;
                }
                // Falls back to a vector drawing when the sheet could not be rendered.
                return SY.VVT;
            }
        }

        /// <summary>
        /// Can return null when nothing was cached and either the document or the sheet data is
        /// missing, for example after Detach.
        /// </summary>
        internal ImGearVectorPage InnerVectorPage
        {
            get
            {
                if (renderedPage == null)
                {
                    LoadRenderedPage();
                }
                return renderedPage;
            }
        }

        public void ReleaseRenderCache()
        {
            if (!isStandaloneCopy)
            {
                renderedPage = null;
            }
        }

        /// <summary>
        /// Returns null when the sheet cannot be rendered. The copy's constructor stores the cloned
        /// OBE as its cache, because its document is null.
        /// </summary>
        public override ImGearPage Clone()
        {
            ImGearExcelSheetPage copy = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                copy = new ImGearExcelSheetPage(null, null, renderedPage.Clone() as OBE);
                copy.isStandaloneCopy = true;
            }
            return copy;
        }

        public override ImGearRasterPage Rasterize()
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.Rasterize();
            }
            return result;
        }

        /// <summary>
        /// The requested bitDepth is not passed on; 24 is always used.
        /// </summary>
        public override ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.Rasterize(24, resolutionX, resolutionY);
            }
            return result;
        }

        public ImGearRasterPage Rasterize(double resolutionX, double resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.HC(resolutionX, resolutionY);
            }
            return result;
        }

        internal override ImGearRasterPage NB(int bitDepth, double resolutionX, double resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.NB(bitDepth, resolutionX, resolutionY);
            }
            return result;
        }

        /// <summary>
        /// Renders only the area at origin with the given size, at 24 bits.
        /// </summary>
        internal ImGearRasterPage Render(ImGearDoublePoint origin, ImGearSize size, double resolutionX, double resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.HC(origin, size, resolutionX, resolutionY, 24);
            }
            return result;
        }

        internal override void MB(QY rotation)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_OPERATION);
        }

        internal override void KB(OY cropArea)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_OPERATION);
        }

        /// <summary>
        /// When nothing could be rendered, this does nothing.
        /// </summary>
        internal override void LB(ZX target)
        {
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                renderedPage.LB(target);
            }
        }

        /// <summary>
        /// Only base.Document changes. The private document used for lazy loading stays as it was.
        /// </summary>
        internal void AttachDocument(ImGearDocument owner)
        {
            base.Document = owner;
        }

        /// <summary>
        /// Clearing sheetData means that once the cache is released, this page can no longer
        /// reload.
        /// </summary>
        internal void Detach()
        {
            base.Document = null;
            sheetData = null;
        }

        /// <summary>
        /// SVG is the only format this reports as supported.
        /// </summary>
        internal bool SupportsSavingFormat(ImageGear.Formats.ImGearSavingFormats format)
        {
            return format == ImageGear.Formats.ImGearSavingFormats.SVG;
        }

        private void LoadRenderedPage()
        {
            // If either value is null, this returns without doing anything. renderedPage stays
            // null, so callers return null or the fallback.
            if (document != null && sheetData != null)
            {
                document.DB(sheetData);
                renderedPage = new OBE(sheetData.SvgDocument);
                // YB is refreshed from the newly built page so it matches the current rendering.
                base.YB = renderedPage.DIB;
            }
        }
    }
}
