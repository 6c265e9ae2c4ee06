/*
 * Runs frequency-domain operations on grayscale raster pages and complex objects: four mask
 * filters, convolution, forward and inverse FFT, DCT and DST, and two restoration filters. Each
 * public operation on ImGearFrequencyProcessing first tests IsFFTWInitialized, then asks the
 * shared verifier whether its input qualifies, reporting an error code through
 * ImGearException.ThrowError when a test fails, before handing the work to a filter object or a
 * transform helper. The low-pass, high-pass and band-pass filters share FrequencyFilter.Apply.
 * Apply copies the page's rows into a double buffer and transforms it with RYE.F. It then
 * multiplies the result by a per-position mask that the subclass builds, transforms back, and
 * writes clamped bytes into the same page.
 */
using System;
using System.Globalization;

using ImageGear.Core;
using ImageGear.FreqIP.Filters;
using A;

namespace ImageGear.FreqIP
{
	/// <summary>
	/// Answers whether a page or complex object meets an operation's input rules without changing
	/// it. The mask filters and both restore operations need an 8-bit, one-channel page in color
	/// space I. Convolution and the FromImage transforms also accept 16- and 32-bit depths.
	/// </summary>
	public sealed class ImGearFrequencyProcessingVerifier
	{
		/// <summary>
		/// The constructor is internal, so outside code uses the instance exposed by
		/// ImGearFrequencyProcessing.Verifier.
		/// </summary>
		internal ImGearFrequencyProcessingVerifier()
		{
		}

		/// <summary>
		/// The null test must come before the DIB is read from the page; after it, the page passes
		/// only when its DIB does not report empty.
		/// </summary>
		internal bool IsValidPage(ImGearRasterPage page)
		{
			if (page == null)
			{
				return false;
			}

			return !page.DIB.IsEmpty();
		}

		private bool IsGray8Page(ImGearRasterPage page)
		{
			if (!this.IsValidPage(page))
			{
				return false;
			}

			ImGearColorSpace colorSpace = page.DIB.ColorSpace;
			int channelCount = page.DIB.ChannelCount;
			int bitDepth = page.DIB.BitDepth;
			if (colorSpace.Value != ImGearColorSpaceIDs.I || channelCount != 1 || bitDepth != 8)
			{
				return false;
			}
			return true;
		}

