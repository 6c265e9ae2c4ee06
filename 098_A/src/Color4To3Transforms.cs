/*
 * Adapts a per-pixel converter that turns four channels into three, such as CmykToRgb's, to runs
 * of pixels. Create chooses a byte, short or int class from format.A. Each Convert reads a Color4
 * at the source index, lets the converter's B fill a Color3, and writes that Color3 at the target
 * index. It then advances both indices by their steps.
 */
using ImageGear.Core;

namespace A
{
    #region class Color4To3Transforms
    internal sealed class Color4To3Transforms
    {
        #region constructors

        private Color4To3Transforms()
        { }
        #endregion

        #region methods

        public static PixelConverter Create(VU converter, RM.QM format)
        {
            // SM.B receives the format before the element type is read.
            SM.B(format);

            switch (format.A)
            {
                case WN.VN.B:
                    return new ByteColor4To3Transform(converter);
                case WN.VN.C:
                    return new ShortColor4To3Transform(converter);
                case WN.VN.D:
                    return new IntColor4To3Transform(converter);
            }
            // Any other format.A value yields null, so the caller must handle a missing converter.
            return null;
        }
        #endregion
    }
    #endregion

    #region class ByteColor4To3Transform
    internal sealed class ByteColor4To3Transform
        : PixelConverter
    {
        #region constructors

        public ByteColor4To3Transform(VU converter)
        {
            this.converter = converter;
        }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Source and target must both hold byte arrays; any other type makes these casts throw
            // InvalidCastException.
            byte[] sourceData = (byte[])source.Content;
            byte[] targetData = (byte[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            // Both colour objects are reused across the whole run. Read resets all four input
            // fields, and the converter must assign all three output fields.
            Color4 input = new Color4();
            Color3 output = new Color3();

            // Exactly count pixels are processed; zero does nothing.
            while (count-- != 0)
            {
                input.Read(sourceData, sourceIndex);
                this.converter.B(input, output);
                output.Write(targetData, targetIndex);
                // Steps are in elements: a packed CMYK source advances by 4 and a packed RGB
                // target by 3.
                sourceIndex += sourceStep;
                targetIndex += targetStep;
            }
        }
        #endregion

        #region fields

        /// <summary>
        /// Any state the converter keeps, such as CmykToRgb's maxValue, is fixed when Create builds
        /// the transform.
        /// </summary>
        private VU converter;
        #endregion
    }
    #endregion

    #region class ShortColor4To3Transform
    internal sealed class ShortColor4To3Transform
        : PixelConverter
    {
        #region constructors

        public ShortColor4To3Transform(VU converter)
        {
            this.converter = converter;
        }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Short samples go through ushort when read and written, so 16-bit values above 32767
            // stay unsigned.
            short[] sourceData = (short[])source.Content;
            short[] targetData = (short[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            Color4 input = new Color4();
            Color3 output = new Color3();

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

        private VU converter;
        #endregion
    }
    #endregion

    #region class IntColor4To3Transform
    internal sealed class IntColor4To3Transform
        : PixelConverter
    {
        #region constructors

        public IntColor4To3Transform(VU converter)
        {
            this.converter = converter;
        }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // Int samples go through uint, covering the unsigned 32-bit range.
            int[] sourceData = (int[])source.Content;
            int[] targetData = (int[])target.Content;
            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;
            Color4 input = new Color4();
            Color3 output = new Color3();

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

        private VU converter;
        #endregion
    }
    #endregion
}
