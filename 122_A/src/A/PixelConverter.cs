/*
 * Picks and builds the pixel converter for a conversion and provides the common ConvertPixels
 * entry point. FromPixelFormat starts from a WPF PixelFormat, and FromLayout from an AEF layout.
 * Both use PixelFormatMap to move between the two forms and GetConversionKind to choose among
 * red/blue swapping, sub-byte handling and plain or channel-count copying. CalculateStride
 * computes row sizes padded to 32 bits.
 */
namespace A
{
    using ImageGear.Core;
    using System.Windows.Media;

    internal abstract class PixelConverter
    {
        /// <summary>
        /// Rounds the row size up to a whole 32-bit word and returns it in bytes. Example: 10
        /// pixels at 24 bits is 240 bits; adding 31 gives 271; the mask clears the low five bits,
        /// giving 256; shifting right by 3 gives 32 bytes. The uint arithmetic can wrap for very
        /// large inputs.
        /// </summary>
        internal static uint CalculateStride(uint pixelCount, uint bitsPerPixel)
        {
            uint rowBits = bitsPerPixel * pixelCount;
            uint alignedBits = (rowBits + 0x1fU) & 0xffffffe0U;
            return (alignedBits >> 3);
        }

        public abstract void ConvertPixels(ImGearPixelArray source, ImGearPixelArray target, uint pixelCount);
        public static PixelConverter FromPixelFormat(PixelFormat format, PixelFormatMap formatMap)
        {
            // The layout's B and C are passed to the converters as channel count and bits per
            // channel, respectively.
            AEF layout = formatMap.ToImageType(format);
            if (ConversionKind.SwapRedBlue == GetConversionKind(format))
            {
                return new SwapRedBluePixelConverter((uint) layout.B, (uint) layout.C);
            }
            if (ConversionKind.SubByte == GetConversionKind(format))
            {
                // Sub-byte formats are handed their total bits per pixel rather than a channel
                // count.
                return new LEF((uint) format.BitsPerPixel);
            }
            return new CopyPixelConverter((uint) layout.B, (uint) layout.C);
        }

        public static PixelConverter FromLayout(AEF layout, PixelFormatMap formatMap)
        {
            // The supported target layout can differ from the requested one, which decides below
            // between a plain copy and a channel-count change.
            AEF targetLayout = formatMap.GetSupportedType(layout);
            // The kind is taken from the pixel format the requested layout maps to, not from the
            // supported target layout.
            switch (GetConversionKind(formatMap.ToPixelFormat(layout)))
            {
                case ConversionKind.SwapRedBlue:
                    return new SwapRedBluePixelConverter((uint) targetLayout.B, (uint) targetLayout.C);

                case ConversionKind.SubByte:
                    // Unlike the other branches, only the layout's C value is passed here.
                    return new MEF((uint) layout.C);
            }
            // Same channel count means the data can be copied unchanged; otherwise channels are
            // added or dropped per pixel.
            if (layout.B == targetLayout.B)
            {
                return new CopyPixelConverter((uint) layout.B, (uint) layout.C);
            }
            return new ChannelCountPixelConverter((uint) layout.B, (uint) targetLayout.B, (uint) layout.C);
        }

        private static ConversionKind GetConversionKind(PixelFormat format)
        {
            // These WPF formats store blue before red, so data in them needs channels 0 and 2
            // exchanged.
            if (((PixelFormats.Bgr24 == format) || (PixelFormats.Bgra32 == format)) || (PixelFormats.Pbgra32 == format))
            {
                return ConversionKind.SwapRedBlue;
            }
            // These formats pack several pixels into each byte (1, 2 or 4 bits per pixel), so they
            // cannot be handled one channel per pixel.
            if (((((PixelFormats.BlackWhite == format) || (PixelFormats.Indexed1 == format)) || (PixelFormats.Indexed2 == format)) || (PixelFormats.Indexed4 == format)) || ((PixelFormats.Gray2 == format) || (PixelFormats.Gray4 == format)))
            {
                return ConversionKind.SubByte;
            }
            return ConversionKind.Direct;
        }

        private enum ConversionKind
        {
            Direct,
            SwapRedBlue,
            SubByte
        }
    }
}
