/*
 * Adapts a per-pixel converter that turns three channels into four, such as RgbToCmyk's, to whole
 * runs of pixels. Create chooses a byte, short or int class from format.A. That class's Convert
 * reads a Color3 from the source, passes it to the converter's B together with a Color4, and
 * writes the Color4 to the target. It then advances both indices by their steps.
 */
using ImageGear.Core;

namespace A
{
    #region class Color3To4Transforms
    internal sealed class Color3To4Transforms
    {
        #region constructors

        private Color3To4Transforms()
        { }
        #endregion

        #region methods

        public static PixelConverter Create(QU converter, RM.QM format)
        {
            // SM.B receives the format before any class is chosen.
            SM.B(format);

            switch (format.A)
            {
                case WN.VN.B:
                    return new ByteColor3To4Transform(converter);
                case WN.VN.C:
                    return new ShortColor3To4Transform(converter);
                case WN.VN.D:
                    return new IntColor3To4Transform(converter);
            }
            // Any other format.A value yields null, so callers must check the result before
            // calling Convert.
            return null;
        }
        #endregion
    }
    #endregion

    #region class ByteColor3To4Transform
    internal sealed class ByteColor3To4Transform
        : PixelConverter
    {
        #region constructors

        public ByteColor3To4Transform(QU converter)
        {
            this.converter = converter;
        }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Both casts throw InvalidCastException unless Content is a byte array, so source and
            // target must share the element type.
            byte[] sourceData = (byte[])source.Content;
            byte[] targetData = (byte[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            // One Color3 and one Color4 are reused for every pixel. Read overwrites all three
            // input fields, and the converter must set all four output fields, or the previous
            // pixel's values would be written.
            Color3 input = new Color3();
            Color4 output = new Color4();

            // Runs exactly count times; a count of zero writes nothing.
            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.B(input, output);
                output.Write(targetData, targetIndex);
                // Steps count array elements, not pixels. A packed RGB source uses 3 and a packed
                // CMYK target 4, while larger steps skip padding between pixels.
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        /// <summary>
        /// The converter is fixed when Create builds the transform, and the same instance serves
        /// every Convert call.
        /// </summary>
        private QU converter;
        #endregion
    }
    #endregion

    #region class ShortColor3To4Transform
    internal sealed class ShortColor3To4Transform
        : PixelConverter
    {
        #region constructors

        public ShortColor3To4Transform(QU converter)
        {
            this.converter = converter;
        }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Short samples go through ushort in Color3.Read and Color4.Write, so values above
            // 32767 keep their unsigned meaning in both directions.
            short[] sourceData = (short[])source.Content;
            short[] targetData = (short[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            Color3 input = new Color3();
            Color4 output = new Color4();

            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.B(input, output);
                output.Write(targetData, targetIndex);
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        private QU converter;
        #endregion
    }
    #endregion

    #region class IntColor3To4Transform
    internal sealed class IntColor3To4Transform
        : PixelConverter
    {
        #region constructors

        public IntColor3To4Transform(QU converter)
        {
            this.converter = converter;
        }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Int samples go through uint, so the full unsigned 32-bit range is converted.
            int[] sourceData = (int[])source.Content;
            int[] targetData = (int[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            Color3 input = new Color3();
            Color4 output = new Color4();

            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.B(input, output);
                output.Write(targetData, targetIndex);
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        private QU converter;
        #endregion
    }
    #endregion
}
