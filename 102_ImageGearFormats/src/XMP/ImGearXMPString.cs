using System;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Class representing the text value in XMP data structures.
    /// </summary>
    public class ImGearXMPString : ImGearXMPValue
    {
        private string value;

        /// <summary>
        /// Constructs an empty text value.
        /// </summary>
        public ImGearXMPString()
            : base()
        {}

        /// <summary>
        /// Constructs a text value holding the given string.
        /// </summary>
        /// <param name="value">Text value.</param>
        public ImGearXMPString(string value)
            : base()
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the text that this object stores.
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
        }

        internal override void ParseElement(string str)
        {
            value = str;
        }

        /// <summary>
        /// Returns the text as it is stored in the XMP packet.
        /// </summary>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Returns the text value of the specified string, or null for a null string.
        /// </summary>
        internal static ImGearXMPString Parse(string str)
        {
            if (null == str)
            {
                return null;
            }
            return new ImGearXMPString(str);
        }
    }
}
