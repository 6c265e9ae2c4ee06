/*
 * Encodes one row of 8-bit pixels into run-length codes handed to stream.XB. A select step sends
 * repeats to run mode, which emits a count and a value. Mixed data goes to absolute mode, which
 * emits escape 0, a count and the literal bytes padded to an even length. The row closes with 0 0,
 * or with 0 1 when rowIndex equals LastRow.
 */
namespace A
{
    internal class Rle8Encoder : RleEncoder
    {
        public Rle8Encoder(int lastRow)
        {
            base.lastRow = lastRow;
        }
        public override void P(FH stream, byte[] buffer, int offset, int count)
        {
        }
        public void EncodeRow(FH stream, byte[] row, int offset, int count, int rowIndex)
        {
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
                        // With three or fewer pixels left, run mode takes them one run at a time,
                        // since the lookahead needs start + 2.
                        if (start >= count - 3)
                        {
                            mode = 1;
                        }
                        else if (pixels[start] == pixels[start + 1])
                        {
                            // A pair at start + 1 also picks run mode, which emits the pixel at
                            // start as a run of one, so the pair starts the next run.
                            mode = 1;
                        }
                        else if (pixels[start + 1] == pixels[start + 2])
                        {
                            mode = 1;
                        }
                        else
                        {
                            mode = 2;
                        }
                        break;
                    case 1:
                        end = start + 1;
                        // Counts equal bytes up to 255, so 7 7 7 1 emits 03 07.
                        while (end < count && pixels[end] == pixels[start] && end - start < 255)
                        {
                            end++;
                        }
                        code[1] = pixels[start];
                        code[0] = (byte)(end - start);
                        stream.XB(code);
                        mode = 0;
                        break;
                    case 2:
                        end = start + 1;
                        bool extend = true;
                        do
                        {
                            // Takes at least three pixels, then grows the segment until a pixel
                            // repeats its predecessor, the row ends, or 255 is reached.
                            while (end < count && pixels[end] != pixels[end - 1] || end - start < 3)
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
                            // Near 255 the segment is closed. One more pixel is added, reaching
                            // 255, only when the segment is 254 long and that pixel differs from
                            // the one after it.
                            if (end - start > 253)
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
                            else if (end + 1 == count)
                            {
                                extend = false;
                            }
                            else if (pixels[end] != pixels[end + 1])
                            {
                                // A repeated pair followed by a different pixel is absorbed, and
                                // scanning continues.
                                end++;
                            }
                            else
                            {
                                extend = false;
                            }
                            // A single pixel left at the row's end joins the segment, so a row of
                            // 1 2 3 3 becomes the single literal code 00 04 01 02 03 03.
                            if (end == count - 1 && end - start < 255)
                            {
                                end++;
                                extend = false;
                            }
                        }
                        while (extend);

                        code[0] = 0;
                        code[1] = (byte)(end - start);
                        stream.XB(code);
                        // An odd count gets one zero pad byte after the data, keeping the code
                        // stream at an even length.
                        for (int k = 0; k < end - start + (end - start) % 2; k++)
                        {
                            if (start + k < count)
                                stream.XB(pixels[start + k]);
                            else
                                stream.XB((byte)0);
                        }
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
