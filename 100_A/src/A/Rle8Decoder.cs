/*
 * Expands 8-bit run-length data into one row of bytes per DB call. Between calls, base.state keeps
 * the last two code bytes and a mode. This lets a run cut off at the row's end, a pending delta,
 * or an end-of-line or end-of-bitmap code carry into the next call. Fill writes the runs and the
 * zero padding and moves position along.
 */
using ImageGear.Core;

namespace A
{
    internal class Rle8Decoder : RleDecoder
    {
        public Rle8Decoder()
        {
            base.state.Codes = new byte[2];
            base.state.Mode = 3;
        }

        public override void DB(FH stream, byte[] buffer, int offset, int count)
        {
            int written = 0;
            int position = offset;
            switch (base.state.Mode)
            {
                // Once end of bitmap has been seen, each later row is all zeros.
                case 1:
                    written = count;
                    Fill(buffer, ref position, 0, count);
                    break;
                // Pending delta: rows are zeroed until the row count in Codes[1] reaches zero;
                // that row starts with Codes[0] zeros and decoding resumes. An offset of 4 across
                // and 2 down zeroes the next row whole and starts the row after it with 4 zeros.
                case 2:
                    written = count;
                    if (--base.state.Codes[1] == 0)
                    {
                        written = base.state.Codes[0];
                        if (written <= count)
                        {
                            Fill(buffer, ref position, 0, written);
                            base.state.Mode = 3;
                        }
                        else
                        {
                            ImGearException.ThrowError(ImGearErrorCodes.RASTER_INVALID_DATA, KBC.B(31200));
                        }
                    }
                    else
                    {
                        Fill(buffer, ref position, 0, written);
                    }
                    break;
                // In Mode 3, a non-zero Codes[0] is a run left over from the previous row and
                // continues here. If the run is still longer than the row, it fills the whole row
                // and keeps the rest.
                case 3:
                    if (base.state.Codes[0] > 0)
                    {
                        if (base.state.Codes[0] <= count)
                        {
                            Fill(buffer, ref position, base.state.Codes[1], base.state.Codes[0]);
                            written = base.state.Codes[0];
                        }
                        else
                        {
                            Fill(buffer, ref position, base.state.Codes[1], count);
                            written = count;
                            base.state.Codes[0] = (byte)(base.state.Codes[0] - count);
                            return;
                        }
                    }
                    break;
                // After end of line (Mode 0), the row starts over at column 0.
                default:
                    base.state.Mode = 3;
                    written = 0;
                    break;
            }
            while (base.state.Mode == 3)
            {
                base.state.Codes = stream.PC(2);
                // A non-zero Codes[0] repeats the byte in Codes[1] that many times, so 03 05 gives
                // 5 5 5.
                if (base.state.Codes[0] != 0)
                {
                    if (written + base.state.Codes[0] <= count)
                    {
                        Fill(buffer, ref position, base.state.Codes[1], base.state.Codes[0]);
                        written += base.state.Codes[0];
                    }
                    else
                    {
                        // A run that passes the row's end fills up to count, keeps the remainder
                        // in Codes[0] for the next call, and ends this row.
                        Fill(buffer, ref position, base.state.Codes[1], count - written);
                        base.state.Codes[0] = (byte)(base.state.Codes[0] - (count - written));
                        written = count;
                        break;
                    }
                    continue;
                }
                switch (base.state.Codes[1])
                {
                    // 0 0 ends the line: the rest of the row is zeroed, and Mode 0 makes the next
                    // call start over.
                    case 0:
                        Fill(buffer, ref position, 0, count - written);
                        base.state.Mode = 0;
                        break;
                    // 0 1 ends the bitmap: the rest of this row and all later rows are zeroed.
                    case 1:
                        Fill(buffer, ref position, 0, count - written);
                        base.state.Mode = 1;
                        break;
                    // 0 2 is followed by a column offset and a row offset. With no row offset,
                    // Codes[0] zeros go into this row. Otherwise the rest of the row is zeroed and
                    // Mode 2 carries the offset to later calls.
                    case 2:
                        base.state.Codes = stream.PC(2);
                        if (base.state.Codes[1] == 0)
                        {
                            if (written + base.state.Codes[0] <= count)
                            {
                                Fill(buffer, ref position, 0, base.state.Codes[0]);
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
                            Fill(buffer, ref position, 0, count - written);
                            base.state.Mode = 2;
                        }
                        break;
                    // 0 n with n of 3 or more: n literal bytes follow, read padded to an even
                    // count, so 0 3 reads 4 bytes and uses 3.
                    default:
                        if (written + base.state.Codes[1] <= count)
                        {
                            byte[] data = stream.PC(base.state.Codes[1] + base.state.Codes[1] % 2);
                            for (int i = 0; i < base.state.Codes[1]; i++)
                                buffer[position++] = data[i];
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
