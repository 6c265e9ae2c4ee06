/*
 * Describes pixel layouts as a color space plus a channel count and a bit depth per channel, and
 * keeps a catalog of the layouts the library knows. ImGearPixelFormatInfo compares by these three
 * values rather than by reference, so a layout built at run time equals the catalog entry with the
 * same triple. Its == operator holds the comparison, and both != and Equals route through it, so
 * all three always agree. GetHashCode mixes the same three fields, which keeps equal instances
 * hashing alike for dictionary or set lookups.
 */
using ImageGear.Core;

namespace ImageGear.WPF
{
    /// <summary>
    /// Describes a pixel layout by its color space, number of channels and bits per channel.
    /// </summary>
    internal class ImGearPixelFormatInfo
    {
        /// <summary>
        /// Equality and the hash code depend on these three fields. An instance used as a
        /// dictionary key or set member must keep them unchanged, or later lookups will miss it.
        /// </summary>
        internal ImGearColorSpaceIDs ColorSpace;
        internal int ChannelCount;
        internal int BitDepth;

        internal ImGearPixelFormatInfo(ImGearColorSpaceIDs colorSpace, int channelCount, int bitDepth)
        {
            this.ColorSpace = colorSpace;
            this.ChannelCount = channelCount;
            this.BitDepth = bitDepth;
        }

        public static bool operator ==(ImGearPixelFormatInfo left, ImGearPixelFormatInfo right)
        {
            // The casts to object force reference comparison. Using == on the operands directly
            // would call this operator again and recurse. Two nulls are equal, and null against an
            // instance is unequal.
            if ((object)left == null || (object)right == null)
            {
                return (object)left == (object)right;
            }
            // Reference identity is not checked. Two separately built instances with the same
            // color space, channel count and bit depth are equal.
            return left.ColorSpace == right.ColorSpace &&
                left.ChannelCount == right.ChannelCount &&
                left.BitDepth == right.BitDepth;
        }

        public static bool operator !=(ImGearPixelFormatInfo left, ImGearPixelFormatInfo right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Combines the fields with the multiplier 31. For a color space value c, 3 channels
            // and 8 bits, this gives (c*31+3)*31+8 = 961c+101.
            return (((int)ColorSpace * 31) + ChannelCount) * 31 + BitDepth;
        }

        public override bool Equals(object o)
        {
            // The as cast turns any other type, or null, into null. The comparison is then false,
            // because this is never null.
            return this == (o as ImGearPixelFormatInfo);
        }
    }

    /// <summary>
    /// The pixel layouts known to the library.
    /// </summary>
    internal class ImGearPixelFormats
    {
        public ImGearPixelFormats()
        {
        }

        /// <summary>
        /// Every entry is a distinct triple. Palette and Gray share channel counts and depths and
        /// differ only by color space.
        /// </summary>
        internal static ImGearPixelFormatInfo Palette1 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.IP, 1, 1);
        internal static ImGearPixelFormatInfo Palette2 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.IP, 1, 2);
        internal static ImGearPixelFormatInfo Palette4 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.IP, 1, 4);
        internal static ImGearPixelFormatInfo Palette8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.IP, 1, 8);
        internal static ImGearPixelFormatInfo Gray1 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.I, 1, 1);
        internal static ImGearPixelFormatInfo Gray2 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.I, 1, 2);
        internal static ImGearPixelFormatInfo Gray4 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.I, 1, 4);
        internal static ImGearPixelFormatInfo Gray8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.I, 1, 8);
        internal static ImGearPixelFormatInfo Gray16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.I, 1, 16);
        internal static ImGearPixelFormatInfo Rgb8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.RGB, 3, 8);
        internal static ImGearPixelFormatInfo Rgb16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.RGB, 3, 16);
        internal static ImGearPixelFormatInfo Rgba8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.RGBA, 4, 8);
        internal static ImGearPixelFormatInfo Rgba16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.RGBA, 4, 16);
        /// <summary>
        /// Premultiplied entries have the same channels and depths as the Rgba ones, so only the
        /// color space tells them apart.
        /// </summary>
        internal static ImGearPixelFormatInfo RgbaPremultiplied8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.RGBAp, 4, 8);
        internal static ImGearPixelFormatInfo RgbaPremultiplied16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.RGBAp, 4, 16);
        internal static ImGearPixelFormatInfo Cmyk8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.CMYK, 4, 8);
        internal static ImGearPixelFormatInfo Cmyk16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.CMYK, 4, 16);
        internal static ImGearPixelFormatInfo CmykExtra8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.CMYKEx, 5, 8);
        internal static ImGearPixelFormatInfo CmykExtra16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.CMYKEx, 5, 16);
        /// <summary>
        /// The Extra entries cover 3 to 9 channels, each at 8 and at 16 bits.
        /// </summary>
        internal static ImGearPixelFormatInfo Extra3Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 3, 8);
        internal static ImGearPixelFormatInfo Extra4Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 4, 8);
        internal static ImGearPixelFormatInfo Extra5Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 5, 8);
        internal static ImGearPixelFormatInfo Extra6Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 6, 8);
        internal static ImGearPixelFormatInfo Extra7Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 7, 8);
        internal static ImGearPixelFormatInfo Extra8Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 8, 8);
        internal static ImGearPixelFormatInfo Extra9Channels8 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 9, 8);
        internal static ImGearPixelFormatInfo Extra3Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 3, 16);
        internal static ImGearPixelFormatInfo Extra4Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 4, 16);
        internal static ImGearPixelFormatInfo Extra5Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 5, 16);
        internal static ImGearPixelFormatInfo Extra6Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 6, 16);
        internal static ImGearPixelFormatInfo Extra7Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 7, 16);
        internal static ImGearPixelFormatInfo Extra8Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 8, 16);
        internal static ImGearPixelFormatInfo Extra9Channels16 = new ImGearPixelFormatInfo(ImGearColorSpaceIDs.Ex, 9, 16);
    }
}