		private bool IsGrayPage(ImGearRasterPage page)
		{
			if (!this.IsValidPage(page))
			{
				return false;
			}

			ImGearColorSpace colorSpace = page.DIB.ColorSpace;
			int channelCount = page.DIB.ChannelCount;
			int bitDepth = page.DIB.BitDepth;

			// Outside color space I, or with more than one channel, the page fails at once;
			// otherwise only depths 8, 16 and 32 pass, and any other depth falls to the default
			// case and returns false.
			if (colorSpace.Value == ImGearColorSpaceIDs.I && channelCount == 1)
			{
				switch (bitDepth)
				{
					case 8:
					case 16:
					case 32:
						break;

					default:
						return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		public bool CanApplyLowPassFilter(ImGearRasterPage page)
		{
			return IsGray8Page(page);
		}

		public bool CanApplyHighPassFilter(ImGearRasterPage page)
		{
			return IsGray8Page(page);
		}

		public bool CanApplyBandPassFilter(ImGearRasterPage page)
		{
			return IsGray8Page(page);
		}

		public bool CanApplyBandStopFilter(ImGearRasterPage page)
		{
			return IsGray8Page(page);
		}

		public bool CanApplyConvolve(ImGearRasterPage page)
		{
			return IsGrayPage(page);
		}

		/// <summary>
		/// Complex-object checks apply no page rules and leave the decision to the object's own
		/// IsValid.
		/// </summary>
		public bool CanApplyForwardFFT(ImGearComplexObject value)
		{	
			return value.IsValid();
		}

		/// <summary>
		/// The cast turns a null page into null, which IsValidPage rejects; a page of another
		/// ImGearPage type makes the cast throw InvalidCastException before any check runs.
		/// </summary>
		public bool CanApplyForwardFFTFromImage(ImGearPage page)
		{
			return IsGrayPage((ImGearRasterPage)page);
		}

		public bool CanApplyInverseFFT(ImGearComplexObject value)
		{	
			return value.IsValid();
		}

		public bool CanApplyInverseFFTToImage(ImGearComplexObject value)
		{
			return value.IsValid();
		}

		public bool CanApplyForwardDCT(ImGearComplexObject value)
		{	
			return value.IsValid();
		}

		public bool CanApplyForwardDCTFromImage(ImGearPage page)
		{
			return IsGrayPage((ImGearRasterPage)page);
		}

		public bool CanApplyInverseDCT(ImGearComplexObject value)
		{	
			return value.IsValid();
		}

		public bool CanApplyInverseDCTToImage(ImGearComplexObject value)
		{
			return value.IsValid();
		}

		public bool CanApplyForwardDST(ImGearComplexObject value)
		{	
			return value.IsValid();
		}

		public bool CanApplyForwardDSTFromImage(ImGearPage page)
		{
			return IsGrayPage((ImGearRasterPage)page);
		}

		public bool CanApplyInverseDST(ImGearComplexObject value)
		{	
			return value.IsValid();
		}

		public bool CanApplyInverseDSTToImage(ImGearComplexObject value)
		{
			return value.IsValid();
		}

		public bool CanApplyWienerRestore(ImGearRasterPage page)
		{
			return IsGray8Page(page);
		}

		public bool CanApplyInverseRestore(ImGearRasterPage page)
		{
			return IsGray8Page(page);
		}
	}

	public sealed class ImGearFrequencyProcessing
	{
		private ImGearFrequencyProcessing()
		{
		}

		/// <summary>
		/// Created once with the type and used by every static operation below, so all of them
		/// apply the same rules.
		/// </summary>
		private static ImGearFrequencyProcessingVerifier verifier = new ImGearFrequencyProcessingVerifier();
		public static ImGearFrequencyProcessingVerifier Verifier
		{
			get
			{
				return verifier;
			}
		}

		/// <summary>
		/// Read at the start of every operation; while it is false, each operation reports
		/// UE_ERROR_LFT_FFTW_NOT_INITIALIZED before looking at its input.
		/// </summary>
		public static bool IsFFTWInitialized
		{
			get
			{
				return RYE.D;
			}
		}

		/// <summary>
		/// Delegates to the overload below with an empty library path.
		/// </summary>
		public static bool InitializeFFTW()
		{
			return InitializeFFTW("");
		}

		/// <summary>
		/// Returns whatever RYE.E reports for the given path.
		/// </summary>
		public static bool InitializeFFTW(string libraryPath)
		{
			return RYE.E(libraryPath);
		}

		public static void LowPassFilter(
			ImGearRasterPage page, 
			ImGearFreqIPFilterBrands filterBrand, 
			double cutoffFrequency, 
			int filterOrder, 
			double rippleFactor)
		{
			// The initialization check comes before the page check, so a caller with both problems
			// sees the initialization error.
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyLowPassFilter(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COLOR_SPACE);
			}

			// The single cutoff fills both cutoff slots of the filter; the constructor
			// range-checks it, and Apply overwrites the page's pixels in place.
			LowPassFrequencyFilter filter = new LowPassFrequencyFilter(page, filterBrand, cutoffFrequency, filterOrder, rippleFactor);
			filter.Apply();
		}

		public static void HighPassFilter(
			ImGearRasterPage page, 
			ImGearFreqIPFilterBrands filterBrand, 
			double cutoffFrequency, 
			int filterOrder, 
			double rippleFactor)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyHighPassFilter(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COLOR_SPACE);
			}

			// As in LowPassFilter, the one cutoff fills both slots; the high-pass mask divides it
			// by each position's distance.
			HighPassFrequencyFilter filter = new HighPassFrequencyFilter(page, filterBrand, cutoffFrequency, filterOrder, rippleFactor);
			filter.Apply();
		}

		public static void BandPassFilter(
			ImGearRasterPage page, 
			ImGearFreqIPFilterBrands filterBrand, 
			double lowerCutoffFrequency, 
			double higherCutoffFrequency, 
			int filterOrder, 
			double rippleFactor)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyBandPassFilter(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COLOR_SPACE);
			}

