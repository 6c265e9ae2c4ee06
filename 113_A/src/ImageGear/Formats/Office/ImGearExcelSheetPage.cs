using ImageGear.Core;
using ImageGear.Formats.Office.Internal;

namespace ImageGear.Formats.Office
{
    /// <summary>
    /// Sheet page that renders its SVG content only on first use and can drop it again to save
    /// memory.
    /// </summary>
    public class ImGearExcelSheetPage : ImGearVectorPage
    {
        private ImGearExcelSheetDocument document;
        private SheetRenderData sheetData;
        private SvgVectorPage renderedPage;
        private bool isStandaloneCopy;

        internal ImGearExcelSheetPage(ImGearExcelSheetDocument document, SheetRenderData sheetData, SvgVectorPage page)
        {
            this.document = document;
            this.sheetData = sheetData;
            base.DibInternal = page.DIB;
            isStandaloneCopy = false;
            // With no document the page cannot re-render, so the given page is kept as the
            // rendered content.
            if (document == null)
            {
                renderedPage = page;
            }
        }

        internal override VectorPageKind PageKind
        {
            get
            {
                if (renderedPage == null)
                {
                    LoadRenderedPage();
                }
                if (renderedPage != null)
                {
                    return renderedPage.PageKind;
                }
                // Falls back to Svg when the sheet could not be rendered.
                return VectorPageKind.Svg;
            }
        }

        internal override ImGearVectorPage InnerVectorPage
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
            // A standalone copy has no document to re-render from, so its only content is kept.
            if (!isStandaloneCopy)
            {
                renderedPage = null;
            }
        }

        public override ImGearPage Clone()
        {
            ImGearExcelSheetPage copy = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                // The copy owns a cloned page and no document, so it keeps working after this page
                // is detached or released. Returns null when rendering fails.
                copy = new ImGearExcelSheetPage(null, null, renderedPage.Clone() as SvgVectorPage);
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

        public override ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                // The requested bit depth is ignored; output is always 24 bits.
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
                result = renderedPage.Render(resolutionX, resolutionY);
            }
            return result;
        }

        internal override ImGearRasterPage RasterizeCore(int bitDepth, double resolutionX, double resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.RasterizeCore(bitDepth, resolutionX, resolutionY);
            }
            return result;
        }

        internal ImGearRasterPage Render(ImGearDoublePoint origin, ImGearSize size, double resolutionX, double resolutionY)
        {
            ImGearRasterPage result = null;
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                result = renderedPage.Render(origin, size, resolutionX, resolutionY, 24);
            }
            return result;
        }

        internal override void Rotate(RotationKind rotation)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_OPERATION, StringResources.Get(8997));
        }

        internal override void Flip(FlipKind flip)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_OPERATION, StringResources.Get(9110));
        }

        internal override void Crop(int left, int top, int width, int height)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_OPERATION, StringResources.Get(9227));
        }

        internal override void RenderTo(VectorRenderTarget target)
        {
            if (renderedPage == null)
            {
                LoadRenderedPage();
            }
            if (renderedPage != null)
            {
                renderedPage.RenderTo(target);
            }
        }

        internal override void AttachDocument(ImGearDocument owner)
        {
            base.AttachDocument(owner);
        }

        /// <summary>
        /// Without sheet data the page can no longer render, so later renders return null unless
        /// content is already cached.
        /// </summary>
        internal override void Detach()
        {
            base.Detach();
            sheetData = null;
        }

        internal override bool SupportsSavingFormat(ImGearSavingFormats format)
        {
            return format == ImGearSavingFormats.SVG;
        }

        private void LoadRenderedPage()
        {
            if (document != null && sheetData != null)
            {
                // The document must prepare the sheet before its SvgDocument is read.
                document.PrepareSheet(sheetData);
                renderedPage = new SvgVectorPage(sheetData.SvgDocument);
                // Keeps the page's DIB in step with the newly rendered content.
                base.DibInternal = renderedPage.DIB;
            }
        }
    }
}
