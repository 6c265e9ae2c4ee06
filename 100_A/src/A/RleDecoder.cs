/*
 * Base for the 8-bit and 4-bit run-length decoders, holding the escape code values, the state
 * carried between rows, and Fill.
 */
using ImageGear.Core;

namespace A
{
    internal class RleDecoder : CH
    {
        protected const byte Escape = 0;
        protected const byte EndOfLine = 0;

        protected const byte EndOfBitmap = 1;
        protected const byte Delta = 2;
        protected const byte Normal = 3;

        /// <summary>
        /// Codes keeps the last two code bytes read, and Mode holds one of the values above, for
        /// the next DB call to act on.
        /// </summary>
        protected struct RleState
        {
            public byte[] Codes;
            public byte Mode;
        }

        protected RleDecoder.RleState state;

        public RleDecoder()
        {
        }

        public override void DB(FH stream, byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Writes count copies of value from position onward and leaves position just past them; a
        /// count of 0 writes nothing.
        /// </summary>
        protected void Fill(byte[] buffer, ref int position, byte value, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[position++] = value;
            }
        }
    }
}
