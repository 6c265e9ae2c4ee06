using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.EXIF;
using Xunit;

namespace ImageGear.Metadata.Tests
{
    /// <summary>
    /// EXIF GPS tags written through the GPS view into its metadata tree, and read back by a new
    /// view over a copy of that tree.
    /// </summary>
    public class EXIFGPSMetadataTests
    {
        [Fact]
        public void PositionIsReadBackFromTheTree()
        {
            ImGearEXIFGPSMetadata written = new ImGearEXIFGPSMetadata();
            written.LatitudeReference = ImGearEXIFGPSLatitudeReference.South;
            written.Latitude = new[] { new ImGearRationalUInt(33, 1), new ImGearRationalUInt(52, 1), new ImGearRationalUInt(1, 2) };
            written.AltitudeReference = ImGearEXIFGPSAltitudeReference.BelowSeaLevel;

            ImGearEXIFGPSMetadata read = new ImGearEXIFGPSMetadata((ImGearMetadataTree)written.Node.Clone());
            Assert.Equal("S", read.Node.GetTag(ImGearEXIFGPSTagIDs.LatitudeReference));
            Assert.Equal(ImGearEXIFGPSLatitudeReference.South, read.LatitudeReference);
            Assert.Equal(2u, read.Latitude[2].Denominator);
            Assert.Equal(ImGearEXIFGPSAltitudeReference.BelowSeaLevel, read.AltitudeReference);
        }

        [Fact]
        public void UnknownReferenceLetterReadsAsNoValue()
        {
            ImGearEXIFGPSMetadata gps = new ImGearEXIFGPSMetadata();
            gps.Node.SetTag(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.LatitudeReference, "E");

            Assert.Null(gps.LatitudeReference);
        }
    }
}