			// The base constructor checks that both cutoffs lie in [0, 1]; this constructor then
			// refuses a lower cutoff that is not strictly below the higher one.
			BandPassFrequencyFilter filter = new BandPassFrequencyFilter(page, filterBrand, lowerCutoffFrequency, higherCutoffFrequency, filterOrder, rippleFactor);
			filter.Apply();
		}

		public static void BandStopFilter(
			ImGearRasterPage page, 
			ImGearFreqIPFilterBrands filterBrand, 
			double lowerCutoffFrequency, 
			double higherCutoffFrequency, 
			int filterOrder, 
			double rippleFactor)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyBandStopFilter(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COLOR_SPACE);
			}

			// Band-stop work goes to KZE, constructed with the same arguments the band-pass filter
			// takes.
			KZE filter = new KZE(page, filterBrand, lowerCutoffFrequency, higherCutoffFrequency, filterOrder, rippleFactor);
			filter.Apply();
		}

		public static void Convolve(
			ImGearRasterPage page, 
			int[] matrix, 
			int matrixWidth, 
			int matrixHeight, 
			double normalizer, 
			bool addResultToOriginalPixels)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			// Convolution accepts 8-, 16- and 32-bit gray pages, wider than the mask filters, and
			// reports UE_ERROR_LFT_BAD_INPUT_COLOR_SPACE instead of the INVALID code the filters
			// use.
			if (!verifier.CanApplyConvolve(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_BAD_INPUT_COLOR_SPACE);
			}
			
			FftConvolution.Convolve(page, matrix, matrixWidth, matrixHeight, normalizer, addResultToOriginalPixels);
		}

		public static ImGearComplexObject ForwardFFT(
			ImGearComplexObject value, 
			ImGearFFTScalingMethods scalingMethod, 
			bool useCenteredTransform)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyForwardFFT(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			// ForwardFFT and InverseFFT make the same RYE.F call and differ only in passing PYE.A
			// or PYE.B; the caller's scaling method and centering flag pass through unchanged.
			return RYE.F(value, PYE.A, scalingMethod, useCenteredTransform);
		}

		public static ImGearComplexObject ForwardFFTFromImage(ImGearPage page, ImGearFFTScalingMethods scalingMethod, bool useCenteredTransform)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyForwardFFTFromImage(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_BAD_INPUT_COLOR_SPACE);
			}

			// The page is wrapped in a new complex object, with null as the second page argument,
			// and only that object reaches RYE.F.
			ImGearComplexObject co = new ImGearComplexObject(page, (ImGearPage)null);
			return RYE.F(co, PYE.A, scalingMethod, useCenteredTransform);
		}

		public static ImGearComplexObject InverseFFT(
			ImGearComplexObject value, 
			ImGearFFTScalingMethods scalingMethod, 
			bool useCenteredTransform)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseFFT(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			return RYE.F(value, PYE.B, scalingMethod, useCenteredTransform);
		}

		public static ImGearPage InverseFFTToImage(
			ImGearComplexObject value, 
			ImGearFFTScalingMethods scalingMethod, 
			bool useCenteredTransform)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseFFTToImage(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			ImGearComplexObject co = RYE.F(value, PYE.B, scalingMethod, useCenteredTransform);
			double lowValue, highValue;
			// The inverse result is turned back into a page from its REAL part; the low and high
			// values that ToImage returns through its out parameters are discarded.
			return co.ToImage(ImGearCoObjConvType.REAL, out lowValue, out highValue);
		}

		public static ImGearComplexObject ForwardDCT(ImGearComplexObject value)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyForwardDCT(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			// The DCT and DST methods take no scaling or centering options; only PYE.A or PYE.B,
			// passed to DiscreteTransforms, tells them apart.
			return DiscreteTransforms.CosineTransform(value, PYE.A);
		}

		public static ImGearComplexObject ForwardDCTFromImage(ImGearPage page)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyForwardDCTFromImage(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_BAD_INPUT_COLOR_SPACE);
			}

			ImGearComplexObject co = new ImGearComplexObject(page, (ImGearPage)null);
			return DiscreteTransforms.CosineTransform(co, PYE.A);
		}

		public static ImGearComplexObject InverseDCT(ImGearComplexObject value)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseDCT(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			return DiscreteTransforms.CosineTransform(value, PYE.B);
		}

		public static ImGearPage InverseDCTToImage(ImGearComplexObject value)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseDCTToImage(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			ImGearComplexObject co = DiscreteTransforms.CosineTransform(value, PYE.B);
			// Unlike InverseFFTToImage, this uses the ToImage overload without the low and high
			// out values.
			return co.ToImage(ImGearCoObjConvType.REAL);
		}

		public static ImGearComplexObject ForwardDST(ImGearComplexObject value)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyForwardDST(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			return DiscreteTransforms.SineTransform(value, PYE.A);
		}

		public static ImGearComplexObject ForwardDSTFromImage(ImGearPage page)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyForwardDSTFromImage(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_BAD_INPUT_COLOR_SPACE);
			}

			ImGearComplexObject co = new ImGearComplexObject(page, (ImGearPage)null);
			return DiscreteTransforms.SineTransform(co, PYE.A);
		}

		public static ImGearComplexObject InverseDST(ImGearComplexObject value)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseDST(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			return DiscreteTransforms.SineTransform(value, PYE.B);
		}

		public static ImGearPage InverseDSTToImage(ImGearComplexObject value)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseDSTToImage(value))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COMPLEX_OBJECT);
			}

			ImGearComplexObject co = DiscreteTransforms.SineTransform(value, PYE.B);
			return co.ToImage(ImGearCoObjConvType.REAL);
		}

		public static void WienerRestore(
			ImGearRasterPage page, 
			double[] spreadFunctionVector, 
			int spreadFunctionVectorSize, 
			double wienerConstant)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyWienerRestore(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COLOR_SPACE);
			}

			// The page, the spread-function vector, its stated size and the Wiener constant go to
			// FXE, whose Apply is then called.
			FXE filter = new FXE(page, spreadFunctionVector, spreadFunctionVectorSize, wienerConstant);
			filter.Apply();
		}

		public static void InverseRestore(
			ImGearRasterPage page, 
			double[] spreadFunctionVector, 
			int spreadFunctionVectorSize, 
			double threshold)
		{
			if (!IsFFTWInitialized)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED);
			}

			if (!verifier.CanApplyInverseRestore(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_INVALID_INPUT_COLOR_SPACE);
			}

			// Same pattern as WienerRestore, but GXE takes a threshold where FXE takes the Wiener
			// constant.
			GXE filter = new GXE(page, spreadFunctionVector, spreadFunctionVectorSize, threshold);
			filter.Apply();
		}
	}
} // ImageGear.FreqIP

