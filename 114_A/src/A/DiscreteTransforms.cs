/*
 * Runs a one-dimensional transform down every column of an ImGearComplexObject and returns a new
 * object with the results, only reading the source. CosineTransform and SineTransform check
 * IsValid, pick the Forward* or Inverse* routines from the direction, and hand them to
 * TransformColumns. TransformColumns copies the rasters into flat arrays, feeds each column to the
 * routine and writes the columns back. Each routine builds a rearranged buffer from the column,
 * passes it to RYE.F, and writes the folded, scaled result back into the same array.
 */
using System;
using ImageGear.Core;
using ImageGear.FreqIP;

namespace A
{
    internal class DiscreteTransforms
    {
        /// <summary>
        /// Raised by both public methods when the source fails IsValid().
        /// </summary>
        private const ImGearErrorCodes InvalidInputError = (ImGearErrorCodes)42;

        internal static ImGearComplexObject CosineTransform(ImGearComplexObject source, PYE direction)
        {
            if (!source.IsValid())
            {
                ImGearException.ThrowError(InvalidInputError);
            }
            if (direction == PYE.A)
            {
                // Each routine name is passed twice; the delegate types select the one-array
                // overload for real-only data and the two-array overload otherwise. Any direction
                // other than PYE.A takes the inverse routines.
                return TransformColumns(source, ForwardCosine, ForwardCosine);
            }
            return TransformColumns(source, InverseCosine, InverseCosine);
        }

        /// <summary>
        /// Same flow as CosineTransform, using the sine routines.
        /// </summary>
        internal static ImGearComplexObject SineTransform(ImGearComplexObject source, PYE direction)
        {
            if (!source.IsValid())
            {
                ImGearException.ThrowError(InvalidInputError);
            }
            if (direction == PYE.A)
            {
                return TransformColumns(source, ForwardSine, ForwardSine);
            }
            return TransformColumns(source, InverseSine, InverseSine);
        }

        /// <summary>
        /// Transforms columns only, so each output column depends on the matching input column
        /// alone. Rasters are read per row, so the data is first packed row-major at stride width;
        /// for example, row 2, column 1 of a width-4 object lands at index 9.
        /// </summary>
        private static ImGearComplexObject TransformColumns(ImGearComplexObject source, Action<double[], int> realTransform, Action<double[], double[], int> complexTransform)
        {
            int width = source.Width;
            int height = source.Height;
            int size = width * height;
            // With no imaginary data, the imaginary buffers stay null and every step that touches
            // them is skipped.
            bool withImaginary = source.WithImaginaryData();
            double[] real = new double[size];
            double[] imaginary = withImaginary ? new double[size] : null;
            ImGearArrayRef raster;
            int row;
            for (row = 0; row < height; row++)
            {
                raster = source.GetRealDataRaster(row);
                Array.Copy(raster.Content, raster.Offset, real, row * width, width);
                if (withImaginary)
                {
                    raster = source.GetImaginaryDataRaster(row);
                    Array.Copy(raster.Content, raster.Offset, imaginary, row * width, width);
                }
            }
            // Scratch column reused for every column; the routine overwrites it in place.
            double[] realColumn = new double[height];
            double[] imaginaryColumn = withImaginary ? new double[height] : null;
            for (int column = 0; column < width; column++)
            {
                for (row = 0; row < height; row++)
                {
                    realColumn[row] = real[width * row + column];
                    if (withImaginary)
                    {
                        imaginaryColumn[row] = imaginary[width * row + column];
                    }
                }
                if (withImaginary)
                {
                    complexTransform(realColumn, imaginaryColumn, height);
                }
                else
                {
                    realTransform(realColumn, height);
                }
                for (row = 0; row < height; row++)
                {
                    real[width * row + column] = realColumn[row];
                    if (withImaginary)
                    {
                        imaginary[width * row + column] = imaginaryColumn[row];
                    }
                }
            }
            ImGearComplexObject result = new ImGearComplexObject(width, height);
            for (row = 0; row < height; row++)
            {
                raster = result.GetRealDataRaster(row);
                Array.Copy(real, row * width, raster.Content, raster.Offset, width);
                if (withImaginary)
                {
                    raster = result.GetImaginaryDataRaster(row);
                    Array.Copy(imaginary, row * width, raster.Content, raster.Offset, width);
                }
            }
            return result;
        }

