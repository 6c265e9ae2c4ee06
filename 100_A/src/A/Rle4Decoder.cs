/*
 * Expands 4-bit run-length data into one row per DB call, two pixels per byte with the first pixel
 * in the high nibble. Between calls, base.state keeps the last code bytes and a mode, so an
 * end-of-line, end-of-bitmap or pending delta code shapes the rows that follow. written counts
 * pixels and is checked against count, while position counts bytes; an odd written means the byte
 * at position is half filled.
 */
using ImageGear.Core;

namespace A
{
    internal class Rle4Decoder : RleDecoder
    {
        public Rle4Decoder()
        {
            // Mode 3 makes the first call go straight to reading codes.
            base.state.Codes = new byte[2];
            base.state.Mode = 3;
        }

        public override void DB(FH stream, byte[] buffer, int offset, int count)
        {
            int written = 0;
            int position = offset;
            int deltaPixels;
            switch (base.state.Mode)
            {
                // After end of bitmap, every later row is zeroed. (count + 1) / 2 rounds pixels up
                // to bytes, so 5 pixels take 3 bytes.
                case 1:
                    written = count;
                    BN.O(buffer, position, (written + 1) / 2, 0);
                    break;
                // A delta with a row offset: each call lowers Codes[1]. Rows before it reaches
                // zero are zeroed whole; on the row where it reaches zero, Codes[0] zero pixels
                // are placed first and decoding resumes.
                case 2:
                    written = count;
                    if (--base.state.Codes[1] == 0)
                    {
                        deltaPixels = base.state.Codes[0];
                        written = deltaPixels;
                        if (deltaPixels <= count)
                        {
                            BN.O(buffer, position, (written + 1) / 2, 0);
                            // Halving with written / 2 leaves position on a half-filled byte when
                            // the skip is odd.
                            position += written / 2;
                            base.state.Mode = 3;
                        }
                        else
                        {
                            ImGearException.ThrowError(ImGearErrorCodes.RASTER_INVALID_DATA, KBC.B(31200));
                        }
                    }
                    else
                    {
                        BN.O(buffer, position, (written + 1) / 2, 0);
                    }
                    break;
                // Modes 0 and 3 both start a fresh row at pixel 0.
                default:
                    base.state.Mode = 3;
                    written = 0;
                    break;
            }
            while (base.state.Mode == 3)
            {
                // A non-zero Codes[0] is a pixel count, and Codes[1] then holds two nibbles that
                // alternate across the run.
                base.state.Codes = stream.PC(2);
                if (base.state.Codes[0] != 0)
                {
                    // A run that would pass count ends the row here without being written.
                    if (written + base.state.Codes[0] > count)
                    {
                        break;
                    }
                    // An odd written means the current byte has only its high nibble set. The
                    // nibbles of Codes[1] are swapped and the run's first pixel goes into the low
                    // nibble, so the rest starts with the run's second pixel high. For code 05 AB
                    // at written 3, A fills the half byte and B A B A follow as BA BA.
                    if (written % 2 != 0)
                    {
                        base.state.Codes[1] = (byte)((base.state.Codes[1] << 4) | (base.state.Codes[1] >> 4));
                        buffer[position] &= 0xF0;
                        buffer[position++] |= (byte)(base.state.Codes[1] & 0xF);
                        base.state.Codes[0]--;
                        written++;
                    }
                    BN.O(buffer, position, (base.state.Codes[0] + 1) / 2, base.state.Codes[1]);
                    // Integer halving keeps position on the last byte when an odd number of pixels
                    // remains, matching written.
                    position += base.state.Codes[0] / 2;
                    written += base.state.Codes[0];
                    continue;
                }
                switch (base.state.Codes[1])
                {
                    // Escape 0 2: the next two bytes give a column offset and a row offset.
                    case 2:
                        base.state.Codes = stream.PC(2);
                        if (base.state.Codes[1] == 0)
                        {
                            if (written + base.state.Codes[0] <= count)
                            {
                                // With no row offset, Codes[0] zero pixels go into the current
                                // row, and position moves by the whole bytes crossed: written 3
                                // with skip 4 gives 7 / 2 - 3 / 2 = 2.
                                BN.O(buffer, position + written % 2, base.state.Codes[0] / 2, 0);
                                position += (written + base.state.Codes[0]) / 2 - written / 2;
                                written += base.state.Codes[0];
                            }
                            else
                            {
                                ImGearException.ThrowError(ImGearErrorCodes.RASTER_INVALID_DATA, KBC.B(31200));
                                base.state.Mode = 2;
                            }
                        }
                        else
                        {
                            // With a row offset, the rest of this row is cleared; a half-filled
                            // byte is first closed by clearing its low nibble.
                            if (written % 2 > 0)
                            {
                                buffer[position++] &= 0xF0;
                                written++;
                            }
                            BN.O(buffer, position, (count - written + 1) / 2, 0);
                            base.state.Mode = 2;
                        }
                        break;
                    // Escape 0 0: clears the rest of the row and leaves Mode 0, so the next call
                    // starts over.
                    case 0:
                        if (written % 2 > 0)
                        {
                            buffer[position++] &= 0xF0;
                            written++;
                        }
                        BN.O(buffer, position, (count - written + 1) / 2, 0);
                        base.state.Mode = 0;
                        break;
                    // Escape 0 1: clears the rest of the row and keeps Mode 1, which zeroes every
                    // later row.
                    case 1:
                        if (written % 2 > 0)
                        {
                            buffer[position++] &= 0xF0;
                            written++;
                        }
                        BN.O(buffer, position, (count - written + 1) / 2, 0);
                        base.state.Mode = 1;
                        break;
                    // Escape 0 n with n of 3 or more: n literal pixels follow in (n + 1) / 2
                    // bytes, read padded to an even byte count, so n 3 reads 2 bytes and n 5 reads
                    // 4.
                    default:
                        if (written + base.state.Codes[1] <= count)
                        {
                            int byteCount = (base.state.Codes[1] + 1) / 2;
                            byte[] data = stream.PC(byteCount + (byteCount % 2));
                            // At an odd written, each data byte is split across two buffer bytes:
                            // its high nibble completes the current byte and its low nibble opens
                            // the next. The bound check keeps the last spill inside the buffer.
                            if (written % 2 > 0)
                            {
                                buffer[position] &= 0xF0;
                                int i;
                                for (i = 0; i < byteCount; i++)
                                {
                                    buffer[position++] |= (byte)(data[i] >> 4);
                                    if (position < buffer.Length)
                                    {
                                        buffer[position] = (byte)(data[i] << 4);
                                    }
                                }
                            }
                            else
                            {
                                // At an even written the bytes copy straight across, and halving n
                                // leaves position on the half byte when n is odd.
                                for (int i = 0; i < byteCount; i++)
                                {
                                    buffer[position + i] = data[i];
                                }
                                position += base.state.Codes[1] / 2;
                            }
                            written += base.state.Codes[1];
                        }
                        else
                        {
                            ImGearException.ThrowError(ImGearErrorCodes.RASTER_INVALID_DATA, KBC.B(31200));
                            base.state.Mode = 2;
                        }
                        break;
                }
            }
        }
    }
}
