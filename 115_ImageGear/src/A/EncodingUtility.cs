/*
 * Converts text and bytes between plain and encoded forms. QuoteString builds an escaped copy of a
 * string from fragments returned by YBF.B, the Base64 helpers wrap Convert, and EncodeUrlToken and
 * DecodeUrlToken are inverses built on HttpServerUtility's URL-token encoding. No state is shared.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Web;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class EncodingUtility
    {
        internal static string QuoteString(string value)
        {
            StringBuilder builder = new StringBuilder();
            // The same YBF.B fragment is appended before the first character and after the last,
            // so it encloses the result at both ends.
            builder.Append(YBF.B(0x15bd));
            string str = value;
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                // Seven specific characters each get a fixed replacement fragment, and every other
                // character falls through to the default branch.
                switch (ch)
                {
                    case '"':
                        builder.Append(YBF.B(0x61fe));
                        break;

                    case '\\':
                        builder.Append(YBF.B(0x6203));
                        break;

                    case '\b':
                        builder.Append(YBF.B(0x6208));
                        break;

                    case '\t':
                        builder.Append(YBF.B(0x621c));
                        break;

                    case '\n':
                        builder.Append(YBF.B(0x6212));
                        break;

                    case '\f':
                        builder.Append(YBF.B(0x620d));
                        break;

                    case '\r':
                        builder.Append(YBF.B(0x6217));
                        break;

                    default:
                        int num2 = ch;
                        // Codes 0x20 through 0x7f are copied unchanged. Any other code goes
                        // through a format string with its number, so 'é' is passed as 233.
                        if ((num2 < 0x20) || (num2 > 0x7f))
                        {
                            builder.AppendFormat(YBF.B(0x6221), num2);
                        }
                        else
                        {
                            builder.Append(ch);
                        }
                        break;
                }
            }
            builder.Append(YBF.B(0x15bd));
            return builder.ToString();
        }

        internal static byte[] DecodeBase64Bytes(byte[] value)
        {
            // The bytes are read as ASCII text holding Base64, so the caller passes the encoded
            // characters, not raw data.
            return Convert.FromBase64String(Encoding.ASCII.GetString(value));
        }

        internal static string ToBase64(byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string EncodeUrlToken(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // Each char becomes two bytes, low byte first: 'A' (0x41) gives 41 00, and '€'
            // (0x20AC) gives AC 20.
            byte[] bytes = new byte[value.Length * 2];
            for (int i = 0; i < value.Length; i++)
            {
                bytes[i * 2] = (byte) (value[i] % '\x0100');
                bytes[(i * 2) + 1] = (byte) (value[i] / '\x0100');
            }
            return HttpServerUtility.UrlTokenEncode(bytes);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string DecodeUrlToken(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            byte[] buffer = HttpServerUtility.UrlTokenDecode(value);
            StringBuilder builder = new StringBuilder(buffer.Length / 2);
            // Pairs are rejoined as low plus 256 times high, so AC 20 gives 0x20AC. An odd
            // trailing byte is ignored because the loop stops before the last index.
            for (int i = 0; i < (buffer.Length - 1); i += 2)
            {
                builder.Append((char) (buffer[i] + (0x100 * buffer[i + 1])));
            }
            return builder.ToString();
        }

        internal static byte[] FromBase64(string value)
        {
            // Null or empty input yields null here, while the URL-token methods return an empty
            // string.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return Convert.FromBase64String(value);
        }
    }
}
