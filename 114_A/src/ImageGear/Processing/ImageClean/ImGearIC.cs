/*
 * Static entry points for the image-clean operations on a page. Each method first asks the shared
 * ImGearICVerifier whether the page is supported, and calls ImGearException.ThrowError with
 * I_Incompatible_dib_type when it is not. It then casts the page to ImGearRasterPage and, when its
 * DIB is a WY, passes the page and its arguments to one routine on Clean or NoiseFuncs. Only
 * CheckForNoise returns a value; the others act on the page through those routines. The private
 * constructor leaves the class with static members only.
 */
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	public sealed class ImGearIC
	{
		/// <summary>
		/// A single verifier is created with the class and returned by every read of Verifier, so
		/// every method and caller tests pages with the same instance.
		/// </summary>
		private static readonly ImGearICVerifier verifier = new ImGearICVerifier();

		private ImGearIC()
		{
		}

		public static ImGearICVerifier Verifier
		{
			get
			{
				return verifier;
			}
		}

		/// <summary>
		/// Returns the result of NoiseFuncs.CheckForNoise, or 0 when the DIB check after the cast
		/// does not pass.
		/// </summary>
		public static int CheckForNoise(ImGearPage page, int objectSize)
		{
			int result = 0;
			if (!Verifier.CanApplyCheckForNoise(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			// This repeats the verifier's type check, so the call below is reached only for a WY
			// DIB.
			if (imGearRasterPage.DIB is global::A.WY)
			{
				result = NoiseFuncs.CheckForNoise(imGearRasterPage, objectSize);
			}
			return result;
		}

		/// <summary>
		/// cleanBorderOptions reaches Clean.RemoveBordersMaxScan unchanged; it is not checked for
		/// null here.
		/// </summary>
		public static void CleanBorders(ImGearPage page, ImGearICBorderOptions cleanBorderOptions)
		{
			if (!Verifier.CanApplyCleanBorders(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.RemoveBordersMaxScan(imGearRasterPage, cleanBorderOptions);
			}
		}

		/// <summary>
		/// In this three-size overload, minWidth, minHeight and minThickness go straight to
		/// Clean.CorrectInverseText without any range check here.
		/// </summary>
		public static void InvertWhiteText(ImGearPage page, int minWidth, int minHeight, int minThickness)
		{
			if (!Verifier.CanApplyInvertWhiteText(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.CorrectInverseText(imGearRasterPage, minWidth, minHeight, minThickness);
			}
		}

		/// <summary>
		/// Overload that also bounds letter and border sizes. It reaches the same Clean.CorrectInverseText entry
		/// point.
		/// </summary>
		public static void InvertWhiteText(ImGearPage page, int minWidth, int minHeight, int minThickness, int minLetterSize, int maxLetterSize, int maxBorderSize)
		{
			if (!Verifier.CanApplyInvertWhiteText(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.CorrectInverseText(imGearRasterPage, minWidth, minHeight, minThickness, minLetterSize, maxLetterSize, maxBorderSize);
			}
		}

		/// <summary>
		/// documentType is passed to Clean.DefineDocumentType along with the page itself.
		/// </summary>
		public static void TextAutoOrientation(ImGearPage page, ImGearICDocumentType documentType)
		{
			if (!Verifier.CanApplyAutoOrient(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.DefineDocumentType(imGearRasterPage, documentType);
			}
		}

		/// <summary>
		/// percentOfBlack is forwarded to Clean.CorrectNegativeImage without a range check here.
		/// </summary>
		public static void InvertBlackImage(ImGearPage page, int percentOfBlack)
		{
			if (!Verifier.CanApplyInvertBlackImage(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.CorrectNegativeImage(imGearRasterPage, percentOfBlack);
			}
		}

		/// <summary>
		/// This operation takes no options; only the page reaches Clean.AutoCrop.
		/// </summary>
		public static void AutoCrop(ImGearPage page)
		{
			if (!Verifier.CanApplyAutoCrop(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.AutoCrop(imGearRasterPage);
			}
		}

		/// <summary>
		/// options reaches Clean.RemovePunchHoles as given; the defaults set in
		/// ImGearICPunchHoleOptions apply only to instances created through its constructor.
		/// </summary>
		public static void RemovePunchHoles(ImGearPage page, ImGearICPunchHoleOptions options)
		{
			if (!Verifier.CanApplyRemovePunchHoles(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.RemovePunchHoles(imGearRasterPage, options);
			}
		}

		/// <summary>
		/// options reaches Clean.RemoveDotLines as given, including when it is null.
		/// </summary>
		public static void RemoveDotLines(ImGearPage page, ImGearICDotLineOptions options)
		{
			if (!Verifier.CanApplyRemoveDotLines(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.RemoveDotLines(imGearRasterPage, options);
			}
		}

		/// <summary>
		/// options reaches Clean.RemoveLines as given, including when it is null.
		/// </summary>
		public static void RemoveLines(ImGearPage page, ImGearICLineOptions options)
		{
			if (!Verifier.CanApplyRemoveLines(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.I_Incompatible_dib_type);
			}
			ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
			if (imGearRasterPage.DIB is global::A.WY)
			{
				Clean.RemoveLines(imGearRasterPage, options);
			}
		}
	}
}
