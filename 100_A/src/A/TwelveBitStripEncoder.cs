/*
 * Encodes one strip of an image whose first format depth is 12: GTB.ABB loads each row into a byte
 * buffer from the left and width window, and the row is handed to the encoder's P.
 */
using ImageGear.Core;

namespace A
{
    internal class TwelveBitStripEncoder : GTB.ETB
    {
        public TwelveBitStripEncoder(ImGearDIB image, GTB.WSB settings, EQ encoder)
        {
            this.image = image;
            this.settings = settings;
            this.encoder = encoder;
            this.rowsPerStrip = settings.SH;
            this.isPacked = (this.settings.VH == GTB.LSB.A);
            // isPacked only shapes the buffer from GTB.TAB; loading always uses GTB.ABB.
            this.row = (byte[])GTB.TAB(this.settings.II, this.image, this.settings.AI, this.settings.JE[0], this.settings.QH, this.isPacked);
        }

        public override int AB(FH stream, int firstRow, int left, int width, int options)
        {
            int length = this.row.Length;
            int rowIndex = firstRow;
            // Always makes rowsPerStrip passes, so rows beyond Height re-encode the last loaded
            // buffer and the return value may exceed Height.
            for (int i = 0; i < this.rowsPerStrip; i++)
            {
                if (rowIndex < this.image.Height)
                {
                    GTB.ABB(this.settings, this.image, this.row, rowIndex, stream.FC, left, width);
                }
                this.encoder.P(stream, this.row, 0, length);
                rowIndex++;
            }
            return rowIndex;
        }
        public override void BB()
        {
        }
        private ImGearDIB image;
        private GTB.WSB settings;
        private byte[] row;
        private EQ encoder;
        private int rowsPerStrip;
        private bool isPacked;
    }
}
