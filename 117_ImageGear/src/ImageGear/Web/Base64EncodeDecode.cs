using System;
using System.Text;
using A;

namespace ImageGear.Web
{
    /// <summary>
    /// Decoding of document identifiers (JZE's URL token text, two bytes a character) and of base64
    /// uploads.
    /// </summary>
    internal static class Base64EncodeDecode
    {
        internal static string Base64DecodeString(string encoded)
        {
            return JZE.Base64Decode(encoded);
        }

        internal static byte[] Base64DecodeData(byte[] encoded)
        {
            return Convert.FromBase64String(Encoding.ASCII.GetString(encoded));
        }
    }
}
