/*
 * Relights an 8-bit, three-bytes-per-pixel page with a set of spotlights. Each target pixel maps
 * to a source pixel by truncated scaling, and the RGB contributions of every spotlight at that
 * source position are summed. The sum is added to a base brightness and used to scale the source
 * bytes. D renders back into the source page itself, while E accepts a target of any size and
 * resamples to it. Each spotlight's W uses the colour factors that ImGearSpotlight.V sets, so V
 * must run on every spotlight first.
 */
using ImageGear.Core;

namespace A
{
    class OYE
    {
        private ImGearRasterPage source;
        private ImageGear.Processing.ImGearSpotlight[] spotlights;
        private double brightness;

        public OYE(ImGearRasterPage page, ImageGear.Processing.ImGearSpotlight[] list, double spotlightBrightness)
        {
            source = page;
            spotlights = list;
            brightness = spotlightBrightness;
        }

        public void D()
        {
            E(source);
        }		
        public void E(ImGearRasterPage target)
        {
            double[] light = new double[3];
            int height = target.DIB.Height;
            int width = target.DIB.Width;

            // Scale factors map target coordinates back to the source by truncation. A 200-wide
            // source with a 100-wide target gives scaleX 2, so target x 7 reads source x 14.
            double scaleY = (1f * source.DIB.Height) / height;
            double scaleX = (1f * source.DIB.Width) / width;
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef targetRow = target.DIB.GetRaster(y);
                ImGearArrayRef sourceRow = source.DIB.GetRaster((int)(y * scaleY));
                byte[] targetData = targetRow.Content as byte[];
                byte[] sourceData = sourceRow.Content as byte[];
                int from = targetRow.Offset;
                int fromSrc = sourceRow.Offset;
                int sourceY = (int)(y * scaleY);
                for (int x = 0; x < width; x++)
                {
                    // Light is reset for each pixel and accumulated over all spotlights.
                    light[0] = light[1] = light[2] = 0;
                    int sourceX = (int)(x * scaleX);
                    for (int s = 0; s < spotlights.Length; s++)
                    {
                        double[] contribution = spotlights[s].W(sourceX, sourceY);
                        for (int c = 0; c < 3; c++)
                        {
                            light[c] = light[c] + contribution[c];
                        }
                    }
                    int sourceIndex = fromSrc + ((int)(x * scaleX)) * 3;
                    int targetIndex = from + x * 3;
                    for (int i = 0; i < 3; i++)
                    {
                        // A factor of 1 or more brightens around a +128 offset: source 100 with
                        // factor 1.5 gives 228 * 1.5 - 128 = 214. Below 1 the value is only
                        // scaled, so 100 with 0.5 gives 50. Both formulas give the source value at
                        // factor 1, and results are clamped to 0..255.
                        double factor = brightness + light[i];
                        double v = (sourceData[sourceIndex + i] + 128) * factor - 128;
                        if (factor < 1) v = sourceData[i + sourceIndex] * factor;
                        if (v > 255) v = 255;
                        if (v < 0) v = 0;

                        targetData[targetIndex + i] = (byte)v;
                    }
                }
            }
        }
    }
}
