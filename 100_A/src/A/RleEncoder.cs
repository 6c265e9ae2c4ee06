/*
 * Base for the run-length encoders, holding the escape values, the mode numbers used by EncodeRow,
 * the row that ends the bitmap, and CopyRange.
 */
using System;

namespace A
{
    internal class RleEncoder : EQ
    {
        protected const byte Escape = 0;
        protected const byte EndOfLine = 0;
        protected const byte EndOfBitmap = 1;

        protected int lastRow;
        public int BufferSize;
        public RleEncoder()
        {
        }
        protected const short SelectMode = 0;
        protected const short RunMode = 1;
        protected const short AbsoluteMode = 2;
        /// <summary>
        /// lastRow stays 0 when hasLastRow is false, and Buffer is allocated at bufferSize.
        /// </summary>
        public RleEncoder(bool hasLastRow, int lastRow, int bufferSize)
        {
            this.lastRow = 0;
            if (hasLastRow)
                this.lastRow = lastRow;
            this.BufferSize = bufferSize;
            this.Buffer = new byte[bufferSize];
        }

        public byte[] Buffer;

        public int LastRow
        {
            get
            {
                return this.lastRow;
            }
        }
        /// <summary>
        /// Returns a new array of count bytes taken from source at offset, so callers can change it
        /// freely. A range beyond the source throws IndexOutOfRangeException.
        /// </summary>
        protected byte[] CopyRange(byte[] source, int offset, int count)
        {
            byte[] copy = new byte[count];
            for (int i = 0; i < count; i++)
                copy[i] = source[offset + i];
            return copy;
        }
        public override void P(FH stream, byte[] buffer, int offset, int count)
        {
        }
    }
}
