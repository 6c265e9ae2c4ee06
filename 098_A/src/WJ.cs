using System;

namespace A
{
    /// <summary>
    /// The base of the PackBits-style run-length decoders. Each run starts with a signed header
    /// byte: when (header &amp; 128) equals C, GB(header) literal bytes follow; otherwise the next
    /// byte is repeated HB(header) times. FB tells whether decoding goes on after a header, given
    /// the bytes read so far; EB resets the decoder before a row.
    /// </summary>
    internal abstract class WJ
    {
        /// <summary>The value of a header's top bit that marks literal bytes.</summary>
        public int C;

        public abstract bool FB(sbyte A, long B);

        public abstract int HB(sbyte A);

        public abstract void EB();

        public abstract int GB(sbyte A);

        /// <summary>Decodes count bytes from stream into buffer at offset.</summary>
        public virtual void DB(FH stream, byte[] buffer, int offset, int count)
        {
            long start = stream.PB;
            EB();
            int written = 0;
            while (written < count)
            {
                sbyte header = (sbyte)stream.UB();
                if (!FB(header, stream.PB - start))
                {
                    return;
                }
                if ((header & 128) == C)
                {
                    int length = Math.Min(GB(header), count - written);
                    stream.VB(buffer, offset + written, length);
                    written += length;
                }
                else
                {
                    int length = Math.Min(HB(header), count - written);
                    byte value = stream.UB();
                    for (int i = 0; i < length; i++)
                    {
                        buffer[offset + written + i] = value;
                    }
                    written += length;
                }
            }
        }

        /// <summary>Decodes count bytes whose runs may cross the ends of rows, as one block.</summary>
        public void NB(FH stream, byte[] buffer, int offset, int count)
        {
            DB(stream, buffer, offset, count);
        }
    }
}
