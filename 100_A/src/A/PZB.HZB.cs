namespace A
{
  using System;
  using System.Collections.Generic;
  using ImageGear.Core;
  using ImageGear.Formats;
  using ImageGear.Formats.JPG;

  internal partial class PZB
  {
    /// <summary>
    /// Everything about one JPEG image: frame A, quantisation tables B, Huffman tables C,
    /// restart interval D, scan E, the JFIF (F), EXIF (G), ICC (H), Adobe (I), IPTC (J), comment
    /// (K) and XMP (L) segments, the segments M a read found for the metadata, the process N, O when decoded planes are kept whole (Q) instead
    /// of written row by row, the progressive coefficients P, the row reader S of an encode, the
    /// row writer T of a decode and the row splitter U of an encode.
    /// </summary>
    public class HZB
    {
      public PZB.HYB A;
      public PZB.LYB B;
      public PZB.KYB C;
      public PZB.PYB D;
      public PZB.OYB E;
      public PZB.TYB F;
      public PZB.EYB G;
      public List<PZB.WYB> H;
      public PZB.EYB I;
      public PZB.EYB J;
      public PZB.EYB K;
      public PZB.EYB L;
      public List<PZB.EYB> M = new List<PZB.EYB>();
      public PZB.CYB N;
      public bool O;
      public PZB.ZYB P;
      public PZB.AZB Q;
      public FX S;
      public PZB.FZB T;
      public PZB.LZB U;

      /// <summary>The JFIF segment, carrying the page's resolution.</summary>
      public void HB(ImGearRasterPage page, ImGearRasterPage thumbnail, ImGearCompressions thumbnailCompression, PZB.BYB parameters)
      {
        if (parameters.F)
        {
          this.F = new PZB.TYB(page.DIB.ImageResolution);
        }
      }

      /// <summary>The EXIF segment: written when the page's metadata holds one.</summary>
      public void IB(ImGearRasterPage page, ImGearRasterPage thumbnail, ImGearCompressions thumbnailCompression, PZB.BYB parameters)
      {
      }

      /// <summary>
      /// Frame, tables and scan for the pixel format the encoder chose: one component for
      /// grey, three (YCbCr, subsampled as parameters.D says) or four; quality parameters.A
      /// scales the typical quantisation tables; parameters.B 1 selects the lossless process.
      /// </summary>
      public void GB(ImGearRasterPage page, FX encoder, PZB.BYB parameters)
      {
        this.S = encoder;
        this.N = parameters.B == 1 ? PZB.CYB.B : PZB.CYB.A;
        int count = encoder.C.Length;
        int precision = encoder.C[0];
        PZB.GYB[] components = new PZB.GYB[count];
        for (int i = 0; i < count; i++)
        {
          components[i].A = (byte)(i + 1);
          components[i].B = 17;
          components[i].C = (byte)(i == 0 || count == 4 ? 0 : 1);
        }
        if (count == 3 && this.N != PZB.CYB.B)
        {
          switch (parameters.D)
          {
            case ImGearDecimationTypes.H2V1:
              components[0].B = 0x21;
              break;
            case ImGearDecimationTypes.H1V2:
              components[0].B = 0x12;
              break;
            case ImGearDecimationTypes.H2V2:
              components[0].B = 0x22;
              break;
          }
        }
        this.A = new PZB.HYB(this.N == PZB.CYB.B ? PZB.AYB.C : PZB.AYB.G, 0, (byte)precision, (ushort)page.DIB.Height, (ushort)page.DIB.Width, components);
        this.B = new PZB.LYB(parameters.A);
        this.C = new PZB.KYB();
        if (this.N == PZB.CYB.B)
        {
          // The lossless process codes each component with its own table, built from the
          // first pass's counts.
          for (int i = 0; i < count; i++)
          {
            this.C.Q[i] = new PZB.KYB.JYB();
            this.C.Q[i].A = (byte)i;
          }
        }
        this.E = new PZB.OYB(PZB.AYB.K, 0);
        this.A.XC(this);
        this.E.ZC(page.DIB, encoder, this.N == PZB.CYB.B ? PZB.CYB.B : PZB.CYB.A, (PZB.MZB)Math.Max(1, parameters.C));
      }

      /// <summary>
      /// Segments carried over from the page's metadata: the comment of a JPEG tree's comment
      /// segment (tag 0xFFFE).
      /// </summary>
      public void MB(ImGearMetadataHead metadata)
      {
        ImGearMetadataTree root = metadata == null ? null : metadata.Child as ImGearMetadataTree;
        if (root == null)
        {
          return;
        }
        foreach (ImGearMetadataNode node in root.Children)
        {
          if (node is ImGearMetadataTree && node.Tag == (int)PZB.AYB.JB)
          {
            this.K = new PZB.RYB(node);
            return;
          }
        }
      }

      /// <summary>
      /// Reads the segments up to the first scan and sets up the image; false when the stream
      /// holds no frame.
      /// </summary>
      public bool CB(FH stream)
      {
        if (PZB.EYB.VC(stream) != PZB.AYB.A)
        {
          return false;
        }
        while (true)
        {
          PZB.AYB marker = PZB.EYB.VC(stream);
          if (marker == PZB.AYB.B || marker == PZB.AYB.J)
          {
            return false;
          }
          int length = (ushort)stream.HC();
          long end = stream.PB + length - 2;
          switch (marker)
          {
            case PZB.AYB.E:
            case PZB.AYB.F:
            case PZB.AYB.G:
            case PZB.AYB.C:
              this.A = new PZB.HYB(marker, length);
              this.A.OC(stream);
              this.N = marker == PZB.AYB.C ? PZB.CYB.B : marker == PZB.AYB.E ? PZB.CYB.C : PZB.CYB.A;
              break;
            case PZB.AYB.H:
              if (this.C == null)
              {
                this.C = new PZB.KYB(marker, length);
              }
              this.C.B = length;
              this.C.OC(stream);
              break;
            case PZB.AYB.L:
              if (this.B == null)
              {
                this.B = new PZB.LYB(marker, length);
              }
              this.B.B = length;
              this.B.OC(stream);
              break;
            case PZB.AYB.M:
              this.D = new PZB.PYB(marker, length);
              this.D.OC(stream);
              break;
            case PZB.AYB.T:
              if (PZB.TYB.OD(stream))
              {
                this.F = new PZB.TYB(length);
                this.F.OC(stream);
                this.M.Add(this.F);
              }
              break;
            case PZB.AYB.JB:
              this.K = new PZB.RYB(marker, length);
              this.K.OC(stream);
              this.M.Add(this.K);
              break;
            case PZB.AYB.HB:
              this.I = new PZB.XYB(length);
              this.I.OC(stream);
              this.M.Add(this.I);
              break;
            case PZB.AYB.K:
              this.E = new PZB.OYB(marker, length);
              this.E.OC(stream);
              stream.SB(end, EZ.A);
              this.E.CB = (int)stream.PB;
              return this.A != null;
          }
          stream.SB(end, EZ.A);
        }
      }
    }

    /// <summary>
    /// Reads the segments of a JPEG stream up to its first scan (or its end, for a stream of
    /// tables only).
    /// </summary>
    public PZB.HZB V(FH stream, PZB.BYB parameters)
    {
      PZB.HZB header = new PZB.HZB();
      header.CB(stream);
      return header;
    }

    /// <summary>
    /// Decodes the image whose segments up to the first scan header.CB read: the lossless
    /// process (AD), sequential DCT (BD) or progressive DCT, whose scans gather coefficients
    /// (CD) until the end marker and are then transformed (DD).
    /// </summary>
    public static void Z(SK dib, FH stream, PZB.HZB header)
    {
      header.A.XC(header);
      header.E.XC(header.A, false);
      if (header.T == null)
      {
        header.T = header.A.G == 4 ? (PZB.FZB)PZB.QC : PZB.PC;
      }
      PZB.IZB[] components = PZB.CB(header.A, header.N);
      if (header.N == PZB.CYB.B)
      {
        PZB.AD(dib, stream, header, components);
        return;
      }
      if (header.N != PZB.CYB.C)
      {
        PZB.BD(dib, stream, header, components);
        return;
      }
      header.P = new PZB.ZYB(header.A);
      while (true)
      {
        PZB.CD(dib, stream, header);
        PZB.AYB marker = PZB.AYB.B;
        while (marker != PZB.AYB.K)
        {
          marker = PZB.EYB.VC(stream);
          if (marker == PZB.AYB.B || marker == PZB.AYB.J)
          {
            PZB.DD(dib, header, components);
            return;
          }
          if (((ushort)marker & 0xFFF8) == 0xFFD0)
          {
            continue;
          }
          int length = (ushort)stream.HC();
          long end = stream.PB + length - 2;
          if (marker == PZB.AYB.H)
          {
            header.C.B = length;
            header.C.OC(stream);
          }
          else if (marker == PZB.AYB.M)
          {
            header.D = new PZB.PYB(marker, length);
            header.D.OC(stream);
          }
          else if (marker == PZB.AYB.K)
          {
            header.E = new PZB.OYB(marker, length);
            header.E.OC(stream);
            header.E.XC(header.A, false);
          }
          stream.SB(end, EZ.A);
        }
      }
    }

    /// <summary>
    /// The quantisation table segment (DQT): V holds the tables by id, in zig-zag order.
    /// </summary>
    public class LYB : PZB.EYB
    {
      public PZB.LYB.MYB[] V = new PZB.LYB.MYB[4];
      /// <summary>The file offsets the tables were written at, for the JPEGQTables tag of old-style JPEG in TIFF.</summary>
      public uint[] U;

      public LYB(PZB.AYB A, int B) : base(A, B)
      {
      }

      /// <summary>
      /// The typical tables of T.81 annex K.1 scaled for the quality (1 to 100, 0 meaning 75):
      /// table 0 luminance, table 1 chrominance.
      /// </summary>
      public LYB(int quality) : base(PZB.AYB.L, 0)
      {
        int[] luminance =
        {
          16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55,
          14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
          18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92,
          49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
        };
        int[] chrominance =
        {
          17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99,
          24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
          99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
          99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
        };
        if (quality <= 0)
        {
          quality = 75;
        }
        quality = Math.Min(100, quality);
        int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
        this.V[0] = new PZB.LYB.MYB(0, luminance, scale);
        this.V[1] = new PZB.LYB.MYB(1, chrominance, scale);
      }

      public override void OC(FH A)
      {
        int remaining = this.B - 2;
        while (remaining > 0)
        {
          byte id = A.UB();
          bool wide = (id >> 4) != 0;
          int[] values = new int[64];
          for (int i = 0; i < 64; i++)
          {
            values[i] = wide ? (ushort)A.HC() : A.UB();
          }
          this.V[id & 3] = new PZB.LYB.MYB((byte)(id & 3), values);
          remaining -= wide ? 129 : 65;
        }
      }

      public override ImGearMetadataNode PC()
      {
        return null;
      }

      public override void RC(FH A)
      {
        System.Collections.Generic.List<uint> offsets = new System.Collections.Generic.List<uint>();
        foreach (PZB.LYB.MYB table in this.V)
        {
          if (table != null)
          {
            A.XB(table.A);
            offsets.Add((uint)A.PB);
            for (int i = 0; i < 64; i++)
            {
              A.XB((byte)table.B[i]);
            }
          }
        }
        this.U = offsets.ToArray();
      }

      /// <summary>One table: id A and the 64 values B in zig-zag order.</summary>
      public class MYB
      {
        public byte A;
        public int[] B;

        public MYB(byte id, int[] values)
        {
          this.A = id;
          this.B = values;
        }

        /// <summary>Takes a table given in natural order, scaled by percent.</summary>
        public MYB(byte id, int[] natural, int percent)
        {
          this.A = id;
          this.B = new int[64];
          for (int i = 0; i < 64; i++)
          {
            this.B[i] = Math.Max(1, Math.Min(255, (natural[PZB.D[i]] * percent + 50) / 100));
          }
        }
      }
    }

    /// <summary>The coefficients of a progressive image, 64 per block, per component.</summary>
    public class ZYB
    {
      public int[][] A;
      private readonly int[] blocksPerRow;

      public ZYB(PZB.HYB frame)
      {
        this.A = new int[frame.G][];
        this.blocksPerRow = new int[frame.G];
        int mcuColumns = (frame.F + 8 * frame.J - 1) / (8 * frame.J);
        int mcuRows = (frame.E + 8 * frame.K - 1) / (8 * frame.K);
        for (int i = 0; i < frame.G; i++)
        {
          this.blocksPerRow[i] = mcuColumns * frame.H[i].F;
          this.A[i] = new int[this.blocksPerRow[i] * mcuRows * frame.H[i].G * 64];
        }
      }

      /// <summary>Offset of the block at blockRow, blockColumn of a component.</summary>
      public int D(int component, int blockRow, int blockColumn)
      {
        return (blockRow * this.blocksPerRow[component] + blockColumn) * 64;
      }
    }

    /// <summary>The decoded sample planes of a whole image, per component.</summary>
    public class AZB
    {
      public Array[] A;
    }

    public partial class HYB
    {
      /// <summary>
      /// Derives the largest sampling factors J and K and the lowest component id L.
      /// </summary>
      public void XC(PZB.HZB header)
      {
        this.J = 1;
        this.K = 1;
        this.L = int.MaxValue;
        for (int i = 0; i < this.G; i++)
        {
          this.J = Math.Max(this.J, this.H[i].F);
          this.K = Math.Max(this.K, this.H[i].G);
          this.L = Math.Min(this.L, this.H[i].A);
        }
        // Three components are YCbCr and four CMYK unless the Adobe segment says the samples
        // are not transformed (0) or are YCCK (2).
        int transform = header != null && header.I is PZB.XYB ? ((PZB.XYB)header.I).MC : -1;
        this.I = this.G == 1 ? PZB.DYB.H : this.G == 3 ? (transform == 0 ? PZB.DYB.D : PZB.DYB.C) : this.G == 4 ? (transform == 2 ? PZB.DYB.G : PZB.DYB.F) : PZB.DYB.A;
      }

      public override void RC(FH A)
      {
        A.XB(this.D);
        A.XB(this.E);
        A.XB(this.F);
        A.XB(this.G);
        for (int i = 0; i < this.G; i++)
        {
          A.XB(this.H[i].A);
          A.XB(this.H[i].B);
          A.XB(this.H[i].C);
        }
      }

      public override ImGearMetadataNode PC()
      {
        return null;
      }
    }

    public partial class OYB
    {
      public byte G;
      public PZB.OYB.NYB[] H;
      public int W;
      public byte X;
      public byte Y;
      public byte Z;
      public int AB;
      public int BB;
      /// <summary>The stream position of the scan's coded data, for JPEG in TIFF.</summary>
      public int CB;

      public OYB(PZB.AYB A, int B) : base(A, B)
      {
      }

      /// <summary>Successive approximation, high bit position.</summary>
      public int KD { get { return this.Z >> 4; } }

      /// <summary>Successive approximation, low bit position (the point transform).</summary>
      public int LD { get { return this.Z & 15; } }

      public override void OC(FH stream)
      {
        this.G = stream.UB();
        this.H = new PZB.OYB.NYB[this.G];
        for (int i = 0; i < this.G; i++)
        {
          this.H[i] = new PZB.OYB.NYB();
          this.H[i].A = stream.UB();
          this.H[i].B = stream.UB();
        }
        this.X = stream.UB();
        this.Y = stream.UB();
        this.Z = stream.UB();
      }

      public override ImGearMetadataNode PC()
      {
        return null;
      }
    }
  }
}
