using System.Text;

namespace A
{
    /// <summary>The ASCII text of DICOM's codes and strings: A its bytes, E the text of count bytes.</summary>
    internal static class EAB
    {
        public static byte[] A(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        public static string E(int count, byte[] data, int offset)
        {
            return Encoding.ASCII.GetString(data, offset, count);
        }
    }
}
