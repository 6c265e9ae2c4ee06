/*
 * Decodes one strip of an image that the factory picks for 32-bit channels into an int row buffer,
 * handing each decoded row to GTB.BBB or GTB.WAB to be stored at its row index.
 */
using ImageGear.Core;

namespace A
{
    internal class IntStripDecoder : GTB.BTB
    {
        public IntStripDecoder(ImGearDIB image, GTB.WSB settings, CH decoder)
        {
            this.image = image;
            this.settings = settings;
            this.decoder = decoder;
            this.rowsPerStrip = settings.SH;
            this.isPacked = (this.settings.VH == GTB.LSB.A);
            // GTB.UAB returns an object, which must be an int[] here or the cast fails at
            // construction.
            this.row = (int[])GTB.UAB(this.image, this.settings.AI, this.settings.JE[0], this.settings.QH, this.isPacked);
        }

        public override int W(FH stream, int firstRow, int options)
        {
            int length = this.row.Length;
            // Repeats the VH test that set isPacked, so the writer matches the buffer layout
            // chosen in the constructor.
            bool packed = this.settings.VH == GTB.LSB.A;
            int rowIndex = firstRow;
            int rowCount = 0;
            // Ends after rowsPerStrip rows or at Height, whichever comes first, and returns the
            // index of the first row not decoded.
            while (rowCount < this.rowsPerStrip && rowIndex < this.image.Height)
            {
                this.decoder.DB(stream, this.row, 0, length);
                if (packed)
                {
                    GTB.BBB(this.settings, this.image, this.row, 0, length, rowIndex, stream.FC, options);
                }
                else
                {
                    GTB.WAB(this.settings, this.image, this.row, 0, length, rowIndex, stream.FC);
                }
                rowCount++;
                rowIndex++;
            }
            return rowIndex;
        }
        private ImGearDIB image;
        private GTB.WSB settings;
        private int[] row;
        private CH decoder;
        private int rowsPerStrip;
        private bool isPacked;
    }
}
