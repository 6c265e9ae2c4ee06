using ImageGear.Core;

namespace ImageGear.Formats
{
    /// <summary>
    /// Base class of the typed views of a metadata tree (XMP schemas, IPTC, EXIF GPS and
    /// Interop). The view reads and writes the tree it wraps; it holds no copy of the values.
    /// </summary>
    public abstract class ImGearFormatMetadata
    {
        internal ImGearMetadataTree I;

        internal ImGearFormatMetadata(ImGearMetadataTree metadataTree)
        {
            I = metadataTree;
        }

        /// <summary>
        /// Gets the metadata tree this object reads and writes.
        /// </summary>
        public ImGearMetadataTree Node
        {
            get { return I; }
        }
    }
}
