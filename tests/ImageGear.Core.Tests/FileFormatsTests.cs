using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Core.Tests
{
    public class FileFormatsTests
    {
        /// <summary>A format of a 4-byte signature, one byte a page width and grey pixels.</summary>
        private sealed class SignatureFilter : KY
        {
            private sealed class Info : HY
            {
                public int Width;
                public long Start;
            }

            private sealed class Settings : CY
            {
            }

            private readonly int signature;

            public SignatureFilter(ImGearFormats format, int signature)
            {
                A = format;
                this.signature = signature;
            }

            public override bool GO(FH stream)
            {
                return stream.RB(4) && stream.JC() == signature;
            }

            public override int TN(FH stream, CY parameters)
            {
                int pages = 0;
                for (long position = 4; position < stream.QB; pages++)
                {
                    stream.SB(position, EZ.A);
                    position += 1 + stream.UB();
                }
                return pages;
            }

            public override CY MO()
            {
                return new Settings();
            }

            public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters)
            {
                long position = 4;
                for (int i = 0; i < pageIndex; i++)
                {
                    stream.SB(position, EZ.A);
                    position += 1 + stream.UB();
                }
                stream.SB(position, EZ.A);
                return new Info { Width = stream.UB(), Start = position + 1 };
            }

            public override ImGearRasterPage RO(HY info)
            {
                return new ImGearRasterPage(((Info)info).Width, 1, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            }

            public override void QO(ImGearRasterPage page, FH stream, HY info)
            {
                stream.SB(((Info)info).Start, EZ.A);
                stream.VB((byte[])page.DIB.GetRaster(0).Content, 0, page.DIB.Width);
            }

            public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters)
            {
                if (stream.QB == 0)
                {
                    stream.XB(signature);
                }
                stream.SB(0, EZ.C);
                stream.XB((byte)page.DIB.Width);
                stream.XB((byte[])page.DIB.GetRaster(0).Content, 0, page.DIB.Width);
            }
        }

        [Fact]
        public void RegistryFindsTheReadingFilterAndSavesThroughTheChosenFormat()
        {
            ImGearFileFormats.Filters.Add(new SignatureFilter(ImGearFormats.PBM, 0x11111111));
            ImGearFileFormats.Filters.Add(new SignatureFilter(ImGearFormats.BMP, 0x22222222));
            ImGearRasterPage page = new ImGearRasterPage(3, 1, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            ((byte[])page.DIB.GetRaster(0).Content)[2] = 77;

            MemoryStream stream = new MemoryStream();
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
            ImGearFileFormats.SavePage(page, stream, 1, ImGearSavingModes.APPEND, ImGearSavingFormats.BMP);

            stream.Position = 0;
            Assert.Equal(ImGearFormats.BMP, ImGearFileFormats.Detect(stream).ID);
            Assert.Equal(2, ImGearFileFormats.GetPageCount(stream, null));
            ImGearPage loaded = ImGearFileFormats.LoadPage(stream, 1);
            Assert.Equal(77, ((byte[])loaded.DIB.GetRaster(0).Content)[2]);

            ImGearException unknown = Assert.Throws<ImGearException>(() => ImGearFileFormats.LoadPage(new MemoryStream(new byte[8]), 0));
            Assert.Equal(ImGearErrorCodes.INVALID_FORMAT, unknown.ErrorCode);
        }
    }
}
