/*
 * Holds a complex-valued image as two row-major double planes, real and imaginary, each mWidth *
 * mHeight long. An instance is created either empty from a size or from one or two single-channel
 * intensity pages whose samples are copied into the planes. The imaginary plane stays zero when no
 * imaginary page is supplied. ToImage reduces every element to one double by the chosen conversion
 * and stretches the min..max range over the output pixel range. It returns a new intensity page
 * and reports the offset and scale so callers can map pixels back.
 */
using System;

using ImageGear.Core;

namespace ImageGear.FreqIP
{
    public sealed class ImGearComplexObject
    {
        /// <summary>
        /// Zero width or height is accepted and yields empty planes; only negative sizes are
        /// reported as an argument error.
        /// </summary>
        public ImGearComplexObject(int width, int height) {
            if(width < 0 || height < 0) {
                string message;

                message  = "";
                message += "ImGearComplexObject constructor: illegal width(";
                message += width;
                message += ") and/or height(";
                message += height;
                message += ").";
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, message);
            } /* end if */

            create(width, height);
        } /* end constructor */

        /// <summary>
        /// The imaginary page is optional: when it is null or empty, the zero-filled imaginary
        /// plane from create is kept. Sizes must match, so both copies can use the same row stride.
        /// </summary>
        public ImGearComplexObject(ImGearPage realPage, ImGearPage imaginaryPage) {
            bool hasImaginaryData = false;

            if(realPage == null || realPage.DIB.IsEmpty()) {
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, "ImGearComplexObject constructor: the real page is null or empty.");
            } /* end if */

            int realWidth = realPage.DIB.Width;
            int realHeight = realPage.DIB.Height;

            if(imaginaryPage != null && !imaginaryPage.DIB.IsEmpty()) {
                int imaginaryWidth = imaginaryPage.DIB.Width;
                int imaginaryHeight = imaginaryPage.DIB.Height;

                if(realWidth != imaginaryWidth || realHeight != imaginaryHeight) {
                    ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, "ImGearComplexObject constructor: the real page and the imaginary page don't have the same sizes.");
                } /* end if */

