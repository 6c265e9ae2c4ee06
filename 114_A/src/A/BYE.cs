/*
 * Blends each pixel of a row with its right-hand neighbour, as a MaskBlender row step, using the
 * mask weight at that pixel to set how much of the neighbour is mixed in.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A {
    internal class BYE : MaskBlender {
        System.Random _randomizer;

        public BYE(ShapeMask maskInfo, ImGearPixel backgroundPixel, bool singleByte)
          : base(maskInfo, backgroundPixel, singleByte) {
            _randomizer = new System.Random();
        }

        public override void ProcessRow(Array src, int row, int initSourceOffset, int count) {
            byte[] srcArray = (byte[])src;

            // The loop stops three pixels before count, so the last pixels of the row keep their
            // values. Because writing runs left to right, each neighbour is read before it is
            // changed itself.
            for (int i = 0; i < count - 3; i++) {
                // check the mask value. 1 - value default
                // the more value gonna be - the more impact for the pixel
                double pixelValue = 1 - this.mask.GetWeight(i, row);
                if (pixelValue < 0)
                    pixelValue = 0;
                // After clamping, weight 1 keeps the pixel and 0 takes the neighbour; 0.25 with
                // values 100 and 200 gives 100*0.25+200*0.75 = 175.
                if (pixelValue > 1)
                    pixelValue = 1;

                // inverse value
                double inverseValue = 1 - pixelValue;

                // copy color
                srcArray[initSourceOffset + i * 3 + 0] =
                  (byte)(srcArray[initSourceOffset + i * 3 + 0] * pixelValue +
                  srcArray[initSourceOffset + i * 3 + 3] * inverseValue);

                srcArray[initSourceOffset + i * 3 + 1] =
                  (byte)(srcArray[initSourceOffset + i * 3 + 1] * pixelValue +
                  srcArray[initSourceOffset + i * 3 + 4] * inverseValue);

                srcArray[initSourceOffset + i * 3 + 2] =
                  (byte)(srcArray[initSourceOffset + i * 3 + 2] * pixelValue +
                  srcArray[initSourceOffset + i * 3 + 5] * inverseValue);
            }
        }
    }
}