namespace ImageGear.FreqIP.Filters
{
	// actual algorithms of high-pass, low-pass, band-pass, and band-stop filters
	// well-known mathematical equations and algorithms describe how mask using in such filters.
	internal abstract class FrequencyFilter
	{
		/// <summary>
		/// Set once by the constructor from the page's DIB; width and height drive every loop and
		/// the normalization in Distance.
		/// </summary>
		protected int width;					// Width of image
		protected int height;					// Height of image
		/// <summary>
		/// Includes the channel count, but Apply copies only width values per row. The buffers
		/// therefore match the rows exactly only for one-channel pages, which are the only pages
		/// the verifier admits.
		/// </summary>
		private int dataLength;					// Length of data: Width * Height * ChannelCount
		private int channels;					// Number of channels in data
		protected double highCutoff;			// Higher cutoff frequency: normalized [0..1]
		protected double lowCutoff;				// Low cutoff frequency: normalized [0..1]
		private int order;						// Number of filter order
		protected ImGearFreqIPFilterBrands brand;	// Filter brand (ideal, butterworth, gaussian, chebyshev1, chebyshev2)
		private ImGearRasterPage targetPage;	// Page to apply filter
		private double ripple;					// Ripple factor: normalized [0..1]
		/// <summary>
		/// The constructor sets this to true and no method here changes it, so Distance takes its
		/// centered branch.
		/// </summary>
		private bool centered;					// center frequency

		/// <summary>
		/// Reads size and channel count from the page, then range-checks the numeric arguments in
		/// order: lower cutoff, higher cutoff, order, ripple. NaN fails both the &gt;= and &lt;=
		/// tests, so it goes to the error branch.
		/// </summary>
		public FrequencyFilter(
			ImGearRasterPage page,
			ImGearFreqIPFilterBrands filterBrand,
			double lowerCutoffFrequency, double higherCutoffFrequency, int filterOrder, double rippleFactor)
		{
			channels = page.DIB.ChannelCount;
			width = page.DIB.Width;
			height = page.DIB.Height;
			dataLength = width * height * channels;
			brand = filterBrand;
			targetPage = page;
			centered = true;

			if (lowerCutoffFrequency >= 0.0 && lowerCutoffFrequency <= 1.0)
			{
				lowCutoff = lowerCutoffFrequency;
			}
			else
			{
				// InvariantCulture makes the message use a period as the decimal point whatever
				// the thread's locale.
				String lcMSG = "The value for low cutoff frequency must be between 0 and 1. " + lowerCutoffFrequency.ToString(CultureInfo.InvariantCulture) + " is invalid";
				ImGearException.ThrowError(ImGearErrorCodes.BE_ERROR_INVALID_INPUT, lcMSG);
			}

			if (higherCutoffFrequency >= 0.0 && higherCutoffFrequency <= 1.0)
			{
				highCutoff = higherCutoffFrequency;
			}
			else
			{
				String lcMSG = "The value for higher cutoff frequency must be between 0 and 1. " + higherCutoffFrequency.ToString(CultureInfo.InvariantCulture) + " is invalid";
				ImGearException.ThrowError(ImGearErrorCodes.BE_ERROR_INVALID_INPUT, lcMSG);
			}

			// Order becomes the exponent 2 * order in Butterworth and Gaussian and the polynomial
			// degree in both Chebyshev gains, so zero and negative values are refused.
			if (filterOrder >= 1)
			{
				order = filterOrder;	
			}
			else
			{
				ImGearException.ThrowError(ImGearErrorCodes.BE_ERROR_INVALID_INPUT, "The value for filter order must be a positive integer");
			}

			if (rippleFactor >= 0.0 && rippleFactor <= 1.0)
			{
				ripple = rippleFactor;
			}
			else
			{
				String lcMSG = "The value for ripple factor must be between 0 and 1. " + rippleFactor.ToString(CultureInfo.InvariantCulture) + " is invalid";
				ImGearException.ThrowError(ImGearErrorCodes.BE_ERROR_INVALID_INPUT, lcMSG);
			}
		}