        /// <summary>
        /// Overwrites data[0..length) in place. Twiddles are cos(πi/2N) and −sin(πi/2N) for N =
        /// length, with the zero term further divided by √2. After RYE.F with PYE.A and UNITY
        /// scaling, only the real part of twiddle × result is kept and then scaled. length must be
        /// at least 1, because element 0 of the twiddle arrays is written unconditionally.
        /// </summary>
        private static void ForwardCosine(double[] data, int length)
        {
            double[] twiddleReal = new double[length];
            double[] twiddleImaginary = new double[length];
            int i = 0;
            double norm = Math.Sqrt(2.0 * (double)length);
            int doubled = 2 * length;
            int half = length / 2;
            int last = doubled - 1;
            // For length 4: doubled is 8, step is π/8 and norm is √8 ≈ 2.83.
            double step = Math.PI / (double)doubled;
            for (i = 0; i < length; i++)
            {
                twiddleReal[i] = Math.Cos(step * (double)i);
                twiddleImaginary[i] = 0.0 - Math.Sin(step * (double)i);
            }
            twiddleReal[0] /= Math.Sqrt(2.0);
            double scale;
            double[] real;
            double[] imaginary;
            // An odd length mirrors the column to 2N values and scales by 1/√(2N); for example, N
            // = 3 gives [d0, d1, d2, d2, d1, d0].
            if (length % 2 == 1)
            {
                scale = 1.0 / norm;
                real = new double[doubled];
                imaginary = new double[doubled];
                Array.Copy(data, 0, real, 0, length);
                for (i = length; i < doubled; i++)
                {
                    real[i] = data[last - i];
                }
                RYE.F(real, imaginary, real, imaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, doubled, 1);
            }
            else
            {
                // An even length stays N-point, with even indices ascending followed by odd
                // indices descending; for example, N = 4 gives [d0, d2, d3, d1]. The scale is
                // 2/√(2N), and the second loop continues i from half.
                scale = 2.0 / norm;
                real = new double[length];
                imaginary = new double[length];
                int sourceIndex = 0;
                for (i = 0; i < half; i++)
                {
                    real[i] = data[sourceIndex];
                    sourceIndex += 2;
                }
                for (sourceIndex = length - 1; i < length; sourceIndex -= 2)
                {
                    real[i] = data[sourceIndex];
                    i++;
                }
                RYE.F(real, imaginary, real, imaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, length, 1);
            }
            for (i = 0; i < length; i++)
            {
                data[i] = (twiddleReal[i] * real[i] - twiddleImaginary[i] * imaginary[i]) * scale;
            }
        }

        /// <summary>
        /// Complex variant: it uses the mirrored 2N route for every parity and keeps the full
        /// complex product twiddle × result, divided by √(2N), in both arrays.
        /// </summary>
        private static void ForwardCosine(double[] real, double[] imaginary, int length)
        {
            double[] twiddleReal = new double[length];
            double[] twiddleImaginary = new double[length];
            int i = 0;
            double norm = Math.Sqrt(2.0 * (double)length);
            int doubled = 2 * length;
            int last = doubled - 1;
            double step = Math.PI / (double)doubled;
            for (i = 0; i < length; i++)
            {
                twiddleReal[i] = Math.Cos(step * (double)i);
                twiddleImaginary[i] = 0.0 - Math.Sin(step * (double)i);
            }
            twiddleReal[0] /= Math.Sqrt(2.0);
            double[] extendedReal = new double[doubled];
            double[] extendedImaginary = new double[doubled];
            Array.Copy(real, 0, extendedReal, 0, length);
            Array.Copy(imaginary, 0, extendedImaginary, 0, length);
            // The twiddle loop leaves i equal to length, so this loop writes the mirror into
            // positions length..2N−1 without resetting i.
            for (; i < doubled; i++)
            {
                extendedReal[i] = real[last - i];
                extendedImaginary[i] = imaginary[last - i];
            }
            RYE.F(extendedReal, extendedImaginary, extendedReal, extendedImaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, doubled, 1);
            for (i = 0; i < length; i++)
            {
                real[i] = (twiddleReal[i] * extendedReal[i] - twiddleImaginary[i] * extendedImaginary[i]) / norm;
                imaginary[i] = (twiddleReal[i] * extendedImaginary[i] + twiddleImaginary[i] * extendedReal[i]) / norm;
            }
        }

