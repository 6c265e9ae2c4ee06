using System;
using ImageGear.Core;
using ImageGear.Formats;
namespace ImageGear.Formats.Office
{
    /// <summary>
    /// Represents a page in a Word document. This
    /// page can be used like any other vector page.
    /// </summary>
    public class ImGearWordPage : ImGearVectorPage
    {
        /// <summary>
        /// The wrapped vector page that does the actual rendering; every rasterize and clone call
        /// is forwarded to it.
        /// </summary>
        private A.OBE m_VectorPage;
        /// <summary>
        /// Index of this page within the paginated document, or -1 once the page has been
        /// destroyed.
        /// </summary>
        private int m_pageIndex = -1;

        internal ImGearWordPage(A.OBE vectorPage, int pageIndex)
        {
            m_VectorPage = vectorPage;
            // The page takes its YB from the wrapped page, so both share it.
            YB           = m_VectorPage.DIB;
            m_pageIndex  = pageIndex;
        }

        private EventHandler m_PageDestroyed;
        /// <summary>
        /// Event that is raised when this page is destroyed.
        /// </summary>
        public event EventHandler PageDestroyed
        {
            // Lock-free subscribe: retries until no other thread has changed the delegate between
            // the read and the swap.
            add
            {
                EventHandler currentHandler, newHandler;
                do {
                    currentHandler = m_PageDestroyed;
                    newHandler = (EventHandler)Delegate.Combine(currentHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_PageDestroyed, newHandler, currentHandler) != currentHandler);
            }
            // Same lock-free retry as add, so concurrent unsubscribes never lose each other's
            // changes.
            remove
            {
                EventHandler currentHandler, newHandler;
                do {
                    currentHandler = m_PageDestroyed;
                    newHandler = (EventHandler)Delegate.Remove(currentHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_PageDestroyed, newHandler, currentHandler) != currentHandler);
            }
        }

        internal override A.SY UB
        {
            get
            {
                // Taken from the wrapped page viewed as an ImGearVectorPage, so the base member is
                // used rather than any override on it.
                return (m_VectorPage as ImageGear.Core.ImGearVectorPage).UB;
            }
        }

        public override object WB
        {
            get
            {
                return m_VectorPage;
            }
        }

        /// <summary>
        /// Release the internal rasterize cache.
        /// </summary>
        public void ReleaseRenderCache()
        {
            // Clearing VB drops the cached raster; the next rasterize call is left to rebuild it.
            m_VectorPage.VB = null;
        }

        /// <summary>
        /// Creates a copy of the page.
        /// </summary>
        /// <returns>The copied page.</returns>
        public override ImGearPage Clone()
        {
            // The clone keeps the same page index but wraps a separate copy of the vector page.
            ImGearWordPage clonedPage = new ImGearWordPage(m_VectorPage.Clone() as A.OBE, m_pageIndex);
            return clonedPage;
        }

        /// <summary>
        /// Rasterizes this page.
        /// </summary>
        /// <returns>
        /// The rasterized page.
        /// </returns>
        public override ImGearRasterPage Rasterize()
        {
            return m_VectorPage.Rasterize();
        }

        /// <summary>
        /// Rasterizes this page at 24 bits per pixel using the specified resolution. See <see cref="ImGearVectorPage.Rasterize(int, int, int)" />.
        /// </summary>
        /// <param name="bitDepth">The number of bits per pixel; the page is always rasterized at 24 bits per pixel.</param>
        /// <param name="resolutionX">The horizontal resolution, in dots per inch.</param>
        /// <param name="resolutionY">The vertical resolution, in dots per inch.</param>
        /// <returns>The rasterized page.</returns>
        public override ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY)
        {
            // The requested bitDepth is ignored; output is always 24 bits per pixel.
            return m_VectorPage.Rasterize(24,resolutionX, resolutionY);
        }

        /// <summary>
        /// Rasterizes this page using the specified resolution.
        /// </summary>
        /// <param name="resolutionX">The horizontal resolution, in dots per inch.</param>
        /// <param name="resolutionY">The vertical resolution, in dots per inch.</param>
        /// <returns>The rasterized page.</returns>
        public ImGearRasterPage Rasterize(double resolutionX, double resolutionY)
        {
            return m_VectorPage.HC(resolutionX, resolutionY);
        }

        internal override ImGearRasterPage NB(int bitDepth, double width, double height)
        {
            return m_VectorPage.NB(bitDepth, width, height);
        }

        internal ImGearRasterPage HC(
            ImGearDoublePoint topLeftLocation, ImGearSize imggearSize, double resolutionX, double resolutionY)
        {
            // Renders only the given region, always at 24 bits per pixel.
            return m_VectorPage.HC(topLeftLocation, imggearSize, resolutionX, resolutionY, 24);
        }

        internal override void KB(A.OY item)
        {
            ImGearException.ThrowError(ImGearErrorCodes.InvalidOperation, "KB unimplemented");
        }

        internal override void MB(A.QY item)
        {
            ImGearException.ThrowError(ImGearErrorCodes.InvalidOperation, "MB unimplemented");
        }

        internal override void QB(int left, int top, int width, int height)
        {
            ImGearException.ThrowError(ImGearErrorCodes.InvalidOperation, "QB unimplemented");
        }

        internal override void LB(A.ZX target)
        {
            m_VectorPage.LB(target);
        }

        internal void FB(ImageGear.Core.ImGearDocument document)
        {
            Document = document;
        }

        internal void GB()
        {
            // The page leaves its document before the index is reset and subscribers are told.
            Document = null;
            m_pageIndex = -1;

            // Handlers are notified only if any are attached; the event args are null.
            EventHandler pageDestroyed = m_PageDestroyed;
            if (pageDestroyed != null)
            {
                pageDestroyed(this, null);
            }
        }

        internal bool XB(ImGearSavingFormats format)
        {
            // PDF is the only format this page reports as savable.
            var success = format == ImGearSavingFormats.PDF;
            if (success)
            {
                return true;
            }
            return false;
        }
    }
}
