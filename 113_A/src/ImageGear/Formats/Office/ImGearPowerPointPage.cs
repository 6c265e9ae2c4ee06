/*
 * Wraps one slide object as a vector page whose slide is loaded lazily. Every rendering or query
 * member first checks the slide field and, when it is null, calls LoadSlide to rebuild it from the
 * owning document's page at pageIndex. ReleaseRenderCache clears the field so an attached page
 * reloads later. A page with no document or a negative index cannot reload, so its slide is kept
 * in memory. FB and GB attach the page to an owner document and detach it; KB, MB and QB always
 * throw "not supported", and XB accepts only the PPTX saving format.
 */
using ImageGear.Core;

namespace ImageGear.Formats.Office
{
	/// <summary>
	/// Represents a slide of a PowerPoint document as a vector page.
	/// </summary>
	public class ImGearPowerPointPage : ImGearVectorPage
	{
		#region Private Fields

		readonly ImGearPowerPointDocument document;
		bool isDetached;
		A.OBE slide;
		/// <summary>
		/// A value of -1 means there is no source page, and LoadSlide does nothing while it is
		/// negative.
		/// </summary>
		int pageIndex = -1;
		#endregion

		internal ImGearPowerPointPage( ImGearPowerPointDocument document, A.OBE slide, int pageIndex )
		{
			this.document = document;
			this.slide = slide;
			// The slide is dereferenced here, so the constructor needs a non-null slide.
			base.YB = this.slide.DIB;
			this.pageIndex = pageIndex;
			isDetached = false;
		}

		#region Internal Properties

		internal override A.SY UB
		{
			get
			{
				if( slide == null )
				{
					LoadSlide();
				}
				if( slide != null )
				{
					return slide.UB;
				}
				// Reached only when LoadSlide could not rebuild the slide, for example on a page
				// with no document.
				return A.SY.VVT;
			}
		}

		public override object WB
		{
			get
			{
				if( slide == null )
				{
					LoadSlide();
				}
				// This can still return null if LoadSlide found no document or no valid index.
				return slide;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Releases the rendered content of this page, so it is loaded again when needed.
		/// </summary>
		public void ReleaseRenderCache()
		{
			// A clone, or a page removed from its document, has no document to reload from, so its
			// slide is kept.
			if( !isDetached )
			{
				slide = null;
			}
		}

		public override ImGearPage Clone()
		{
			ImGearPowerPointPage copy = null;
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				// The copy gets no document and index -1, so it can never reload, and marking it
				// detached stops ReleaseRenderCache from dropping its only slide.
				copy = new ImGearPowerPointPage( null, slide.Clone() as A.OBE, -1 );
				copy.isDetached = true;
			}
			// Null when the slide could not be loaded.
			return copy;
		}

		public override ImGearRasterPage Rasterize()
		{
			ImGearRasterPage rasterPage = null;
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				rasterPage = slide.Rasterize();
			}
			return rasterPage;
		}

		public override ImGearRasterPage Rasterize( int bitDepth, int resolutionX, int resolutionY )
		{
			ImGearRasterPage rasterPage = null;
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				rasterPage = slide.Rasterize( 24, resolutionX, resolutionY );
			}
			return rasterPage;
		}

		public ImGearRasterPage Rasterize( double resolutionX, double resolutionY )
		{
			ImGearRasterPage rasterPage = null;
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				rasterPage = slide.HC( resolutionX, resolutionY );
			}
			return rasterPage;
		}
		#endregion

		#region Internal Methods

		internal override ImGearRasterPage NB( int bitDepth, double resolutionX, double resolutionY )
		{
			ImGearRasterPage rasterPage = null;
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				rasterPage = slide.NB( bitDepth, resolutionX, resolutionY );
			}
			return rasterPage;
		}

		internal ImGearRasterPage HC( ImGearDoublePoint origin, ImGearSize size, double resolutionX, double resolutionY )
		{
			ImGearRasterPage rasterPage = null;
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				rasterPage = slide.HC( origin, size, resolutionX, resolutionY, 24 );
			}
			return rasterPage;
		}

		internal override void KB( A.OY item )
		{
			ImGearException.ThrowError( ImGearErrorCodes.NOT_SUPPORTED, A.WLD.B( 19023 ) );
		}

		internal override void MB( A.QY item )
		{
			ImGearException.ThrowError( ImGearErrorCodes.NOT_SUPPORTED, A.WLD.B( 19146 ) );
		}

		internal override void QB( int left, int top, int width, int height )
		{
			ImGearException.ThrowError( ImGearErrorCodes.NOT_SUPPORTED, A.WLD.B( 19273 ) );
		}

		internal override void LB( A.ZX item )
		{
			if( slide == null )
			{
				LoadSlide();
			}
			if( slide != null )
			{
				slide.LB( item );
			}
		}

		internal void FB( ImGearDocument owner )
		{
			Document = owner;
		}

		internal void GB()
		{
			Document = null;
			pageIndex = -1;
			// Clearing the index disables reloading, so the page is also marked detached to keep
			// its current slide.
			isDetached = true;
		}

		internal bool XB( ImGearSavingFormats format )
		{
			if( format == ImGearSavingFormats.PPTX )
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Private Methods

		void LoadSlide()
		{
			if( document != null && pageIndex >= 0 )
			{
				// Builds a new slide from the source page's slide content. This relies on
				// document.GetPage returning a page whose slide is already loaded.
				ImGearPowerPointPage sourcePage = document.GetPage( pageIndex );
				slide = new A.OBE( sourcePage.slide.Content );
				// This keeps the base value in step with the newly built slide, as the constructor
				// does.
				base.YB = slide.DIB;
			}
		}
		#endregion
	}
}
