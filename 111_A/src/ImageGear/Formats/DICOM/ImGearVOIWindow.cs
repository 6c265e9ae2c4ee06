using ImageGear.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ImageGear.Formats.DICOM
{
    //
    // Summary:
    //     Provides support for %DICOM VOI Window writing and reading.
    //
    // Remarks:
    //        Each slot of the image intensity histogram has a specific color or shade of gray.
    //     VOI Window allows some range of consecutive histogram slots to be stretched
    //     across a wide range of colors or gray shades, increasing the contrast in
    //     those bins and allowing more shades to be seen.
    //
    //     You can use this class in two ways:
    //
    //       - Calculate this window for channel specification using static CreateFromChannelSpec
    //             method and then set to "Window" property of ImGearVOITransform class.
    //
    //       - Use ImGearImage.ImGearVOITransform property if you want VOI Window to be automatically
    //             calculate according input image channel specification.
    public struct ImGearVOIWindow
    {
        /// <summary>
        /// Both values are kept as long, so windows for channels deeper than 16 bits fit. The int
        /// properties check the range before narrowing.
        /// </summary>
        private long center;
        private long width;

        public ImGearVOIWindow(int center, int width)
        {
            this.center = (long)center;
            this.width = (long)width;
        }
        public ImGearVOIWindow(long center, long width)
        {
            this.center = (long)center;
            this.width = (long)width;
        }

        //
        // Summary:
        //     Create default instance of %ImGearVOIWindow structure.
        //
        // Remarks:
        //      A default generic window is one that gives an objective display of the image.
        //
        /// <summary>
        /// The window as a linear transform onto 0 .. 2^outputDepth - 1, by the DICOM standard's
        /// linear window function: y = ((x - (center - 0.5)) / (width - 1) + 0.5) * ymax.
        /// </summary>
        internal ImGearLinearTransform C(int outputDepth)
        {
            double yMax = (double)((1L << outputDepth) - 1);
            double span = width > 1 ? (double)(width - 1) : 1.0;
            double slope = yMax / span;
            return new ImGearLinearTransform(slope, yMax * 0.5 - slope * ((double)center - 0.5));
        }

        public static ImGearVOIWindow CreateDefault()
        {
            return new ImGearVOIWindow(0, 0);
        }

        //
        // Summary:
        //     Creates default vOIWindow instance according specified input channel specification.
        //
        // Parameters:
        //   inputDepth:
        //     Input channel depth expressed in bits.
        //
        //   isSigned:
        //     Signed or unsigned channel.
        //
        // Remarks:
        //     The default VOI Window specified in DICOM Standard certainly covers full
        //     dynamic range of input channel. For signed channel valid values are [-(2^(inputDepth-1)),(2^(inputDepth-1))-1]
        //     and for unsigned [0,(2^(inputDepth)-1)].
        public static ImGearVOIWindow CreateFromChannelSpec(int inputDepth, bool isSigned)
        {
            // Channels deeper than 16 bits take the 64-bit path. Otherwise the bounds are narrowed
            // to int and passed to the int overload.
            long min;
            long max;
            if (inputDepth > 16)
            {
                if (isSigned)
                {
                    min = global::A.OP.J(inputDepth);
                    max = global::A.OP.K(inputDepth);
                }
                else
                {
                    min = global::A.OP.I(inputDepth);
                    max = global::A.OP.H(inputDepth);
                }
                return CreateFromMinMax64(min, max);
            }
            // For signed channels the bound goes through uint before int, so its bit pattern is
            // kept when it is narrowed to int.
            int intMin = (int)(isSigned ? (uint)global::A.OP.J(inputDepth) : global::A.OP.I(inputDepth));
            int intMax = (int)(isSigned ? (uint)global::A.OP.K(inputDepth) : global::A.OP.H(inputDepth));
            return CreateFromMinMax(intMin, intMax);
        }

        //
        // Summary:
        //     Creates %ImGearVOIWindow instance from the min and max values.
        //
        // Parameters:
        //   min:
        //     Left-bound value expressed to calculate Window and Center parameters.
        //
        //   max:
        //     Right-bound value expressed to calculate Window and Center parameters.
        //
        // Remarks:
        //      So for the function parameters ( min.max ) the equavalent Window/Center
        //     parameters are: Window = abs( max - min ) Center = min + Window / 2 Window
        //     is rounded to bigger value if it has non-zero fraction part.
        public static ImGearVOIWindow CreateFromMinMax(int min, int max)
        {
            int windowCenter;
            // An odd span puts the center one above the lower midpoint. For min 0 and max 255: 255
            // is odd, so center = 0 + 127 + 1 = 128 and width = 256.
            if ((max - min) % 2 == 0)
            {
                windowCenter = min + (max - min) / 2;
            }
            else
            {
                windowCenter = min + (max - min) / 2 + 1;
            }
            // Width counts both bounds, so min equal to max gives width 1, not 0.
            int windowWidth = Math.Abs(max - min) + 1;
            return new ImGearVOIWindow(windowCenter, windowWidth);
        }

        //
        // Summary:
        //     Creates %ImGearVOIWindow instance from the min and max values.
        //
        // Parameters:
        //   min:
        //     Left-bound value expressed to calculate Window and Center parameters.
        //
        //   max:
        //     Right-bound value expressed to calculate Window and Center parameters.
        //
        // Remarks:
        //      So for the function parameters ( min.max ) the equavalent Window/Center
        //     parameters are: Window = abs( max - min ) Center = min + Window / 2 Window
        //     is rounded to bigger value if it has non-zero fraction part.
        public static ImGearVOIWindow CreateFromMinMax64(long min, long max)
        {
            long windowCenter;
            // Same rule as the int overload, in long arithmetic, for bounds that do not fit in
            // int.
            if ((max - min) % 2 == 0)
            {
                windowCenter = min + (max - min) / 2;
            }
            else
            {
                windowCenter = min + (max - min) / 2 + 1;
            }
            long windowWidth = Math.Abs(max - min) + 1;
            return new ImGearVOIWindow(windowCenter, windowWidth);
        }

        //
        // Summary:
        //     Specify center value of window.
        //
        // Remarks:
        //     Background (default) value is zero.
        //
        //     This property is obsolete since the library supports DICOM 16-bit signed
        //     images with 32767 bits per voxel. You should use Center64 64-bit signed
        //     property instead.
        public int Center
        {
            get
            {
                // Throws rather than truncating silently when the stored center is outside the int
                // range.
                if (this.center < -2147483648L || this.center > 2147483647L)
                {
                    ImGearException.ThrowError((ImGearErrorCodes)9, global::A.StringTable.Get(247326));
                }
                return (int)this.center;
            }
            set
            {
                this.center = (long)value;
            }
        }

        //
        // Summary:
        //     Specify center value of window.
        //
        // Remarks:
        //     Background (default) value is zero.
        public long Center64
        {
            // Center64 has no range check and reads or writes the stored long as is.
            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "We already have Center property so we should overload it with Center64.")]
            get
            {
                return center;
            }
            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "We already have Center property so we should overload it with Center64.")]
            set
            {
                center = value;
            }
        }

        //
        // Summary:
        //     Specify width of window.
        //
        // Remarks:
        //     Background (default) value is zero.
        //
        //     This property is obsolete since the library supports DICOM 16-bit signed
        //     images with 32767 bits per voxel. You should use Width64 64-bit signed property
        //     instead.
        public int Width
        {
            get
            {
                // Same int range guard as Center, applied to the width.
                if (width < -2147483648L || width > 2147483647L)
                {
                    ImGearException.ThrowError((ImGearErrorCodes)9, global::A.StringTable.Get(247411));
                }
                return (int)width;
            }
            set
            {
                width = value;
            }
        }

        //
        // Summary:
        //     Specify width of window.
        //
        // Remarks:
        //     Background (default) value is zero.
        public long Width64
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        //
        // Summary:
        //     Get the left-bound value of window.
        //
        // Remarks:
        //      With Width and Center member you can only set window boundaries but when
        //     reading them you don't know where exactly under zero center or over zero.
        //     It is actually calculated as Center - Width/2.
        //
        //     This property is obsolete since the library supports DICOM 16-bit signed
        //     images with 32767 bits per voxel. You should use Min64 64-bit property
        //     instead.
        public int Min
        {
            get
            {
                // Only a center below the int range is checked here. The width is cast to int
                // without a check.
                if (this.center < -2147483648L)
                {
                    ImGearException.ThrowError((ImGearErrorCodes)9, global::A.StringTable.Get(247494));
                }
                // With an even width the lower half is exactly width/2. With an odd width it is
                // (width - 1)/2, the same as the upper half.
                if (width % 2 == 0L)
                {
                    return (int)this.center - (int)(width / 2L);
                }
                return (int)this.center - (int)(width - 1) / 2;
            }
        }

        //
        // Summary:
        //     Get the right-bound value of window since read only.
        //
        // Remarks:
        //      With Width and Center member you can only set window boundaries but when
        //     reading them you don't know where exactly under zero center or over zero.
        //     It is actually calculated as Center + Width/2.
        //
        //     This property is obsolete since the library supports DICOM 16-bit signed
        //     images with 32767 bits per voxel. You should use Max64 64-bit property
        //     instead.
        public int Max
        {
            get
            {
                if (this.center > 2147483647L)
                {
                    ImGearException.ThrowError((ImGearErrorCodes)9, global::A.StringTable.Get(247573));
                }
                // An even width ends one below center + width/2. For center 128 and width 256 that
                // gives Max = 255 and Min = 0, so the window from CreateFromMinMax(0, 255) reads
                // back the same.
                if (width % 2 == 0L)
                {
                    return (int)this.center + (int)(width / 2L) - 1;
                }
                return (int)this.center + (int)(width - 1) / 2;
            }
        }

        //
        // Summary:
        //     Get the left-bound value of window.
        //
        // Remarks:
        //      With Width and Center member you can only set window boundaries but when
        //     reading them you don't know where exactly under zero center or over zero.
        //     It is actually calculated as Center - Width/2.
        public long Min64
        {
            get
            {
                // Same bound rule as Min, in long arithmetic with no range check.
                if (width % 2 == 0L)
                {
                    return center - width / 2;
                }
                return center - (width - 1) / 2;
            }
        }

        //
        // Summary:
        //     Get the right-bound value of window since read only.
        //
        // Remarks:
        //      With Width and Center member you can only set window boundaries but when
        //     reading them you don't know where exactly under zero center or over zero.
        //     It is actually calculated as Center + Width/2.
        public long Max64
        {
            get
            {
                if (width % 2 == 0L)
                {
                    // Same bound rule as Max, in long arithmetic. Max64 - Min64 + 1 gives the
                    // number of input values the window covers.
                    return this.center + width / 2 - 1;
                }
                return this.center + (width - 1) / 2;
            }
        }

        /// <summary>
        /// Builds a linear map from the window to the output range, which starts at 0. The slope is
        /// the ratio of output count to window count. For a 0..255 window the denominator is 256.
        /// </summary>
        internal ImGearLinearTransform ToLinearTransform(int outputDepth)
        {
            long outputMin = 0L;
            long outputMax = global::A.OP.H(outputDepth);
            ImGearLinearTransform result = default(ImGearLinearTransform);
            result.Slope = (double)(outputMax - outputMin + 1) / (double)(Max64 - Min64 + 1);
            // The intercept is -Min64 * Slope - 0.5, which shifts the window's lower bound to the
            // start of the output range before rounding.
            result.Intercept = (double)(-Min64) * result.Slope - 0.5;
            return result;
        }
    }
}
