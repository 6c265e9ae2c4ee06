/*
 * Adds or removes a linear ramp across a rectangle of a one-channel grayscale image whose depth is
 * 8, 16 or 32 bits. Each public entry point first checks the image with E and picks the rectangle
 * with NCB.C, which gives the whole image when no region is given. Each one also rejects regions
 * that are only one pixel wide or high. A adds a ramp with slopes given by the caller, C only
 * reports a least squares plane, and B fits that plane and subtracts it; C and B both get the
 * coefficients from FitPlane. A and B edit a copy of the region's pixels, clamp each result to the
 * range of the depth and signedness, and write the copy back with UpdateAreaFrom, so the image
 * passed in is itself changed and returned.
 */
namespace A
{
    using ImageGear.Core;

    /// <summary>
    /// Linear gradient (plane) helpers for 1-channel grayscale images of 8, 16 or 32 bits.
    /// Can add a gradient, fit a plane to the pixel values and subtract the fitted plane.
    /// </summary>
    internal class MCB
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MCB()
        {
        }

        /// <summary>
        /// Adds a linear gradient, centered on the ROI, to the pixels of the ROI.
        /// </summary>
        public static ImGearDIB A(
            ImGearDIB Img, 
            double xSlope, 
            double ySlope, 
            IImGearRectangle ROI)
        {
            // Only a one-channel Gy image of 8, 16 or 32 bits passes; anything else throws before
            // the region is read.
            if (!MCB.E(Img))
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.REQUIRE_8_16_32BIT_GRAYSCALE_1CHANNEL
                );
            }

            // Get the intersection of the image with the specified ROI
            ImGearRectangle
                rect = NCB.C(Img, ROI);

            // l is the row and j the column inside the region, while i and k hold the half height
            // and half width that serve as the ramp's zero point.
            int l, k, i, j;
            int pos = 0;
            double val;

            int Width = rect.Width;
            int Height = rect.Height;

            // Integer halving puts the ramp's zero at row Height/2 and column Width/2. For Width 5
            // the columns get offsets -2..2 times xSlope, but for Width 4 they get -2..1, so the
            // ramp is not symmetric on even sizes.
            i = Height / 2;
            k = Width / 2;

            // A half size of 0 means the region is one pixel wide or high, and such a region is
            // rejected.
            if (i == 0 || k == 0)
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.INVALID_IMAGE_DIMENSIONS
                );
            }

            int colordepth = Img.BitsPerChannel;
            // Results are clamped to cmin..cmax before the cast: 0..255 for unsigned 8 bits and
            // -128..127 for signed 8 bits.
            long cmax = Img.Signed ? (1L << (colordepth - 1)) - 1 : (1L << colordepth) - 1;
            // For 16 bits this gives -32768..32767 when signed and 0..65535 when unsigned. For
            // unsigned 32 bits cmax is 4294967295, which does not fit in an int, so the bounds are
            // long.
            long cmin = Img.Signed ? -(1L << (colordepth - 1)) : 0;
            // Pixels are edited in this copy, walked row by row with pos counting one value per
            // pixel, so the image changes only at the final UpdateAreaFrom.
            ImGearPixelArray arr = Img.GetAreaCopy(rect.Left, rect.Top, rect.Right, rect.Bottom);

            // The array element type is chosen by signedness and BitsPerChannel. A depth that
            // matches no case leaves the copy as it was read, and it is written back unchanged.
            if (Img.Signed)
            {
                switch (colordepth)
                {
                    case 8:
                        for (l = 0; l < Height; l++)
                        {
                            for (j = 0; j < Width; j++)
                            {
                                // The stored byte is reread as sbyte, so a stored 200 counts as
                                // -56. For example, -56 plus a ramp of 10.4 gives -45.6, which is
                                // in range and truncates toward zero to -45 on the cast.
                                val = (sbyte)((byte[])arr.A)[pos] + (xSlope * (j - k) + ySlope * (l - i));
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((byte[])arr.A)[pos] = (byte)(sbyte)val;
                                ++pos;
                            }
                        }
                        break;

                    // Signed 16-bit example: 32760 plus a ramp of 20 gives 32780, which clamps to
                    // 32767.
                    case 16:
                        for (l = 0; l < Height; l++)
                        {
                            for (j = 0; j < Width; j++)
                            {
                                val = ((short[])arr.A)[pos] + (xSlope * (j - k) + ySlope * (l - i));
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((short[])arr.A)[pos] = (short)val;
                                ++pos;
                            }
                        }
                        break;

                    case 32:
                        for (l = 0; l < Height; l++)
                        {
                            for (j = 0; j < Width; j++)
                            {
                                val = ((int[])arr.A)[pos] + (xSlope * (j - k) + ySlope * (l - i));
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((int[])arr.A)[pos] = (int)val;
                                ++pos;
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (colordepth)
                {
                    case 8:
                        for (l = 0; l < Height; l++)
                        {
                            for (j = 0; j < Width; j++)
                            {
                                // Example: a value of 250 with a ramp of +10 gives 260, clamped to
                                // 255; a value of 3 with a ramp of -5 gives -2, clamped to 0.
                                val = ((byte[])arr.A)[pos] + (xSlope * (j - k) + ySlope * (l - i));
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((byte[])arr.A)[pos] = (byte)val;
                                ++pos;
                            }
                        }
                        break;

                    case 16:
                        for (l = 0; l < Height; l++)
                        {
                            for (j = 0; j < Width; j++)
                            {
                                // Values are read as ushort, so a stored 65535 counts as 65535
                                // rather than -1 before the ramp is added.
                                val = ((ushort[])arr.A)[pos] + (xSlope * (j - k) + ySlope * (l - i));
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((short[])arr.A)[pos] = (short)val;
                                ++pos;
                            }
                        }
                        break;

                    case 32:
                        for (l = 0; l < Height; l++)
                        {
                            for (j = 0; j < Width; j++)
                            {
                                // Values are read as uint, so values above 2147483647 stay
                                // positive. The clamped result is cast through uint and stored
                                // back into the bits of the int array.
                                val = ((uint[])arr.A)[pos] + (xSlope * (j - k) + ySlope * (l - i));
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((int[])arr.A)[pos] = (int)(uint)val;
                                ++pos;
                            }
                        }
                        break;
                }
            }

            // Writes the edited copy back over the same rectangle; the image returned is the
            // caller's object, not a new one.
            Img.UpdateAreaFrom(rect.Left, rect.Top, rect.Right, rect.Bottom, arr);
            return Img;
        }

        /// <summary>
        /// Fits a plane to the pixels of the ROI and subtracts it from them.
        /// </summary>
        public static ImGearDIB B(
            ImGearDIB Img, 
            bool subtractOffset, 
            IImGearRectangle ROI)
        {
            // Same format precondition as A.
            if (!MCB.E(Img))
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.REQUIRE_8_16_32BIT_GRAYSCALE_1CHANNEL
                );
            }

            // Get the intersection of the image with the specified ROI
            ImGearRectangle
                rect = NCB.C(Img, ROI);

            int colordepth = Img.BitsPerChannel;
            double atemp, btemp, ctemp, val;
            double height, width;
            int pos = 0;
            int Width = rect.Width;
            int Height = rect.Height;
            // The subtracted plane is zero at column (Width-1)/2 and row (Height-1)/2, apart from ctemp.
            // A width or height under 2 is rejected.
            height = (Height - 1) / 2.0;
            width = (Width - 1) / 2.0;

            // Because (Height - 1) / 2.0 is a double, each half is 0 only when the region is
            // exactly one pixel across.
            if (height == 0 || width == 0)
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.INVALID_IMAGE_DIMENSIONS
                );
            }

            int l, k;
            // Clamping bounds, computed the same way as in A.
            long cmax = Img.Signed ? (1L << (colordepth - 1)) - 1 : (1L << colordepth) - 1;
            long cmin = Img.Signed ? -(1L << (colordepth - 1)) : 0;
            // FitPlane centers its coordinates at the same width and height point used below, so
            // atemp * (k - width) + btemp * (l - height) + ctemp is exactly the fitted value at
            // each pixel. Example: a 3x3 region whose rows read 10, 12, 14 fits atemp 2, btemp 0
            // and ctemp 12, so subtracting leaves 0 everywhere, or 12 everywhere when
            // subtractOffset is false.
            MCB.FitPlane(Img, out atemp, out btemp, out ctemp, rect);
            // Without subtractOffset only the slopes are removed, so the region keeps its mean
            // level. With it, the region is pulled toward 0 and results below cmin clamp to cmin.
            if (!subtractOffset)
            {
                ctemp = 0;
            }
            // This copy is taken after the fit, which reads its own copy of the same rectangle.
            ImGearPixelArray arr = Img.GetAreaCopy(rect.Left, rect.Top, rect.Right, rect.Bottom);

            if (Img.Signed)
            {
                switch (colordepth)
                {
                    case 8:
                        for (l = 0; l < Height; l++)
                        {
                            for (k = 0; k < Width; k++)
                            {
                                // Here the signed 8-bit copy is accessed as sbyte[], so each value
                                // is read with its sign directly.
                                val = ((sbyte[])arr.A)[pos] - (atemp * (k - width) + btemp * (l - height) + ctemp);
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((sbyte[])arr.A)[pos] = (sbyte)val;
                                ++pos;
                            }
                        }
                        break;

                    case 16:
                        for (l = 0; l < Height; l++)
                        {
                            for (k = 0; k < Width; k++)
                            {
                                val = ((short[])arr.A)[pos] - (atemp * (k - width) + btemp * (l - height) + ctemp);
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((short[])arr.A)[pos] = (short)val;
                                ++pos;
                            }
                        }
                        break;

                    case 32:
                        for (l = 0; l < Height; l++)
                        {
                            for (k = 0; k < Width; k++)
                            {
                                val = ((int[])arr.A)[pos] - (atemp * (k - width) + btemp * (l - height) + ctemp);
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((int[])arr.A)[pos] = (int)val;
                                ++pos;
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (colordepth)
                {
                    case 8:
                        for (l = 0; l < Height; l++)
                        {
                            for (k = 0; k < Width; k++)
                            {
                                val = ((byte[])arr.A)[pos] - (atemp * (k - width) + btemp * (l - height) + ctemp);
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((byte[])arr.A)[pos] = (byte)val;
                                ++pos;
                            }
                        }
                        break;

                    case 16:
                        for (l = 0; l < Height; l++)
                        {
                            for (k = 0; k < Width; k++)
                            {
                                // Unsigned 16-bit example: a result of -3.2 clamps to 0 and a
                                // result of 70000 clamps to 65535 before the cast.
                                val = ((ushort[])arr.A)[pos] - (atemp * (k - width) + btemp * (l - height) + ctemp);
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((ushort[])arr.A)[pos] = (ushort)val;
                                ++pos;
                            }
                        }
                        break;

                    case 32:
                        for (l = 0; l < Height; l++)
                        {
                            for (k = 0; k < Width; k++)
                            {
                                // Results are clamped to 0..4294967295 before the uint cast, and
                                // fractional results truncate toward zero.
                                val = ((uint[])arr.A)[pos] - (atemp * (k - width) + btemp * (l - height) + ctemp);
                                if (val < cmin)
                                {
                                    val = cmin;
                                }
                                if (val > cmax)
                                {
                                    val = cmax;
                                }
                                ((uint[])arr.A)[pos] = (uint)val;
                                ++pos;
                            }
                        }
                        break;
                }
            }

            // Stores the corrected copy back, so Img itself is modified and then returned.
            Img.UpdateAreaFrom(rect.Left, rect.Top, rect.Right, rect.Bottom, arr);
            return Img;
        }

        /// <summary>
        /// Fits a plane to the pixels of the ROI and returns its coefficients.
        /// </summary>
        public static void C(
            ImGearDIB Img, 
            out double slopeX, 
            out double slopeY, 
            out double offset, 
            IImGearRectangle ROI)
        {
            // Same format precondition as A and B.
            if (!MCB.E(Img))
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.REQUIRE_8_16_32BIT_GRAYSCALE_1CHANNEL
                );
            }

            // Get the intersection of the image with the specified ROI
            ImGearRectangle
                rect = NCB.C(Img, ROI);
            // These integer halves are used only to reject regions narrower or shorter than two
            // pixels; FitPlane repeats that check with its own centers.
            int height = rect.Height / 2;
            int width = rect.Width / 2;

            if (height == 0 || width == 0)
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.INVALID_IMAGE_DIMENSIONS
                );
            }

            // The coefficients are in pixel units measured from the region's center at (Width-1)/2
            // and (Height-1)/2. The offset is therefore the plane's value at that center, not at
            // the region's top-left corner.
            MCB.FitPlane(Img, out slopeX, out slopeY, out offset, rect);
        }

        /// <summary>
        /// Least squares fit of value = slopeX * x + slopeY * y + offset over the ROI,
        /// with x and y measured from the center of the ROI.
        /// </summary>
        private static void FitPlane(ImGearDIB image, out double slopeX, out double slopeY, out double offset, IImGearRectangle ROI)
        {
            double det, numX, numY, numOffset;
            double sumX, sumY, sumXX, sumYY, sumXY, sumXV, sumYV, sumV, count;
            double x, y, yy, centerX, centerY;
            int pos = 0;

            int Width = ROI.Width;
            int Height = ROI.Height;
            int colordepth = image.BitsPerChannel;

            // Reads a copy of the rectangle, so the image is not changed by the fit.
            ImGearPixelArray arr = image.GetAreaCopy(ROI.Left, ROI.Top, ROI.Right, ROI.Bottom);

            sumX = 0;
            sumV = 0;
            sumY = 0;
            sumXX = 0;
            sumYY = 0;
            sumXY = 0;
            sumXV = 0;
            sumYV = 0;
            // Centering at (Height-1)/2 and (Width-1)/2 makes x and y run symmetrically, for
            // example -1, 0, 1 for 3 pixels or -1.5 to 1.5 for 4, so sumX, sumY and sumXY come out
            // as exactly 0.
            centerY = (Height - 1) / 2.0;
            centerX = (Width - 1) / 2.0;

            // When both sizes are at least 2, sumXX and sumYY are positive, so det below is
            // nonzero.
            if (centerY == 0 || centerX == 0)
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.INVALID_IMAGE_DIMENSIONS
                );
            }

            // count is the number of samples, for example 9 for a 3x3 region; it fills the
            // bottom-right entry of the normal equations.
            count = Height * Width;

            // The sums are the same in every case; only the element type used to read each sample
            // changes with signedness and depth.
            if (image.Signed)
            {
                switch (colordepth)
                {
                    case 8:
                        for (int row = 0; row < Height; row++)
                        {
                            // y and its square depend only on the row, so they are computed once
                            // per row and then added once per column.
                            y = row - centerY;
                            yy = y * y;

                            for (int col = 0; col < Width; col++)
                            {
                                x = col - centerX;
                                sumX += x;
                                sumXX += x * x;
                                sumXY += x * y;
                                sumY += y;
                                sumYY += yy;
                                // Signed 8-bit samples are read as sbyte here, giving values from
                                // -128 to 127.
                                sumXV += x * ((sbyte[])arr.A)[pos];
                                sumYV += y * ((sbyte[])arr.A)[pos];
                                sumV += ((sbyte[])arr.A)[pos];
                                pos++;
                            }
                        }
                        break;

                    case 16:
                        for (int row = 0; row < Height; row++)
                        {
                            y = row - centerY;
                            yy = y * y;

                            for (int col = 0; col < Width; col++)
                            {
                                x = col - centerX;
                                sumX += x;
                                sumXX += x * x;
                                sumXY += x * y;
                                sumY += y;
                                sumYY += yy;
                                sumXV += x * ((short[])arr.A)[pos];
                                sumYV += y * ((short[])arr.A)[pos];
                                sumV += ((short[])arr.A)[pos];
                                pos++;
                            }
                        }
                        break;

                    case 32:
                        for (int row = 0; row < Height; row++)
                        {
                            y = row - centerY;
                            yy = y * y;

                            for (int col = 0; col < Width; col++)
                            {
                                x = col - centerX;
                                sumX += x;
                                sumXX += x * x;
                                sumXY += x * y;
                                sumY += y;
                                sumYY += yy;
                                sumXV += x * ((int[])arr.A)[pos];
                                sumYV += y * ((int[])arr.A)[pos];
                                sumV += ((int[])arr.A)[pos];
                                pos++;
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (colordepth)
                {
                    case 8:
                        for (int row = 0; row < Height; row++)
                        {
                            y = row - centerY;
                            yy = y * y;

                            for (int col = 0; col < Width; col++)
                            {
                                x = col - centerX;
                                sumX += x;
                                sumXX += x * x;
                                sumXY += x * y;
                                sumY += y;
                                sumYY += yy;
                                sumXV += x * ((byte[])arr.A)[pos];
                                sumYV += y * ((byte[])arr.A)[pos];
                                sumV += ((byte[])arr.A)[pos];
                                pos++;
                            }
                        }
                        break;

                    case 16:
                        for (int row = 0; row < Height; row++)
                        {
                            y = row - centerY;
                            yy = y * y;

                            for (int col = 0; col < Width; col++)
                            {
                                x = col - centerX;
                                sumX += x;
                                sumXX += x * x;
                                sumXY += x * y;
                                sumY += y;
                                sumYY += yy;
                                sumXV += x * ((ushort[])arr.A)[pos];
                                sumYV += y * ((ushort[])arr.A)[pos];
                                sumV += ((ushort[])arr.A)[pos];
                                pos++;
                            }
                        }
                        break;

                    case 32:
                        for (int row = 0; row < Height; row++)
                        {
                            y = row - centerY;
                            yy = y * y;

                            for (int col = 0; col < Width; col++)
                            {
                                x = col - centerX;
                                sumX += x;
                                sumXX += x * x;
                                sumXY += x * y;
                                sumY += y;
                                sumYY += yy;
                                // Unsigned 32-bit samples are read as uint, so the sums use values
                                // up to 4294967295 without any sign wrap.
                                sumXV += x * ((uint[])arr.A)[pos];
                                sumYV += y * ((uint[])arr.A)[pos];
                                sumV += ((uint[])arr.A)[pos];
                                pos++;
                            }
                        }
                        break;
                }
            }

            // Solve the normal equations by Cramer's rule
            det = sumXX * (sumYY * count - sumY * sumY) - sumXY * (sumXY * count - sumY * sumX) + sumX * (sumXY * sumY - sumYY * sumX);
            // Each numerator is det with one column replaced by the right-hand side (sumXV, sumYV,
            // sumV): numX replaces the first column, numY the second and numOffset the third. The
            // matrix rows are (sumXX, sumXY, sumX), (sumXY, sumYY, sumY) and (sumX, sumY, count).
            numX = sumXV * (sumYY * count - sumY * sumY) - sumXY * (sumYV * count - sumY * sumV) + sumX * (sumYV * sumY - sumYY * sumV);
            numY = sumXX * (sumYV * count - sumY * sumV) - sumXV * (sumXY * count - sumX * sumY) + sumX * (sumXY * sumV - sumYV * sumX);
            numOffset = sumXX * (sumYY * sumV - sumYV * sumY) - sumXY * (sumXY * sumV - sumYV * sumX) + sumXV * (sumXY * sumY - sumYY * sumX);

            // Because sumX, sumY and sumXY are 0, these reduce to slopeX = sumXV / sumXX, slopeY =
            // sumYV / sumYY and offset = sumV / count, the region's mean. For rows of 10, 12, 14
            // in a 3x3 region, sumXV = 3 * (-10 + 14) = 12 and sumXX = 6, so slopeX = 2, and
            // offset = 108 / 9 = 12.
            slopeX = numX / det;
            slopeY = numY / det;
            offset = numOffset / det;
        }

        /// <summary>
        /// Returns true only for a Gy color space with one channel and a bit depth of 8, 16 or 32;
        /// A, B and C use it as their precondition.
        /// </summary>
        public static bool E(ImGearDIB Img)
        {
            ImGearColorSpace s = Img.ColorSpace;
            int n = Img.ChannelCount;
            int t = Img.BitDepth;

            if (s.Value == ImGearColorSpaceIDs.Gy 
                && n == 1)
            {
                // Any other depth, such as 1 or 12, falls through and the method returns false.
                switch (t)
                {
                    case 8:
                    case 16:
                    case 32:
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }
    }
}