		/// <summary>
		/// Subclasses fill mask, which Apply sizes to dataLength and leaves zeroed, with one gain
		/// per frequency position in row-major order.
		/// </summary>
		abstract protected void CreateMask(double[] mask);

		/// <summary>
		/// Runs the whole pipeline on targetPage in place: rows into doubles, forward transform,
		/// mask, inverse transform, clamp to bytes, rows back out. Each step reads the buffer the
		/// previous step filled, so the order cannot change.
		/// </summary>
		public void Apply()
		{
			int _lc_var_i;
			double[] loMergedSourceRaster = new double[dataLength];
			double[] loEmptyRaster = new double[dataLength];
			double[] loDestinationRealValues = new double[dataLength];
			double[] loDestinationImagValues = new double[dataLength];

			// Fill raster image
			for (_lc_var_i = 0; _lc_var_i < this.height; _lc_var_i++)
			{
				// Each row is fetched with its own content array and offset, so rows are copied
				// one at a time; row j lands at index j * width.
				ImGearArrayRef lcRaster = targetPage.DIB.GetRaster(_lc_var_i);
				System.Array.Copy(lcRaster.Content, lcRaster.Offset, loMergedSourceRaster, _lc_var_i * this.width, this.width);
			}

			System.Array.Clear(loEmptyRaster, 0, loEmptyRaster.Length);
			// The imaginary input is all zeros because the page supplies only real values. The
			// forward call uses ImGearFFTScalingMethods.UNITY and the inverse call below uses N;
			// both are fixed here, not chosen by the caller.
			RYE.F(loMergedSourceRaster, loEmptyRaster, loDestinationRealValues, loDestinationImagValues, PYE.A, ImGearFFTScalingMethods.UNITY, true, this.width, this.height);

			double[] loMask = new double[dataLength];
			CreateMask(loMask);

			// mask * destination 
			for (_lc_var_i = 0; _lc_var_i < this.dataLength; _lc_var_i++)
			{
				// Both parts are scaled by the same real gain, so each coefficient's magnitude
				// changes and its phase stays; a gain of 0 removes that position and a gain of 1
				// keeps it.
				loDestinationRealValues[_lc_var_i] *= loMask[_lc_var_i];
				loDestinationImagValues[_lc_var_i] *= loMask[_lc_var_i];
			}

			// The inverse call writes into loMergedSourceRaster and loEmptyRaster, reusing them as
			// outputs; only the first is converted back to pixels.
			RYE.F(loDestinationRealValues, loDestinationImagValues, loMergedSourceRaster, loEmptyRaster, PYE.B, ImGearFFTScalingMethods.N, true, this.width, this.height);

			byte[] loMergedDestinationRaster = new byte[dataLength];
			// Filtered values can be fractional or fall outside 0..255, so they must be clamped
			// before they fit a byte raster.
			ClampToBytes(loMergedSourceRaster, loMergedDestinationRaster, dataLength);

			for (_lc_var_i = 0; _lc_var_i < this.height; _lc_var_i++)
			{
				ImGearArrayRef lcRaster = targetPage.DIB.GetRaster(_lc_var_i);
				// Writes into the same page the data came from, so the input pixels are replaced.
				System.Array.Copy(loMergedDestinationRaster, _lc_var_i * this.width, lcRaster.Content, lcRaster.Offset, this.width);
			}
		}

		/// <summary>
		/// Returns 1 for values up to 1 and 0 beyond. The !(value &lt;= 1.0) form also sends NaN to
		/// 0. With a low-pass cutoff of 0.5, a distance of 0.4 gives value 0.8 and gain 1; a
		/// distance of 0.6 gives value 1.2 and gain 0.
		/// </summary>
		protected Double Ideal(Double value)
		{
			if (!(value <= 1.0))
			{
				return 0.0;
			}

			return 1.0;
		}

		/// <summary>
		/// Gain is sqrt(1 / (1 + value^(2 * order))). It is 1 at value 0 and about 0.7071 at value
		/// 1 for any order. With order 2 at value 2 it is sqrt(1 / 17), about 0.2425. Higher orders
		/// make the fall past value 1 steeper.
		/// </summary>
		protected Double Butterworth(Double value)
		{
			Double loResult;

			loResult = 1.0 / (1.0 + Math.Pow(value, 2.0 * order));
			loResult = Math.Sqrt(loResult);
			return loResult;
		}

		/// <summary>
		/// Gain is exp(-k * value^(2 * order)), with the constant k written below. It is 1 at value
		/// 0 and falls toward 0 as value grows. Higher orders flatten it below value 1 and steepen
		/// it above.
		/// </summary>
		protected Double Gaussian(Double value)
		{
			Double loResult;

			loResult = Math.Pow(value, 2.0 * order);
			loResult = Math.Exp(-0.34657359027997264 * loResult);
			return loResult;
		}

