/*
 * Captures a stream's length once at construction, with 0 for a null stream, and never changes it;
 * cloning copies that size through the private constructor.
 */
using System;
using System.IO;

namespace A
{
    internal class StreamSizeInfo : ICloneable
    {
        public StreamSizeInfo(Stream stream)
        {
            this.Size = ((stream == null) ? 0 : stream.Length);
        }
        private StreamSizeInfo()
        {
        }
        public long Size
        {
            get
            {
                return this.size;
            }
            private set
            {
                this.size = value;
            }
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        /// <summary>
        /// Size has a private setter, so this initializer and the public constructor are the only
        /// places it is set.
        /// </summary>
        public StreamSizeInfo Clone()
        {
            return new StreamSizeInfo
            {
                Size = this.Size
            };
        }
        private long size;
    }
}
