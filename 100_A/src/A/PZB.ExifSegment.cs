using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    internal partial class PZB
    {
        /// <summary>
        /// The EXIF segment of a JPEG metadata tree: the first APP1 segment (tag 0xFFE1) that holds
        /// a TIFF tree; null when there is none.
        /// </summary>
        internal static ImGearMetadataTree T(ImGearMetadataTree root)
        {
            if (root == null)
            {
                return null;
            }
            foreach (ImGearMetadataNode node in root.Children)
            {
                ImGearMetadataTree segment = node as ImGearMetadataTree;
                if (segment != null && segment.Tag == 0xFFE1 && segment.Children.M(ImGearTIFTagIDs.TIFF_IFD) != null)
                {
                    return segment;
                }
            }
            return null;
        }
    }
}
