/*
 * Encodes one row of 4-bit pixels, held one per byte in the low nibble, into run-length codes
 * handed to stream.XB. A select step looks ahead and picks run mode for alternating two-pixel
 * patterns or absolute mode for mixed data, and each segment returns to selection. The row ends
 * with escape 0 0, or 0 1 when rowIndex equals LastRow. P is empty here; EncodeRow does the work.
 */
namespace A
{
    internal class Rle4Encoder : RleEncoder
    {
        /// <summary>
        /// lastRow marks the row whose end code becomes end of bitmap.
        /// </summary>
        public Rle4Encoder(int lastRow)
        {
            base.lastRow = lastRow;
        }
        public override void P(FH stream, byte[] buffer, int offset, int count)
        {
        }
        public void EncodeRow(FH stream, byte[] row, int offset, int count, int rowIndex)
        {
            // Works on a copy, so the absolute-mode packing below can overwrite it without
            // touching the caller's row.
            byte[] pixels = base.CopyRange(row, offset, count);
            byte[] code = new byte[2];
            short mode = 0;
            int start;
            int end;
            for (start = (end = 0); start < count; start = end)
            {
                switch (mode)
                {
                    case 0:
                        // With three or fewer pixels left, the lookahead at start + 3 would
                        // overrun, so run mode takes them.
                        if (start >= count - 3)
                        {
                            mode = 1;
                        }
                        else if (pixels[start] == pixels[start + 2])
                        {
                            // A match two apart, at start or at start + 1, means alternating
                            // pixels, which one run code with two nibbles can carry.
                            mode = 1;
                        }
                        else if (pixels[start + 1] == pixels[start + 3])
                        {
                            mode = 1;
                        }
                        else
                        {
                            mode = 2;
                        }
                        break;
                    case 1:
                        // The run grows while each pixel matches the pixel of the same parity from
                        // start, so 3 5 3 5 3 gives one run of 5 with code 05 35. It stops at 255
                        // pixels, the most a count byte holds.
                        for (end = start + 1; end < count; end++)
                        {
                            if (pixels[end] != pixels[start + (end - start) % 2])
                                break;
                            if (end - start >= 255)
                                break;
                        }
                        // A run of a single pixel leaves the low nibble zero.
                        if (end > start + 1)
                        {
                            code[1] = (byte)(pixels[start] << 4 | pixels[start + 1]);
                        }
                        else
                        {
                            code[1] = (byte)(pixels[start] << 4);
                        }
                        code[0] = (byte)(end - start);
                        stream.XB(code);
                        mode = 0;
                        break;
                    case 2:
                        // Absolute segments take at least three pixels, because escape counts 0, 1
                        // and 2 carry end of line, end of bitmap and delta.
                        end = start + 2;
                        bool extend = true;
                        do
                        {
                            // Stops where a pixel equals the one two before it, once three pixels
                            // are taken, or at the row's end or at 255.
                            while (end < count && pixels[end] != pixels[end - 2] || end - start < 3)
                            {
                                end++;
                                if (end >= count)
                                {
                                    break;
                                }
                                if (end - start >= 255)
                                {
                                    break;
                                }
                            }
                            // Near the limit the segment is closed. It takes one more pixel,
                            // reaching 255, only when it is 254 long and the next pixel differs
                            // from the one after it.
                            if (end - start > 252)
                            {
                                if (end < count - 1 && pixels[end + 1] != pixels[end] && end - start == 254)
                                {
                                    end++;
                                }
                                extend = false;
                            }
                            else if (end == count)
                            {
                                extend = false;
                            }
                            else if (count <= end + 2)
                            {
                                extend = false;
                            }
                            else if (pixels[end] != pixels[end + 2])
                            {
                                // A repeat that does not continue two places further on is
                                // absorbed, and scanning goes on.
                                end++;
                            }
                            else
                            {
                                extend = false;
                            }
                            // When exactly two pixels would be left, they join this segment
                            // instead of starting a new one.
                            if (end == count - 2 && end - start < 254)
                            {
                                end += 2;
                                extend = false;
                            }
                        }
                        while (extend);

                        // Escape 0 followed by the pixel count introduces the literal data.
                        code[0] = 0;
                        code[1] = (byte)(end - start);
                        stream.XB(code);
                        int k;
                        int packed = k = start;
                        // Packs pixels two per byte in place; packed never passes k, so each pixel
                        // is read before its slot is overwritten.
                        while (k < end)
                        {
                            if ((k - start) % 2 > 0)
                            {
                                pixels[packed++] |= pixels[k];
                            }
                            else
                            {
                                pixels[packed] = (byte)(pixels[k] << 4);
                            }
                            k++;
                        }
                        // n pixels take (n + 1) / 2 bytes, and the byte count is rounded up to
                        // even, so 5 pixels send 3 bytes plus one pad byte.
                        packed = (end - start + 1) / 2;
                        for (k = 0; k < (packed + packed % 2); k++)
                            stream.XB(pixels[start + k]);

                        mode = 0;
                        break;
                }
            }
            code[0] = 0;
            if (rowIndex == base.LastRow)
            {
                code[1] = 1;
            }
            else
            {
                code[1] = 0;
            }
            stream.XB(code);
        }
    }
}
