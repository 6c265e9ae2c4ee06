using System;
using System.Collections.Generic;
using ImageGear.Core;

namespace ImageGear.Formats.Office
{
	/// <summary>
	/// Представляет документ PowerPoint.
	/// </summary>
	public class ImGearPowerPointDocument : ImGearDocument
	{
		/// <summary>
		/// Прочитанная презентация.
		/// </summary>
		private A.PowerPointCore mPresentation;

		/// <summary>
		/// Индекс первой страницы документа.
		/// </summary>
		private int mFirstPage;

		/// <summary>
		/// Количество страниц документа. Отрицательное значение означает все страницы.
		/// </summary>
		private int mPageCount;

		/// <summary>
		/// The page array of the range, through which each slide's page is loaded; kept to release
		/// the pages.
		/// </summary>
		private A.OAD mPages;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="ImGearPowerPointDocument"/>.
		/// </summary>
		/// <param name="pPresentation">Прочитанная презентация.</param>
		/// <param name="pFirstPage">Индекс первой страницы.</param>
		/// <param name="pPageCount">Количество страниц.</param>
		internal ImGearPowerPointDocument(A.PowerPointCore pPresentation, int pFirstPage, int pPageCount)
		{
			mPresentation = pPresentation;
			mFirstPage = pFirstPage;
			mPageCount = pPageCount;
			// Pages are built only after the range fields are set, since InitializePages reads
			// them.
			InitializePages();
		}

		/// <summary>
		/// Возвращает страницы документа.
		/// </summary>
		public new List<ImGearPage> Pages
		{
			get
			{
				// Every public member checks disposal first, so access after Dispose fails instead
				// of touching a released presentation.
				base.CheckDisposed();
				return base.Pages;
			}
		}

		/// <summary>
		/// Возвращает ширину страницы.
		/// </summary>
		public double PageWidth
		{
			get
			{
				base.CheckDisposed();
				return mPresentation.SlideSize.Width;
			}
		}

		/// <summary>
		/// Возвращает высоту страницы.
		/// </summary>
		public double PageHeight
		{
			get
			{
				base.CheckDisposed();
				return mPresentation.SlideSize.Height;
			}
		}

		/// <summary>
		/// Создает копию документа.
		/// </summary>
		public ImGearDocument Clone()
		{
			base.CheckDisposed();
			// The clone gets its own presentation copy with the same page range, so disposing one
			// document leaves the other usable.
			return new ImGearPowerPointDocument(mPresentation.Clone(), mFirstPage, mPageCount);
		}

		/// <summary>
		/// Создает страницу для слайда с индексом <paramref name="pIndex"/>.
		/// </summary>
		/// <param name="pIndex">Индекс слайда.</param>
		/// <returns>Страница. Значение null, если слайда с таким индексом нет.</returns>
		internal ImGearPowerPointPage GetPage(int pIndex)
		{
			base.CheckDisposed();
			// Only the upper bound is checked; the page array never holds indices below its first
			// page.
			if (pIndex >= mPresentation.PageCount)
			{
				return null;
			}

			A.OIE slide = mPresentation.RenderPage(pIndex);
			return new ImGearPowerPointPage(this, new A.OBE(slide), pIndex);
		}

		/// <summary>
		/// Освобождает ресурсы документа.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (!base.Disposed)
				{
					if (disposing)
					{
						mPresentation.Dispose();
						// The page array is made writable again so it can be cleared;
						// InitializePages locks it read-only.
						A.OAD pages = mPages;
						if (pages != null)
						{
							pages.IsReadOnly = false;
							pages.Clear();
						}

						m_Pages.Clear();
					}
				}
			}
			finally
			{
				// Runs in finally so base cleanup happens even if releasing the presentation
				// throws.
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Создает список страниц документа.
		/// </summary>
		private void InitializePages()
		{
			A.OAD pages = mPages;
			if (pages != null)
			{
				pages.T();
			}

			int slideCount = mPresentation.PageCount;
			// The first page is clamped into range; with zero slides it becomes -1 and no pages
			// are added.
			int first = mFirstPage < 0 ? 0 : mFirstPage < slideCount ? mFirstPage : slideCount - 1;

			pages = new A.OAD(first);
			pages.Document = this;

			if (slideCount != 0)
			{
				// A negative count means all slides from the first; otherwise it is capped by the
				// remaining slides, e.g. 10 slides, first 7, count 5 gives end 10.
				int end = mPageCount < 0 ? slideCount : first + Math.Min(mPageCount, slideCount - first);
				for (int i = first; i < end; i++)
				{
					// Entries are null placeholders; actual pages are created through GetPage.
					pages.Add((ImGearPage)null);
				}
			}

			pages.IsReadOnly = true;
			mPages = pages;
			// The document's list holds the pages: reading them through the array loads each slide.
			m_Pages = new List<ImGearPage>();
			foreach (ImGearPowerPointPage page in pages)
			{
				page.FB(this);
				m_Pages.Add(page);
			}
		}
	}
}
