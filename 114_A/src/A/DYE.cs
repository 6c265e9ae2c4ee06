/*
 * Recolours a page in place, keeping each pixel's lightness and giving it the colour of a given
 * RGB value, by working in a Lab-style colour space. The constructor converts the given colour
 * once to get its two colour components. It then builds a 256-entry table that pairs each
 * lightness with those components converted back to RGB. Finally it looks up each pixel inside the
 * page ROI by its own lightness. Rgb2LHLst and Lhlst2Rgb are built on the cube-root function LUT
 * and its inverse IUT.
 */
using System;
using ImageGear.Core;

namespace A {
    internal class DYE {
        private int _refLum = 255;
        private int _reloHlf = 128;

        /// <summary>
        /// Row i holds the RGB bytes for lightness i combined with the preset colour components.
        /// </summary>
        private byte[,] _lutAry = new byte[256, 3];

        public DYE(ImGearRasterPage src, ImGearPixel rgb) {
            RH rgbPix = new RH();
            rgbPix.A = (rgb[0]);
            rgbPix.B = (rgb[1]);
            rgbPix.C = (rgb[2]);

            RH lhlst = new RH();
            Rgb2LHLst(rgbPix, lhlst);

            double H_PRESET = lhlst.B;
            double S_PRESET = lhlst.C;

            RH lhlstPix;

            for (int i = 0; i < 256; i++) {
                lhlstPix = new RH();

                // All three components are set afresh on each pass, so nothing Lhlst2Rgb leaves in
                // lhlst carries into the next entry.
                lhlst.A = (i);
                lhlst.B = (H_PRESET);
                lhlst.C = (S_PRESET);

                Lhlst2Rgb(lhlst, lhlstPix);

                _lutAry[i, 0] = (byte)lhlstPix.A;
                _lutAry[i, 1] = (byte)lhlstPix.B;
                _lutAry[i, 2] = (byte)lhlstPix.C;
            }

            // process page
            int w = src.DIB.Width;
            int h = src.DIB.Height;

            for (int row = 0; row < h; row++) {
                ImGearArrayRef arrayRef = src.DIB.GetRaster(row);
                byte[] pixels = (byte[])arrayRef.Content;

                int offset = arrayRef.Offset;
                for (int col = 0; col < w; col++) {
                    rgbPix.A = (pixels[offset]);
                    rgbPix.B = (pixels[offset + 1]);
                    rgbPix.C = (pixels[offset + 2]);

                    double ret = Rgb2Y(rgbPix);

                    bool inROI = true;

                    if (src.ROI != null) {
                        if (!src.ROI.PointInRegion(col, row))
                            inROI = false;
                    }

                    if (inROI) {
                        // The cast truncates the 0..255 lightness to a table index.
                        byte lum = (byte)ret;

                        // set row pixel
                        pixels[offset] = _lutAry[lum, 0];
                        pixels[offset + 1] = _lutAry[lum, 1];
                        pixels[offset + 2] = _lutAry[lum, 2];
                    }

                    offset += 3;
                }
            }
        }

        public void Rgb2LHLst(RH rgb, RH lhlst) {
            rgb.F((_refLum));

            // These follow the CIE L*a*b* form: a matrix gives x, y and z, and x and z are divided
            // by 0.951 and 1.089. L, a and b then come from 116f(y)−16, 500(f(x)−f(y)) and
            // 200(f(y)−f(z)).
            double x = 0.431 * rgb.A + 0.342 * rgb.B + 0.178 * rgb.C;
            double y = 0.222 * rgb.A + 0.707 * rgb.B + 0.071 * rgb.C;
            double z = 0.02 * rgb.A + 0.13 * rgb.B + 0.939 * rgb.C;

            x /= 0.951;
            z /= 1.089;

            lhlst.A = (116 * LUT(y) - 16);
            lhlst.B = (500 * (LUT(x) - LUT(y)));
            lhlst.C = (200 * (LUT(y) - LUT(z)));

            lhlst.L(100, 256, 256);

            lhlst.G((_refLum));

            lhlst.I(0, (_reloHlf), (_reloHlf));

            lhlst.H(0, (_refLum));
        }

        public double Rgb2Y(RH rgb) {
            rgb.F((_refLum));
            double y = 0.222 * rgb.A + 0.707 * rgb.B + 0.071 * rgb.C;

            // Lightness on a 0..100 scale is stretched to 0..255: y of 0.18 has a cube root of
            // about 0.565, 116*0.565−16 ≈ 49.5, and 49.5/100*255 ≈ 126.
            return (116 * LUT(y) - 16) / 100 * 255;
        }

        static double LUT(double n) {
            // Above 0.008856 the cube root is used; below it a straight line takes over, which
            // meets the root at that point.
            if (0.008856 < n)
                return Math.Pow(n, (1d / 3d));

            return 7.787 * n + 16d / 116d;
        }

        public void Lhlst2Rgb(RH lhlst, RH rgb) {
            lhlst.J(0, (_reloHlf), (_reloHlf));
            lhlst.F((_refLum));
            lhlst.K(100, 256, 256);

            // l undoes the lightness formula; the other two terms add the B component and subtract
            // the C component before IUT, and are then rescaled by 0.951 and 1.089.
            double l = (lhlst.A + 16d) / 116d;
            double x = IUT(l);
            double y = IUT(lhlst.B / 500 + l) * 0.951;
            double z = IUT(l - lhlst.C / 200) * 1.089;

            rgb.A = (3.063 * y - 1.393 * x - 0.476 * z);
            rgb.B = (-0.969 * y + 1.876 * x + 0.042 * z);
            rgb.C = (0.068 * y - 0.229 * x + 1.069 * z);

            rgb.G((_refLum));

            rgb.I(0.5, 0.5, 0.5);

            rgb.H(0, _refLum);
        }

        static double IUT(double n) {
            // 0.206893034423 is the cube root of 0.008856, so the branch point matches LUT's and
            // both branches of LUT are undone.
            if (n <= 0.206893034423)
                return (n - 16d / 116d) / 7.787;

            return n * n * n;
        }
    }
}
