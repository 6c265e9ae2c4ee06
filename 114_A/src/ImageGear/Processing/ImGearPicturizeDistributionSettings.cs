using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>
    /// Distribution settings in the Picturize extended filter functions.
    /// </summary>
    /// <remarks>
    /// The term of Cluster used in here is something very different from the <see cref="ImGearTiffGroup4">CCITT compression</see> usage. It describes different parts - blocks of data and each block has its own palette. Similar assembly is called TileSet. In general, using blocks with smaller size and larger amount prevails wider diversity of image which is reflected in better quality of picture. But a warning must be made, that the more clusters are in the image the longer time is spent on drawing the picture.<br/>
    /// For more information, see <see cref="Picture"/>.
    /// </remarks>
    /// <unmanaged group="Advanced_Processing_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='struct_ImGearPicturizeDistributionSettings']/*"/>
    /// </unmanaged>
    public struct ImGearPicturizeDistributionSettings
    {
        /// <summary>
        /// Maximum repeat count of every cluster per image (0 means it can be calculated automatically based on the image size).
        /// </summary>
        public int MaxRepeatCount;
    }
}
