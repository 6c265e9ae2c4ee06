using System;
using ImageGear.Core;
using ImageGear.FreqIP;
using ImageGear.FreqIP.Filters;

namespace A
{
    /// <summary>
    /// Band-stop filter: the band-pass variable of BandPassFrequencyFilter inverted,
    /// |(hi - lo) * d / (lo*hi - d*d)|, run through the brand's low-pass response. The response
    /// is 1 at DC and far from the band and 0 at its centre d = sqrt(lo*hi).
    /// </summary>
    internal sealed class KZE : FrequencyFilter
    {
        public KZE(
            ImGearRasterPage page,
            ImGearFreqIPFilterBrands filterBrand,
            double lowerCutoffFrequency, double higherCutoffFrequency,
            int filterOrder, double rippleFactor)
            : base(page, filterBrand, lowerCutoffFrequency, higherCutoffFrequency, filterOrder, rippleFactor)
        {
            if (this.lowCutoff >= this.highCutoff)
            {
                ImGearException.ThrowError(ImGearErrorCodes.BE_ERROR_INVALID_INPUT, TZE.B(1557));
            }
        }

        protected override void CreateMask(double[] mask)
        {
            double product = lowCutoff * highCutoff;
            double band = highCutoff - lowCutoff;
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    double d = Distance(i, j);
                    double v = Math.Abs(band * d / (product - d * d));
                    double value;
                    switch (brand)
                    {
                        case ImGearFreqIPFilterBrands.IDEAL: value = Ideal(v); break;
                        case ImGearFreqIPFilterBrands.GAUSSIAN: value = Gaussian(v); break;
                        case ImGearFreqIPFilterBrands.CHEBYSHEV_I: value = ChebyshevI(v); break;
                        case ImGearFreqIPFilterBrands.CHEBYSHEV_II: value = ChebyshevII(v); break;
                        default: value = Butterworth(v); break;
                    }
                    mask[j * width + i] = value;
                }
            }
        }
    }
}
