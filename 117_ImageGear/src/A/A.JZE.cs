using System;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace A
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class JZE
    {
        /// <summary>
        /// Base64 (URL token) encode a string, two bytes per character.
        /// </summary>
        /// <param name="value">
        /// String to encode.
        /// </param>
        /// <returns>
        /// The string encoded in base64.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string Base64Encode(string value)
        {
            // Null and empty input both give an empty string, never null, so callers need no null
            // check on the result.
            if (String.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            string encodedStr;

            // Convert the string to a byte stream 
            byte[] data = new byte[value.Length * 2];
            // Each UTF-16 char becomes two bytes, low byte first. For example 'A' (65) gives 65, 0
            // and 'é' (233) gives 233, 0, so the byte array is always twice the string length.
            for (var i = 0; i < value.Length; i++)
            {
                // The remainder by 256 keeps the low byte. The cast alone would do the same, but
                // this keeps the pairing with the next line readable.
                data[i * 2] = (byte)(value[i] % 256);
                // Integer division by 256 gives the high byte. For example 0x20AC gives 0x20 here
                // and 0xAC above.
                data[i * 2 + 1] = (byte)(value[i] / 256);
            }

            // encode the byte stream in base64
            encodedStr = System.Web.HttpServerUtility.UrlTokenEncode(data);
            // The result is URL token text, not standard Base64: it uses '-' and '_', has no '='
            // padding and ends in a padding count digit. Only UrlTokenDecode reads it back.
            return encodedStr;
        }

        /// <summary>
        /// base64 (URL token) decode a string, two bytes per character.
        /// </summary>
        /// <param name="value">
        /// decode a base 64 encoded string
        /// </param>
        /// <returns>
        /// the decoded string
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string Base64Decode(string value)
        {
            // This mirrors Base64Encode: empty or null input gives an empty string.
            if (String.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // negotiate the encoded string back into a byte[]
            byte[] decodedBytes = System.Web.HttpServerUtility.UrlTokenDecode(value);
            if (decodedBytes == null)
            {
                return string.Empty;
            }

            // The capacity is half the byte count because every character came from two bytes.
            StringBuilder bufBuild = new StringBuilder(decodedBytes.Length / 2);

            // dencode the data back into a string
            for (var i = 0; i < decodedBytes.Length - 1; i += 2)
            {
                // This rebuilds each character as low + 256 * high, the reverse of Base64Encode.
                // The loop stops at Length - 1, so an odd trailing byte is dropped instead of read
                // past the end.
                bufBuild.Append((char)(decodedBytes[i] + 256 * decodedBytes[i + 1]));
            }

            return bufBuild.ToString();
        }

        /// <summary>
        /// Json Encode a string
        /// </summary>
        /// <param name="value">
        /// String to encode.
        /// </param>
        /// <returns>
        /// The json encoded string.
        /// </returns>
        internal static string JsonEncode(string value)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The result is wrapped in the same string-table entry at both ends, so the output is
            // a complete JSON string literal with its delimiters.
            StringBuilder b = stringBuilder.Append(RDF.B(53));
            char c;
            foreach (char item in value)
            {
                c = item;
                // Each named control or delimiter character gets its own escape from the string
                // table. All other characters fall through to the range check in the default case.
                switch (c)
                {
                    case '\"':
                        stringBuilder.Append(RDF.B(56));
                        break;
                    case '\\':
                        StringBuilder a = stringBuilder.Append(RDF.B(61));
                        break;
                    case '\b': // \010
                        StringBuilder f = stringBuilder.Append(RDF.B(66));
                        break;
                    case '\f': // \014
                        StringBuilder d = stringBuilder.Append(RDF.B(71));
                        break;
                    case '\n':
                        stringBuilder.Append(RDF.B(76));
                        break;
                    case '\r':
                        StringBuilder e = stringBuilder.Append(RDF.B(81));
                        break;
                    case '\t':
                        StringBuilder g = stringBuilder.Append(RDF.B(86));
                        break;
                    // Vertical tab has no short JSON escape, so it shares the default path and is
                    // written in numeric form.
                    case '\v': //0x0B
                    default:
                        int i = (int)c;
                        // Anything below space or above 127 is written through a format entry that
                        // takes the code point. The output therefore stays 7-bit ASCII even for
                        // non-Latin text.
                        if (i < 32 || i > 127)
                        {
                            StringBuilder ha = stringBuilder.AppendFormat(RDF.B(91), i);
                        }
                        else
                        {
                            StringBuilder ga = stringBuilder.Append(c);
                        }
                        break;
                }
            }
            // This is the closing delimiter, matching the opening one.
            StringBuilder fa = stringBuilder.Append(RDF.B(53));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Decode ASCII bytes holding a Base64 string.
        /// </summary>
        /// <param name="bytesIn">ASCII bytes of a Base64 string.</param>
        /// <returns>The decoded bytes.</returns>
        internal static byte[] Base64Decode(byte[] bytesIn)
        {
            // The input bytes must be ASCII Base64 text. Convert.FromBase64String throws
            // FormatException on anything else.
            string base64StrFromBytes = System.Text.Encoding.ASCII.GetString(bytesIn);
            byte[] bytes = Convert.FromBase64String(base64StrFromBytes);
            return bytes;
        }

        /// <summary>
        /// Decode a Base64 bytes
        /// </summary>
        /// <param name="base64String">
        /// A string of Base64 encoded bytes.
        /// </param>
        /// <returns>
        /// The byte array corresponding to the Base64 string.
        /// </returns>
        internal static byte[] Base64DecodeToBytes(string base64String)
        {
            // Unlike the string overload, this returns null rather than an empty array for null or
            // empty input. Callers must handle null.
            if (String.IsNullOrEmpty(base64String))
            {
                return null;
            }

            byte[] bytes = Convert.FromBase64String(base64String);

            return bytes;
        }

        /// <summary>
        /// Encodes the specified binary data into a string containing Base64-encoded bytes.
        /// </summary>
        /// <param name="inArray">The binary data to base64-encode</param>
        /// <returns>A string containing Base64-encoded bytes.</returns>
        internal static string ToBase64String(byte[] inArray)
        {
            // This is standard Base64 with '+', '/' and '=' padding, not the URL token form used
            // by Base64Encode.
            string str = Convert.ToBase64String(inArray);
            return str;
        } //*** end of ToBase64String ***
    }
}