		/// <summary>
		/// Gain is sqrt(1 / (1 + ripple² * T²)), where T is the Chebyshev polynomial of degree
		/// order at value. Order 2, value 0.5, ripple 0.5: T = -0.5, ripple² * T² = 0.0625, gain ≈
		/// 0.970. A ripple of 0 makes every gain 1.
		/// </summary>
		protected Double ChebyshevI(Double value)
		{
			Double loResult;

			loResult = ChebyshevPolynomial(value, order);
			loResult = 1.0 / (1.0 + ripple * ripple * (loResult * loResult));
			loResult = Math.Sqrt(loResult);
			return loResult;
		}

		/// <summary>
		/// Evaluates the polynomial at 1 / value, so value 0 is handled first with gain 1. Order 1,
		/// value 0.5, ripple 0.5: T(2) = 2, ripple² * T² = 1, gain ≈ 0.707. A ripple of 0 makes the
		/// inner 1 / 0 positive infinity, giving gain 0.
		/// </summary>
		protected Double ChebyshevII(Double value)
		{
			Double loResult;

			if (value == 0.0)
			{
				return 1.0;
			}

			loResult = ChebyshevPolynomial(1.0 / value, order);
			loResult = 1.0 / (1.0 + 1.0 / (ripple * ripple * (loResult * loResult)));
			loResult = Math.Sqrt(loResult);
			return loResult;
		}

		/// <summary>
		/// Uses the recurrence T(n) = 2x * T(n-1) - T(n-2), with T(0) = 1 and T(1) = x. At x = 0.5,
		/// T(2) = -0.5 and T(3) = -1. Both lower degrees are recomputed at every level, so the
		/// number of calls grows quickly with degree, and the mask evaluates this once per
		/// position.
		/// </summary>
		protected Double ChebyshevPolynomial(Double value, int degree)
		{
			if (degree <= 0)
			{
				return 1.0;
			}

			if (degree == 1)
			{
				return value;
			}

			return 2.0 * value * ChebyshevPolynomial(value, degree - 1) - ChebyshevPolynomial(value, degree - 2);
		}

		/// <summary>
		/// Divides each axis offset by half the image size, so each axis runs from 0 to 1, then
		/// returns their Euclidean length, up to about 1.414 at a corner. In an 8 x 4 image, (0, 0)
		/// gives sqrt(1 + 1) and (4, 2) gives 0.
		/// </summary>
		protected Double Distance(Double x, Double y)
		{
			Double loResult;
			Double loValx;
			Double loValy;

			if (centered)
			{
				if (x < this.width / 2.0)
				{
					loValx = this.width / 2.0 - x;
				}
				else
				{
					loValx = x - this.width / 2.0;
				}

				if (y < this.height / 2.0)
				{
					loValy = this.height / 2.0 - y;
				}
				else
				{
					loValy = y - this.height / 2.0;
				}
			}
			else
			{
				// Measures each axis from index 0 and folds the upper half back from the far edge:
				// with width 8, x = 6 gives 8 - 6 = 2.
				if (x < this.width / 2.0)
				{
					loValx = x;
				}
				else
				{
					loValx = this.width - x;
				}

				if (y < this.height / 2.0)
				{
					loValy = y;
				}
				else
				{
					loValy = this.height - y;
				}
			}

			// normalized to 0.0 ~ 1.0
			loValx /= this.width / 2.0;
			loValy /= this.height / 2.0;

			loResult = Math.Sqrt(loValx * loValx + loValy * loValy);
			return loResult;
		}

		/// <summary>
		/// Values below 0 become 0 and values above 255 become 255; the byte cast truncates the
		/// rest toward zero, so 127.9 becomes 127, not 128.
		/// </summary>
		protected void ClampToBytes(
			double[] source,
			byte[] destination, 
			int count)
		{
			for (int iIndex = 0; iIndex < count; iIndex++)
			{
				if (source[iIndex] < 0.0)
				{
					destination[iIndex] = 0;
				}
				else if (source[iIndex] > 255.0)
				{
					destination[iIndex] = 255;
				}
				else
				{
					destination[iIndex] = (byte)source[iIndex];
				}
			}
		}
	}// class FrequencyFilter

	/// <summary>
	/// Gain is a function of distance / cutoff, so value reaches 1 where the distance equals the
	/// cutoff; a cutoff of 0.5 puts that boundary halfway from the center to an edge.
	/// </summary>
	internal sealed class LowPassFrequencyFilter : FrequencyFilter
	{
		public LowPassFrequencyFilter(ImGearRasterPage page, ImGearFreqIPFilterBrands filterBrand, double cutoffFrequency, int filterOrder, double rippleFactor)
			: base(page, filterBrand, cutoffFrequency, cutoffFrequency, filterOrder, rippleFactor)
		{
		}

