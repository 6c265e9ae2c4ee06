/*
 * Runs two-dimensional complex FFTs, either on ImageGear complex objects or on flat row-major
 * double arrays. Scaling is optional, and so is checkerboard sign modulation for a centred
 * spectrum. E must run first: it checks the processing licence, hands a path to the loader, stores
 * Transform2D in the shared transform delegate, and only then sets the flag that D exposes. The
 * object overload of F flattens rows into arrays, calls the array overload and copies the results
 * into a new object. The array overload wraps the delegate with modulation and scaling, and
 * Transform2D interleaves the data for an FftwPlan.
 */
using ImageGear.FreqIP;
using ImageGear.Core;

namespace A
{
    internal sealed class RYE
    {
        //no default instantiation
        private RYE() { }

        /// <summary>
        /// Stays null until E assigns it, and F calls it only after checking the flag that E sets
        /// after the assignment.
        /// </summary>
        private static FftTransform transform = null;
        private static bool initialized = false;
        /// <summary>
        /// Built when the class is first used; E passes it the path before the transform is set up.
        /// </summary>
        private static IO loader =
            new IO(
                /* NO LOC */
                TZE.B(1164),
                null /* NO LOC */
                );


        /// <summary>
        /// True once E has completed; both F overloads raise S_UNINITIALIZED while it is false.
        /// </summary>
        public static bool D
        {
            get
            {
                return initialized;
            }
        }

        /// <summary>
        /// This must be called before any usage of methods in this library.
        /// The call will unlock the library and set a flag indicating the
        /// methods are usable.  ImageGear exceptions are thrown on errors.
        /// </summary>
        /// 
        internal static bool E()
        {
            // Passes an empty path, so the loader receives "" rather than null.
            return E("");
        }
        internal static bool E(string path)
        {
            // Repeat calls return at once, so after a successful call the licence check and loader
            // call are not repeated.
            if (initialized) // already initialized...
                return true;

            ImGearLicense.C(
                ImageGear.Internal.LicenseComponent.Processing,
                10);

            // If H reports no licence, the error is raised before the loader or transform is
            // touched. Every path that completes returns true, so failure shows only as an
            // exception.
            bool licensed = ImGearLicense.H();
            if (!licensed)
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.S_NOLICENSE,
                    /* NO LOC */ TZE.B(1121)
                    );
            }

            loader.D(path);

