/*
 * Recolours a page in place by mapping each pixel's luminance onto the line from oldRGB to newRGB:
 * black pixels take oldRGB and white pixels take about newRGB. Each DIB row is read as 3 bytes per
 * pixel. Only pixels inside the page ROI are rewritten, or every pixel if the page has no ROI.
 */
using ImageGear.Core;

namespace A {
    internal class CYE {
        public static void RewriteRGBParts(ImGearRasterPage src,
          ImGearPixel oldRGB, ImGearPixel newRGB) {
            int w = src.DIB.Width;
            int h = src.DIB.Height;

            byte oldRed = (byte)oldRGB[0];
            byte oldGreen = (byte)oldRGB[1];
            byte oldBlue = (byte)oldRGB[2];

            // Differences may be negative, so results are clamped at both ends to stay
            // within 0..255.
            int toggleRed = newRGB[0] - oldRGB[0];
            int toggleGreen = newRGB[1] - oldRGB[1];
            int toggleBlue = newRGB[2] - oldRGB[2];

            // Scanning
            for (int row = 0; row < h; row++) {
                ImGearArrayRef arrayRef = src.DIB.GetRaster(row);
                byte[] pixels = (byte[])arrayRef.Content;

                int offset = arrayRef.Offset;
                for (int col = 0; col < w; col++) {
                    // The weights 77, 151 and 28 add up to 256, so a gray of 128 gives 128*256/255
                    // ≈ 128.5. After the division by 255 below, that is a scale of about 0.504;
                    // pure white gives just over 1.
                    double scale = pixels[offset] * 77 / 255f +
                      pixels[offset + 1] * 151 / 255f + pixels[offset + 2] * 28 / 255f;

                    scale /= 255d;

                    bool inROI = true;

                    if (src.ROI != null) {
                        if (!src.ROI.PointInRegion(col, row))
                            inROI = false;
                    }

                    if (inROI) {
                        // With oldRed 0, newRed 200 and scale 0.504, the new red is (int)100.8 =
                        // 100.
                        int newRed = (int)(oldRed + toggleRed * scale);
                        int newGreen = (int)(oldGreen + toggleGreen * scale);
                        int newBlue = (int)(oldBlue + toggleBlue * scale);

                        if (newRed > 255)
                            newRed = 255;
                        if (newGreen > 255)
                            newGreen = 255;
                        if (newBlue > 255)
                            newBlue = 255;

                        pixels[offset] = (byte)System.Math.Max(0, newRed);
                        pixels[offset + 1] = (byte)System.Math.Max(0, newGreen);
                        pixels[offset + 2] = (byte)System.Math.Max(0, newBlue);
                    }

                    offset += 3;
                }
            }
        }
    }
}