        /// <summary>
        /// Real-data counterpart of ForwardCosine. Twiddles become norm·cos and +norm·sin, the
        /// weighted column goes to RYE.F with PYE.B, and the real part returns to data. Parity
        /// picks the route, as in ForwardCosine.
        /// </summary>
        private static void InverseCosine(double[] data, int length)
        {
            double[] twiddleReal = new double[length];
            double[] twiddleImaginary = new double[length];
            int i = 0;
            double norm = Math.Sqrt(2.0 * (double)length);
            int doubled = 2 * length;
            double step = Math.PI / (double)doubled;
            for (i = 0; i < length; i++)
            {
                twiddleReal[i] = norm * Math.Cos((double)i * step);
                twiddleImaginary[i] = norm * Math.Sin((double)i * step);
            }
            // Odd length: the zero term is multiplied by √2, then a 2N buffer is built with
            // twiddle × data in entries 0..N−1, zero at entry N, and entry N+m built from
            // data[N−m]. For N = 3, entries 4 and 5 come from data[2] and data[1].
            if (length % 2 == 1)
            {
                twiddleReal[0] *= Math.Sqrt(2.0);
                double[] real = new double[doubled];
                double[] imaginary = new double[doubled];
                for (i = 0; i < length; i++)
                {
                    real[i] = twiddleReal[i] * data[i];
                    imaginary[i] = twiddleImaginary[i] * data[i];
                }
                real[i] = (imaginary[i] = 0.0);
                i++;
                int mirror = 1;
                for (; i < doubled; i++)
                {
                    real[i] = twiddleImaginary[mirror] * data[length - mirror];
                    imaginary[i] = (0.0 - twiddleReal[mirror]) * data[length - mirror];
                    mirror++;
                }
                RYE.F(real, imaginary, real, imaginary, PYE.B, ImGearFFTScalingMethods.UNITY, false, doubled, 1);
                Array.Copy(real, 0, data, 0, length);
            }
            else
            {
                // Even length: an N-point buffer, with the zero term divided by √2.
                twiddleReal[0] /= Math.Sqrt(2.0);
                double[] real = new double[length];
                double[] imaginary = new double[length];
                for (i = 0; i < length; i++)
                {
                    real[i] = twiddleReal[i] * data[i];
                    imaginary[i] = twiddleImaginary[i] * data[i];
                }
                RYE.F(real, imaginary, real, imaginary, PYE.B, ImGearFFTScalingMethods.UNITY, false, length, 1);
                // Writes data as r0, r[N−1], r1, r[N−2], and so on. For N = 4 that is [r0, r3, r1,
                // r2], the inverse permutation of the forward reordering [d0, d2, d3, d1].
                int sourceIndex = 0;
                for (i = 0; i < length; i += 2)
                {
                    data[i] = real[sourceIndex++];
                    data[i + 1] = real[length - sourceIndex];
                }
            }
        }

