/*
 * Decodes an image's strips, one W call per strip, into per-row run data stored on the image. The
 * constructor peeks at the first strip to choose the decoder's bit order, and it sets the run
 * buffer and bytes per row; W then decodes a strip and converts each row.
 */
using System;

namespace A
{
    using ImageGear.Core;
    using ImageGear.Utilities;
    using ImageGear.Formats;

    internal class LTB : BTB.WSB
    {
        private CX dib;
        private BTB.RSB info;
        private WTB decoder;
        private int rowsPerStrip;
        private int[] runs;
        private int rowBytes;

        public LTB(ImageGear.Core.ImGearDIB image, BTB.RSB info, XZ stream)
        {
            this.dib = (CX)image;
            this.info = info;
            int codeSize = 8;
            bool isLittleEndian = false;
            stream.SB(info.PF[0], NCB.Start);
            byte first = stream.UB();
            byte second = stream.UB();
            // If the low nine bits of the first two bytes, read as a little-endian word, equal
            // 0x100, the decoder is built little-endian; bytes 0x00, 0x01 give 0x100. The stream
            // then moves back two bytes so the decoder starts at the strip start.
            if ((((second << 8) | first) & 0x1ff) == 0x100) {
                isLittleEndian = true;
            }
            stream.SB(-2, NCB.Current);
            this.decoder = new WTB(codeSize, isLittleEndian);
            this.rowsPerStrip = info.QH;
            this.runs = QQ.O(image.Width);
            this.rowBytes = BTB.NAB(this.dib.BitsPerChannel, this.dib.Width, this.info.JE[0], info.OH, false);
        }

        public override int W(XZ stream, int firstRow, int limit)
        {
            // The last strip may be short: with height 100, 32 rows per strip and firstRow 96,
            // only 4 rows are decoded.
            int rows = Math.Min(rowsPerStrip, this.dib.Height - firstRow);
            byte[] buffer = this.decoder.Q(stream, (uint)(rowBytes * rows));
            int length = buffer.Length;
            int position = 0;
            int row = firstRow;
            // Stops early if the decoded buffer holds fewer whole rows, yet the return value still
            // advances by the full row count.
            for (int n = 0; n < rows && position + rowBytes <= length; n++) {
                BTB.XAB(this.info, buffer, position, rowBytes);
                // Each row passes through BTB.XAB, is turned into runs in the shared runs array,
                // and QQ.P's result is stored for that row.
                QQ.R(buffer, position, runs, this.dib.Width);
                this.dib.F[row] = QQ.P(runs);
                position += rowBytes;
                row++;
            }
            return firstRow + rows;
        }
    }
}
