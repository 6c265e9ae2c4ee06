/*
 * Presents a list of segments of a source stream as one continuous stream. Each segment is a start
 * offset in the source (key) and a byte count (value), and the stream's length is the sum of the
 * counts. The stream keeps its own logical position. Each read turns that position into a source
 * offset through GetSegmentPos, seeks the source there and reads, so every read also moves the
 * source's position.
 */
using RL = A.FH;
using NL = A.EZ;
using System;
using System.IO;

namespace A
{
    internal class SegmentedStream : RL
    {
        readonly RL baseStream;
        readonly System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<long, int>> segments;
        readonly int totalLength;
        /// <summary>
        /// Offset within the joined segments, not within the source; seeking changes only this
        /// value.
        /// </summary>
        long position;

        public SegmentedStream(System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<long, int>> segmentList, RL source)
            : base(source.FC)
        {
            baseStream = source;
            segments = segmentList;
            position = 0;
            totalLength = 0;
            foreach (var kvp in segments)
                totalLength += kvp.Value;
        }

        internal override void NB()
        {
        }

        public override Stream OB
        {
            get
            {
                return baseStream.OB;
            }
        }

        public override long PB
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        public override long QB
        {
            get
            {
                return totalLength;
            }
            set
            {
                ; /* Length cannot be changed from outside */
            }
        }

        public override bool RB(long length)
        {
            return totalLength >= length;
        }

        public override long SB(long offset, NL origin)
        {
            switch (origin)
            {
                case NL.B:
                    position += offset;
                    break;
                case NL.A:
                    position = offset;
                    break;
                case NL.C:
                    position = QB + offset;
                    break;
            }

            return position;
        }

        public override void TB()
        {
            baseStream.TB();
        }

        public override byte UB()
        {
            int length;
            long pos = GetSegmentPos(out length);
            baseStream.SB(pos, NL.A);

            int ret = baseStream.UB();
            ++position;
            return (byte)ret;
        }

        public override void VB(byte[] buffer, int offset, int count)
        {
            WB(buffer, offset, count);
        }

        /// <summary>
        /// Loops because one request can span several segments, and each pass reads at most what is
        /// left of the current segment. With segments (100,10) and (500,20), position 8 and count
        /// 5, the first pass reads 2 bytes at source offset 108 and the second reads 3 bytes at
        /// 500. A position past the last segment ends the loop, and fewer bytes than asked are
        /// returned.
        /// </summary>
        public override int WB(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (count > 0)
            {
                int length;
                long pos = GetSegmentPos(out length);
                if (length <= 0)
                    break;

                baseStream.SB(pos, NL.A);

                int nToRead = Math.Min(length, count);
                baseStream.VB(buffer, offset, nToRead);

                position += nToRead;
                total += nToRead;

                offset += nToRead;
                count -= nToRead;
            }
            return total;
        }

        public override void XB(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Adds up segment lengths to find the first segment that ends after position, then returns
        /// that segment's source offset and the bytes left in it. With the segments above, position
        /// 12 gives offset 502 and length 18. Past the end it returns 0 with length 0.
        /// </summary>
        long GetSegmentPos(out int length)
        {
            long currentSegStart = 0;
            foreach (var kvp in segments)
            {
                if (position < currentSegStart + kvp.Value)
                {
                    long shift = position - currentSegStart;
                    long currentSegPos = kvp.Key + shift;
                    length = (int)(kvp.Key + kvp.Value - currentSegPos);
                    return currentSegPos;
                }
                currentSegStart += kvp.Value;
            }

            length = 0;
            return 0;
        }
    }
}
