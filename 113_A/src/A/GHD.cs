namespace A
{
    using System.Windows.Media;

    /// <summary>
    /// Colour arithmetic of a Word shading pattern (JVC.B): the automatic foreground J that stands
    /// out against a background, and K, the solid colour a percentage pattern gives when its
    /// foreground covers that fraction of the background. (The theme shade and tint, GHD.H in the
    /// callers, is the PowerPoint map's YHD.D, and the gradient stop colour reader, a GHD made on a
    /// gradient fill in RYC, is its XGD: N and M are XGD's H and F.)
    /// </summary>
    internal static class GHD
    {
        /// <summary>
        /// Black on a light background, white on a dark one, by the background's luminance.
        /// </summary>
        public static Color J(Color background)
        {
            double luminance = (0.299 * background.R) + (0.587 * background.G) + (0.114 * background.B);
            return luminance < 128.0 ? Colors.White : Colors.Black;
        }

        /// <summary>
        /// Mixes the foreground into the background by the fraction given (0 gives the
        /// background, 1 the foreground), channel by channel.
        /// </summary>
        public static Color K(Color background, Color foreground, double fraction)
        {
            return Color.FromArgb(
                Mix(background.A, foreground.A, fraction),
                Mix(background.R, foreground.R, fraction),
                Mix(background.G, foreground.G, fraction),
                Mix(background.B, foreground.B, fraction));
        }

        private static byte Mix(byte background, byte foreground, double fraction)
        {
            return (byte)System.Math.Round(background + ((foreground - background) * fraction));
        }
    }
}