            // The delegate is assigned before the flag, so a caller that sees D as true never
            // reaches a null transform.
            RYE.transform = new FftTransform(Transform2D);
            initialized = true;
            return true;
        }


        /// <summary>
        /// General purpose Forward and Inverse FFT.
        /// Can be applied to 1 or 2-D data of ANY dimensions.
        /// </summary>
        /// 
        internal static ImGearComplexObject F(ImGearComplexObject source, PYE direction, ImGearFFTScalingMethods scaling, bool centered)
        {
            if (!D)
                ImageGear.Core.ImGearException.ThrowError(
                    ImageGear.Core.ImGearErrorCodes.S_UNINITIALIZED);

            // An invalid source is rejected before any buffers are allocated.
            if (!source.IsValid())
                ImageGear.Core.ImGearException.ThrowError(
                    ImageGear.Core.ImGearErrorCodes.S_BADPARAM);

            int row;
            int height = source.Height;
            int width = source.Width;
            // Each plane is flattened row-major, with row r at indexes r*width to r*width+width-1;
            // in a 3×2 object, row 1 starts at index 3.
            int size = height * width;
            double[] inReal = new double[size];
            double[] inImaginary = new double[size];
            double[] outReal = new double[size];
            double[] outImaginary = new double[size];
            for (row = 0; row < height; row++)
            {
                ImGearArrayRef raster = source.GetRealDataRaster(row);
                System.Array.Copy(
                    raster.Content,
                    raster.Offset,
                    inReal,
                    row * width,
                    width);
                raster = source.GetImaginaryDataRaster(row);
                System.Array.Copy(
                    raster.Content,
                    raster.Offset,
                    inImaginary,
                    row * width,
                    width);
            }

            // The inputs here are local copies, so the in-place sign modulation done by the array
            // overload leaves source unchanged.
            F(
                inReal,
                inImaginary,
                outReal,
                outImaginary,
                direction,
                scaling,
                centered,
                width,
                height);

            // Results go into a fresh object of the same size, and source is never written.
            ImGearComplexObject result = new ImGearComplexObject(width, height);
            for (row = 0; row < height; row++)
            {
                ImGearArrayRef raster = result.GetRealDataRaster(row);
                System.Array.Copy(
                    outReal,
                    row * width,
                    raster.Content,
                    raster.Offset,
                    width);
                raster = result.GetImaginaryDataRaster(row);
                System.Array.Copy(
                    outImaginary,
                    row * width,
                    raster.Content,
                    raster.Offset,
                    width);
            }
            return result;
        }

        /// <summary>
        /// General purpose Forward and Inverse FFT.
        /// Can be applied to 1 or 2-D data of ANY dimensions.
        /// </summary>
        /// 
        internal static void F(
            double[] inReal,
            double[] inImaginary,
            double[] outReal,
            double[] outImaginary,
            PYE direction,
            ImGearFFTScalingMethods scaling,
            bool centered,
            int width,
            int height
            )
        {
            if (!D)
                ImageGear.Core.ImGearException.ThrowError(
                    ImageGear.Core.ImGearErrorCodes.S_UNINITIALIZED);

            int index;
            int remainder;
            int counter;
            double sign;
            int divisor;
            int size = width * height;

            // With centered set, PYE.A inputs are multiplied by (-1)^(x+y) before the transform
            // and PYE.B outputs after it. This checkerboard modulation moves the zero-frequency
            // term toward the middle of the grid. The caller's input arrays are changed in place.
            if (centered)
            {
                if (direction == PYE.A)
                {
                    counter = 0;
                    divisor = width;
                    for (index = 0; index < size; index++)
                    {
                        remainder = counter;
                        // counter always equals index, so y is the row and x the column. With
                        // width 4, index 6 gives y 1 and x 2, and the odd sum 3 makes the sign -1.
                        int y = remainder / divisor;
                        remainder -= y * divisor;
                        int x = remainder;
                        sign = ((x + y) & 1) == 0 ? 1 : -1;
                        inReal[index] *= sign;
                        inImaginary[index] *= sign;
                        counter++;
                    }
                }
            }

            transform(
                inReal,
                inImaginary,
                outReal,
                outImaginary,
                direction,
                width,
                height
                );

            double factor = 1;
            // N divides by the sample count and SQRTN by the product of the per-axis square roots.
            // For 4×2, N divides by 8 and SQRTN by 2·√2 ≈ 2.83. Any other method leaves factor at
            // 1 and skips the loop.
            if (scaling == ImGearFFTScalingMethods.N)
                factor *= width * height;
            else if (scaling == ImGearFFTScalingMethods.SQRTN)
                factor *= System.Math.Sqrt(width) * System.Math.Sqrt(height);
            if (factor != 1)
            {
                for (index = 0; index < size; index++)
                {
                    outReal[index] /= factor;
                    outImaginary[index] /= factor;
                }
            }

            // Scaling and demodulation are both plain multiplications, so their order does not
            // change the result.
            if (centered)
            {
                if (direction == PYE.B)
                {
                    counter = 0;
                    divisor = width;
                    for (index = 0; index < size; index++)
                    {
                        remainder = counter;
                        int y = remainder / divisor;
                        remainder -= y * divisor;
                        int x = remainder;
                        sign = ((x + y) & 1) == 0 ? 1 : -1;
                        outReal[index] *= sign;
                        outImaginary[index] *= sign;
                        counter++;
                    }
                }
            }
        }

        /// <summary>
        /// Private routine through which all 2D fft requests are processed.
        /// Performs a 2-D complex fft of the input arrays into the output arrays.
        /// </summary>
        ///
        private static void Transform2D(
            double[] inReal, 
            double[] inImaginary, 
            double[] outReal, 
            double[] outImaginary, 
            PYE direction, 
            int width, 
            int height
            )
        {
            int index;
            // Packs the planes as interleaved pairs, putting element i at 2i and 2i+1; index 3
            // uses slots 6 and 7.
            double[] interleaved = new double[inReal.Length * 2];
            for (index = 0; index < inReal.Length; index++)
            {
                interleaved[2 * index] = inReal[index];
                interleaved[2 * index + 1] = inImaginary[index];
            }

            FftwBuffer input = new FftwBuffer(interleaved);
            FftwBuffer output = new FftwBuffer(input.Length);
            // A direction whose integer value is 0 picks exponent sign -1, and any other value
            // picks +1.
            IXE sign = (IXE)((int)direction == 0 ? -1 : 1);
            // Height is passed as the first dimension and width as the second, matching a
            // row-major layout where the column index varies fastest.
            FftwPlan plan = FftwPlan.Create(height, width, input, output, sign, HXE.H);
            plan.Execute();

            double[] result = new double[interleaved.Length];
            // The output is copied out and split back into the caller's arrays, which need at
            // least inReal.Length elements.
            output.CopyTo(result);
            for (index = 0; index < inReal.Length; index++)
            {
                outReal[index] = result[2 * index];
                outImaginary[index] = result[2 * index + 1];
            }
        }

        /// <summary>
        /// Signature matched by Transform2D; keeping it behind a field lets F reach the transform
        /// only after E.
        /// </summary>
        private delegate void FftTransform(
            double[] inRe,
            double[] inIm,
            double[] outRe,
            double[] outIm,
            PYE nDirection,
            int nWidth,
            int nHeight
            );
    }
}
