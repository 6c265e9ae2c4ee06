/*
 * Represents one worksheet as a paged document. The constructor wraps each supplied LZC in an
 * ImGearExcelSheetPage attached to this instance. The book, sheet index, page size, order and
 * layout flag are kept so that Clone can ask the book for a new page set. DB hands a page back to
 * the book for this sheet. The public members check for disposal before use.
 */
namespace ImageGear.Formats.Office
{
    using System.Collections.Generic;
    using A;
    using System.Windows;

    public class ImGearExcelSheetDocument : ImageGear.Core.ImGearDocument
    {
        private ImGearExcelBookDocument book;
        private int sheetIndex;
        private Size pageSize;
        private ImGearExcelPageOrder pageOrder;
        private bool layoutOption;

        internal ImGearExcelSheetDocument(ImGearExcelBookDocument book, int sheetIndex, LZC[] sheetPages, Size pageSize, ImGearExcelPageOrder pageOrder, bool layoutOption)
        {
            this.sheetIndex = -1;
            this.book = book;
            this.sheetIndex = sheetIndex;
            this.pageSize = pageSize;
            this.pageOrder = pageOrder;
            this.layoutOption = layoutOption;
            this.LoadPages(sheetPages);
        }

        /// <summary>
        /// Rebuilds the pages through book.X instead of copying the current ones. The size is
        /// passed by ref, so the clone uses whatever size X leaves there. Returns null when there
        /// is no book.
        /// </summary>
        public ImageGear.Core.ImGearDocument Clone()
        {
            base.CheckDisposed();
            ImGearExcelSheetDocument document = null;
            if (this.book != null)
            {
                Size size = new Size(this.PageWidth, this.PageHeight);
                int pageCount = 0;
                LZC[] sheetPages = this.book.X(this.sheetIndex, this.pageOrder, ref size, this.layoutOption, out pageCount);
                document = new ImGearExcelSheetDocument(this.book, this.sheetIndex, sheetPages, size, this.pageOrder, this.layoutOption);
            }
            return document;
        }

        /// <summary>
        /// Forwards the page only when a book is set, the sheet index is non-negative and the page
        /// is non-null; otherwise it does nothing.
        /// </summary>
        internal void DB(LZC page)
        {
            if ((this.book != null) && (this.sheetIndex >= 0))
            {
                if (page != null)
                {
                    this.book.Z(this.sheetIndex, page);
                }
            }
        }

        /// <summary>
        /// An empty array gives an empty page list, while a null array throws on Length. Each page
        /// gets its own OBE built over that LZC's SvgDocument.
        /// </summary>
        private void LoadPages(LZC[] sheetPages)
        {
            List<ImageGear.Core.ImGearPage> pages = new List<ImageGear.Core.ImGearPage>();
            if (sheetPages.Length != 0)
            {
                foreach (LZC sheetPage in sheetPages)
                {
                    ImGearExcelSheetPage value = new ImGearExcelSheetPage(this, sheetPage, new OBE(sheetPage.SvgDocument));
                    value.AttachDocument(this);
                    pages.Add(value);
                }
            }
            base.m_Pages = pages;
        }

        public new List<ImageGear.Core.ImGearPage> Pages
        {
            get
            {
                base.CheckDisposed();
                return base.Pages;
            }
        }

        public double PageWidth
        {
            get
            {
                base.CheckDisposed();
                return this.pageSize.Width;
            }
        }

        public double PageHeight
        {
            get
            {
                base.CheckDisposed();
                return this.pageSize.Height;
            }
        }
    }
}
