using System;
using ImageGear.Formats;

namespace ImageGear.Core
{
    /// <summary>
    /// The metadata every format may carry, apart from its own tree: the compression of the image
    /// data, the number of resolution layers and the embedded colour profile; null where the file
    /// gave none.
    /// </summary>
    [Serializable]
    public class ImGearMetadataCommon
    {
        public ImGearCompressions? Compression { get; set; }

        public int? ResolutionLayersCount { get; set; }

        public byte[] ColorProfile { get; set; }
    }
}
