using ImageGear.Core;

namespace ImageGear.Processing {
    /// <summary>
    /// The ImGearPixelCheckerRedEyeRGB class implements
    /// the IImGearPixelChecker interface.
    /// Checking is based on ratio in the R, G, B channels.
    /// </summary>
    public class ImGearPixelCheckerRedEyeRGB : IImGearPixelChecker {
        private double _threshold;

        /// <summary>
        /// Initializes an instance of the ImGearPixelCheckerRedEyeRGB class.
        ///</summary>
        /// <param name="threshold">Threshold is a threshold for red eye's pixel image checking.</param>
        public ImGearPixelCheckerRedEyeRGB(double threshold) {
            _threshold = threshold;
        }

        /// <summary>
        /// Checks the pixel.
        /// </summary>
        /// <remarks>
        /// Returns <b>true</b> if the pixel should not be considered as "red",
        /// that is, its R component is lower than the sum of the G and B components
        /// multiplied by the threshold; otherwise, <b>false</b>.
        /// </remarks>
        /// <param name="pixel">Pixel to check.</param>
        public bool CheckPixel(ImGearPixel pixel) {
            switch (pixel.BitsPerChannel) {
                case 8:
                    byte[] bPix = (byte[])pixel.A;
                    /*Before checking intensity
                                         * check R component for being enough high*/

                    if (bPix[0] < 64 || bPix[0] < (int)((bPix[1] + bPix[2]) * _threshold))
                        return true;
                    break;

                case 16:
                    short[] sPix = (short[])pixel.A;

                    // With threshold 0.5, red 100, green 80, blue 60 gives 70, so red passes.
                    if (sPix[0] < (int)((sPix[1] + sPix[2]) * _threshold))
                        return true;
                    break;

                case 32:
                    int[] iPix = (int[])pixel.A;

                    if (iPix[0] < (int)((iPix[1] + iPix[2]) * _threshold))
                        return true;
                    break;
            }

            return false;
        }
    }
}