		/// <summary>
		/// The cases share one row loop and differ only in the gain function; _lc_sLine is fully
		/// rewritten for each row before it is copied to offset j * width. A brand outside these
		/// five cases leaves the mask zero, so Apply removes every position.
		/// </summary>
		protected override void CreateMask(double[] mask)
		{
			int i, j;
			double _lc_dist;
			double _lc_var_v;
			double[] _lc_sLine = new double[this.width];

			switch(brand) 
			{
				case ImGearFreqIPFilterBrands.IDEAL: // ideal
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);
							// A cutoff of 0 makes this infinite away from the center and NaN (0 /
							// 0) at the center; Ideal maps both to 0, so the ideal low-pass then
							// blanks the whole spectrum.
							_lc_var_v = _lc_dist / highCutoff;
							_lc_sLine[i] = Ideal(_lc_var_v);
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.BUTTERWORTH: // butterworth
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);
							_lc_var_v = _lc_dist / highCutoff;
							_lc_sLine[i] = Butterworth(_lc_var_v);
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.GAUSSIAN: // gaussian
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);
							_lc_var_v = _lc_dist / highCutoff;
							_lc_sLine[i] = Gaussian(_lc_var_v);
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.CHEBYSHEV_I: // chebyshev1
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);
							_lc_var_v = _lc_dist / highCutoff;
							_lc_sLine[i] = ChebyshevI(_lc_var_v);
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.CHEBYSHEV_II: // chebyshev2
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);
							_lc_var_v = _lc_dist / highCutoff;
							_lc_sLine[i] = ChebyshevII(_lc_var_v);
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}
			}
		}
	}// class LowPassFrequencyFilter

	internal sealed class HighPassFrequencyFilter : FrequencyFilter
	{
		public HighPassFrequencyFilter(ImGearRasterPage page, ImGearFreqIPFilterBrands filterBrand, double cutoffFrequency, int filterOrder, double rippleFactor)
			: base(page, filterBrand, cutoffFrequency, cutoffFrequency, filterOrder, rippleFactor)
		{
		}

		/// <summary>
		/// Uses cutoff / distance instead, so value falls as distance grows and far positions get
		/// high gain. The center, where that division would be by zero, is set to 0 directly.
		/// Brands outside the cases leave the mask zero.
		/// </summary>
		protected override void CreateMask(double[] mask)
		{
			int i, j;
			double _lc_dist;
			double _lc_var_v;
			double[] _lc_sLine = new double[this.width];

			switch(brand) 
			{
				case ImGearFreqIPFilterBrands.IDEAL: // ideal
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);

							if (_lc_dist == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								// Low and high cutoff hold the same value for this filter, so
								// lowCutoff is the single cutoff here. A cutoff of 0 makes this
								// ratio 0.
								_lc_var_v = lowCutoff / _lc_dist;
								_lc_sLine[i] = Ideal(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}
				
				case ImGearFreqIPFilterBrands.BUTTERWORTH: // butterworth
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);

							if (_lc_dist == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								// With cutoff 0.5, a distance of 0.5 gives value 1 and gain ≈
								// 0.707, while a distance of 1 gives value 0.5 and, for order 2,
								// gain sqrt(1 / 1.0625) ≈ 0.970.
								_lc_var_v = lowCutoff / _lc_dist;
								_lc_sLine[i] = Butterworth(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.GAUSSIAN: // gaussian
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);

							if (_lc_dist == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								_lc_var_v = (Double) lowCutoff / _lc_dist;
								_lc_sLine[i] = Gaussian(_lc_var_v);
							}
						}

						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}
				
				case ImGearFreqIPFilterBrands.CHEBYSHEV_I: // chebyshev1
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);

							if (_lc_dist == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								_lc_var_v = lowCutoff / _lc_dist;
								_lc_sLine[i] = ChebyshevI(_lc_var_v);
							}
						}

						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}
				
				case ImGearFreqIPFilterBrands.CHEBYSHEV_II: // chebyshev2
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_dist = Distance(i, j);

							if (_lc_dist == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								// Only a cutoff of 0 makes value 0 here; ChebyshevII maps that to
								// gain 1 at every off-center position.
								_lc_var_v = lowCutoff / _lc_dist;
								_lc_sLine[i] = ChebyshevII(_lc_var_v);
							}
						}

						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}
			}
		}
	}// class HighPassFrequencyFilter

	/// <summary>
	/// Passes a ring of distances by folding each distance into a single value that is 0 at
	/// distance sqrt(low * high) and 1 at both cutoffs, then reusing the low-pass gain functions.
	/// </summary>
	internal sealed class BandPassFrequencyFilter : FrequencyFilter
	{
		public BandPassFrequencyFilter(
			ImGearRasterPage page,
			ImGearFreqIPFilterBrands filterBrand,
			double lowerCutoffFrequency, double higherCutoffFrequency,
			int filterOrder, double rippleFactor)
			: base(page, filterBrand, lowerCutoffFrequency, higherCutoffFrequency, filterOrder, rippleFactor)
		{
			// Runs after the base constructor has range-checked both cutoffs. Equal cutoffs are
			// refused too, which keeps _lc_band below from being 0.
			if (this.lowCutoff >= this.highCutoff)
			{
				String lcMSG = "The lower cutoff frequency: " + this.lowCutoff.ToString(CultureInfo.InvariantCulture) + " must be lower than higher cutoff frequency: " + this.highCutoff.ToString(CultureInfo.InvariantCulture) + ".";
				ImGearException.ThrowError(ImGearErrorCodes.BE_ERROR_INVALID_INPUT, lcMSG);
			}
		}

		protected override void CreateMask(double[] mask)
		{
			int i, j;
			double _lc_distSqr;
			double _lc_var_v;
			double _lc_val;
			double _lc_band;
			double[] _lc_sLine = new double[this.width];

			// Both are fixed for the whole mask: the product sets where value is 0, and the
			// difference sets how fast value grows away from that point.
			_lc_val = lowCutoff * highCutoff;
			_lc_band = highCutoff - lowCutoff;

			switch(brand) 
			{
				case ImGearFreqIPFilterBrands.IDEAL: // ideal
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_distSqr = Distance(i, j);

							// The center is set to 0 directly, since d = 0 would leave a zero
							// divisor in the formula.
							if (_lc_distSqr == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								// value = |(low * high - d²) / ((high - low) * d)|. With cutoffs
								// 0.2 and 0.8: d = 0.4 gives 0 (full pass); d = 0.2 gives 0.12 /
								// 0.12 = 1; d = 0.8 gives |-0.48 / 0.48| = 1; d = 0.1 gives 0.15 /
								// 0.06 = 2.5, outside the band.
								_lc_var_v = (_lc_val - _lc_distSqr * _lc_distSqr) /
									(_lc_band * _lc_distSqr);
								// The numerator changes sign at the middle of the ring, so the
								// absolute value puts distances inside and outside it on one
								// scale. A lower cutoff of 0 reduces the value to d / high, the
								// low-pass value.
								_lc_var_v = Math.Abs(_lc_var_v);
								_lc_sLine[i] = Ideal(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.BUTTERWORTH: // butterworth
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_distSqr = Distance(i, j);

							if (_lc_distSqr == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								_lc_var_v = (_lc_val - _lc_distSqr * _lc_distSqr) /
									(_lc_band * _lc_distSqr);
								_lc_var_v = Math.Abs(_lc_var_v);
								_lc_sLine[i] = Butterworth(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.GAUSSIAN: // gaussian
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_distSqr = Distance(i, j);

							if (_lc_distSqr == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								_lc_var_v = (_lc_val - _lc_distSqr * _lc_distSqr) /
									(_lc_band * _lc_distSqr);
								_lc_var_v = Math.Abs(_lc_var_v);
								_lc_sLine[i] = Gaussian(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.CHEBYSHEV_I: // chebyshev1
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_distSqr = Distance(i, j);

							if (_lc_distSqr == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								_lc_var_v = (_lc_val - _lc_distSqr * _lc_distSqr) /
									(_lc_band * _lc_distSqr);
								_lc_var_v = Math.Abs(_lc_var_v);
								_lc_sLine[i] = ChebyshevI(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}

				case ImGearFreqIPFilterBrands.CHEBYSHEV_II: // chebyshev2
				{
					for (j = 0; j < height; j++)
					{
						for (i = 0; i < this.width; i++)
						{
							_lc_distSqr = Distance(i, j);

							if (_lc_distSqr == 0)
							{
								_lc_sLine[i] = 0;
							}
							else 
							{
								_lc_var_v = (_lc_val - _lc_distSqr * _lc_distSqr) /
									(_lc_band * _lc_distSqr);
								_lc_var_v = Math.Abs(_lc_var_v);
								// ChebyshevII's own value-0 case gives gain 1 at the middle of the
								// ring, where the formula yields 0.
								_lc_sLine[i] = ChebyshevII(_lc_var_v);
							}
						}
						System.Array.Copy(_lc_sLine, 0, mask, j * this.width, this.width);
					}
					break;
				}
			}		
		}
	}// class BandPassFrequencyFilter
} // namespace ImageGear.FreqIP.Filters
