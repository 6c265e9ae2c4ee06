using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;

namespace A
{
    /// <summary>
    /// Provides the strings stored in an embedded resource.
    /// </summary>
    internal class UAF
    {
        internal static readonly byte[] StringData;
        /// <summary>
        /// Static constructor. Loads the string resource.
        /// </summary>
        static UAF()
        {
            // StringData is always null when the static constructor runs, so the table is always
            // loaded once per application domain.
            if (StringData == null)
            {
                // The resource name is stored Base64-encoded and decoded to UTF-8 before the
                // lookup.
                string stringName = "SW1hZ2VHZWFyMjEuV2ViLlNlcnZpY2VzSW1hZ2VHZWFyMjEuV2ViLlNlcnZpY2Vz";
                byte[] arr = Convert.FromBase64String(stringName);
                stringName = Encoding.UTF8.GetString(arr, 0, arr.Length);

                // GetManifestResourceStream returns null when the name is absent, and
                // DecodeResource would then fail while reading.
                System.IO.Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(stringName);
                StringData = TAF.DecodeResource(stm);
            }

        }
        //*** End of from Constructor - Static ***

        /// <summary>
        /// Retrieves the string at the given offset of the string resource.
        /// </summary>
        /// <param name="dataItem">Offset of the string.</param>
        /// <returns>The string for the offset.</returns>
        internal static string GetString(int dataItem)
        {
            // Each entry is a big-endian length prefix followed by UTF-16 bytes. The top bits of
            // the first byte select the prefix length: 0 for 1 byte, 10 for 2 bytes, 11 for 4
            // bytes.
            int dataItemLength = 0;

            // Read and advance to the length position.
            if ((UAF.StringData[dataItem] & 128/*0x80*/) == 0)
            {
                // If the MSB is NOT set (a single byte)...
                dataItemLength = (UAF.StringData[dataItem]/* <= 127*/);
                // Single-byte prefix: a first byte of 0x0A means 10 bytes of text, which is 5
                // characters.
                ++dataItem;
            }
            else if ((UAF.StringData[dataItem] & 64/*0x40*/) == 0)
            {
                // If the first MSB is set, but the second is NOT (2 bytes)...
                dataItemLength = (((UAF.StringData[dataItem] & -129 /*0x7F*/) << 8) | UAF.StringData[dataItem + 1]);
                // Two-byte prefix: 0x81 0x04 gives ((0x81 & mask) << 8) | 0x04.
                dataItem += 2;
            }
            else
            {
                // Bytes are 4.
                dataItemLength = 
                    (((UAF.StringData[dataItem] & -193 /*0x3F*/) << 24) |
                    (UAF.StringData[dataItem + 1] << 16) |
                    (UAF.StringData[dataItem + 2] << 8) |
                    UAF.StringData[dataItem + 3]);
                // The four-byte prefix carries the length in the low 30 bits.
                dataItem += 4;
            }

            //// Strings cannot be 0 size.
            if (dataItemLength < 1)
                return String.Empty;

            // Get the runtime string, stored as Unicode.
            string expansionString = 
                System.Text.Encoding.Unicode.GetString(UAF.StringData, dataItem, dataItemLength);
            
            //  Internize the string
            return String.Intern(expansionString);
        }

    }

}
