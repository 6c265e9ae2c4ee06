/*
 * Loads one page from a stream, optionally wrapped by an adjuster. The constructor picks the first
 * adjuster in the static list whose IsSuitable accepts the stream and options, then calls
 * Configure on it. Run either loads the page directly or brackets the load with the adjuster's
 * pre-load and post-load dialogs. Dispose calls the adjuster's Cleanup at most once. The loader
 * never closes the stream; the caller keeps ownership of it.
 */
namespace ImageGear.Windows.Forms
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Windows.Forms;

	using ImageGear.Core;
	using ImageGear.Formats;

	//
	// IGPageLoader class represents ImageGear page loader.
	//
	internal sealed class IGPageLoader : IDisposable
	{
		//
		// IGPageLoader fields...
		//
		private static ArrayList	adjusters_;
		private Stream				pageStore_;
		private int					pageNumber_;
		private ImGearLoadOptions   loadingOptions_;
		private IIGLoadingAdjuster	adjuster_;

		static IGPageLoader()
		{
			adjusters_ = new ArrayList();

			// The order of this list matters, because FindAdjuster returns the first suitable
			// adjuster. Only IGRawImageAdjuster is registered here.
			adjusters_.Add(new IGRawImageAdjuster());
		}

		public IGPageLoader(Stream pageStore, int pageNumber, ImGearLoadOptions options)
		{
			this.pageStore_ = pageStore;
			this.pageNumber_ = pageNumber;
			this.loadingOptions_ = options;

			if ((this.adjuster_ = FindAdjuster(pageStore, options)) != null)
			{
				this.adjuster_.Configure(pageStore);
			}
		}

		~IGPageLoader()
		{
			this.Dispose(false);
		}

		public ImGearPage Run(IWin32Window owner)
		{
			if (this.adjuster_ == null)
			{
				return ImGearFileFormats.LoadPage(this.pageStore_, this.pageNumber_, this.loadingOptions_);
			}

			// The page is loaded only when the pre-load step returns OK; any other result makes
			// Run return null without loading.
			if (DialogResult.OK == this.adjuster_.PreLoadRun(owner))
			{
				ImGearPage page = ImGearFileFormats.LoadPage(this.pageStore_, this.pageNumber_, this.loadingOptions_);

				// If the post-load step is not OK, the page just loaded is dropped and Run returns
				// null.
				if (DialogResult.OK == this.adjuster_.PostLoadRun(owner, page))
				{
					return page;
				}
			}

			return null;
		}

		void IDisposable.Dispose()
		{
			this.Dispose(true);
		}

		private void Dispose(bool supressFinalize)
		{
			// Clearing adjuster_ makes later Dispose calls, including the finalizer's, do nothing.
			if (this.adjuster_ != null)
			{
				this.adjuster_.Cleanup();
				this.adjuster_ = null;

				// SuppressFinalize runs only when an adjuster was present. Without one, the
				// finalizer still runs later, but Dispose(false) then has nothing to clean up.
				if (supressFinalize)
				{
					GC.SuppressFinalize(this);
				}
			}
		}

		private static IIGLoadingAdjuster FindAdjuster(Stream pageStore, ImGearLoadOptions options)
		{
			foreach (IIGLoadingAdjuster adjuster in adjusters_)
			{
				if (adjuster.IsSuitable(pageStore, options))
				{
					return adjuster;
				}
			}

			return null;
		}
	} // class IGPageLoader
} // namespace ImageGear.Windows.Forms
