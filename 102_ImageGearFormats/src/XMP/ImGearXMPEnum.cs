using System;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Class representing the enum value in XMP data structures. This class is designed
    /// to be similar to the regular .NET Enum type.
    /// </summary>
    /// <typeparam name="T">Type of the enum value.</typeparam>
    public class ImGearXMPEnum<T> : ImGearXMPValue where T : struct, IComparable, IFormattable, IConvertible
    {
        private T value;

        /// <summary>
        /// Constructs an enum with the default value.
        /// </summary>
        public ImGearXMPEnum()
        {
            value = default(T);
        }

        /// <summary>
        /// Constructs an enum with the given value.
        /// </summary>
        /// <param name="value">Enum value.</param>
        public ImGearXMPEnum(T value)
        {
            this.value = value;
        }

        /// <summary>
        /// Parses a string representation of the XMP enum value.
        /// </summary>
        /// <param name="str">String representation of the XMP enum value.</param>
        internal override void ParseElement(string str)
        {
            // Matching is case-sensitive. A numeric string is also accepted and may give a value
            // that no named member defines. Unknown names throw ArgumentException.
            value = (T)Enum.Parse(typeof(T), str, false);
        }

        /// <summary>
        /// Returns the enum value that this object stores.
        /// </summary>
        public T Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Returns a string representation of this object appropriate
        /// to be stored in the XMP packet.
        /// </summary>
        /// <returns>A string representation of this object appropriate to be
        /// stored in the XMP packet.</returns>
        public override string ToString()
        {
            // Writes the member name, which is the form ParseElement expects when reading it back.
            return value.ToString();
        }

        /// <summary>
        /// Returns an enum value represented by the specified string.
        /// </summary>
        /// <param name="str">A string representation of an enum value.</param>
        /// <returns>The enum value represented by the specified string.</returns>
        internal static ImGearXMPEnum<T> Parse(string str)
        {
            if (null == str)
            {
                return null;
            }

            // Unlike the integer and boolean parsers, a bad name is not caught here, so the
            // exception reaches the caller.
            ImGearXMPEnum<T> e = new ImGearXMPEnum<T>();
            e.ParseElement(str);
            return e;
        }
    }
}
