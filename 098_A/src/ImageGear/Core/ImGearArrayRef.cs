using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A place in an array: the array and the index of the first element that is meant.
    /// </summary>
    public struct ImGearArrayRef
    {
        private Array content;
        private int offset;

        public ImGearArrayRef(Array content)
            : this(content, 0)
        {
        }


        public ImGearArrayRef(Array content, int offset)
        {
            this.content = content;
            this.offset = offset;
        }

        public Array Content
        {
            get { return content; }
            set { content = value; }
        }

        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }
    }
}
