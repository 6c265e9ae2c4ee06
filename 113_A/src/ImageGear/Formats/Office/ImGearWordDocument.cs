/*
 * Wraps a loaded WordCore as a document whose pages come from paginating it. The constructor
 * paginates at the size reported by U. Each Repaginate call asks Z for pages, detaches the old
 * pages and builds ImGearWordPage objects over the slice set by firstPage and pageCount.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ImageGear.Core;
namespace ImageGear.Formats.Office
{
    /// <summary>
	/// Memory document for Word docs
	/// </summary>
	public class ImGearWordDocument : ImGearDocument
	{
		private A.WordCore m_WordDocument;

		private int m_FirstPage;
		private int m_PageCount;

		internal ImGearWordDocument(
			A.WordCore wordDocument,
			int firstPage, 
			int pageCount)
		{
			m_WordDocument = wordDocument;
			m_FirstPage = firstPage;
			m_PageCount = pageCount;

			var pageSize = m_WordDocument.U;

			Repaginate(pageSize.Width, pageSize.Height);
		}

		/// <summary>
		/// Accesses the pages for this document.
		/// </summary>
		public new List<ImGearPage> Pages
		{
			get
			{
				CheckDisposed();
				return base.Pages;
			}
		}

		public double PageWidth
		{
		    get
		    {
				CheckDisposed();
				return m_WordDocument.U.Width;
			}
		}

		public double PageHeight
		{
			get
			{
				CheckDisposed();
				return m_WordDocument.U.Height;
			}
		}

		public Core.ImGearDocument Clone()
		{
			CheckDisposed();
			// The copy paginates at the size from U, not at any size given to an earlier
			// Repaginate call.
			return new ImGearWordDocument(
				m_WordDocument.X(), m_FirstPage, m_PageCount);
		}

		public void Repaginate(double pageWidth, double pageHeight)
		{
		    Repaginate(pageWidth, pageHeight, ImGearWordRenderOptions.Default);
		}

	    public void Repaginate(double pageWidth, double pageHeight, 
			ImGearWordRenderOptions renderOptions)
		{
			CheckDisposed();

			A.OIE[] singlePages = null;
			try
			{
				singlePages = m_WordDocument.Z(new Size(pageWidth, pageHeight), renderOptions);
			}
			catch (A.FID.IGWordPaginationException ex)
			{
			    // Pagination failures surface as RenderingFailure with the original message.
			    ImGearException.ThrowError(ImGearErrorCodes.RenderingFailure, ex.Message);
			}

			// A null result keeps the current pages.
			if (singlePages == null)
			{
				return;
			}

			// Old pages are detached through GB before the new list replaces them. GB clears each
			// page's document and index and raises PageDestroyed.
			if (m_Pages != null)
			{
				foreach (ImGearWordPage page in m_Pages)
				{
					if (page != null)
					{
						page.GB();
					}
				}
			}

		    var pages = new List<ImGearPage>();
			List<ImGearPage> imPages = pages;

			int atStart;

			if (singlePages.Length > 0)
			{
			    // firstPage is clamped to 0..Length-1: with 10 pages, 12 becomes 9 and -3 becomes
			    // 0.
			    atStart = (m_FirstPage < 0) ? 0 :
			        ((m_FirstPage < singlePages.Length) ? m_FirstPage :
			            (singlePages.Length - 1));

				// A negative pageCount runs to the end; otherwise the count is cut to what
				// remains. With 10 pages, atStart 9 and pageCount 5 give pageEnd 10, one page.
				int pageEnd = 
					(m_PageCount < 0) ? singlePages.Length :
					atStart + Math.Min(m_PageCount, singlePages.Length - atStart);

				for (int i = atStart; i < pageEnd; i++)
				{
					var page = new ImGearWordPage(new A.OBE(singlePages[i]), i);
					page.FB(this);

					imPages.Add(page);
				}
			}

		    m_Pages = imPages;
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// The Disposed check keeps WordCore from being disposed twice, and the finally
				// block runs base cleanup even if that call throws.
				if (Disposed == false)
				{
					if (disposing)
					{
						m_WordDocument.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}
