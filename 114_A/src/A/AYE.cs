/*
 * Tints each pixel toward a fixed colour by a mask-weighted amount, as a RowProcessor. The
 * constructor clones the page, smooths the clone with strength 8 and keeps its raster bytes.
 * ProcessRow first mixes each source pixel with the smoothed copy, then turns the mix into a
 * weighted gray value and writes it back as a shade of oldRGB. The mask weight drives both the
 * smoothing mix and the strength of the tint, along with a noise term and an alternating row band.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A {
    internal class AYE : RowProcessor {
        byte[] _oldPixel = new byte[3];
        System.Random _randomizer;

        ImGearRasterPage _insidePage;
        byte[] _insidePixels;
        /// <summary>
        /// Per-channel weights for the gray value, scaled from 16-bit pixel components into 0..1 by
        /// dividing by 65535.
        /// </summary>
        double[] _colorCf = new double[3];

        double _randomRadius;

        double _offsetValue;
        int _offset;
        double _offsetValue2;

        public AYE(ImGearRasterPage page,
          ShapeMask maskInfo, ImGearPixel oldRGB, ImGearPixel newRGB,
          double rndRadius, double maxIofs,
          int offset, double offsetValue2) {
            this.mask = maskInfo;

            _oldPixel[0] = (byte)oldRGB[0];
            _oldPixel[1] = (byte)oldRGB[1];
            _oldPixel[2] = (byte)oldRGB[2];

            _offset = offset;
            _offsetValue2 = offsetValue2;

            _randomRadius = rndRadius;
            _offsetValue = maxIofs;

            _colorCf[0] = newRGB[0] / 65535f;
            _colorCf[1] = newRGB[1] / 65535f;
            _colorCf[2] = newRGB[2] / 65535f;

            _randomizer = new System.Random();

            _insidePage = (ImGearRasterPage)page.Clone();

            ImGearArrayRef raster = _insidePage.DIB.GetRaster(0);

            // ProcessRow reads the smoothed copy's bytes at the same indices as the source array.
            _insidePixels = (byte[])raster.Content;

            // inside page
            const int smoth = 8;
            ImGearRasterProcessing.Smooth(_insidePage, smoth);
        }

        public override void ProcessRow(Array src, int row, int initSourceOffset, int count) {
            byte[] srcArray = (byte[])src;

            for (int i = 0; i < count; i++) {
                // check the mask value. 1 - value default
                // the more value gonna be - the more impact for the pixel
                double pixelValue = 1 - this.mask.GetWeight(i, row);
                // Only the lower end is clamped here; the tint weight below is clamped to 0..1
                // later.
                if (pixelValue < 0)
                    pixelValue = 0;

                #region blur the pixel
                int index = initSourceOffset + i * 3;
                // A pixel with mask weight 0 keeps its source value, and one with weight 1 takes
                // the smoothed value; for weight 0.25, a source 200 and a smoothed 100 give
                // 200*0.75+100*0.25 = 175.
                double outside = 1 - pixelValue;

                srcArray[index] = (byte)(srcArray[index] * pixelValue + _insidePixels[index] * outside);
                index++;
                srcArray[index] = (byte)(srcArray[index] * pixelValue + _insidePixels[index] * outside);
                index++;
                srcArray[index] = (byte)(srcArray[index] * pixelValue + _insidePixels[index] * outside);
                #endregion

                // randomize
                pixelValue = _offsetValue + pixelValue * (1 - _offsetValue);

                // The weight has just been lifted into the range _offsetValue..1, so 0.2 and 0.5
                // give 0.2+0.5*0.8 = 0.6; this line adds uniform noise within plus or minus half
                // of _randomRadius.
                pixelValue += (_randomizer.NextDouble() - 0.5) * _randomRadius;

                // offset
                if (_offset > 0 && (row / _offset) % 2 > 0)
                    pixelValue -= _offsetValue2;

                // Rows fall into bands of _offset rows, and every odd band is lowered by
                // _offsetValue2: with _offset 4, rows 4 to 7 and 12 to 15 are lowered; an _offset
                // of 0 or less turns banding off.
                if (pixelValue < 0)
                    pixelValue = 0;

                if (pixelValue > 1)
                    pixelValue = 1;

                // save pixel
                index = initSourceOffset + i * 3;

                // The gray value is the pixel weighted by the new colour's channel fractions, so a
                // white new colour sums all three channels.
                double grayValue = srcArray[index] * _colorCf[0] +
                  srcArray[index + 1] * _colorCf[1] + srcArray[index + 2] * _colorCf[2];

                grayValue *= pixelValue;

                // Each output channel is the old colour's channel scaled by the gray value, so the
                // pixel becomes a shade of oldRGB.
                srcArray[initSourceOffset + i * 3 + 0] = (byte)(_oldPixel[0] * grayValue);
                srcArray[initSourceOffset + i * 3 + 1] = (byte)(_oldPixel[1] * grayValue);
                srcArray[initSourceOffset + i * 3 + 2] = (byte)(_oldPixel[2] * grayValue);
            }
        }
    }
}
