namespace A
{
    using System;
    using System.Collections;

    using ImageGear.Core;
    using ImageGear.Formats;

    /// <summary>
    /// The PSD filter: reads the composite image of a Photoshop document and writes a page as a
    /// document without layers. Version 1 is PSD; PsbFormat reads and writes version 2, the large
    /// document (PSB), through the same code, whose lengths of the layer section and of the
    /// PackBits rows are twice as wide. Bitmap, grayscale, duotone, indexed, RGB, CMYK and Lab
    /// documents of 1, 8 or 16 bits are read, grayscale, RGB and CMYK pages written, raw or
    /// with PackBits rows.
    /// </summary>
    internal class PsdFormat : KY
    {
        #region Helper Classes
        private class PsdHeader : HY
        {
            public int Version;
            public int Channels;
            public int Height;
            public int Width;
            public int Depth;
            public int Mode;
            public int Compression;
            public ImGearRGBQuad[] Palette;
            public long DataOffset;

            public override ImGearCompressions VL
            {
                get
                {
                    if (Compression == 1)
                        return ImGearCompressions.PACKBITS;
                    else
                        return ImGearCompressions.NONE;
                }
            }
        }

        private class PsdSaveState : CY
        {
        }
        #endregion

        #region construction, destruction and initialization
        public PsdFormat()
            : base()
        {
            FP();
        }

        /// <summary>
        /// Sets class properties</summary>
        internal virtual void FP()
        {
            A = ImGearFormats.PSD;
            B = "psd";
            C = "pspk";
            D = "pszp";
        }
        #endregion

        #region public methods
        /// <summary>
        /// A PSD file starts with the "8BPS" signature and version 1.
        /// </summary>
        public override bool GO(FH io)
        {
            var result = false;
            if (io.RB(4L))
            {
                var array = io.PC(6);
                if (array[0] == '8' && array[1] == 'B' && array[2] == 'P' && array[3] == 'S' && array[5] == 1)
                {
                    result = true;
                }
            }
            return result;
        }

        public override int TN(FH stream, CY state)
        {
            return 1;
        }

        public override CY MO()
        {
            return new PsdSaveState();
        }

