using System.IO;
using AssemblyInfo;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.JPEG2K;
using Xunit;

namespace ImageGear.JPEG2K.Tests
{
    /// <summary>
    /// The JPEG 2000 filters: the licence check of their factory, and the filters made directly
    /// (the code the check guards) finding their files through ImGearFileFormats.
    /// </summary>
    public class JPEG2KTests
    {
        [Fact]
        public void CreateJP2FormatIsRefusedWithoutALicence()
        {
            ImGearException error = Assert.Throws<ImGearException>(() => ImGearJPEG2K.CreateJP2Format(""));
            Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, error.ErrorCode);
        }

        [Fact]
        public void RegisteredFiltersDetectJp2CodestreamAndJpxFiles()
        {
            ImGearFileFormats.Filters.Insert(0, Jpeg2000Format.Create());
            ImGearFileFormats.Filters.Insert(0, JpxCodec.Create());
            byte[] jp2 = { 0, 0, 0, 12, 0x6A, 0x50, 0x20, 0x20, 13, 10, 0x87, 10, 0, 0, 0, 20, 0x66, 0x74, 0x79, 0x70, 0x6A, 0x70, 0x32, 0x20 };
            byte[] jpx = (byte[])jp2.Clone();
            jpx[22] = 0x78;
            byte[] codestream = { 0xFF, 0x4F, 0xFF, 0x51, 0, 0 };

            Assert.Equal(ImGearFormats.JPEG2K, ImGearFileFormats.Detect(new MemoryStream(jp2)).ID);
            Assert.Equal(ImGearFormats.JPX, ImGearFileFormats.Detect(new MemoryStream(jpx)).ID);
            Assert.Equal(ImGearFormats.JPEG2K, ImGearFileFormats.Detect(new MemoryStream(codestream)).ID);
            Assert.Null(ImGearFileFormats.Detect(new MemoryStream(new byte[] { 0, 0, 0, 12, 0x6A, 0x50, 0x20, 0x20, 13, 10 })));
        }
    }
}
