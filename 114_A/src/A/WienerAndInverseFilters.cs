/*
 * Frequency-domain deconvolution filters, each deriving from FrequencyDomainFilter and supplying
 * FilterSpectrum. FilterSpectrum rewrites the image spectrum in place, bin by bin, using the
 * kernel's spectrum. The Wiener filter divides with a noise term added to the denominator. The
 * inverse filter divides directly but zeroes bins where the kernel is weak.
 */
using System;
using ImageGear.Processing;
using ImageGear.Core;
using ImageGear.FreqIP;

namespace A {
	/// <summary>
	/// Реализация фильтра Винера-Колмогорова.
	/// </summary>
	internal sealed class WienerFilter : FrequencyDomainFilter {
		/// <summary>
		/// Соотношение шум/сигнал
		/// </summary>
		private double noiseRatio;

		public WienerFilter(ImGearRasterPage page, double[] kernel, int kernelLength, double noiseRatio) : base(page, kernel, kernelLength)
		{
			// A negative ratio is rejected with a BAD_PARAMETER error.
			if (noiseRatio >= 0.0) {
				this.noiseRatio = noiseRatio;
			} else {
				ImGearException.ThrowError(ImGearErrorCodes.BAD_PARAMETER,TZE.B(315));
			}
		}
		/// <summary>
		/// Расчеты фильтра Винера-Колмогорова.
		/// </summary>
		protected override void FilterSpectrum(double[] imageRe, double[] imageIm, double[] kernelRe, double[] kernelIm, int count)
		{
			{
				double re,power;
				for(int i=0;i<count;++i){
					// Computes conj(K) times G divided by |K|² plus noiseRatio. With kernel 2,
					// image 4 and noiseRatio 0 the bin becomes 2; with noiseRatio 1 it becomes
					// 1.6.
					power = kernelRe[i] * kernelRe[i] + kernelIm[i] * kernelIm[i];
                    // re is held aside so the imaginary line still reads the original imageRe.
                    re = (kernelRe[i] * imageRe[i] + kernelIm[i] * imageIm[i])/ (power + this.noiseRatio);
                    imageIm[i] = (kernelRe[i] * imageIm[i] - kernelIm[i] * imageRe[i]) / (power + this.noiseRatio);
                    imageRe[i] = re;
                }
            }
        }
    }

    internal sealed class InverseFilter : FrequencyDomainFilter {
        private double threshold;
        public InverseFilter(ImGearRasterPage page, double[] kernel, int kernelLength, double threshold) : base(page, kernel, kernelLength)
        {
            // A negative threshold is rejected with a BAD_PARAMETER error.
            if (threshold >= 0.0)
            {
                this.threshold = threshold;
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.BAD_PARAMETER,TZE.B(418));
            }
        }
        protected override void FilterSpectrum(double[] imageRe, double[] imageIm, double[] kernelRe, double[] kernelIm, int count)
        {
            {
                double magnitude, re;
                for (int i = 0; i< count;++i){
                    // Bins whose kernel magnitude is under threshold are zeroed, which keeps
                    // near-zero kernel values out of the division; a threshold of 0 zeroes
                    // nothing.
                    magnitude = Math.Sqrt(kernelRe[i] * kernelRe[i] + kernelIm[i] * kernelIm[i]);
                    if (magnitude < this.threshold)
                    {
                        imageRe[i] = 0.0;
                        imageIm[i] = 0.0;
                    }
                    else
                    {
                        // Otherwise the bin becomes G divided by K, written as G times conj(K)
                        // over |K|². re is stored last so the imaginary line still reads the
                        // original real part.
                        re = (imageRe[i] * kernelRe[i] + imageIm[i] * kernelIm[i]) / (magnitude * magnitude);
                        imageIm[i] = -(imageRe[i] * kernelIm[i] - imageIm[i] * kernelRe[i]) / (magnitude * magnitude);
                        imageRe[i] = re;
                    }
                }
            }
        }
    }
}
