using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>
    /// An interface to determine the type of pixels to be processed in the Color Replacement functions.
    /// </summary>   
    /// <seealso cref="ImGearProcessingFunctions.ColorReplacementBitmap"/>
    /// <seealso cref="ImGearProcessingFunctions.ColorReplacementMap"/>
    public interface IImGearPixelChecker
    {
        /// <summary>
        /// Performs a user-defined check on a pixel to determine if the pixel should be processed in the Color Replacement function. If the CheckPixel method returns true, the pixel is processed; once it returns false, the pixel is not processed.
        /// </summary>
        /// <param name="pixel">The ImGearPixel structure to be processed. The maximum value of pixel.Color in the ImGearPixel structure depends on the pixel.Type value:
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.BINARY"/> then the maximum value of pixel.Color = 1.
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.GRAY"/> then the maximum value of pixel.Color = 255.
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.RGB"/> then the maximum value of pixel.Color = 255.
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.LAB"/> then the maximum value of pixel.Color depends on the <see cref="ImGearRasterFileDescriptorLAB.ColorDataOrder"/>:
        ///           + If ColorDataOrder = <see cref="ImGearLABColorDataOrder.IG"/> the maximum values are: pixel.Color[0] = 255, pixel.Color[1] = 255, and pixel.Color[2] = 255.
        ///           + If ColorDataOrder = <see cref="ImGearLABColorDataOrder.PHOTOSHOP"/> the maximum values are: pixel.Color[0] = 100, pixel.Color[1] = 127, and pixel.Color[2] = 127.
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.YUV"/> then the maximum value of pixel.Color = 255.
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.YUVI"/> then the maximum value of pixel.Color = 255.
        ///    + If pixel.Type = <see cref="ImGearColorSpaceType.YCC"/> then the maximum value of pixel.Color = 255.<br/>
        /// For more information, see <see cref="ImGearPixel">ImGearPixel</see>.
        /// </param>
        /// <returns>boolean true or false</returns>
        /// <unmanaged_ext name="IMG_GEAR_PIXEL_CHECKER">
        /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='INTERFACE_IMGEARPIXELCHECKER']/*"/>
        /// </unmanaged_ext>
        bool CheckPixel(ImGearPixel pixel);
    }
}
