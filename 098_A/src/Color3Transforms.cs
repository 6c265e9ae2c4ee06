/*
 * Adapts a per-pixel converter with three channels in and three out to runs of pixels. Create
 * selects a byte, short or int class from format.A. That class's Convert reads a Color3 from the
 * source, passes it with a second Color3 to the converter's C, and writes the second one back to
 * the target. RgbToHls, YuvToRgb and the other three-channel colour classes shown build their
 * PixelConverter through Create.
 */
using ImageGear.Core;

namespace A
{
    #region class Color3Transforms
    internal sealed class Color3Transforms
    {
        #region constructors

        private Color3Transforms()
        { }
        #endregion

        #region methods

        public static PixelConverter Create(KT converter, RM.QM format)
        {
            // The format goes to SM.B before its element type is read from format.A.
            SM.B(format);

            switch (format.A)
            {
                case WN.VN.B:
                    return new ByteColor3Transform(converter);
                case WN.VN.C:
                    return new ShortColor3Transform(converter);
                case WN.VN.D:
                    return new IntColor3Transform(converter);
            }
            // Any other format.A value gives null rather than throwing.
            return null;
        }
        #endregion
    }
    #endregion

    #region class ByteColor3Transform
    internal sealed class ByteColor3Transform
        : PixelConverter
    {
        #region constructors

        public ByteColor3Transform(KT converter)
        {
            this.converter = converter;
        }

        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Content must be a byte array on both sides; any other array type makes the cast
            // throw.
            byte[] sourceData = (byte[])source.Content;
            byte[] targetData = (byte[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            // Input and output are separate objects, so a converter may scale input in place, as
            // HlsToRgb does, while it builds output. Input is re-read for every pixel, so that
            // change does not reach the next one.
            Color3 input = new Color3();
            Color3 output = new Color3();

            // Converts exactly count pixels; zero leaves the target untouched.
            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.C(input, output);
                output.Write(targetData, targetIndex);
                // Indices move by steps counted in elements. A target step of 4 with three
                // channels leaves each pixel's fourth element as it was.
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        /// <summary>
        /// The converter is held for the life of the transform and shared by every Convert call.
        /// </summary>
        private KT converter;
        #endregion
    }
    #endregion

    #region class ShortColor3Transform
    internal sealed class ShortColor3Transform
        : PixelConverter
    {
        #region constructors

        public ShortColor3Transform(KT converter)
        {
            this.converter = converter;
        }

        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Samples are read and written through ushort by Color3, so 16-bit data above 32767
            // keeps its unsigned value.
            short[] sourceData = (short[])source.Content;
            short[] targetData = (short[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            Color3 input = new Color3();
            Color3 output = new Color3();

            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.C(input, output);
                output.Write(targetData, targetIndex);
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        private KT converter;
        #endregion
    }
    #endregion

    #region class IntColor3Transform
    internal sealed class IntColor3Transform
        : PixelConverter
    {
        #region constructors

        public IntColor3Transform(KT converter)
        {
            this.converter = converter;
        }

        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Samples are read and written through uint, so data above int.MaxValue keeps its
            // unsigned value.
            int[] sourceData = (int[])source.Content;
            int[] targetData = (int[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            Color3 input = new Color3();
            Color3 output = new Color3();

            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.C(input, output);
                output.Write(targetData, targetIndex);
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        private KT converter;
        #endregion
    }
    #endregion
}
