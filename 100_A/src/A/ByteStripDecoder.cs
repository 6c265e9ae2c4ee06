/*
 * Decodes one strip of an image that the decoder factory picks for 8-bit channels: each row is
 * decoded into a byte buffer and written into the image by GTB.BBB when VH equals LSB.A, or by
 * GTB.WAB otherwise.
 */
using ImageGear.Core;

namespace A
{
    internal class ByteStripDecoder : GTB.BTB
    {
        public ByteStripDecoder(ImGearDIB image, GTB.WSB settings, CH decoder)
        {
            this.image = image;
            this.settings = settings;
            this.decoder = decoder;
            this.rowsPerStrip = settings.SH;
            // isPacked also decides the buffer layout asked of GTB.UAB, so the buffer and the
            // writer call always agree.
            this.isPacked = (this.settings.VH == GTB.LSB.A);
            this.row = (byte[])GTB.UAB(this.image, this.settings.AI, this.settings.JE[0], this.settings.QH, this.isPacked);
        }

        public override int W(FH stream, int firstRow, int options)
        {
            int length = this.row.Length;
            int rowIndex = firstRow;
            // Handles at most rowsPerStrip rows and never goes past Height; it returns the next
            // row to decode.
            for (int i = 0; i < this.rowsPerStrip && rowIndex < this.image.Height; i++, rowIndex++)
            {
                this.decoder.DB(stream, this.row, 0, length);
                if (this.isPacked)
                {
                    GTB.BBB(this.settings, this.image, this.row, rowIndex, stream.FC, options);
                }
                else
                {
                    GTB.WAB(this.settings, this.image, this.row, 0, length, rowIndex, stream.FC);
                }
            }
            return rowIndex;
        }
        private ImGearDIB image;
        private GTB.WSB settings;
        private byte[] row;
        private CH decoder;
        private int rowsPerStrip;
        private bool isPacked;
    }
}
