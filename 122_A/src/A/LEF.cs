/*
 * Expands a row of packed 1, 2 or 4-bit pixels into one byte per pixel, with the leftmost pixel
 * taken from the highest bits. Each call allocates fresh rows, copies the source into the input
 * row, unpacks whole bytes into the output row and copies the first width values to the
 * destination. Any other bit depth leaves the output all zero.
 */
namespace A
{
    using ImageGear.Core;
    using System;
    using System.Runtime.CompilerServices;
    using System.Security;

    internal class LEF : PixelConverter
    {
        private uint bitsPerPixel;
        private ImGearPixelArray inputRow;
        private ImGearPixelArray outputRow;

        /// <summary>
        /// bitsPerPixel picks the unpacking branch; only 1, 2 and 4 do anything.
        /// </summary>
        public LEF(uint bitsPerPixel)
        {
            this.bitsPerPixel = bitsPerPixel;
        }

        ~LEF()
        {
        }

        /// <summary>
        /// The source array must fit in width bytes or CopyTo throws; the destination must hold at
        /// least width values.
        /// </summary>
        public override void ConvertPixels(ImGearPixelArray source, ImGearPixelArray destination, uint width)
        {
            this.Allocate(width);
            source.A.CopyTo(this.inputRow.A, 0);
            this.Unpack(width);
            Array.Copy(this.outputRow.A, destination.A, (int)width);
        }

        private void Allocate(uint width)
        {
            this.inputRow = new ImGearPixelArray((int)width, 1, 8);
            // Room for the whole last byte, which is always unpacked; only width pixels are handed on.
            this.outputRow = new ImGearPixelArray((int)((width + 7) & ~7u), 1, 8);
        }

        private void Unpack(uint width)
        {
            if (this.bitsPerPixel == 1)
            {
                // The whole last byte is always unpacked, so a width of 10 at 1 bit reads 2 bytes
                // and writes 16 slots of the output row.
                uint byteCount = (uint)Math.Ceiling((double)(((float)width) / 8f));
                for (int i = 0; i < byteCount; i++)
                {
                    byte value = (byte)this.inputRow[i, 0];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        // value % 2 is the lowest bit and goes to slot 7 - bit, so the byte's top
                        // bit lands in slot 0: 0x80 gives 1 followed by seven 0s.
                        this.outputRow[(i * 8) + (7 - bit), 0] = ((value % 2) == 1) ? 1 : 0;
                        value = (byte)(value >> 1);
                    }
                }
            }
            else if (this.bitsPerPixel == 2)
            {
                // Example: byte 0xB4 is 10 11 01 00, giving pixels 2, 3, 1, 0 in slots 4i to 4i+3.
                uint byteCount = (uint)Math.Ceiling((double)(((float)width) / 4f));
                for (int i = 0; i < byteCount; i++)
                {
                    byte value = (byte)this.inputRow[i, 0];
                    this.outputRow[(i * 4) + 3, 0] = value & 3;
                    this.outputRow[(i * 4) + 2, 0] = (value & 12) >> 2;
                    this.outputRow[(i * 4) + 1, 0] = (value & 0x30) >> 4;
                    this.outputRow[i * 4, 0] = (value & 0xc0) >> 6;
                }
            }
            else if (this.bitsPerPixel == 4)
            {
                // Example: byte 0x3C gives pixel 3 then pixel 12; the high nibble is the left
                // pixel.
                uint byteCount = (uint)Math.Ceiling((double)(((float)width) / 2f));
                for (int i = 0; i < byteCount; i++)
                {
                    byte value = (byte)this.inputRow[i, 0];
                    this.outputRow[(i * 2) + 1, 0] = value & 15;
                    this.outputRow[i * 2, 0] = (value & 240) >> 4;
                }
            }
        }
    }
}
