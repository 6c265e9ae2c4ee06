using System.IO;
using System.IO.Compression;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// Compression of files sent to callers.
    /// </summary>
    public static class Compression
    {
        /// <summary>
        /// The file's bytes, compressed with Deflate.
        /// </summary>
        public static byte[] Deflate(string path)
        {
            using (var output = new MemoryStream())
            {
                using (var input = File.OpenRead(path))
                using (var deflate = new DeflateStream(output, CompressionMode.Compress))
                {
                    input.CopyTo(deflate);
                }
                return output.ToArray();
            }
        }
    }
}
