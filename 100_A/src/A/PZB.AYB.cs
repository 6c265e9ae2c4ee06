namespace A
{
  internal partial class PZB
  {
    /// <summary>
    /// JPEG marker codes (the two marker bytes read as one big-endian value); B stands for
    /// "no marker found".
    /// </summary>
    public enum AYB : ushort
    {
      B = 0,
      /// <summary>SOF0, baseline DCT.</summary>
      G = 0xFFC0,
      /// <summary>SOF1, extended sequential DCT.</summary>
      F = 0xFFC1,
      /// <summary>SOF2, progressive DCT.</summary>
      E = 0xFFC2,
      /// <summary>SOF3, lossless.</summary>
      C = 0xFFC3,
      /// <summary>DHT.</summary>
      H = 0xFFC4,
      /// <summary>SOI.</summary>
      A = 0xFFD8,
      /// <summary>EOI.</summary>
      J = 0xFFD9,
      /// <summary>SOS.</summary>
      K = 0xFFDA,
      /// <summary>DQT.</summary>
      L = 0xFFDB,
      /// <summary>DRI.</summary>
      M = 0xFFDD,
      /// <summary>APP0, JFIF.</summary>
      T = 0xFFE0,
      /// <summary>APP1, EXIF/XMP.</summary>
      U = 0xFFE1,
      /// <summary>APP2, ICC profile.</summary>
      V = 0xFFE2,
      /// <summary>APP13, IPTC resource block.</summary>
      GB = 0xFFED,
      /// <summary>APP14, Adobe.</summary>
      HB = 0xFFEE,
      /// <summary>COM.</summary>
      JB = 0xFFFE
    }

    /// <summary>
    /// Coding process of a frame: A sequential DCT, B lossless (predictive), C progressive DCT.
    /// </summary>
    public enum CYB
    {
      A = 0,
      B = 1,
      C = 2
    }

    /// <summary>
    /// Lossless predictors (T.81 table H.1): A none, B left, C above, D above-left, E to H the
    /// combined ones.
    /// </summary>
    public enum MZB : byte
    {
      A = 0,
      B = 1,
      C = 2,
      D = 3,
      E = 4,
      F = 5,
      G = 6,
      H = 7
    }

    /// <summary>
    /// The colour of a frame's components (HYB.I): C YCbCr, D RGB, F CMYK, G YCCK, H grey.
    /// </summary>
    public enum DYB
    {
      A = 0,
      C = 2,
      D = 3,
      E = 4,
      F = 5,
      G = 6,
      H = 7
    }

    /// <summary>
    /// One component of a frame header: A id, B packed sampling factors (high nibble horizontal),
    /// C quantisation table id.
    /// </summary>
    public struct GYB
    {
      public byte A;
      public byte B;
      public byte C;

      public int F { get { return this.B >> 4; } }

      public int G { get { return this.B & 15; } }

      public GYB J()
      {
        return this;
      }
    }
  }
}