                hasImaginaryData = true;
            } /* end if */

            // Order matters: create allocates the planes before copyDataFromImagePage writes into
            // them.
            create(realWidth, realHeight);
            copyDataFromImagePage(realPage, true);

            if(hasImaginaryData) {
                copyDataFromImagePage(imaginaryPage, false);
            } /* end if */
        }  /* end constructor */

        /// <summary>
        /// Stamped into mMagic by create; IsValid reports false for an instance whose mMagic
        /// differs.
        /// </summary>
        static int g_magic_key = 0x48464950;

        public int Width { get { return mWidth; } }
        public int Height { get { return mHeight; } }

        /// <summary>
        /// Both planes are newly allocated double arrays, so they start zero-filled as C#
        /// guarantees. Their length is the int product width * height.
        /// </summary>
        void create(int width, int height) {
            this.mMagic = g_magic_key;
            this.mWidth = width;
            this.mHeight = height;
            this.mReal = new double[mWidth * mHeight];
            this.mImaginary = new double[mWidth * mHeight];
        }

        /// <summary>
        /// True only when the magic value matches and both planes exist.
        /// </summary>
        public bool IsValid() {
            if(mMagic != g_magic_key) {
                return false;
            }

            return mReal == null ? false : mImaginary != null;
        } /* end IsValid */

        /// <summary>
        /// Returns a reference into the real plane at offset rowNumber * mWidth. Rows outside
        /// 0..mHeight-1 are reported through ImGearException.ThrowError.
        /// </summary>
        public ImGearArrayRef GetRealDataRaster(int rowNumber) {
            if(rowNumber < 0 || rowNumber >= mHeight) {
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, "GetImaginaryDataRaster: wrong row number.");
            }
            return new ImGearArrayRef(mReal, rowNumber * mWidth);
        } /* end getRealDataRaster */

        /// <summary>
        /// Same row addressing as the real accessor, but over the imaginary plane.
        /// </summary>
        public ImGearArrayRef GetImaginaryDataRaster(int rowNumber) {
            if(rowNumber < 0 || rowNumber >= mHeight) {
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, "GetImaginaryDataRaster: wrong row number.");
            }
            return new ImGearArrayRef(mImaginary, rowNumber * mWidth);
        } /* end getImaginaryDataRaster */

        /// <summary>
        /// Convenience overload that discards the minimum and scale outputs.
        /// </summary>
        public ImGearPage ToImage(ImGearCoObjConvType conversionType) {
            double tmpReturnedMinValue, tmpReturnedScale;

            return ToImage(conversionType, out tmpReturnedMinValue, out tmpReturnedScale);
        } /* end toImage */

        /// <summary>
        /// Converts to doubles, finds the minimum and maximum, picks a depth, then normalizes. Each
        /// pixel stores (d - min) * scale truncated, so a caller can recover d as roughly pixel /
        /// scale + minValue.
        /// </summary>
        public ImGearPage ToImage(ImGearCoObjConvType conversionType, out double minValue, out double scale) {
            int i, j;
            int pixelNumber = mWidth * mHeight;
            double[] data = new double[pixelNumber];
            toDoubleConvertion(data, conversionType);

            /* Get the least and the biggest values of data: it's needed for normalization. */
            double minData = pixelNumber > 0 ? data[0] : 0;
            // With zero pixels both bounds stay 0, and the search loop below does not run.
            double maxData = pixelNumber > 0 ? data[0] : 0;

            for(i = 1; i < pixelNumber; i++) {
                if(data[i] < minData) {
                    minData = data[i];
                }
                if(data[i] > maxData) {
                    maxData = data[i];
                }
            } /* end for i */

            int bitDepth;
            uint maxPixelValue;

            /* Choose a bit depth for the return page. */
            if(pixelNumber <= 256) {
                // Images of at most 256 pixels get 8 bits and larger ones get 16: a 16x16 image is
                // 8-bit, while 17x16 is 16-bit.
                bitDepth = 8;
                maxPixelValue = 255;
            } else {
                bitDepth = 16;
                maxPixelValue = 65535;
            }

            // If all values are equal the divisor would be zero, so a unit scale is used and
            // every pixel is 0.
            double normalizationCoefficient = maxData > minData ? maxPixelValue / (maxData - minData) : 1;

            // A new page with one intensity channel at the chosen depth.
            ImGearRasterPage returnPage = new ImGearRasterPage(mWidth, mHeight, new ImGearColorSpace(ImGearColorSpaceIDs.I), new int[1] { bitDepth }, true);

            ImGearArrayRef rowReference;
            int nextData;
            byte[] row;
            short[] rowS16;
            int[] rowS32;

            switch(bitDepth) {
                case 8:
                    for(i = 0; i < mHeight; i++) {
                        rowReference = returnPage.DIB.GetRaster(i);
                        row = (byte[])rowReference.Content;
                        nextData = i * mWidth;

                        for(j = 0; j < mWidth; j++) {
                            // For example, data ranging from -2 to 6 gives scale 255 / 8 = 31.875,
                            // and value 2 becomes (2 + 2) * 31.875 = 127.5, truncated to 127.
                            row[rowReference.Offset + j] = (byte)((data[nextData + j] - minData) * normalizationCoefficient);
                        } /* end for j */
                    } /* end for i */
                    break;

                case 16:
                    for(i = 0; i < mHeight; i++) {
                        rowReference = returnPage.DIB.GetRaster(i);
                        rowS16 = (short[])rowReference.Content;
                        nextData = i * mWidth;

                        for(j = 0; j < mWidth; j++) {
                            // Going through ushort and then short stores values up to 65535
                            // bit-for-bit in the short[] row: 40000 becomes short -25536 with the
                            // same bits.
                            rowS16[rowReference.Offset + j] = (short)(ushort)((data[nextData + j] - minData) * normalizationCoefficient);
                        } /* end for j */
                    } /* end for i */
                    break;

                case 32:
                    for(i = 0; i < mHeight; i++) {
                        rowReference = returnPage.DIB.GetRaster(i);
                        rowS32 = (int[])rowReference.Content;
                        nextData = i * mWidth;

                        for(j = 0; j < mWidth; j++) {
                            rowS32[rowReference.Offset + j] = (int)((data[nextData + j] - minData) * normalizationCoefficient);
                        } /* end for j */
                    } /* end for i */
                    break;
            } /* end switch */

            // Reported so callers can undo the normalization.
            minValue = minData;
            scale = normalizationCoefficient;

            return returnPage;
        } /* end toImage */

        /// <summary>
        /// Writes one double per element into newData, which must hold mWidth * mHeight values, in
        /// the same row-major order. For real 3 and imaginary 4: MAGNITUDE 5, MAGSQ 25, LOGMAG
        /// about 0.699, LOGMAGP1 log10 6, about 0.778, LOGMAGSQ about 1.398, LOGMAGSQP1 about
        /// 1.415, PHASE about 0.927.
        /// </summary>
        void toDoubleConvertion(double[] newData, ImGearCoObjConvType conversionType) {
            int i, j, currentIndex;

            switch(conversionType) {
                case ImGearCoObjConvType.REAL:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            newData[currentIndex + j] = mReal[currentIndex + j];
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.IMAGINARY:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            newData[currentIndex + j] = mImaginary[currentIndex + j];
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.MAGNITUDE:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            newData[currentIndex + j] = Math.Sqrt(mReal[currentIndex + j] * mReal[currentIndex + j] + mImaginary[currentIndex + j] * mImaginary[currentIndex + j]);
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.PHASE:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            // A pixel with both parts zero gets phase 0.
                            if(mReal[currentIndex + j] == 0 && mImaginary[currentIndex + j] == 0) {
                                newData[currentIndex + j] = 0;
                            } else {
                                // Atan2 takes the imaginary part first and returns radians in
                                // -π..π.
                                newData[currentIndex + j] = Math.Atan2(mImaginary[currentIndex + j], mReal[currentIndex + j]);
                            }
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.LOGMAG:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            // Log of the magnitude; exact zero maps to 0 rather than
                            // negative infinity.
                            if(mReal[currentIndex + j] == 0 && mImaginary[currentIndex + j] == 0) {
                                newData[currentIndex + j] = 0;
                            } else {
                                newData[currentIndex + j] = Math.Log10(Math.Sqrt(mReal[currentIndex + j] * mReal[currentIndex + j] + mImaginary[currentIndex + j] * mImaginary[currentIndex + j]));
                            }
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.LOGMAGP1:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            // No zero test is needed here: magnitude + 1 is at least 1, so the
                            // logarithm is at least 0.
                            newData[currentIndex + j] = Math.Log10(Math.Sqrt(mReal[currentIndex + j] * mReal[currentIndex + j] + mImaginary[currentIndex + j] * mImaginary[currentIndex + j]) + 1);
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.MAGSQ:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            newData[currentIndex + j] = mReal[currentIndex + j] * mReal[currentIndex + j] + mImaginary[currentIndex + j] * mImaginary[currentIndex + j];
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.LOGMAGSQ:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            // Zero maps to 0 instead of negative infinity, which keeps the min/max
                            // search in ToImage finite.
                            if(mReal[currentIndex + j] == 0 && mImaginary[currentIndex + j] == 0) {
                                newData[currentIndex + j] = 0;
                            } else {
                                newData[currentIndex + j] = Math.Log10(mReal[currentIndex + j] * mReal[currentIndex + j] + mImaginary[currentIndex + j] * mImaginary[currentIndex + j]);
                            }
                        } /* end for j */
                    } /* end for i */
                    break;
                case ImGearCoObjConvType.LOGMAGSQP1:
                    for(i = 0; i < mHeight; i++) {
                        currentIndex = i * mWidth;
                        for(j = 0; j < mWidth; j++) {
                            // Zero gives 0, which equals log10(0 + 1) from this formula anyway.
                            if(mReal[currentIndex + j] == 0 && mImaginary[currentIndex + j] == 0) {
                                newData[currentIndex + j] = 0;
                            } else {
                                newData[currentIndex + j] = Math.Log10(mReal[currentIndex + j] * mReal[currentIndex + j] + mImaginary[currentIndex + j] * mImaginary[currentIndex + j] + 1);
                            }
                        } /* end for j */
                    } /* end for i */
                    break;

                default:
                    // Any other enum value is reported as an argument error.
                    ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, "ImGearComplexObject.toDoubleConvertion: wrong conversion type.");
                    break;
            }
        } /* end toDoubleConvertion */

        /// <summary>
        /// Tests truncated values, so imaginary parts strictly between -1 and 1, such as 0.7, count
        /// as zero.
        /// </summary>
        public bool WithImaginaryData() {
            for(int i = 0; i < mWidth * mHeight; i++) {
                if(((int)(mImaginary[i])) != 0) {
                    return true;
                }
            } /* end for i */
            return false;                                                                    
        }

        /// <summary>
        /// Accepts only single-channel intensity pages of 8, 16 or 32 bits. Samples are widened to
        /// double and stored at i * mWidth per row, which matches the page width because the
        /// constructor checked the sizes.
        /// </summary>
        void copyDataFromImagePage(ImGearPage imagePage, bool realData) {
            if(imagePage == null || imagePage.DIB.IsEmpty()) {
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_INCORRECT_INPUT_ARGUMENTS, "copyDataFromImagePage: the page is null or empty.");
            }

            ImGearColorSpace PageColorSpace = imagePage.DIB.ColorSpace;
            int PageChannelCount = imagePage.DIB.ChannelCount;
            int bitDepth = imagePage.DIB.BitDepth;

            // The whole colour space value must equal I; it is not masked to its low byte.
            if(PageColorSpace.Value != ImGearColorSpaceIDs.I || PageChannelCount != 1 || (bitDepth != 8 && bitDepth !=16 && bitDepth != 32)) {
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION);
            }
            
            int i,j;

            int PageWidth = imagePage.DIB.Width;
            int PageHeight = imagePage.DIB.Height;
            // Data aliases the selected plane, so writes go straight into mReal or mImaginary.
            double[] Data = realData ? mReal : mImaginary;

            // Signedness decides how the raw bits are read. Signed 8-bit byte 200 becomes -56
            // through sbyte, unsigned 16-bit short -1 becomes 65535 through ushort, and unsigned
            // 32-bit int -1 becomes 4294967295 through uint.
            if(imagePage.DIB.Signed) {
                ImGearArrayRef rowReference;
                byte[] rowU8;
                short[] rowS16;
                int[] rowS32;
                int currentDataRowBeginning;

                switch (bitDepth) {
                    case 8:
                        for(i = 0; i < PageHeight; i++) {
                            rowReference = imagePage.DIB.GetRaster(i);
                            rowU8 = (byte[])rowReference.Content;
                            currentDataRowBeginning = i * mWidth;

                            for(j = 0; j < PageWidth; j++) {
                                Data[currentDataRowBeginning + j] = (sbyte)rowU8[rowReference.Offset + j];
                            } /* end for j */
                        } /* end for i */
                        break;
                    case 16:
                        for(i = 0; i < PageHeight; i++) {
                            rowReference = imagePage.DIB.GetRaster(i);
                            rowS16 = (short[])rowReference.Content;
                            currentDataRowBeginning = i * mWidth;

                            for(j = 0; j < PageWidth; j++) {
                                Data[currentDataRowBeginning + j] = rowS16[rowReference.Offset + j];
                            } /* end for j */
                        } /* end for i */
                        break;
                    case 32:
                        for(i = 0; i < PageHeight; i++) {
                            rowReference = imagePage.DIB.GetRaster(i);
                            rowS32 = (int[])rowReference.Content;
                            currentDataRowBeginning = i * mWidth;

                            for(j = 0; j < PageWidth; j++) {
                                Data[currentDataRowBeginning + j] = rowS32[rowReference.Offset + j];
                            } /* end for j */
                        } /* end for i */
                        break;
                }
            } else {
                ImGearArrayRef rowReference;
                byte[] rowU8;
                short[] rowS16;
                int[] rowS32;
                int currentDataRowBeginning;

                switch(bitDepth) {
                    case 8:
                        for(i = 0; i < PageHeight; i++) {
                            rowReference = imagePage.DIB.GetRaster(i);
                            rowU8 = (byte[])rowReference.Content;
                            currentDataRowBeginning = i * mWidth;

                            for(j = 0; j < PageWidth; j++) {
                                Data[currentDataRowBeginning + j] = rowU8[rowReference.Offset + j];
                            } /* end for j */
                        } /* end for i */
                        break;
                    case 16:
                        for(i = 0; i < PageHeight; i++) {
                            rowReference = imagePage.DIB.GetRaster(i);
                            rowS16 = (short[])rowReference.Content;
                            currentDataRowBeginning = i * mWidth;

                            for(j = 0; j < PageWidth; j++) {
                                Data[currentDataRowBeginning + j] = (ushort)rowS16[rowReference.Offset + j];
                            } /* end for j */
                        } /* end for i */
                        break;
                    case 32:
                        for(i = 0; i < PageHeight; i++) {
                            rowReference = imagePage.DIB.GetRaster(i);
                            rowS32 = (int[])rowReference.Content;
                            currentDataRowBeginning = i * mWidth;

                            for(j = 0; j < PageWidth; j++) {
                                Data[currentDataRowBeginning + j] = (uint)rowS32[rowReference.Offset + j];
                            } /* end for j */
                        } /* end for i */
                        break;
                }
            } /* end else */
        } /* end copyDataFromImagePage */

        /// <summary>
        /// Equals g_magic_key once create has run.
        /// </summary>
        private int mMagic;
        private double[] mReal;
        private double[] mImaginary;
        private int mWidth;
        private int mHeight;
    }
}
