using System;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Class representing the integer value in XMP data structures. This class is designed
    /// to be similar to the regular built-in integer type in .NET.
    /// </summary>
    public class ImGearXMPInteger : ImGearXMPValue
    {
        private int value;

        /// <summary>
        /// Constructs an integer with default value.
        /// </summary>
        public ImGearXMPInteger()
            : base()
        {}

        /// <summary>
        /// Constructs an integer with given integer value.
        /// </summary>
        /// <param name="value">Integer value.</param>
        public ImGearXMPInteger(int value)
            : base()
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the integer value that this object stores.
        /// </summary>
        public int Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Parses a string representation of the XMP integer value.
        /// </summary>
        /// <param name="str">String representation of the XMP integer value.</param>
        internal override void ParseElement(string str)
        {
            // int.Parse throws on null, non-numeric or out-of-range text. Use the static Parse for
            // a null-on-failure result.
            value = int.Parse(str);
        }

        /// <summary>
        /// Returns a string representation of this object appropriate
        /// to be stored in the XMP packet.
        /// </summary>
        /// <returns>A string representation of this object appropriate to be
        /// stored in the XMP packet.</returns>
        public override string ToString()
        {
            // Produces the same plain decimal text that ParseElement reads back, so a value
            // survives a round trip.
            return value.ToString();
        }

        /// <summary>
        /// Returns an integer value represented by the specified string.
        /// </summary>
        /// <param name="str">A string representation of an integer value.</param>
        /// <returns>The integer value represented by the specified string.</returns>
        internal static ImGearXMPInteger Parse(string str)
        {
            // Null input gives null rather than an exception, so callers can treat an absent
            // property as unset.
            if (null == str)
            {
                return null;
            }

            ImGearXMPInteger i = null;

            try
            {
                // Only FormatException is caught. Text beyond the int range raises
                // OverflowException, which still propagates.
                i = new ImGearXMPInteger(int.Parse(str));
            }
            catch (FormatException)
            {
                i = null;
            }

            return i;
        }
    }
}
