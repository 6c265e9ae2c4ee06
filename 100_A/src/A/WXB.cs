using System;
using System.IO;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>
    /// Photoshop image resource blocks, as the JPEG APP13 segment and TIFF tag 34377 hold them:
    /// each block is the signature "8BIM", a 16-bit id, an even-padded Pascal name, a 32-bit size
    /// and the even-padded data. In the metadata tree each block is a byte leaf tagged with its id
    /// and named with its name.
    /// </summary>
    internal static class WXB
    {
        private static readonly byte[] Signature = { 0x38, 0x42, 0x49, 0x4D };

        /// <summary>The resolution information resource.</summary>
        private const int ResolutionInfo = 0x03ED;

        /// <summary>
        /// Reads the blocks in the next length bytes of stream into a tree of format and tag; the
        /// stream is read big-endian and stops at the first bytes that are no block.
        /// </summary>
        public static ImGearMetadataTree F(FH stream, ImGearMetadataFormats format, int tag, int length)
        {
            ImGearMetadataTree tree = new ImGearMetadataTree(format, tag);
            XY byteOrder = stream.FC;
            stream.FC = XY.B;
            long end = stream.PB + length;
            try
            {
                while (stream.PB + 12 <= end)
                {
                    byte[] signature = stream.PC(4);
                    if (signature[0] != Signature[0] || signature[1] != Signature[1] || signature[2] != Signature[2] || signature[3] != Signature[3])
                    {
                        break;
                    }
                    int id = (ushort)stream.HC();
                    int nameLength = stream.UB();
                    byte[] name = stream.PC(nameLength);
                    if ((nameLength & 1) == 0)
                    {
                        stream.UB();
                    }
                    int size = stream.JC();
                    if (size < 0 || stream.PB + size > end)
                    {
                        break;
                    }
                    byte[] data = stream.PC(size);
                    if ((size & 1) != 0 && stream.PB < end)
                    {
                        stream.UB();
                    }
                    tree.Children.Add(new ImGearMetadataLeaf(format, id, data, ImGearNativeDataTypes.BYTE, false, System.Text.Encoding.ASCII.GetString(name)));
                }
            }
            catch (IOException)
            {
            }
            stream.FC = byteOrder;
            return tree;
        }

        /// <summary>Writes the byte leaves of tree as blocks; an empty array when there are none.</summary>
        public static byte[] Q(ImGearMetadataTree tree)
        {
            MemoryStream output = new MemoryStream();
            foreach (ImGearMetadataNode node in tree.Children)
            {
                ImGearMetadataLeaf leaf = node as ImGearMetadataLeaf;
                byte[] data = leaf == null ? null : leaf.Data as byte[];
                if (data == null)
                {
                    continue;
                }
                byte[] name = System.Text.Encoding.ASCII.GetBytes(leaf.Name ?? string.Empty);
                int nameLength = Math.Min(name.Length, 255);
                output.Write(Signature, 0, 4);
                output.WriteByte((byte)(leaf.Tag >> 8));
                output.WriteByte((byte)leaf.Tag);
                output.WriteByte((byte)nameLength);
                output.Write(name, 0, nameLength);
                if ((nameLength & 1) == 0)
                {
                    output.WriteByte(0);
                }
                output.WriteByte((byte)(data.Length >> 24));
                output.WriteByte((byte)(data.Length >> 16));
                output.WriteByte((byte)(data.Length >> 8));
                output.WriteByte((byte)data.Length);
                output.Write(data, 0, data.Length);
                if ((data.Length & 1) != 0)
                {
                    output.WriteByte(0);
                }
            }
            return output.ToArray();
        }

        /// <summary>
        /// Sets the resolution information block of tree to resolution (16.16 fixed point, per
        /// inch or per centimetre); a resolution of no physical unit leaves the tree as it is.
        /// </summary>
        public static void D(ImGearMetadataTree tree, IImGearResolution resolution)
        {
            if (tree == null || resolution == null || resolution.XDenominator == 0 || resolution.YDenominator == 0)
            {
                return;
            }
            int unit;
            double scale;
            switch (resolution.Units)
            {
                case ImGearResolutionUnits.INCHES:
                    unit = 1;
                    scale = 1.0;
                    break;
                case ImGearResolutionUnits.CENTIMETERS:
                    unit = 2;
                    scale = 1.0;
                    break;
                case ImGearResolutionUnits.METERS:
                    unit = 2;
                    scale = 0.01;
                    break;
                default:
                    return;
            }
            byte[] data = new byte[16];
            WriteFixed(data, 0, scale * resolution.XNumerator / resolution.XDenominator);
            data[5] = (byte)unit;
            data[7] = 1;
            WriteFixed(data, 8, scale * resolution.YNumerator / resolution.YDenominator);
            data[13] = (byte)unit;
            data[15] = 1;
            ImGearMetadataLeaf leaf = tree.Children.LookUpLeaf(ResolutionInfo);
            if (leaf != null)
            {
                leaf.Data = data;
            }
            else
            {
                tree.Children.Add(new ImGearMetadataLeaf(tree.Format, ResolutionInfo, data, ImGearNativeDataTypes.BYTE, false, string.Empty));
            }
        }

        private static void WriteFixed(byte[] data, int offset, double value)
        {
            int fixedValue = (int)Math.Round(value * 65536.0);
            data[offset] = (byte)(fixedValue >> 24);
            data[offset + 1] = (byte)(fixedValue >> 16);
            data[offset + 2] = (byte)(fixedValue >> 8);
            data[offset + 3] = (byte)fixedValue;
        }
    }
}
