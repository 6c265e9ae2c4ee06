using System;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Class representing the boolean value in XMP data structures. This class is designed
    /// to be similar to the regular bool type in .NET.
    /// </summary>
    public class ImGearXMPBoolean : ImGearXMPValue
    {
        private bool value;

        /// <summary>
        /// Constructs a boolean with given boolean value.
        /// </summary>
        /// <param name="value">Boolean value.</param>
        public ImGearXMPBoolean(bool value)
            : base()
        {
            this.value = value;
        }

        /// <summary>
        /// Constructs a boolean with default value.
        /// </summary>
        public ImGearXMPBoolean()
            : base()
        {}

        /// <summary>
        /// Returns the boolean value that this object stores.
        /// </summary>
        public bool Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// This method doesn't do anything as ImGearXMPBoolean lacks string representation.
        /// </summary>
        /// <param name="str">String representation of the XMP boolean value.</param>
        internal override void ParseElement(string str)
        {}

        /// <summary>
        /// Returns a boolean value represented by the specified string.
        /// </summary>
        /// <param name="str">A string representation of a boolean value.</param>
        /// <returns>The boolean value represented by the specified string.</returns>
        internal static ImGearXMPBoolean Parse(string str)
        {
            if (null == str)
            {
                return null;
            }

            ImGearXMPBoolean b = null;

            try
            {
                // Convert.ToBoolean accepts "True" or "False" in any case, with surrounding spaces
                // allowed. Other text raises FormatException and yields null.
                b = new ImGearXMPBoolean(Convert.ToBoolean(str));
            }
            catch (FormatException)
            {
                b = null;
            }

            return b;
        }
    }
}
