/*
 * Converts one line of pixels between a WPF pixel format and the ImGear pixel layout. A caller
 * picks a processor through a GetPixelArrayProcessor overload and then calls ProcessPixelLines
 * once per line. Each processor that transforms data copies the source into a scratch
 * ImGearPixelArray, changes it, and copies the result out. The WPF-format overload swaps red and
 * blue for Bgr24, Bgra32 and Pbgra32, unpacks 1-, 2- and 4-bit formats to one byte per pixel, and
 * copies all other formats unchanged. The ImGear-entry overload applies the same swap, packs back
 * to 1, 2 or 4 bits, and either copies the line or changes its channel count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImageGear.Core.WPFIntegration;
using System.Windows.Media;
using ImageGear.Core;
using ImageGear.Utilities;
using ImageGear.Exceptions;


namespace ImageGear.Formats
{
    internal abstract class ImGearPixelArrayProcessor
    {
        /// <summary>
        /// destLineStep is the line width in pixels. ImGearPixelArrayLineProcessor ignores it; the
        /// other processors size their scratch arrays and loops by it.
        /// </summary>
        public abstract void ProcessPixelLines(ImGearPixelArray imgLine, ImGearPixelArray destImgLine, uint destLineStep);

        /// <summary>
        /// The destination entry's ValueBits is passed as the channel count and its TypeBits as the
        /// depth. For binary formats, only the source BitsPerPixel is used.
        /// </summary>
        public static ImGearPixelArrayProcessor GetPixelArrayProcessor(System.Windows.Media.PixelFormat srcPixelFormat,
            ImGearPixelFormatExchangeTable exchangeTable)
        {
            ImGearPixelFormatEntry entry = exchangeTable.GetDestPixelFormatEntry(srcPixelFormat);

            BitmapType format = GetBitmapType(srcPixelFormat);

            if (format == BitmapType.COLOR)
            {
                return new ImGearPixelArrayRGBAProcessor((uint)entry.ValueBits,
                    (uint)entry.TypeBits);
            }
            else if (format == BitmapType.BINARY)
            {
                // Every BINARY format has 1, 2 or 4 bits per pixel, the three widths that
                // UnpackPixels handles.
                return new ImGearPixelArrayLineLowQuadProcessor((uint)srcPixelFormat.BitsPerPixel);
            }

            return new ImGearPixelArrayLineProcessor((uint)entry.ValueBits,
                (uint)entry.TypeBits);
        }

        /// <summary>
        /// Here the format kind comes from mapping the source entry back to its WPF PixelFormat.
        /// Binary sources are packed using the source entry's TypeBits as bits per pixel. Other
        /// non-color sources are copied unchanged when source and destination have the same
        /// ValueBits; otherwise channels are copied up to the smaller count.
        /// </summary>
        public static ImGearPixelArrayProcessor GetPixelArrayProcessor(ImGearPixelFormatEntry srcPixelFormat,
            ImGearPixelFormatExchangeTable exchangeTable)
        {
            ImGearPixelFormatEntry entry = exchangeTable.GetDestPixelFormatEntry(srcPixelFormat);
            BitmapType srcFormat = GetBitmapType(exchangeTable.GetPixelFormatByEntry(srcPixelFormat));

            if (srcFormat == BitmapType.COLOR)
                return new ImGearPixelArrayRGBAProcessor((uint)entry.ValueBits, (uint)entry.TypeBits);

            if (srcFormat == BitmapType.BINARY)
                return new ImGearPixelArrayLineHiQuadProcessor((uint)srcPixelFormat.TypeBits);

            if (srcPixelFormat.ValueBits == entry.ValueBits)
                return new ImGearPixelArrayLineProcessor((uint)srcPixelFormat.ValueBits, (uint)srcPixelFormat.TypeBits);

            return new ImGearPixelArrayChannelProcessor((uint)srcPixelFormat.ValueBits, (uint)entry.ValueBits, (uint)srcPixelFormat.TypeBits);
        }

        /// <summary>
        /// Returns the bytes in a line of width pixels, padded to a multiple of 4 bytes: the bits
        /// are rounded up to a multiple of 32 and then divided by 8. Example: width 10 at 1 bit is
        /// (10 + 31) &amp; ~31 = 32 bits, or 4 bytes; width 33 gives 64 bits, or 8 bytes; width 10
        /// at 24 bits gives 240, rounded to 256 bits, or 32 bytes. The product is computed in uint
        /// and wraps above 4294967295 bits.
        /// </summary>
        internal static uint CalcPixelStep(uint width, uint bitsPerPixel)
        {
            uint tmp = bitsPerPixel * width;

            //we need in number of bits after alignment to 4 bytes (32 bit) boundaries
            uint bitPixelStep = (uint)((tmp + (MAX_DWORD_ALIGN - 1)) & DWORD_ALIGN_MASK);

            return bitPixelStep >> (int)MAX_DWORD_POWER;
        }

        /// <summary>
        /// Sorts WPF formats into those that need a red/blue swap, the packed 1-, 2- and 4-bit
        /// ones, and all others, such as Bgr32 and 8-bit gray or indexed.
        /// </summary>
        private static BitmapType GetBitmapType(System.Windows.Media.PixelFormat srcPixelFormat)
        {
            if ((PixelFormats.Bgr24 == srcPixelFormat) ||
                 (PixelFormats.Bgra32 == srcPixelFormat) ||
                 (PixelFormats.Pbgra32 == srcPixelFormat))
                return BitmapType.COLOR;

            if ((PixelFormats.BlackWhite == srcPixelFormat) ||
                (PixelFormats.Indexed1 == srcPixelFormat) ||
                (PixelFormats.Indexed2 == srcPixelFormat) ||
                (PixelFormats.Indexed4 == srcPixelFormat) ||
                (PixelFormats.Gray2 == srcPixelFormat) ||
                (PixelFormats.Gray4 == srcPixelFormat))
                return BitmapType.BINARY;

            return BitmapType.OTHER;
        }

        //align to 32 bit (4 byte) boundaries
        protected internal const uint MAX_DWORD_ALIGN = 32;

        //mask to calculate alignment for MAX_DWORD_ALIGN
        protected internal const ulong DWORD_ALIGN_MASK = unchecked((ulong)(-32));

        //power to calculate alignment for MAX_DWORD_ALIGN
        protected internal const uint MAX_DWORD_POWER = 3;

        private enum BitmapType { OTHER = 0, COLOR = 1, BINARY = 2 };
}

    /// <summary>
    /// Passes the line through with no change.
    /// </summary>
    internal class ImGearPixelArrayLineProcessor : ImGearPixelArrayProcessor
    {
        private uint m_bytesPerLine;

        public ImGearPixelArrayLineProcessor(uint srcWidth, uint destWidth)
        {
            m_bytesPerLine = destWidth * srcWidth;
        }

        ~ImGearPixelArrayLineProcessor()
        {
        }

        /// <summary>
        /// The whole source buffer is copied to the start of the destination, which has to be at
        /// least as large; destLineStep plays no part.
        /// </summary>
        public override void ProcessPixelLines(ImGearPixelArray imgLine, ImGearPixelArray destImgLine, uint destLineStep)
        {
            //No need to process
            imgLine.Data.CopyTo(destImgLine.Data, 0);
        }
    }

    /// <summary>
    /// Swaps channels 0 and 2 of each pixel, turning BGR order into RGB and back; a fourth channel
    /// is left where it is.
    /// </summary>
    internal class ImGearPixelArrayRGBAProcessor : ImGearPixelArrayProcessor
    {
        private uint m_depth;
        private uint m_channels;
        private ImGearPixelArray m_TempImgData;

        public ImGearPixelArrayRGBAProcessor(uint channels, uint depth)
        {
            m_channels = channels;
            m_depth = depth;
        }

        ~ImGearPixelArrayRGBAProcessor()
        {
        }

        public override void ProcessPixelLines(ImGearPixelArray imgLine, ImGearPixelArray destImgLine, uint destLineStep)
        {
            // A new scratch array is made on every call and kept in m_TempImgData, so concurrent
            // calls on one instance share that field.
            BmpDataCreate(destLineStep);
            imgLine.Data.CopyTo(m_TempImgData.Data, 0);
            SwapRedBlue(destLineStep);
            m_TempImgData.Data.CopyTo(destImgLine.Data, 0);
        }

        private void BmpDataCreate(uint width)
        {
            m_TempImgData = new ImGearPixelArray((int)width, (int)m_channels, (int)m_depth);
        }

        private void SwapRedBlue(uint width)
        {
            int nTemp;
            for (int i = 0; i < width; i++)
            {
                // Example: a pixel stored as 10, 20, 30 comes out as 30, 20, 10.
                nTemp = m_TempImgData[i, 0];
                m_TempImgData[i, 0] = m_TempImgData[i, 2];
                m_TempImgData[i, 2] = nTemp;
            }
        }
    }

    /// <summary>
    /// Changes the number of channels per pixel at a fixed depth by copying the channels both
    /// layouts share.
    /// </summary>
    internal class ImGearPixelArrayChannelProcessor : ImGearPixelArrayProcessor
    {
        private uint m_srcBitsPerPixel;
        private uint m_destBitsPerPixel;
        private uint m_depth;
        private ImGearPixelArray m_srcData;
        private ImGearPixelArray m_destData;

        public ImGearPixelArrayChannelProcessor(uint srcChannels, uint destChannels, uint depth)
        {
            // Bits per pixel are stored here and divided by depth later, so a depth of 0 makes
            // CreateTempData throw DivideByZeroException.
            m_srcBitsPerPixel = srcChannels * depth;
            m_destBitsPerPixel = destChannels * depth;
            m_depth = depth;
        }

        ~ImGearPixelArrayChannelProcessor()
        {
        }

        public override void ProcessPixelLines(ImGearPixelArray imgLine, ImGearPixelArray destImgLine, uint destLineStep)
        {
            CreateTempData(destLineStep);
            imgLine.Data.CopyTo(m_srcData.Data, 0);
            CopyChannels(destLineStep);
            m_destData.Data.CopyTo(destImgLine.Data, 0);
        }

        private void CreateTempData(uint width)
        {
            m_srcData = new ImGearPixelArray((int)width, (int)(m_srcBitsPerPixel / m_depth), (int)m_depth);
            m_destData = new ImGearPixelArray((int)width, (int)(m_destBitsPerPixel / m_depth), (int)m_depth);
        }

        private void CopyChannels(uint width)
        {
            // Example: 4 source channels into 3 copies channels 0 to 2 and drops the fourth; 3
            // into 4 leaves the fourth destination channel as the new array holds it.
            uint channels = System.Math.Min(m_srcBitsPerPixel / m_depth, m_destBitsPerPixel / m_depth);

            //copy the channels both formats have
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < channels; j++)
                {
                    m_destData[i, j] = m_srcData[i, j];
                }
            }
        }
    }

    /// <summary>
    /// Unpacks a line of 1-, 2- or 4-bit pixels into one 8-bit value per pixel. Each value is the
    /// raw field (0 to 1, 0 to 3 or 0 to 15), not a scaled gray level.
    /// </summary>
    internal class ImGearPixelArrayLineLowQuadProcessor : ImGearPixelArrayProcessor
    {
        private uint m_bitsPerPixel;
        private ImGearPixelArray m_srcData;
        private ImGearPixelArray m_destData;

        public ImGearPixelArrayLineLowQuadProcessor(uint bitsPerPixel)
        {
            m_bitsPerPixel = bitsPerPixel;
        }

        ~ImGearPixelArrayLineLowQuadProcessor()
        {
        }

        public override void ProcessPixelLines(ImGearPixelArray imgLine, ImGearPixelArray destImgLine, uint destLineStep)
        {
            CreateTempData(destLineStep);
            imgLine.Data.CopyTo(m_srcData.Data, 0);
            UnpackPixels(destLineStep);
            m_destData.Data.CopyTo(destImgLine.Data, 0);
        }

        private void CreateTempData(uint width)
        {
            // Both arrays get width 8-bit slots; the packed source fills only the first ceil(width
            // * bits / 8) of them.
            m_srcData = new ImGearPixelArray((int)width, 1, 8);
            m_destData = new ImGearPixelArray((int)width, 1, 8);
        }

        /// <summary>
        /// Any other bit width writes nothing, so m_destData stays as it was created.
        /// </summary>
        private void UnpackPixels(uint width)
        {
            // Pixels are stored most significant bit first. The byte shifts right one bit per
            // step, so step j reads bit j from the bottom and writes pixel i*8+7-j; slots at or
            // past width are padding and are skipped. Example: byte 160 (10100000) with width 3
            // gives pixels 1, 0, 1.
            if (m_bitsPerPixel == 1) //BlackWhite
            {
                uint lineStep = (uint)(System.Math.Ceiling((float)width / 8));
                for (int i = 0; i < lineStep; i++)
                {
                    byte data = (byte)m_srcData[i, 0];
                    for (int j = 0; j < 8; j++)
                    {
                        if (i * 8 + 7 - j < width)
                            m_destData[i * 8 + 7 - j, 0] = (data % 2 == 1) ? 1 : 0;
                        data >>= 1;
                    }
                }
            }
            else if (m_bitsPerPixel == 2) //Indexed2 and gray 2
            {
                // The top two bits hold the first pixel of each group of four. Because i stays
                // below ceil(width/4), pixel i*4 always exists and needs no bound check. Example:
                // byte 27 (00 01 10 11) gives 0, 1, 2, 3.
                uint lineStep = (uint)System.Math.Ceiling((float)width / 4);
                for (int i = 0; i < lineStep; i++)
                {
                    byte data = (byte)m_srcData[i, 0];
                    if (i * 4 + 3 < width)
                        m_destData[i * 4 + 3, 0] = data & 3;
                    if (i * 4 + 2 < width)
                        m_destData[i * 4 + 2, 0] = (data & 12) >> 2;
                    if (i * 4 + 1 < width)
                        m_destData[i * 4 + 1, 0] = (data & 48) >> 4;
                    m_destData[i * 4, 0] = (data & 192) >> 6;
                }
            }
            else if (m_bitsPerPixel == 4) //Indexed4 and gray4
            {
                // The high nibble comes first, and pixel i*2 always exists for the same reason.
                // Example: byte 60 gives 3 and then 12.
                uint lineStep = (uint)System.Math.Ceiling((float)width / 2);


                for (int i = 0; i < lineStep; i++)
                {
                    byte data = (byte)m_srcData[i, 0];
                    if (i * 2 + 1 < width)
                        m_destData[i * 2 + 1, 0] = data & 15;
                    m_destData[i * 2, 0] = (data & 240) >> 4;
                }
            }
        }

    }

    /// <summary>
    /// The inverse of the unpacking processor: packs one 8-bit value per pixel into 1, 2 or 4 bits,
    /// most significant bits first, into a destination sized to the 4-byte-aligned length from
    /// CalcPixelStep.
    /// </summary>
    internal class ImGearPixelArrayLineHiQuadProcessor : ImGearPixelArrayProcessor
    {
        private uint m_srcBitsPerPixel;
        private ImGearPixelArray m_srcData;
        private ImGearPixelArray m_destData;

        public ImGearPixelArrayLineHiQuadProcessor(uint srcBitsPerPixel)
        {
            m_srcBitsPerPixel = srcBitsPerPixel;
        }
        ~ImGearPixelArrayLineHiQuadProcessor()
        {
        }
        public override void ProcessPixelLines(ImGearPixelArray imgLine, ImGearPixelArray destImgLine, uint destLineStep)
        {
            CreateTempData(destLineStep);
            imgLine.Data.CopyTo(m_srcData.Data, 0);
            PackPixels(destLineStep);
            m_destData.Data.CopyTo(destImgLine.Data, 0);
        }

        private void CreateTempData(uint width)
        {
            //we need in number of bytes after alignment to 4 bytes boundaries
            uint bytePixelStep = CalcPixelStep(width, m_srcBitsPerPixel);

            m_srcData = new ImGearPixelArray((int)width, 1, 8);
            // PackPixels does not write the bytes between the end of the packed data and the
            // aligned length.
            m_destData = new ImGearPixelArray((int)bytePixelStep, 1, 8);
        }

        private void PackPixels(uint width)
        {
            // lineStep is the packed byte count, and only the 2- and 4-bit branches use it.
            // Example: width 5 at 2 bits gives ceil(10 / 8) = 2.
            int lineStep = (int)System.Math.Ceiling((float)width * (float)m_srcBitsPerPixel / 8);

            if (m_srcBitsPerPixel == 1) //BlackWhite
            {
                byte value = 0;
                byte mask = 128;

                //convert 8 bit gray to 1 bit B/W
                int tmpShift = 0;
                for (int j = 0; j < width; j++)
                {
                    // Any non-zero value becomes a set bit, so the 1-bit case thresholds the value
                    // rather than keeping its low bit.
                    if (m_srcData[j, 0] > 0)
                        value |= mask;

                    //for bytes with pixels less than 8
                    if (j == (width - 1))
                    {
                        // At the last pixel, j jumps to the last bit position of the current byte,
                        // so j >> 3 is that byte's index and the loop then ends; tmpShift counts
                        // the bits already placed in the byte. Example: values 5, 0, 9 at width 3
                        // set masks 128 and 32, giving 160; at j = 2 tmpShift is 2, so j becomes 7
                        // and the byte is saved at index 0.
                        j += 7 - tmpShift;

                        mask = 1;
                    }

                    //save byte
                    if (mask == 1)
                    {
                        int index = j >> 3;
                        m_destData[index, 0] = value;
                        mask = 128;
                        tmpShift = 0;
                        value = 0;
                    }
                    else
                    {
                        mask /= 2;

                        tmpShift++;
                    }
                }
            }
            else if (m_srcBitsPerPixel == 2) //Indexed2 and gray 2
            {
                for (int i = 0; i < lineStep; i++)
                {
                    // Padding pixels past width contribute 0. Example: pixels 0, 1, 2, 3 pack to 3
                    // | 2 << 2 | 1 << 4 = 27.
                    m_destData[i, 0] = (i * 4 + 3 < width ? m_srcData[i * 4 + 3, 0] : 0) | ((i * 4 + 2 < width ? m_srcData[i * 4 + 2, 0] : 0) << 2) | ((i * 4 + 1 < width ? m_srcData[i * 4 + 1, 0] : 0) << 4) | (m_srcData[i * 4, 0] << 6);
                }
            }
            else if (m_srcBitsPerPixel == 4) //Indexed4 and gray4
            {
                for (int i = 0; i < lineStep; i++)
                {
                    // Example: pixels 3 and 12 pack to 12 | (3 << 4) = 60; with an odd width, the
                    // low nibble of the last byte is 0.
                    m_destData[i, 0] = (i * 2 + 1 < width ? m_srcData[i * 2 + 1, 0] : 0) | (m_srcData[i * 2, 0] << 4);
                }
            }
        }
    }
}