        /// <summary>
        /// Complex variant: it uses the 2N layout, multiplies the zero term by √2 for any parity,
        /// applies full complex twiddle products to both halves, and copies both parts of the first
        /// N results back.
        /// </summary>
        private static void InverseCosine(double[] real, double[] imaginary, int length)
        {
            double[] twiddleReal = new double[length];
            double[] twiddleImaginary = new double[length];
            int i = 0;
            double norm = Math.Sqrt(2.0 * (double)length);
            int doubled = length * 2;
            double step = Math.PI / (double)doubled;
            for (i = 0; i < length; i++)
            {
                twiddleReal[i] = norm * Math.Cos((double)i * step);
                twiddleImaginary[i] = norm * Math.Sin((double)i * step);
            }
            twiddleReal[0] *= Math.Sqrt(2.0);
            double[] extendedReal = new double[doubled];
            double[] extendedImaginary = new double[doubled];
            for (i = 0; i < length; i++)
            {
                extendedReal[i] = twiddleReal[i] * real[i] - twiddleImaginary[i] * imaginary[i];
                extendedImaginary[i] = twiddleImaginary[i] * real[i] + twiddleReal[i] * imaginary[i];
            }
            extendedReal[i] = (extendedImaginary[i] = 0.0);
            i++;
            // Entry length was just zeroed and i is now length + 1, so entry N+m reads source
            // index N−m.
            int mirror = 1;
            for (; i < doubled; i++)
            {
                int sourceIndex = length - mirror;
                extendedReal[i] = twiddleImaginary[mirror] * real[sourceIndex] + twiddleReal[mirror] * imaginary[sourceIndex];
                extendedImaginary[i] = (0.0 - twiddleReal[mirror]) * real[sourceIndex] + twiddleImaginary[mirror] * imaginary[sourceIndex];
                mirror++;
            }
            RYE.F(extendedReal, extendedImaginary, extendedReal, extendedImaginary, PYE.B, ImGearFFTScalingMethods.UNITY, false, doubled, 1);
            Array.Copy(extendedReal, 0, real, 0, length);
            Array.Copy(extendedImaginary, 0, imaginary, 0, length);
        }

        /// <summary>
        /// Builds an odd-symmetric buffer of 2(N+1) values: zero, the column, zero, then the column
        /// reversed and negated. For N = 3 this is [0, d0, d1, d2, 0, −d2, −d1, −d0]. After RYE.F
        /// with PYE.A, data[k−1] gets −imaginary[k]/2 for k = 1..N.
        /// </summary>
        private static void ForwardSine(double[] data, int length)
        {
            int doubled = 2 * (length + 1);
            double[] real = new double[doubled];
            double[] imaginary = new double[doubled];
            int i;
            for (i = 1; i < length + 1; i++)
            {
                real[i] = data[i - 1];
            }
            // Indices 0 and length+1 are never written, so they keep the arrays' initial zero.
            for (i = length + 2; i < doubled; i++)
            {
                real[i] = 0.0 - data[doubled - i - 1];
            }
            RYE.F(real, imaginary, real, imaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, doubled, 1);
            for (i = 1; i < length + 1; i++)
            {
                data[i - 1] = (0.0 - imaginary[i]) / 2.0;
            }
        }

        /// <summary>
        /// Applies the same extension to both parts. The output is the transformed value times j/2:
        /// real = −extendedImaginary/2 and imaginary = extendedReal/2.
        /// </summary>
        private static void ForwardSine(double[] real, double[] imaginary, int length)
        {
            int doubled = 2 * (length + 1);
            double[] extendedReal = new double[doubled];
            double[] extendedImaginary = new double[doubled];
            int i;
            for (i = 1; i < length + 1; i++)
            {
                extendedImaginary[i] = imaginary[i - 1];
                extendedReal[i] = real[i - 1];
            }
            for (i = length + 2; i < doubled; i++)
            {
                extendedImaginary[i] = 0.0 - imaginary[doubled - i - 1];
                extendedReal[i] = 0.0 - real[doubled - i - 1];
            }
            RYE.F(extendedReal, extendedImaginary, extendedReal, extendedImaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, doubled, 1);
            for (i = 1; i < length + 1; i++)
            {
                real[i - 1] = (0.0 - extendedImaginary[i]) / 2.0;
                imaginary[i - 1] = extendedReal[i] / 2.0;
            }
        }

        /// <summary>
        /// Runs ForwardSine and then scales by 2/(N+1), which is 0.5 for N = 3.
        /// </summary>
        private static void InverseSine(double[] data, int length)
        {
            double scale = 2.0 / (length + 1);
            ForwardSine(data, length);
            for (int i = 0; i < length; i++)
            {
                data[i] = scale * data[i];
            }
        }

        /// <summary>
        /// Complex variant: runs ForwardSine on both arrays, then scales both by 2/(N+1).
        /// </summary>
        private static void InverseSine(double[] real, double[] imaginary, int length)
        {
            double scale = 2.0 / (length + 1);
            ForwardSine(real, imaginary, length);
            for (int i = 0; i < length; i++)
            {
                real[i] = scale * real[i];
                imaginary[i] = scale * imaginary[i];
            }
        }
    }
}