        /// <summary>
        /// The header, the palette of an indexed document, and the place of the composite image:
        /// the image resources and the layer section are skipped.
        /// </summary>
        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY state)
        {
            PsdHeader header = new PsdHeader();
            stream.FC = XY.B;
            stream.SB(0, EZ.A);
            stream.PC(4);
            header.Version = (ushort)stream.HC();
            stream.PC(6);
            header.Channels = (ushort)stream.HC();
            header.Height = stream.JC();
            header.Width = stream.JC();
            header.Depth = (ushort)stream.HC();
            header.Mode = (ushort)stream.HC();

            long colorModeLength = (uint)stream.JC();
            long next = stream.PB + colorModeLength;
            if (header.Mode == 2 && colorModeLength >= 768)
            {
                byte[] table = stream.PC(768);
                header.Palette = new ImGearRGBQuad[256];
                for (int i = 0; i < 256; i++)
                {
                    header.Palette[i].Red = table[i];
                    header.Palette[i].Green = table[256 + i];
                    header.Palette[i].Blue = table[512 + i];
                }
            }
            stream.SB(next, EZ.A);
            long resourcesLength = (uint)stream.JC();
            stream.SB(resourcesLength, EZ.B);
            long layersLength = (uint)stream.JC();
            if (header.Version == 2)
            {
                layersLength = (layersLength << 32) | (uint)stream.JC();
            }
            stream.SB(layersLength, EZ.B);
            header.Compression = (ushort)stream.HC();
            if (header.Compression > 1)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED);
            }
            header.DataOffset = stream.PB;
            return header;
        }

        public override ImGearRasterPage RO(HY headerInfo)
        {
            PsdHeader header = (PsdHeader)headerInfo;
            ImGearColorSpaceIDs colorSpace;
            int channels;
            switch (header.Mode)
            {
                case 0:
                case 2:
                    colorSpace = ImGearColorSpaceIDs.I;
                    channels = 1;
                    break;
                case 1:
                case 8:
                    colorSpace = header.Channels > 1 ? ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha : ImGearColorSpaceIDs.Gy;
                    channels = header.Channels > 1 ? 2 : 1;
                    break;
                case 3:
                    colorSpace = header.Channels > 3 ? ImGearColorSpaceIDs.RGBA : ImGearColorSpaceIDs.RGB;
                    channels = header.Channels > 3 ? 4 : 3;
                    break;
                case 4:
                    colorSpace = ImGearColorSpaceIDs.CMYK;
                    channels = 4;
                    break;
                case 9:
                    colorSpace = ImGearColorSpaceIDs.LAB;
                    channels = 3;
                    break;
                default:
                    ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FILE_FORMAT);
                    return null;
            }
            if (header.Channels < channels || (header.Depth != 1 && header.Depth != 8 && header.Depth != 16) || (header.Depth == 1) != (header.Mode == 0))
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_FILE_FORMAT);
            }
            int[] depths = new int[channels];
            for (int i = 0; i < channels; i++)
            {
                depths[i] = header.Depth;
            }
            return new ImGearRasterPage(header.Width, header.Height, new ImGearColorSpace(colorSpace), depths, false);
        }

        /// <summary>
        /// The composite image is planar: every row of the first channel, then of the next. In a
        /// bitmap document a set bit is black; CMYK samples are stored inverted.
        /// </summary>
        public override void QO(ImGearRasterPage page, FH stream, HY headerInfo)
        {
            PsdHeader header = (PsdHeader)headerInfo;
            ImGearDIB dib = page.DIB;
            int channels = dib.ChannelCount;
            int rowBytes = header.Depth == 1 ? (header.Width + 7) / 8 : header.Width * header.Depth / 8;
            byte[] row = new byte[rowBytes];
            stream.FC = XY.B;
            stream.SB(header.DataOffset, EZ.A);
            long[] rowStarts = null;
            if (header.Compression == 1)
            {
                rowStarts = new long[header.Channels * header.Height];
                long position = header.DataOffset + rowStarts.Length * (header.Version == 2 ? 4 : 2);
                for (int i = 0; i < rowStarts.Length; i++)
                {
                    rowStarts[i] = position;
                    position += header.Version == 2 ? (uint)stream.JC() : (ushort)stream.HC();
                }
            }
            if (header.Mode == 0)
            {
                dib.Palette = new ImGearRGBQuad[2];
                dib.Palette[0].Red = dib.Palette[0].Green = dib.Palette[0].Blue = 255;
            }
            else if (header.Palette != null)
            {
                dib.Palette = header.Palette;
            }
            for (int channel = 0; channel < channels; channel++)
            {
                for (int y = 0; y < header.Height; y++)
                {
                    if (rowStarts != null)
                    {
                        stream.SB(rowStarts[channel * header.Height + y], EZ.A);
                        new XJ(XY.B, true, false).DB(stream, row, 0, rowBytes);
                    }
                    else
                    {
                        stream.VB(row, 0, rowBytes);
                    }
                    ImGearArrayRef raster = dib.GetRaster(y);
                    if (header.Depth == 1)
                    {
                        WN.R(row, 0, (int[])raster.Content, header.Width);
                        continue;
                    }
                    for (int x = 0; x < header.Width; x++)
                    {
                        int value = header.Depth == 16 ? row[2 * x] << 8 | row[2 * x + 1] : row[x];
                        if (header.Mode == 4)
                        {
                            value = (1 << header.Depth) - 1 - value;
                        }
                        SK.R(raster.Content, raster.Offset + x * channels + channel, value);
                    }
                }
            }
        }

        public override FX DP(ImGearRasterPage page, CY saveState, ImGearCompressions compression, ImGearSaveOptions options, bool convert)
        {
            switch (compression)
            {
                case ImGearCompressions.AUTO:
                case ImGearCompressions.NONE:
                case ImGearCompressions.PACKBITS:
                case ImGearCompressions.RLE:
                    ArrayList ws = new ArrayList();
                    ws.Add(new MX(ImGearColorSpaceIDs.Gy, 8, 0, null));
                    ws.Add(new MX(ImGearColorSpaceIDs.Gy, 16, 0, null));
                    ws.Add(new MX(ImGearColorSpaceIDs.RGB, 8, 0, null));
                    ws.Add(new MX(ImGearColorSpaceIDs.RGB, 16, 0, null));
                    ws.Add(new MX(ImGearColorSpaceIDs.RGBA, 8, 0, null));
                    ws.Add(new MX(ImGearColorSpaceIDs.CMYK, 8, 0, null));
                    return ACB.U(page, ws, options, convert);
                default:
                    return null;
            }
        }

        public override void BP(ImGearRasterPage page, FH io, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode,
          ImGearSaveOptions options, CY progress)
        {
            XU(page, io, pageNumber, compression, savingMode, options, progress, 1);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Writes the page as a document of the given version with no colour mode data, image
        /// resources or layers, the composite image raw or, for PackBits and RLE, as PackBits rows
        /// after the table of their lengths.
        /// </summary>
        protected void XU(ImGearRasterPage page, FH io, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode,
          ImGearSaveOptions options, CY progress, int version)
        {
            using (FX dib = DP(page, progress, compression, options))
            {
                if (dib == null)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED);
                }
                ImGearColorSpaceIDs colorSpace = dib.A.Value;
                int channels = dib.C.Length;
                int depth = dib.C[0];
                int mode = colorSpace == ImGearColorSpaceIDs.Gy ? 1 : colorSpace == ImGearColorSpaceIDs.CMYK ? 4 : 3;
                bool packBits = compression == ImGearCompressions.PACKBITS || compression == ImGearCompressions.RLE;
                int width = page.DIB.Width;
                int height = page.DIB.Height;

                io.FC = XY.B;
                io.XB(new byte[] { (byte)'8', (byte)'B', (byte)'P', (byte)'S' });
                io.XB((short)version);
                io.XB(new byte[6]);
                io.XB((short)channels);
                io.XB(height);
                io.XB(width);
                io.XB((short)depth);
                io.XB((short)mode);
                io.XB(0);
                io.XB(0);
                io.XB(new byte[version == 2 ? 8 : 4]);
                io.XB((short)(packBits ? 1 : 0));

                long tableStart = io.PB;
                int[] rowLengths = new int[channels * height];
                if (packBits)
                {
                    io.XB(new byte[rowLengths.Length * (version == 2 ? 4 : 2)]);
                }
                byte[] row = new byte[width * depth / 8];
                MQ encoder = new MQ();
                for (int channel = 0; channel < channels; channel++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        ImGearArrayRef raster = dib.K(page.DIB, y, dib);
                        for (int x = 0; x < width; x++)
                        {
                            int value = Convert.ToInt32(raster.Content.GetValue(raster.Offset + x * channels + channel)) & ((1 << depth) - 1);
                            if (mode == 4)
                            {
                                value = (1 << depth) - 1 - value;
                            }
                            if (depth == 16)
                            {
                                row[2 * x] = (byte)(value >> 8);
                                row[2 * x + 1] = (byte)value;
                            }
                            else
                            {
                                row[x] = (byte)value;
                            }
                        }
                        if (packBits)
                        {
                            long start = io.PB;
                            encoder.P(io, row, 0, row.Length);
                            rowLengths[channel * height + y] = (int)(io.PB - start);
                        }
                        else
                        {
                            io.XB(row);
                        }
                    }
                }
                if (packBits)
                {
                    long end = io.PB;
                    io.SB(tableStart, EZ.A);
                    foreach (int length in rowLengths)
                    {
                        if (version == 2)
                            io.XB(length);
                        else
                            io.XB((short)length);
                    }
                    io.SB(end, EZ.A);
                }
            }
        }
        #endregion
    }
}
