using ImageGear.Core;
using ImageGear.Formats.Office.Internal;

namespace ImageGear.Formats.Office
{
    /// <summary>
    /// Workbook document with one page per sheet, built once when the document is created.
    /// </summary>
    public class ImGearExcelBookDocument : ImGearDocument
    {
        private OfficeDocumentModel workbook;
        private int renderWidth;
        private int renderHeight;

        internal ImGearExcelBookDocument(OfficeDocumentModel workbook, int renderWidth, int renderHeight)
        {
            this.workbook = workbook;
            this.renderWidth = renderWidth;
            this.renderHeight = renderHeight;
            CreatePages();
        }

        public override ImGearDocumentPageArray Pages
        {
            get
            {
                base.CheckDisposed();
                return base.Pages;
            }
        }

        public override ImGearDocument Clone()
        {
            base.CheckDisposed();
            // A disposed-then-cleared workbook gives no clone; otherwise the workbook model is
            // deep-cloned with the same render size.
            if (workbook == null)
            {
                return null;
            }
            return new ImGearExcelBookDocument(workbook.Clone(), renderWidth, renderHeight);
        }

        internal SheetRenderData[] RenderSheetPages(int sheetIndex, ImGearExcelPageOrder pageOrder, ref System.Windows.Size pageSize, bool scaleToFit, out int pageCount)
        {
            pageCount = 0;
            SheetRenderData[] result = null;
            if (workbook != null && sheetIndex >= 0)
            {
                result = workbook.RenderSheet(sheetIndex, pageSize, (PageOrder)pageOrder, scaleToFit, out pageCount);
                // pageSize is replaced with the sheet's actual size after rendering; on invalid
                // input it is left unchanged and null is returned.
                pageSize = workbook.Sheets[sheetIndex].Size;
            }
            return result;
        }

        internal SheetRenderData GetSheetData(int sheetIndex)
        {
            SheetRenderData result = null;
            if (workbook != null && sheetIndex >= 0)
            {
                result = workbook.GetSheetData(sheetIndex);
            }
            return result;
        }

        internal void SetSheetData(int sheetIndex, SheetRenderData sheetData)
        {
            if (workbook != null && sheetIndex >= 0)
            {
                if (sheetData != null)
                {
                    workbook.SetSheetData(sheetIndex, sheetData);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!base.Disposed)
                {
                    // The workbook is released only on explicit dispose; base.Dispose runs even if
                    // this throws.
                    if (disposing && workbook != null)
                    {
                        workbook.Dispose();
                        workbook = null;
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void CreatePages()
        {
            SheetRenderData[] sheets = workbook.RenderPages(renderWidth, renderHeight);
            // If rendering gives null, the existing pages are left as they are.
            if (sheets == null)
            {
                return;
            }

            // Old pages are detached before being replaced so they drop their document link.
            if (m_Pages != null)
            {
                foreach (ImGearPage oldPage in m_Pages)
                {
                    if (oldPage != null)
                    {
                        oldPage.Detach();
                    }
                }
            }

            ImGearDocumentPageArray pages = new ImGearDocumentPageArray();
            pages.Document = this;
            if (sheets.Length != 0)
            {
                int index = 0;
                foreach (SheetRenderData sheet in sheets)
                {
                    ImGearExcelBookPage page = new ImGearExcelBookPage(this, index, new SvgVectorPage(sheet.SvgDocument));
                    page.IsHidden = workbook.IsSheetHidden(index);
                    pages.Add(page);
                    index++;
                }
            }
            // Pages are exposed read-only so callers cannot add or remove sheets.
            m_Pages = ImGearDocumentPageArray.CreateReadOnly(pages);
        }
    }
}
