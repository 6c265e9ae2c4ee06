/*
 * Decodes one strip of a bitonal image row by row: each row goes from the decoder into a byte
 * buffer, then through GTB.CBB and WN.R into an int array, and WN.P's result is stored as that row
 * of the image's F.
 */
using ImageGear.Core;

namespace A
{
    internal class BitonalStripDecoder : GTB.BTB
    {
        public BitonalStripDecoder(ImGearDIB image, GTB.WSB settings, CH decoder)
        {
            this.image = (WY)image;
            this.settings = settings;
            this.decoder = decoder;
            this.rowsPerStrip = settings.SH;
            this.pixels = WN.O(image.Width);
            this.row = (byte[])GTB.UAB(this.image, this.settings.AI, this.settings.JE[0], this.settings.QH, false);
        }

        public override int W(FH stream, int firstRow, int options)
        {
            int length = this.row.Length;
            int rowIndex = firstRow;
            int rowCount = 0;
            // Stops after rowsPerStrip rows or at the image's last row, and returns the next
            // strip's first row: firstRow 16 with 8 rows per strip and height 20 returns 20.
            while (rowCount < this.rowsPerStrip && rowIndex < ((ImGearDIB)this.image).Height)
            {
                this.decoder.DB(stream, this.row, 0, length);
                GTB.CBB(this.settings, this.row, 0, length);
                WN.R(this.row, 0, this.pixels, ((ImGearDIB)this.image).Width);
                this.image.F[rowIndex] = WN.P(this.pixels);
                rowCount++;
                rowIndex++;
            }
            return rowIndex;
        }
        private WY image;
        private GTB.WSB settings;
        private byte[] row;
        private CH decoder;
        private int rowsPerStrip;
        private int[] pixels;
    }
}
