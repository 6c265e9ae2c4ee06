/*
 * Holds the shared AEF instances that PixelFormatMap pairs with WPF pixel formats, each built from
 * a color space ID and two numbers. The fields are static and not readonly. The map's table stores
 * these same references, so changing one of these objects changes what the map returns.
 * GetSupportedType works on a copy before it assigns B.
 */
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Static ImageType values for different pixel format. This type of ImageType is used for 
    /// pixel format conversion only
    /// </summary>
    internal class PixelImageTypes    
    {
        /// <summary>
        /// Binary1 is paired with both BlackWhite and Indexed1 in PixelFormatMap, so which format
        /// comes back for it depends on the backward scan there.
        /// </summary>
        internal static AEF Binary1 = new AEF(ImGearColorSpaceIDs.I, 1, 1);

        internal static AEF Binary2 = new AEF(ImGearColorSpaceIDs.I, 1, 2);

        internal static AEF Binary4 = new AEF(ImGearColorSpaceIDs.I, 1, 4);

        internal static AEF Binary8 = new AEF(ImGearColorSpaceIDs.I, 1, 8);

        internal static AEF Gray1 = new AEF(ImGearColorSpaceIDs.Gy, 1, 1);

        internal static AEF Gray2 = new AEF(ImGearColorSpaceIDs.Gy, 1, 2);

        internal static AEF Gray4 = new AEF(ImGearColorSpaceIDs.Gy, 1, 4);

        internal static AEF Gray8 = new AEF(ImGearColorSpaceIDs.Gy, 1, 8);

        internal static AEF Gray16 = new AEF(ImGearColorSpaceIDs.Gy, 1, 16);

        /// <summary>
        /// Rgb8 serves both Bgr24 and Rgb24, so a round trip through this type can return the other
        /// of the two formats.
        /// </summary>
        internal static AEF Rgb8 = new AEF(ImGearColorSpaceIDs.RGB, 3, 8);

        internal static AEF Rgb16 = new AEF(ImGearColorSpaceIDs.RGB, 3, 16);

        internal static AEF Bgra8 = new AEF(ImGearColorSpaceIDs.RGBA, 4, 8);

        internal static AEF Bgra16 = new AEF(ImGearColorSpaceIDs.RGBA, 4, 16);

        internal static AEF Pbgra8 = new AEF(ImGearColorSpaceIDs.RGBPA, 4, 8);

        internal static AEF Pbgra16 = new AEF(ImGearColorSpaceIDs.RGBPA, 4, 16);

        internal static AEF Cmyk8 = new AEF(ImGearColorSpaceIDs.CMYK, 4, 8);

        internal static AEF Cmyk16 = new AEF(ImGearColorSpaceIDs.CMYK, 4, 16);

        /// <summary>
        /// Cmyka8 and Cmyka16 set WholePixelFlag alongside CMYK and have no table row; they are
        /// reached through FindImageType's bit-depth fallback and, for Cmyka8, GetSupportedType's
        /// check.
        /// </summary>
        internal static AEF Cmyka8 = new AEF(ImGearColorSpaceIDs.CMYK | ImGearColorSpaceIDs.WholePixelFlag, 5, 8);

        internal static AEF Cmyka16 = new AEF(ImGearColorSpaceIDs.CMYK | ImGearColorSpaceIDs.WholePixelFlag, 5, 16);

        /// <summary>
        /// PixelFormatMap references none of the WholePixel instances below.
        /// </summary>
        internal static AEF WholePixel3x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 3, 8);

        internal static AEF WholePixel4x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 4, 8);

        internal static AEF WholePixel5x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 5, 8);

        internal static AEF WholePixel6x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 6, 8);

        internal static AEF WholePixel7x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 7, 8);

        internal static AEF WholePixel8x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 8, 8);

        internal static AEF WholePixel9x8 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 9, 8);
                          
        internal static AEF WholePixel3x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 3, 16);

        internal static AEF WholePixel4x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 4, 16);

        internal static AEF WholePixel5x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 5, 16);

        internal static AEF WholePixel6x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 6, 16);

        internal static AEF WholePixel7x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 7, 16);

        internal static AEF WholePixel8x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 8, 16);

        internal static AEF WholePixel9x16 = new AEF(ImGearColorSpaceIDs.WholePixelFlag, 9, 16);
    }   
}
