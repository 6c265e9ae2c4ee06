/*
 * Reads, decodes and describes a 1-bit raster format whose files begin with two bytes of 220, and
 * hands saving off to a shared routine. GO checks those two magic bytes. OO then reads the fixed
 * header into an ImageInfo, along with a black and white palette and an optional metadata tree. RO
 * builds an empty page from that ImageInfo. QO fills the page's DIB from the stream using the
 * header's Encoding byte. The ImageInfo from OO is the state these calls share, and RO and QO cast
 * their argument to it, so they need an object that came from OO.
 */
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    internal class JIB :
        KY
    {
        public JIB()
        {
            // Sets the format id and the three JMB.B lookups before any other member runs.
            this.FP();
        }


        /// <summary>
        /// Returns 1 for every stream and options value, without reading the stream.
        /// </summary>
        public override int TN(
            FH stream,
            CY options)
        {
            return 1;
        }


        public override void QO(
            ImGearRasterPage page,
            FH stream,
            HY imageInfo)
        {
            // The cast fails for any HY that OO did not create.
            ImageInfo info = (ImageInfo)imageInfo;
            ImGearDIB dIB = page.DIB;
            // Encoding 0 or 2 sets num to 2, so bzip is true. Any other value, such as 1, leaves
            // bzip false.
            int num = 1;
            if (info.Header.Encoding == 0 || info.Header.Encoding == 2)
            {
                num = 2;
            }
            bool bzip  = num != 1;
            XZB decoder = new XZB(bzip, false);
            byte encoding = info.Header.Encoding;
            // Only Encoding 2 takes the L path. Encodings 0 and 1 both use M, differing only in
            // bzip. Both paths decode Height rows into the page's DIB.
            if (encoding != 2)
            {
                decoder.M(stream, 0, dIB, (int)info.Header.Height, 0);
            }
            else
            {
                decoder.L(stream, 0, dIB, (int)info.Header.Height, 0, false, false, false);
            }
        }


        public override HY OO(
            FH stream,
            int pageIndex,
            bool readMetadata,
            CY options)
        {
            // Sets the stream's read mode before the first header field is read. Every HC, UB and
            // JC call below depends on it.
            stream.FC = XY.A;
            ImageInfo info = new ImageInfo();
            // Fields are read in the exact order of FileHeader, with Height before Width.
            // Reordering these calls would shift every field after the change.
            info.Header.Magic = stream.HC();
            info.Header.Word1 = stream.HC();
            info.Header.Word2 = stream.HC();
            info.Header.Height = stream.HC();
            info.Header.Width = stream.HC();
            info.Header.Word5 = stream.HC();
            info.Header.Byte1 = stream.UB();
            info.Header.Encoding = stream.UB();
            info.Header.Word6 = stream.HC();
            info.Header.Word7 = stream.HC();
            info.Header.Word8 = stream.HC();
            info.Header.Word9 = stream.HC();
            info.Header.Word10 = stream.HC();
            info.Header.Word11 = stream.HC();
            info.Header.Word12 = stream.HC();
            info.Header.LongValue = stream.JC();
            // The last 480 bytes of the header form the raw Text block, kept as bytes here.
            info.Header.Text = stream.PC(480);
            // Index 0 is black (0,0,0) and index 1 is white (255,255,255), so pixel value 1
            // displays as white.
            info.YL = new ImGearRGBQuad[2];
            info.YL[0].Red = info.YL[0].Green = info.YL[0].Blue = 0;
            info.YL[1].Red = info.YL[1].Green = info.YL[1].Blue = byte.MaxValue;
            info.YL[0].Reserved = info.YL[1].Reserved = 0;
            if (readMetadata)
            {
                // Each header field except Magic, Height, Width and Text is stored as a leaf with
                // its own numeric id and native type. The leaves go in id order, not field order.
                // Text is added as the value converted by NQ.E. The tree is attached to the page
                // later in RO.
                info.WL = new ImGearMetadataTree((ImGearMetadataFormats)33, 33);
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1104, info.Header.Word5, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1114, info.Header.LongValue, (ImGearNativeDataTypes)6, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1106, info.Header.Encoding, (ImGearNativeDataTypes)2, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1105, info.Header.Byte1, (ImGearNativeDataTypes)2, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1107, info.Header.Word6, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1111, info.Header.Word10, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1110, info.Header.Word9, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1115, NQ.E(info.Header.Text.Length, info.Header.Text, 0), (ImGearNativeDataTypes)8, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1109, info.Header.Word8, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1108, info.Header.Word7, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1101, info.Header.Word2, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1100, info.Header.Word1, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1113, info.Header.Word12, (ImGearNativeDataTypes)4, false));
                info.WL.Children.Add(new ImGearMetadataLeaf((ImGearMetadataFormats)33, 1112, info.Header.Word11, (ImGearNativeDataTypes)4, false));
            }
            return info;
        }


        public override FX DP(
            ImGearRasterPage page,
            CY options,
            ImGearCompressions compression,
            ImGearSaveOptions saveOptions,
            bool flag)
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            // The list holds one MX entry, built with color space id 3 and 1, and it is the only
            // input besides the page that ACB.U gets to shape the saved data.
            int index = arrayList.Add(new MX((ImGearColorSpaceIDs)3, 1, 0, null));
            FX m = ACB.U(page, arrayList, saveOptions, flag);
            return m;
        }


        public override bool GO(
            FH stream)
        {
            // If RB rejects a 2-byte check, the stream is reported as not this format without
            // reading anything.
            if (!stream.RB(2L))
            {
                return false;
            }
            byte[] magic = stream.PC(2);
            // Both bytes must be 220. A file starting with 220 then any other byte is rejected.
            return magic[0] == 220 && magic[1] == 220;
        }


        public override CY MO()
        {
            FormatOptions formatOptions = new FormatOptions();
            return formatOptions;
        }


        public override ImGearRasterPage RO(
            HY imageInfo)
        {
            ImageInfo info = (ImageInfo)imageInfo;
            // The page has a single channel of 1 bit. Width and Height are widened from the signed
            // short header fields.
            int[] bpp = new int[1] { 1 };
            ImGearRasterPage imGearRasterPage = new ImGearRasterPage((int)info.Header.Width, (int)info.Header.Height, new ImGearColorSpace((ImGearColorSpaceIDs)2), bpp, false);
            ImGearResolution imGearResolution = new ImGearResolution((ImGearResolutionUnits)1);
            // Resolution is set to 0/1 on both axes in unit 1.
            imGearResolution.XNumerator = (imGearResolution.YNumerator = 0);
            imGearResolution.XDenominator = (imGearResolution.YDenominator = 1);
            imGearRasterPage.DIB.ImageResolution = imGearResolution;
            imGearRasterPage.Metadata.Child = info.WL;
            return imGearRasterPage;
        }


        public override void BP(
            ImGearRasterPage page,
            FH stream,
            int pageIndex,
            ImGearCompressions compression,
            ImGearSavingModes savingMode,
            ImGearSaveOptions saveOptions,
            CY options)
        {
        }


        private void FP()
        {
            // B and C are both set from the same lookup, 3731, while D uses 3736.
            this.A = (ImGearFormats)33;
            B = JMB.B(3731);
            C = JMB.B(3731);
            D = JMB.B(3736);
        }


        public class ImageInfo :
            HY
        {
            public FileHeader Header;

            public override ImGearCompressions VL
            {
                get
                {
                    // Encoding 2, the value that sends QO down the L path, reports compression 3.
                    // Every other encoding reports 4.
                    if (this.Header.Encoding == 2)
                    {
                        return (ImGearCompressions)3;
                    }
                    return (ImGearCompressions)4;
                }
            }
        }

        public class FormatOptions :
            CY
        {
        }


        /// <summary>
        /// Field order and sizes mirror the read order in OO, so a new field must be placed here
        /// and read at the matching point there.
        /// </summary>
        public struct FileHeader
        {
            public short Magic;
            public short Word1;
            public short Word2;
            public short Height;
            public short Width;
            public short Word5;
            public byte Byte1;
            public byte Encoding;
            public short Word6;
            public short Word7;
            public short Word8;
            public short Word9;
            public short Word10;
            public short Word11;
            public short Word12;
            public int LongValue;
            public byte[] Text;
        }
    }
}
