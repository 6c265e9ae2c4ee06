using System.Windows;
using A;
using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Formats.Office
{
    /// <summary>
    /// Represents an Excel Book page.
    /// </summary>
    public class ImGearExcelBookPage : ImGearVectorPage
    {
        // the Excel book this page belongs to
        private ImGearExcelBookDocument _excelBook = null;

        // sheet index
        private int _sheetIndex = -1;

        // the SVG page
        private OBE _svgPage;

        /// <summary>
        /// Set only on pages made by Clone; such a page has no book to reload from, so its SVG page
        /// must never be dropped.
        /// </summary>
        private bool _isCloned;

        private bool _isHidden;

        /// <summary>
        /// A page backed by a book keeps no SVG page here and converts its sheet on first use; a
        /// page with no book keeps the given one, since it cannot convert anything. svgPage is read
        /// for its DIB either way, so it must not be null.
        /// </summary>
        internal ImGearExcelBookPage(ImGearExcelBookDocument excelBook, int index, OBE svgPage)
        {
            // remember the book that we're going to belong to once we're loaded
            _excelBook = excelBook;
            _sheetIndex = index;
            this.YB = svgPage.DIB;
            _isCloned = false;
            IsHidden = false;

            if (excelBook == null)
                // remember the SVG page that we do have
                this._svgPage = svgPage;
        }

        /// <summary>
        /// Gets whether the sheet is set to hidden.
        /// </summary>
        public bool IsHidden { get { return _isHidden; } internal set { _isHidden = value; } }

        /// <summary>
        /// May still return null when there is no book and no valid sheet index, so callers must
        /// check.
        /// </summary>
        internal ImageGear.Core.ImGearVectorPage VectorPage
        {
            get
            {
                // ensure we're loaded
                if (_svgPage == null)
                    LoadPage();

                return _svgPage;
            }
        }

        /// <summary>
        /// Releases the render cache for the page.
        /// </summary>
        /// <remarks>
        /// Page rendering functions will load and cache the loaded page.
        /// MS Excel pages can use significant memory when loaded.
        /// This method allows the page to release this cache if it's no longer required.
        /// </remarks>
        public void ReleaseRenderCache()
        {
            // A cloned page holds the only copy of its SVG page, so clearing it would lose the
            // content for good; only book-backed pages can rebuild it.
            if (!_isCloned)
            {
                _svgPage = null;
            }
        }

        /// <summary>
        /// Clones this page.
        /// </summary>
        /// <returns>A cloned copy of this page.</returns>
        public override ImageGear.Core.ImGearPage Clone()
        {
            // Stays null, and null is returned, when the page cannot be loaded.
            ImGearExcelBookPage clonePage = null;

            // ensure we're loaded
            if (_svgPage == null)
                LoadPage();

            if (_svgPage != null)
            {
                // The clone gets no book and index -1, so it never reloads and depends wholly on
                // this copy.
                clonePage = new ImGearExcelBookPage(null, -1, _svgPage.Clone() as OBE);
                clonePage._isCloned = true;
            }

            return clonePage;
        }

        /// <summary>
        /// Repaginates the Excel sheet.
        /// </summary>
        /// <param name="pageWidth">Page width.</param>
        /// <param name="pageHeight">Page height.</param>
        /// <returns>New Excel sheet document.</returns>
        public ImGearExcelSheetDocument Repaginate(double pageWidth, double pageHeight)
        {
            // The shorter overloads default to down-then-over order and to all data rather than
            // the print area.
            return Repaginate(pageWidth, pageHeight, ImGearExcelPageOrder.DownThenOver, false);
        }

        /// <summary>
        /// Repaginates the Excel sheet.
        /// </summary>
        /// <param name="pageWidth">Page width.</param>
        /// <param name="pageHeight">Page height.</param>
        /// <param name="pageOrder">Page order.</param>
        /// <returns>New Excel sheet document.</returns>
        public ImGearExcelSheetDocument Repaginate(double pageWidth, double pageHeight, ImGearExcelPageOrder pageOrder)
        {
            return Repaginate(pageWidth, pageHeight, pageOrder, false);
        }

        /// <summary>
        /// Repaginates the Excel sheet.
        /// </summary>
        /// <param name="pageWidth">Page width.</param>
        /// <param name="pageHeight">Page height.</param>
        /// <param name="usePrintArea">True to use the defined page print area, false to use all data.</param>
        /// <returns>New Excel sheet document.</returns>
        public ImGearExcelSheetDocument Repaginate(double pageWidth, double pageHeight, bool usePrintArea)
        {
            return Repaginate(pageWidth, pageHeight, ImGearExcelPageOrder.DownThenOver, usePrintArea);
        }

        /// <summary>
        /// Repaginates the Excel sheet.
        /// </summary>
        /// <param name="pageWidth">Page width.</param>
        /// <param name="pageHeight">Page height.</param>
        /// <param name="pageOrder">Page order.</param>
        /// <param name="usePrintArea">True to use the defined page print area, false to use all data.</param>
        /// <returns>New Excel sheet document.</returns>
        public ImGearExcelSheetDocument Repaginate(double pageWidth, double pageHeight, ImGearExcelPageOrder pageOrder, bool usePrintArea)
        {
            int pageCount = 0;
            // Passed by ref because the book may change the requested size, and the new document
            // is built with the size it returns.
            Size newPageSize = new Size(pageWidth, pageHeight);
            LZC[] pages = null;

            try
            {
                // Needs the book; on a cloned page _excelBook is null.
                pages = _excelBook.X(_sheetIndex, pageOrder, ref newPageSize, usePrintArea, out pageCount);
            }
            catch (KVC.IGExcelPaginationException ex)
            {
                // Pagination errors surface as a general ImGear error that keeps the native
                // message.
                ImGearException.ThrowError(ImGearErrorCodes.GeneralError, ex.Message);
            }

            // No pages means no new document, and null goes back to the caller.
            if (pages == null)
                return null;

            var newDoc = new ImGearExcelSheetDocument(_excelBook, _sheetIndex, pages, newPageSize, pageOrder, usePrintArea);
            return newDoc;
        }


        /// <summary>
        /// Rasterizes the vector page based on the native resolution
        /// </summary>
        /// <returns>Rasterized page</returns>
        public override ImageGear.Core.ImGearRasterPage Rasterize()
        {
            ImageGear.Core.ImGearRasterPage page = null;

            // ensure we're loaded
            if (_svgPage == null)
                LoadPage();

            if (_svgPage != null)
            {
                page = _svgPage.Rasterize();
            }

            return page;
        }

        /// <summary>
        /// Rasterizes the vector page
        /// </summary>
        /// <param name="bitDepth">Bits per pixel</param>
        /// <param name="resolutionX">X Resolution</param>
        /// <param name="resolutionY">Y resolution</param>
        /// <returns>Rasterized page</returns>
        public override ImageGear.Core.ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY)
        {
            ImageGear.Core.ImGearRasterPage page = null;

            // ensure we're loaded
            if (_svgPage == null)
                LoadPage();

            if (_svgPage != null)
            {
                // bitDepth is not used; this overload always rasterizes at 24 bits per pixel.
                page = _svgPage.Rasterize(24, resolutionX, resolutionY);
            }

            return page;
        }

        /// <summary>
        /// Rasterizes the vector page based on the resolution
        /// </summary>
        /// <param name="resolutionX">X Resolution </param>
        /// <param name="resolutionY">Y Resolution</param>
        /// <returns>Rasterized page</returns>
        public ImageGear.Core.ImGearRasterPage Rasterize(double resolutionX, double resolutionY)
        {
            ImageGear.Core.ImGearRasterPage page = null;

            // ensure we're loaded
            if (_svgPage == null)
                LoadPage();


            if (_svgPage != null)
            {
                page = _svgPage.HC(resolutionX, resolutionY);
            }
            return page;
        }

        internal override ImageGear.Core.ImGearRasterPage NB(int Bpp, double Hres, double Vres)
        {
            ImageGear.Core.ImGearRasterPage page = null;

            // ensure we're loaded
            if (_svgPage == null)
                LoadPage();

            // we use our local methods to obtain the raster page
            if (_svgPage != null)
            {
                page = _svgPage.NB(Bpp, Hres, Vres);
            }

            return page;
        }
        
        internal Core.ImGearRasterPage Rasterize(Core.ImGearDoublePoint Pos, Core.ImGearSize Size, double Hres, double Vres)
        {
            ImageGear.Core.ImGearRasterPage page = null;

            // ensure we're loaded
            if (_svgPage == null)
                LoadPage();

            // we use our local methods to obtain the raster page
            if (_svgPage != null)
            {
                // This overload always renders the region at 24 bits per pixel.
                page = _svgPage.HC(Pos, Size, Hres, Vres, 24);
            }

            return page;
        }

        /// <summary>
        /// Resolution here comes from the converted sheet, so the setter below always throws.
        /// </summary>
        internal void SetResolution(int ResX, int ResY, int ResMeasure, int Mode)
        {
            ImGearException.ThrowError(ImGearErrorCodes.BadPageFunction, "SetResolution");
        }

        /// <summary>
        /// Ties the page to its document.
        /// </summary>
        internal void SetDocument(ImageGear.Core.ImGearDocument Document)
        {
            base.Document = Document;
        }

        internal void SetPageNumber()
        {
            // After renumbering, the page no longer maps to a sheet of the book, so a later
            // LoadPage does nothing.
            _sheetIndex = -1;
        }

        /// <summary>
        /// Excel is the only save format this page reports as supported.
        /// </summary>
        internal bool CanSaveAsFormat(ImGearSavingFormats Format)
        {
            switch (Format)
            {
                case ImGearSavingFormats.OFFICE_EXCEL:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lazily load the SVG page with the product of the native sheet conversion.
        /// </summary>
        private void LoadPage()
        {
            // An index below zero marks a clone or a renumbered page, which have nothing to
            // convert.
            if (_excelBook != null && _sheetIndex >= 0)
            {
                // convert the single sheet to its SVG equivalent
                LZC svgDoc = _excelBook.Y(_sheetIndex);
                _excelBook.Z(_sheetIndex, svgDoc);

                // load the data into our own SVG page
                _svgPage = new OBE(svgDoc.SvgDocument);

                // copy over the resolution information
                this.YB = _svgPage.DIB;
            }
        }
    }
}
