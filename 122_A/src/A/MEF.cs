namespace A
{
    using ImageGear.Core;
    using System;
    using System.Runtime.CompilerServices;
    using System.Security;

    /// <summary>
    /// Packs one byte-per-pixel row into 1, 2 or 4 bits per pixel, with the first pixel in the high
    /// bits.
    /// </summary>
    internal class MEF : PixelConverter
    {
        private uint bitsPerPixel;
        private ImGearPixelArray inputRow;
        private ImGearPixelArray outputRow;

        public MEF(uint bitsPerPixel)
        {
            this.bitsPerPixel = bitsPerPixel;
        }

        ~MEF()
        {
        }

        public override void ConvertPixels(ImGearPixelArray source, ImGearPixelArray destination, uint width)
        {
            this.Allocate(width);
            source.A.CopyTo(this.inputRow.A, 0);
            this.Pack(width);
            this.outputRow.A.CopyTo(destination.A, 0);
        }

        private void Allocate(uint width)
        {
            // The output row is sized by PixelConverter.CalculateStride from the bit depth and width. The input row keeps
            // one byte per pixel, with zeroed room for the whole last byte.
            uint packedWidth = PixelConverter.CalculateStride(this.bitsPerPixel, width);
            this.inputRow = new ImGearPixelArray((int)((width + 7) & ~7u), 1, 8);
            this.outputRow = new ImGearPixelArray((int)packedWidth, 1, 8);
        }

        private void Pack(uint width)
        {
            // For example, a width of 10 at 2 bits gives ceil(20 / 8) = 3 output bytes.
            int byteCount = (int)Math.Ceiling((double)((((float)width) * this.bitsPerPixel) / 8f));
            if (this.bitsPerPixel == 1)
            {
                byte current = 0;
                byte mask = 0x80;
                int bitIndex = 0;
                for (int i = 0; i < width; i++)
                {
                    // At 1 bit any nonzero input sets the bit, so values above 1 still count as
                    // on.
                    if (this.inputRow[i, 0] > 0)
                    {
                        current = (byte)(current | mask);
                    }
                    // The last pixel flushes a partial byte, whose bits already stand from the
                    // left. Forcing mask to 1 makes the write branch below run, and moving i
                    // forward makes i >> 3 point at the byte being finished.
                    if (i == (width - 1))
                    {
                        i += 7 - bitIndex;
                        mask = 1;
                    }
                    if (mask == 1)
                    {
                        int byteIndex = i >> 3;
                        this.outputRow[byteIndex, 0] = current;
                        mask = 0x80;
                        bitIndex = 0;
                        current = 0;
                    }
                    else
                    {
                        mask = (byte)(mask >> 1);
                        bitIndex++;
                    }
                }
            }
            else if (this.bitsPerPixel == 2)
            {
                for (int j = 0; j < byteCount; j++)
                {
                    // Reads four input pixels per output byte; in the last byte, pixels past the
                    // width are the input row's zeroed room.
                    this.outputRow[j, 0] = (this.inputRow[(j * 4) + 3, 0] | (this.inputRow[(j * 4) + 2, 0] << 2)) | ((this.inputRow[(j * 4) + 1, 0] << 4) | (this.inputRow[j * 4, 0] << 6));
                }
            }
            else if (this.bitsPerPixel == 4)
            {
                for (int k = 0; k < byteCount; k++)
                {
                    this.outputRow[k, 0] = this.inputRow[(k * 2) + 1, 0] | (this.inputRow[k * 2, 0] << 4);
                }
            }
        }
    }
}
