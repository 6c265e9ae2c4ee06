/*
 * Answers whether an image-clean operation can run on a page. All nine CanApply methods delegate
 * to one private test, so they accept exactly the same pages. Because the constructor is internal,
 * instances come only from inside the assembly, such as the one ImGearIC exposes.
 */
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	public sealed class ImGearICVerifier
	{
		internal ImGearICVerifier()
		{
		}

		/// <summary>
		/// Every image-clean operation shares this single test: a non-null raster page whose DIB is
		/// a WY (bitonal).
		/// </summary>
		private bool IsSupportedPage(ImGearPage page)
		{
			// The page is tested for null before page.DIB is read, so a null page returns false
			// instead of throwing.
			if (page != null && page is ImGearRasterPage && page.DIB != null && page.DIB is global::A.WY)
			{
				return true;
			}
			return false;
		}

		public bool CanApplyCheckForNoise(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyCleanBorders(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyInvertWhiteText(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyAutoOrient(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyInvertBlackImage(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyAutoCrop(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyRemovePunchHoles(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyRemoveDotLines(ImGearPage page)
		{
			return IsSupportedPage(page);
		}

		public bool CanApplyRemoveLines(ImGearPage page)
		{
			return IsSupportedPage(page);
		}
	}
}
