using ImageGear.Core;
using ImageGear.Formats.XMP;
using ImageGear.Formats.XMP.DublinCore;
using ImageGear.Formats.XMP.DynamicMedia;
using ImageGear.Formats.EXIF;
using ImageGear.Formats.XMP.EXIF;
using ImageGear.Formats.XMP.EXIFAux;
using Xunit;

namespace ImageGear.Metadata.Tests
{
    /// <summary>
    /// Typed XMP values written through a schema view into its metadata tree, and read back by a
    /// new view over a copy of that tree.
    /// </summary>
    public class XMPMetadataTests
    {
        [Fact]
        public void TextValueIsReadBackFromTheTree()
        {
            ImGearEXIFAuxXMPMetadata written = new ImGearEXIFAuxXMPMetadata();
            written.Lens = new ImGearXMPString("24-70mm");

            ImGearEXIFAuxXMPMetadata read = new ImGearEXIFAuxXMPMetadata((ImGearMetadataTree)written.Node.Clone());
            Assert.Equal("24-70mm", read.Lens.Value);

            read.Lens = null;
            Assert.Null(read.Lens);
        }

        [Fact]
        public void StringBagKeepsItsItemsInOrder()
        {
            ImGearDublinCoreXMPMetadata written = new ImGearDublinCoreXMPMetadata();
            ImGearXMPBag<ImGearXMPString> subject = new ImGearXMPBag<ImGearXMPString>();
            subject.Add(new ImGearXMPString("x-ray"));
            subject.Add(new ImGearXMPString("chest"));
            written.Subject = subject;

            ImGearDublinCoreXMPMetadata read = new ImGearDublinCoreXMPMetadata((ImGearMetadataTree)written.Node.Clone());
            Assert.Equal(new[] { "x-ray", "chest" }, new[] { read.Subject[0].Value, read.Subject[1].Value });
        }

        [Fact]
        public void LanguageAlternativeKeepsEachLanguage()
        {
            ImGearDublinCoreXMPMetadata written = new ImGearDublinCoreXMPMetadata();
            ImGearXMPLangAlt rights = new ImGearXMPLangAlt();
            rights.Default = "Clinic";
            rights.EnglishUnitedStates = "Clinic (US)";
            written.Rights = rights;

            ImGearXMPLangAlt read = new ImGearDublinCoreXMPMetadata((ImGearMetadataTree)written.Node.Clone()).Rights;
            Assert.Equal("Clinic", read.Default);
            Assert.Equal("Clinic (US)", read.EnglishUnitedStates);
        }

        [Fact]
        public void ClearedFrameSizeIsRemovedFromTheTree()
        {
            ImGearDynamicMediaXMPMetadata written = new ImGearDynamicMediaXMPMetadata();
            ImGearXMPDimensions size = new ImGearXMPDimensions();
            size.Width = new ImGearXMPReal(640);
            size.Height = new ImGearXMPReal(480);
            written.VideoFrameSize = size;
            written.VideoFrameSize = null;

            Assert.Null(new ImGearDynamicMediaXMPMetadata((ImGearMetadataTree)written.Node.Clone()).VideoFrameSize);
        }

        [Fact]
        public void NumberAndFlagValuesAreReadBackFromTheTree()
        {
            ImGearDynamicMediaXMPMetadata written = new ImGearDynamicMediaXMPMetadata();
            written.AudioSampleRate = new ImGearXMPInteger(48000);
            ImGearDynamicMediaXMPMetadata other = new ImGearDynamicMediaXMPMetadata();
            other.Loop = new ImGearXMPBoolean(true);

            Assert.Equal(48000, new ImGearDynamicMediaXMPMetadata((ImGearMetadataTree)written.Node.Clone()).AudioSampleRate.Value);
            Assert.True(new ImGearDynamicMediaXMPMetadata((ImGearMetadataTree)other.Node.Clone()).Loop.Value);
        }
    }
}
