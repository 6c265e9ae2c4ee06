namespace A
{
    /// <summary>
    /// Inverse restoration: each image frequency G becomes G / H where |H| exceeds the threshold;
    /// frequencies where the spread function's spectrum H is weaker are left as they are.
    /// </summary>
    internal sealed class GXE : FrequencyDomainFilter
    {
        private double threshold;

        public GXE(ImageGear.Core.ImGearRasterPage page, double[] spreadFunction, int spreadFunctionSize, double threshold)
            : base(page, spreadFunction, spreadFunctionSize)
        {
            this.threshold = threshold;
        }

        protected override void FilterSpectrum(double[] imageRe, double[] imageIm, double[] kernelRe, double[] kernelIm, int count)
        {
            for (int i = 0; i < count; i++)
            {
                double power = kernelRe[i] * kernelRe[i] + kernelIm[i] * kernelIm[i];
                if (System.Math.Sqrt(power) <= this.threshold)
                    continue;
                double re = imageRe[i] * kernelRe[i] + imageIm[i] * kernelIm[i];
                double im = imageIm[i] * kernelRe[i] - imageRe[i] * kernelIm[i];
                imageRe[i] = re / power;
                imageIm[i] = im / power;
            }
        }
    }
}
