using System;
using System.Globalization;
using ImageGear.Core;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Class representing the real value in XMP data structures. This class is designed
    /// to be similar to the regular double type in .NET.
    /// </summary>
    public class ImGearXMPReal
    {
        /// <summary>
        /// The value of real number.
        /// </summary>
        private double value;

        /// <summary>
        /// Constructs an ImGearXMPReal with given real value.
        /// </summary>
        /// <param name="value">Real value.</param>
        public ImGearXMPReal(double value)
        {
            this.value = value;
        }

        /// <summary>
        /// Constructs an ImGearXMPReal with given real value and the given
        /// bin.rep. qualifier. (i.e. "NaN" or "INF").
        /// </summary>
        /// <param name="value">Real value.</param>
        /// <param name="binRep">Qualifier. Not supported at this time.</param>
        public ImGearXMPReal(double value, string binRep)
        {
            this.value = value;
        }

        /// <summary>
        /// Gets the value stored in ImGearXMPReal.
        /// </summary>
        public double Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Gets the bin repr. qualifier. Not supported at this time.
        /// </summary>
        public string BinRepQualifier
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reads struct value from the XMP string representation.
        /// </summary>
        /// <param name="str">XMP string representation of the structure.</param>
        /// <returns>Structure read from the XMP string representation.</returns>
        internal static ImGearXMPReal Parse(string str)
        {
            // Null input gives null. Text that is not a number also yields null.
            if (null == str)
            {
                return null;
            }

            ImGearXMPReal r = null;

            try
            {
                // XMP reals use the invariant culture, so the decimal separator does not depend on the
                // thread's culture.
                r = new ImGearXMPReal(double.Parse(str, CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                r = null;
            }

            return r;
        }
    }
}
