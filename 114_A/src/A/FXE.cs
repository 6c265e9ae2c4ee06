namespace A
{
    /// <summary>
    /// Wiener restoration: each image frequency G becomes G * conj(H) / (|H|^2 + K), where H is
    /// the spectrum of the spread function and K the Wiener constant.
    /// </summary>
    internal sealed class FXE : FrequencyDomainFilter
    {
        private double constant;

        public FXE(ImageGear.Core.ImGearRasterPage page, double[] spreadFunction, int spreadFunctionSize, double wienerConstant)
            : base(page, spreadFunction, spreadFunctionSize)
        {
            this.constant = wienerConstant;
        }

        protected override void FilterSpectrum(double[] imageRe, double[] imageIm, double[] kernelRe, double[] kernelIm, int count)
        {
            for (int i = 0; i < count; i++)
            {
                double power = kernelRe[i] * kernelRe[i] + kernelIm[i] * kernelIm[i];
                double re = imageRe[i] * kernelRe[i] + imageIm[i] * kernelIm[i];
                double im = imageIm[i] * kernelRe[i] - imageRe[i] * kernelIm[i];
                imageRe[i] = re / (power + this.constant);
                imageIm[i] = im / (power + this.constant);
            }
        }
    }
}
