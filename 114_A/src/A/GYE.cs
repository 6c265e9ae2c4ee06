/*
 * Builds a new DIB by moving pixels according to per-pixel source coordinates. A subclass fills
 * in, row by row, the source x and y of each output pixel through DisturbRow. The base then copies
 * from those coordinates, folding negative ones to their absolute value and wrapping large ones by
 * modulo. ApplyDisturbWithWritePixel handles pixel images channel by channel.
 * ApplyDisturbWithWriteRun handles packed images by reading one bit per pixel from a table and
 * writing new runs. HYE supplies random offsets drawn from MYE tables, and its Apply picks the
 * path from the kind of DIB.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;


namespace A {
    internal class GYE : NL {
        public ImGearDIB _inverseSrc;
        public bool _isStrong;
        public ImGearPixel _backgroundPixel;

        protected bool _disturb;
        protected SYE _disturbXGenSkewed;
        protected SYE _disturbYGenSkewed;
        protected SYE _disturbXGenNormal;
        protected SYE _disturbYGenNormal;
        protected bool _isDisturb;

        public GYE(ImGearDIB src, ImGearPixel _background, double volume,
          bool _isStrong, IImGearRectangle rect)
          : base(src, rect) {
            _inverseSrc = src;
            _backgroundPixel = _background;
            this._isStrong = _isStrong;

            // Disturbance turns on only when the magnitude of volume exceeds 0.001, since its
            // square must exceed 1e-06.
            if (((volume * volume) > 1e-06)) // disturb
            {
                // normal span
                _disturbXGenNormal = new SYE(volume, 1);
                _disturbYGenNormal = new SYE(volume, 1);

                // skewed span
                _disturbXGenSkewed = new SYE(volume, _inverseSrc.Width);
                _disturbYGenSkewed = new SYE(volume, _inverseSrc.Width);

                _isDisturb = true;
            } else
                _isDisturb = false;
        }

        /// <summary>
        /// Fills disturbX and disturbY with the source x and y for the columns of the given row;
        /// the base version leaves them unchanged.
        /// </summary>
        public virtual void DisturbRow(int row, int[] disturbX, int[] disturbY) { }

        // for pixel images
        public virtual ImGearDIB ApplyDisturbWithWritePixel() {
            SK inputPixelSrc = (SK)_inverseSrc;

            int _width = _inverseSrc.Width;
            int _height = _inverseSrc.Height;
            SK resultDib = (SK)ImGearDIB.M(_width, _height, inputPixelSrc.ColorSpace,
              inputPixelSrc.ChannelDepths, true);

            ImGearDIB.N(resultDib, inputPixelSrc);

            int i, j;

            int channels = inputPixelSrc.ChannelCount;
            int srcScanWidth = inputPixelSrc.P();

            byte[] srcBytes;
            short[] srcShorts;
            int[] srcInts;
            byte[] dstBytes;
            short[] dstShorts;
            int[] dstInts;

            int bits = inputPixelSrc.BitsPerChannel;

            GYE.GetTypedArrays(bits, inputPixelSrc.A, resultDib.A, out srcBytes, out srcShorts,
              out srcInts, out dstBytes, out dstShorts, out dstInts);

            int[] disturbX = new int[_inverseSrc.Width];
            int[] disturbY = new int[_inverseSrc.Width];

            // Only rows B..F and columns A..E of the result are rewritten here; the rest of
            // resultDib keeps what it held after creation and ImGearDIB.N.
            for (j = this.B; j <= F; j++) {
                int dstOffset = resultDib.S(j) + this.A * channels;

                DisturbRow(j, disturbX, disturbY);

                for (i = this.A; i <= E; i++, dstOffset += channels) {
                    int dstOffset2 = dstOffset;

                    int disturbXPix = disturbX[i];
                    int disturbYPix = disturbY[i];

                    // Coordinates are folded into the image: with width 100, −3 becomes 3, 105
                    // becomes 5 and −105 becomes 5.
                    if (disturbXPix < 0)
                        disturbXPix = -disturbXPix;
                    if (disturbXPix >= _width)
                        disturbXPix %= _width;

                    if (disturbYPix < 0)
                        disturbYPix = -disturbYPix;
                    if (disturbYPix >= _height)
                        disturbYPix %= _height;

                    // srcScanWidth times y gives the row start and channels times x gives the
                    // pixel, so all channels of the source pixel are copied to the output.
                    int srcOffset = srcScanWidth * disturbYPix + channels * disturbXPix;
                    int srcEnd = srcOffset + channels;

                    // A depth other than 8, 16 or 32 bits matches no case and copies nothing.
                    switch (bits) {
                        case 8:
                            while (srcOffset < srcEnd)
                                dstBytes[dstOffset2++] = srcBytes[srcOffset++];
                            break;

                        case 16:
                            while (srcOffset < srcEnd)
                                dstShorts[dstOffset2++] = srcShorts[srcOffset++];
                            break;

                        case 32:
                            while (srcOffset < srcEnd)
                                dstInts[dstOffset2++] = srcInts[srcOffset++];
                            break;
                    }
                }
            }

            return resultDib;
        }

        // for packed images
        public virtual ImGearDIB ApplyDisturbWithWriteRun() {
            int i, j;

            WY inputRunsSrc = (WY)_inverseSrc;
            int _width = _inverseSrc.Width;
            int _height = _inverseSrc.Height;

            WY resultDib = (WY)ImGearDIB.M(_inverseSrc.Width, _inverseSrc.Height,
              ((ImGearDIB)inputRunsSrc).ColorSpace, inputRunsSrc.ChannelDepths, true);

            // Bytes per row of the bit table, rounded up to a multiple of 32 bits: width 50 gives
            // 64 bits, so 8 bytes.
            int width = ((_width + 31) & ~31) >> 3;
            byte[] runsTable = new byte[_height * width];

            int koff = 0;

            int[] emptyRun = BT.M(_width);

            for (j = 0; j < _height; j++) {
                int[] runSrc = inputRunsSrc.F[j];
                // A row for which BT.I holds is replaced by the run array from BT.M before it is
                // written into the table.
                if (BT.I(runSrc) == true)
                    runSrc = emptyRun;

                BT.S(runSrc, runsTable, koff, -1);
                koff += width;
            }

            int[] runLengths = new int[_width];
            int[] runStartIndices = new int[_width];
            int[] dstRuns = new int[_width + 5];

            for (j = 0; j < _height; j++) {
                int iCounter = 1;

                // Pixels outside the rectangle keep identity offsets, so they copy themselves.
                for (i = 0; i < _width; i++) {
                    // runLengths holds each column's source x and runStartIndices its source y,
                    // both starting as the identity.
                    runLengths[i] = i;
                    runStartIndices[i] = j;
                }
                // Only rows inside B..F are passed to DisturbRow.
                if (j >= this.B && j <= F)
                    DisturbRow(j, runLengths, runStartIndices);

                bool oldValue = false;

                for (i = 0; i < _width; i++) {
                    int disturbXPix = runLengths[i];
                    int disturbYPix = runStartIndices[i];

                    if (disturbXPix < 0)
                        disturbXPix = -disturbXPix;
                    if (disturbXPix >= _width)
                        disturbXPix %= _width;

                    if (disturbYPix < 0)
                        disturbYPix = -disturbYPix;
                    if (disturbYPix >= _height)
                        disturbYPix %= _height;

                    byte byteSrc = runsTable[width * disturbYPix + (disturbXPix >> 3)];
                    // The bit for column x is taken most significant first, as 128 >> (x & 7);
                    // value is true where that bit is zero.
                    bool value = (byteSrc & (128 >> (disturbXPix & 7))) == 0;

                    // Each change of value stores the column where it happens, starting from
                    // false, so slot 1 holds the first true column. With width 10 and true only at
                    // columns 3 to 5, the slots after slot 0 become 3, 6, 10, 10.
                    if (value != oldValue) {
                        dstRuns[iCounter++] = i;
                        oldValue = !oldValue;
                    }
                }

                // Two closing entries equal to the width end the list, and slot 0 stores the
                // number of used slots counting itself, 5 in the example above. dstRuns has room
                // for a change at every column plus these three slots.
                dstRuns[iCounter++] = _width;
                dstRuns[iCounter++] = _width;
                dstRuns[0] = iCounter;

                resultDib.F[j] = BT.P(dstRuns);
            }

            return resultDib;
        }

        /// <summary>
        /// Picks the typed source and destination arrays for the bit depth. The other four outputs
        /// stay null, and all six stay null for any other depth.
        /// </summary>
        protected static void GetTypedArrays(int bits, Array srcPixels, Array dstPixels,
          out byte[] srcBytes, out short[] srcShorts, out int[] srcInts,
          out byte[] dstBytes, out short[] dstShorts, out int[] dstInts) {
            srcBytes = null;
            srcShorts = null;
            srcInts = null;
            dstBytes = null;
            dstShorts = null;
            dstInts = null;

            switch (bits) {
                case 8:
                    srcBytes = (byte[])srcPixels;
                    dstBytes = (byte[])dstPixels;
                    break;
                case 16:
                    srcShorts = (short[])srcPixels;
                    dstShorts = (short[])dstPixels;
                    break;
                case 32:
                    srcInts = (int[])srcPixels;
                    dstInts = (int[])dstPixels;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Random displacement filter: each output pixel reads from a source position shifted by values
    /// drawn from MYE tables built from xDistance and yDistance.
    /// </summary>
    internal class HYE : GYE {
        private MYE _xGen;
        private MYE _yGen;

        public HYE(ImGearDIB src, int xDistance, int yDistance, int volume,
          IImGearRectangle rect)
          : base(src, null, volume / 16.0, false, rect) {
            _xGen = new MYE(xDistance);
            _yGen = new MYE(yDistance);
        }

        public override void DisturbRow(int row, int[] disturbX, int[] disturbY) {
            // With disturbance on, each MYE draw is passed through the skewed and normal SYE
            // generators before the column or row is added. Otherwise the draw is added directly:
            // column 7 with a draw of −2 reads from column 5.
            if (_isDisturb) {
                for (int x = this.A; x <= E; x++) {
                    // local offset
                    double localOffsetX = _disturbXGenSkewed.G(_xGen.GetDisturb(), x);
                    disturbX[x] = (int)(_disturbXGenNormal.G(localOffsetX, 0) + x);

                    // local offset
                    double localOffsetY = _disturbYGenSkewed.G(_yGen.GetDisturb(), x);
                    disturbY[x] = (int)(_disturbYGenNormal.G(localOffsetY, 0) + row);
                }
            } else {
                for (int x = this.A; x <= E; x++) {
                    disturbX[x] = x + _xGen.GetDisturb();
                    disturbY[x] = row + _yGen.GetDisturb();
                }
            }
        }

        public static ImGearDIB Apply(ImGearDIB src, int xDistance, int yDistance,
          int volume, IImGearRectangle rect) {
            HYE disturb = new HYE(src, xDistance, yDistance, volume, rect);

            // SK images take the per-channel path; any other DIB takes the run path.
            if (src is SK)
                return disturb.ApplyDisturbWithWritePixel();

            return disturb.ApplyDisturbWithWriteRun();
        }
    }
}
