using System;
using System.IO;

namespace AnnotationConversion
{
    /// <summary>
    /// Reads an embedded resource stream whole. A resource that is not part of the assembly
    /// (a null stream) reads as no bytes.
    /// </summary>
    internal static class ResourceLoader
    {
        public static byte[] ReadBytes(Stream stream)
        {
            if (stream == null)
            {
                return new byte[0];
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
