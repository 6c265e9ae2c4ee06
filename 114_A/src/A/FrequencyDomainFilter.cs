using System;
using ImageGear.Core;
using ImageGear.Processing;
using ImageGear.FreqIP;

namespace A
{
    /// <summary>
    /// Base for deconvolution filters. Apply transforms the image and the kernel with a 2D FFT,
    /// lets the subclass rewrite the image spectrum in place, then inverse-transforms and clamps
    /// the result to bytes.
    /// </summary>
    internal abstract class FrequencyDomainFilter
    {
        private ImGearRasterPage page;

        private double[] kernel;

        private int kernelLength;

        private int width;

        private int height;

        private int channelCount;

        private int size;
        protected abstract void FilterSpectrum(double[] imageRe, double[] imageIm, double[] kernelRe, double[] kernelIm, int count);

        public FrequencyDomainFilter(ImGearRasterPage page, double[] kernel, int kernelLength)
        {
            this.page = page;
            this.channelCount = page.DIB.ChannelCount;
            this.width = page.DIB.Width;
            this.height = page.DIB.Height;
            // Buffers are sized width*height*channelCount, but only width values per row are
            // copied in and out, so any extra length stays zero.
            this.size = this.width * this.height * this.channelCount;
            this.kernel = kernel;
            this.kernelLength = kernelLength;
        }
        public void Apply()
        {
            int row;
            double[] re = new double[this.size];
            double[] im = new double[this.size];
            double[] spectrumRe = new double[this.size];
            double[] spectrumIm = new double[this.size];
            for (row = 0; row < this.height; row++)
            {
                ImGearArrayRef raster = this.page.DIB.GetRaster(row);
                Array.Copy(raster.Content, raster.Offset, re, row * this.width, this.width);
            }
            // The imaginary input must be zero, since the image is real-valued data.
            Array.Clear(im, 0, im.Length);
            RYE.F(re, im, spectrumRe, spectrumIm, PYE.A, ImGearFFTScalingMethods.UNITY, false, this.width, this.height);
            // re is reused as the kernel input, so it is cleared first; otherwise image samples
            // would remain past kernelLength.
            Array.Clear(re, 0, re.Length);
            // Clamping kernelLength keeps Array.Copy inside the buffer. The kernel is placed at
            // the buffer start with zero padding to the image size, so both spectra share the same
            // grid.
            if (this.kernelLength > this.size)
                this.kernelLength = this.size;
            Array.Copy(this.kernel, 0, re, 0, this.kernelLength);
            double[] kernelRe = new double[this.size];
            double[] kernelIm = new double[this.size];
            RYE.F(re, im, kernelRe, kernelIm, PYE.A, ImGearFFTScalingMethods.UNITY, false, this.width, this.height);
            this.FilterSpectrum(spectrumRe, spectrumIm, kernelRe, kernelIm, this.size);
            // The inverse uses the N scaling method, whereas both forward passes use UNITY.
            RYE.F(spectrumRe, spectrumIm, re, im, PYE.B, ImGearFFTScalingMethods.N, false, this.width, this.height);
            byte[] result = new byte[this.size];
            this.ToBytes(re, result, this.size);
            for (row = 0; row < this.height; row++)
            {
                ImGearArrayRef raster = this.page.DIB.GetRaster(row);
                Array.Copy(result, row * this.width, raster.Content, raster.Offset, this.width);
            }
        }

        /// <summary>
        /// Saturates to 0..255 and truncates fractions, so 254.9 becomes 254 and -3 becomes 0.
        /// </summary>
        private void ToBytes(double[] source, byte[] target, int count)
        {
            for (int i = 0; i < count; i++)
                if (source[i] < 0.0)
                    target[i] = 0;
                else
                    if (source[i] > 255.0)
                    target[i] = 255;
                else
                    target[i] = (byte)source[i];
        }
    }
}
