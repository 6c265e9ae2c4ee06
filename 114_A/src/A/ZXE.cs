/*
 * Applies a masked effect to each row of 3-byte pixels. Depending on the mask weight, a pixel may
 * be mixed with a smoothed copy of the page, pulled toward its channel mean, darkened and given
 * noise. The constructor makes the smoothed copy only when smoth is positive, and ProcessRow skips
 * that mix otherwise.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A {
    internal class ZXE : RowProcessor {
        private System.Random _randomizer;

        private ImGearRasterPage _insidePage;

        private byte[] _insidePixels;

        private double _noise;

        private double _blur;

        private double _power;

        private double _outsidePower;

        private int _smooth;

        public ZXE(ImGearRasterPage page,
          ShapeMask maskInfo, double blur,
          int smoth, double inside, double outside) {
            this.mask = maskInfo;
            _blur = blur;
            _noise = inside;
            _power = outside;
            // outside weights the original channel and 1 − outside weights the pixel's channel
            // mean, so outside 1 keeps the colour and 0 gives gray; with channel 200, mean 100 and
            // outside 0.7 the result is 170.
            _outsidePower = 1 - outside;

            _randomizer = new System.Random();
            _smooth = smoth;

            if (_smooth <= 0)
                return;

            // Creating insidepage
            _insidePage = (ImGearRasterPage)page.Clone();
            _insidePixels = (byte[])_insidePage.DIB.GetRaster(0).Content;
            ImGearRasterProcessing.Smooth(_insidePage, _smooth);
        }

        public override void ProcessRow(Array src, int row, int initSourceOffset, int count) {
            byte[] srcArray = (byte[])src;
            double insideValue = 0;
            double outsideValue = 0;
            double intensityValue = 0;

            int intensityChannelValue = 0;
            int sourceOffset = initSourceOffset;

            // The loop walks single bytes. Each pixel's mean and weights are set at its first
            // byte, before any of its channels is written, so all three channels use the original
            // values.
            for (int i = 0; i < count * 3; i++) {
                if (i % 3 == 0) {
                    intensityChannelValue = (srcArray[sourceOffset] +
                      srcArray[sourceOffset + 1] + srcArray[sourceOffset + 2]) / 3;

                    insideValue = 1 - this.mask.GetWeight(i / 3, row);

                    if (insideValue < 0)
                        insideValue = 0;

                    outsideValue = 1 - insideValue;

                    // Darkening grows with the mask weight: weight 0.5 and _blur 0.4 multiply the
                    // value by 0.8.
                    intensityValue = outsideValue * _blur;
                }

                double value = srcArray[sourceOffset];

                // insideValue keeps the source byte and outsideValue takes the smoothed copy at
                // the same index.
                if (_smooth > 0)
                    value = value * insideValue + _insidePixels[sourceOffset] * outsideValue;

                value = value * _power + intensityChannelValue * _outsidePower;

                if (insideValue < 1)
                    value *= (1 - intensityValue);

                // Noise is uniform within plus or minus half of _noise and is added before the
                // value is clamped to 0..255.
                value += (_randomizer.NextDouble() - 0.5) * _noise;

                if (value > 255)
                    value = 255;

                if (value < 0)
                    value = 0;

                srcArray[sourceOffset] = (byte)value;

                ++sourceOffset;
            }
        }
    }
}
