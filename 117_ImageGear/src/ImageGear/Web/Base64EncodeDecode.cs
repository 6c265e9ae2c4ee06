using System;
using System.Text;

namespace ImageGear.Web
{
    /// <summary>Base64 decoding of document identifiers (UTF-8 text) and of uploads.</summary>
    internal static class Base64EncodeDecode
    {
        internal static string Base64DecodeString(string encoded)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
        }

        internal static byte[] Base64DecodeData(byte[] encoded)
        {
            return Convert.FromBase64String(Encoding.ASCII.GetString(encoded));
        }
    }
}
