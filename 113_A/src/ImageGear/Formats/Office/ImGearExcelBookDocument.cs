/*
 * Presents a workbook model as a document with one page per sheet in a range that starts at
 * firstSheet. The constructor stores the workbook and range, then CreatePages asks workbook.Y for
 * the range's sheet data, caches that array in sheets and builds one ImGearExcelBookPage per
 * entry. X, Y and Z pass per-sheet requests to the workbook or to the cached array, and return
 * null or do nothing once Dispose has released and nulled the workbook. Dispose frees the workbook
 * only on an explicit dispose that comes before the base is disposed, and it always runs the base
 * disposal.
 */
using System.Collections.Generic;
using A;
using ImageGear.Core;

namespace ImageGear.Formats.Office
{
    public class ImGearExcelBookDocument : ImGearDocument
    {
        /// <summary>
        /// Owned by this document. Dispose sets it to null, and Clone, X, Y and Z treat null as
        /// "released".
        /// </summary>
        private ExcelCore workbook;
        /// <summary>
        /// Filled by CreatePages. It is indexed by page position from 0, not by absolute sheet
        /// number.
        /// </summary>
        private LZC[] sheets;
        private int firstSheet;
        private int sheetCount;

        /// <summary>
        /// Pages are built inside the constructor, so the caller receives an object whose page list
        /// is already filled.
        /// </summary>
        internal ImGearExcelBookDocument(ExcelCore workbook, int firstSheet, int sheetCount)
        {
            this.workbook = workbook;
            this.firstSheet = firstSheet;
            this.sheetCount = sheetCount;
            CreatePages();
        }

        /// <summary>
        /// Hides the base Pages to add the disposed check, then returns the same list the base
        /// holds.
        /// </summary>
        public new List<ImGearPage> Pages
        {
            get
            {
                base.CheckDisposed();
                return base.Pages;
            }
        }

        public ImGearDocument Clone()
        {
            base.CheckDisposed();
            // A disposed-then-cleared workbook gives no clone; otherwise the workbook model is
            // deep-cloned with the same sheets.
            if (workbook == null)
            {
                return null;
            }
            return new ImGearExcelBookDocument(workbook.Clone(), firstSheet, sheetCount);
        }

        internal LZC[] X(int sheetIndex, ImGearExcelPageOrder pageOrder, ref System.Windows.Size pageSize, bool usePrintArea, out int pageCount)
        {
            // pageCount is cleared first, so the out value is defined even when the workbook is
            // gone or the index is negative.
            pageCount = 0;
            LZC[] result = null;
            if (workbook != null && sheetIndex >= 0)
            {
                result = workbook.X(sheetIndex, pageSize, (QKD)pageOrder, usePrintArea, out pageCount);
                // pageSize is passed in as a request, then overwritten with the sheet's S value,
                // so the caller sees the size the sheet reports.
                pageSize = workbook.Sheets[sheetIndex].S;
            }
            return result;
        }

        /// <summary>
        /// Only a negative index is screened here. The result comes from the cached array, not from
        /// a new workbook call.
        /// </summary>
        internal LZC Y(int sheetIndex)
        {
            LZC result = null;
            if (workbook != null && sheetIndex >= 0)
            {
                result = sheets[sheetIndex];
            }
            return result;
        }

        internal void Z(int sheetIndex, LZC sheetData)
        {
            if (workbook != null && sheetIndex >= 0)
            {
                // A null sheetData is ignored without any error.
                if (sheetData != null)
                {
                    workbook.Z(sheetIndex, sheetData);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!base.Disposed)
                {
                    if (disposing && workbook != null)
                    {
                        workbook.Dispose();
                        workbook = null;
                    }
                }
            }
            finally
            {
                // This sits in finally so the base still disposes even if workbook.Dispose throws.
                base.Dispose(disposing);
            }
        }

        private void CreatePages()
        {
            sheets = workbook.Y(firstSheet, sheetCount);
            // When workbook.Y gives null, the existing m_Pages are kept unchanged.
            if (sheets == null)
            {
                return;
            }

            if (m_Pages != null)
            {
                // Old pages have their Document cleared so they stop referring to this document
                // after the list is replaced.
                foreach (ImGearPage oldPage in m_Pages)
                {
                    if (oldPage != null)
                    {
                        oldPage.Document = null;
                    }
                }
            }

            List<ImGearPage> pages = new List<ImGearPage>();
            if (sheets.Length != 0)
            {
                int index = 0;
                foreach (LZC sheet in sheets)
                {
                    ImGearExcelBookPage page = new ImGearExcelBookPage(this, index, new OBE(sheet.SvgDocument));
                    // Hidden state is looked up by absolute sheet number. For example, with
                    // firstSheet 2 and three entries, pages 0 to 2 read sheets 2, 3 and 4.
                    page.IsHidden = workbook.IsSheetHidden(firstSheet + index);
                    page.SetDocument(this);
                    pages.Add(page);
                    index++;
                }
            }
            m_Pages = pages;
        }
    }
}
