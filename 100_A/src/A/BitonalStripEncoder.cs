/*
 * Encodes one strip of a bitonal image: for each row, the pixels from settings.II.L go through
 * WN.S into a byte row, GTB.DBB adjusts that row, and the row is handed to the encoder's P.
 */
using ImageGear.Core;

namespace A
{
    internal class BitonalStripEncoder : GTB.ETB
    {
        public BitonalStripEncoder(ImGearDIB image, GTB.WSB settings, EQ encoder)
        {
            this.image = image;
            this.settings = settings;
            this.encoder = encoder;
            this.rowsPerStrip = settings.SH;
            // When YH is set, the row size comes from settings.AI instead of the image width; both
            // go through EH.F with 8.
            if (!settings.YH)
            {
                this.rowSize = EH.F(image.Width * settings.QH * settings.JE[0], 8);
            }
            else
            {
                this.rowSize = EH.F(settings.AI * settings.QH * settings.JE[0], 8);
            }
            this.row = new byte[this.rowSize];
        }

        public override int AB(FH stream, int firstRow, int left, int width, int options)
        {
            int length = this.row.Length;
            int rowIndex = firstRow;
            // Always makes exactly rowsPerStrip passes, even past the image height. Those extra
            // passes skip the fill and hand P the buffer as the last real row left it, so the
            // return value can exceed Height.
            for (int i = 0; i < this.rowsPerStrip; i++)
            {
                if (rowIndex < this.image.Height)
                {
                    ImageGear.Core.ImGearArrayRef arrayRef = this.settings.II.L(this.image, rowIndex, left, width, this.settings.II);
                    int[] pixels = (int[])arrayRef.Content;
                    WN.S(pixels, this.row, 0, length);
                    GTB.DBB(this.settings, this.image, this.row, rowIndex, stream.FC);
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
        private int rowSize;
        private byte[] row;
        private EQ encoder;
        private int rowsPerStrip;
    }
}
