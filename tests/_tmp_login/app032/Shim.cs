namespace GalraNo.iFX.Core { public static class Compression { public static byte[] Deflate(string f) { return System.IO.File.ReadAllBytes(f); } } }
