using ImageGear.Core;
using ImageGear.Formats.IPTC;
using Xunit;

namespace ImageGear.Metadata.Tests
{
    /// <summary>
    /// IPTC datasets written through the IPTC view into the records of its metadata tree, and
    /// read back by a new view over a copy of that tree.
    /// </summary>
    public class IPTCMetadataTests
    {
        [Fact]
        public void DatasetsAreReadBackFromTheirRecords()
        {
            ImGearIPTCMetadata written = new ImGearIPTCMetadata();
            written.ModelVersion = 4;
            written.ObjectName = "Chest X-ray";
            written.Keywords = new[] { "thorax", "PA" };
            written.MaxSubfileSize = 1048576;

            ImGearIPTCMetadata read = new ImGearIPTCMetadata((ImGearMetadataTree)written.Node.Clone());
            Assert.Equal((ushort)4, read.ModelVersion);
            Assert.Equal("Chest X-ray", read.ObjectName);
            Assert.Equal(new[] { "thorax", "PA" }, read.Keywords);
            Assert.Equal(1048576UL, read.MaxSubfileSize);
        }

        [Fact]
        public void ObjectCycleBothIsReadBack()
        {
            ImGearIPTCMetadata written = new ImGearIPTCMetadata();
            written.ObjectCycle = ImGearIPTCObjectCycle.Both;

            ImGearIPTCMetadata read = new ImGearIPTCMetadata((ImGearMetadataTree)written.Node.Clone());
            Assert.Equal(ImGearIPTCObjectCycle.Both, read.ObjectCycle);
        }

        [Fact]
        public void StereoAudioTypeIsReadBack()
        {
            ImGearIPTCMetadata written = new ImGearIPTCMetadata();
            written.AudioType = new ImGearIPTCAudioType { ChannelMode = ImGearIPTCAudioChannelMode.Stereo, ContentType = ImGearIPTCAudioContentType.Actuality };

            ImGearIPTCAudioType? read = new ImGearIPTCMetadata((ImGearMetadataTree)written.Node.Clone()).AudioType;
            Assert.Equal(ImGearIPTCAudioChannelMode.Stereo, read.Value.ChannelMode);
            Assert.Equal(ImGearIPTCAudioContentType.Actuality, read.Value.ContentType);
        }

        [Fact]
        public void AudioTypeTextTakesAChannelDigitAndRefusesALetter()
        {
            Assert.Null(ImGearIPTCAudioType.FromString("TA"));

            ImGearIPTCAudioType textOnly = (ImGearIPTCAudioType)ImGearIPTCAudioType.FromString("0T");
            Assert.Equal(ImGearIPTCAudioChannelMode.NoObjectdata, textOnly.ChannelMode);
            Assert.Equal(ImGearIPTCAudioContentType.TextOnly, textOnly.ContentType);
        }

        [Fact]
        public void ClearingADatasetAddsNoRecord()
        {
            ImGearIPTCMetadata iptc = new ImGearIPTCMetadata();
            iptc.ObjectName = null;

            Assert.Equal(0, iptc.Node.Children.Count);
            Assert.Null(iptc.ObjectName);
        }
    }
}
