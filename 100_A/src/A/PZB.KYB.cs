namespace A
{
  using System;
  using ImageGear.Core;

  internal partial class PZB
  {
    /// <summary>
    /// The Huffman table segment (DHT): Q holds the DC (and lossless) tables, R the AC tables,
    /// each by table id.
    /// </summary>
    public class KYB : PZB.EYB
    {
      public PZB.KYB.JYB[] Q = new PZB.KYB.JYB[4];
      public PZB.KYB.JYB[] R = new PZB.KYB.JYB[4];
      /// <summary>The file offsets the DC (P) and AC (O) tables were written at, for the JPEGDCTables and JPEGACTables tags of old-style JPEG in TIFF.</summary>
      public uint[] P;
      public uint[] O;

      public KYB(PZB.AYB A, int B) : base(A, B)
      {
      }

      /// <summary>
      /// The typical tables of T.81 annex K.3 (table 0 luminance, table 1 chrominance).
      /// </summary>
      public KYB() : base(PZB.AYB.H, 0)
      {
        this.Q[0] = JYB.L(0x00, new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 }, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });
        this.Q[1] = JYB.L(0x01, new byte[] { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 }, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });
        this.R[0] = JYB.L(0x10, new byte[] { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d }, new byte[] {
          0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
          0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
          0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
          0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
          0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
          0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
          0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
          0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
          0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
          0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
          0xf9, 0xfa });
        this.R[1] = JYB.L(0x11, new byte[] { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 }, new byte[] {
          0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
          0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
          0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
          0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
          0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
          0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
          0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
          0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
          0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
          0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
          0xf9, 0xfa });
      }

      /// <summary>
      /// Reads the tables of one DHT segment; each table is stored by its class and id.
      /// </summary>
      public override void OC(FH A)
      {
        int remaining = this.B - 2;
        while (remaining > 0)
        {
          long start = A.PB;
          byte id = A.UB();
          PZB.KYB.JYB table = PZB.RD(A, id);
          table.U();
          if ((id >> 4) == 0)
          {
            this.Q[id & 3] = table;
          }
          else
          {
            this.R[id & 3] = table;
          }
          remaining -= (int)(A.PB - start);
        }
      }

      public override ImGearMetadataNode PC()
      {
        return null;
      }

      /// <summary>
      /// Writes every table present, DC tables first.
      /// </summary>
      public override void RC(FH A)
      {
        this.P = PZB.KYB.WriteTables(A, this.Q);
        this.O = PZB.KYB.WriteTables(A, this.R);
      }

      /// <summary>Writes the tables present and returns the offsets of their code counts.</summary>
      private static uint[] WriteTables(FH A, PZB.KYB.JYB[] tables)
      {
        System.Collections.Generic.List<uint> offsets = new System.Collections.Generic.List<uint>();
        foreach (PZB.KYB.JYB table in tables)
        {
          if (table != null)
          {
            offsets.Add((uint)A.PB + 1);
            table.W(A);
          }
        }
        return offsets.ToArray();
      }

      /// <summary>
      /// Builds the codes of every table before a scan is coded.
      /// </summary>
      public void DD()
      {
        foreach (PZB.KYB.JYB table in this.Q)
        {
          if (table != null)
          {
            table.U();
          }
        }
        foreach (PZB.KYB.JYB table in this.R)
        {
          if (table != null)
          {
            table.U();
          }
        }
      }

      /// <summary>
      /// Writes a DHT segment holding the DC table of the given scan component alone.
      /// </summary>
      public void FD(FH A, int B)
      {
        PZB.KYB single = new PZB.KYB(PZB.AYB.H, 0);
        single.Q[0] = this.Q[B < this.Q.Length && this.Q[B] != null ? B : 0];
        single.SC(A);
      }

      /// <summary>
      /// One Huffman table: A class/id byte, B code counts per length, C symbols per length;
      /// D, E and F are the decoder's per-length offsets, maximum codes and the lookup of the first
      /// PZB.A bits (255 for longer codes); I and J the encoder's lengths and codes per symbol,
      /// K symbol counts for optimised tables.
      /// </summary>
      public class JYB
      {
        public byte A;
        public int[] B = new int[16];
        public byte[][] C = new byte[16][];
        public long[] D = new long[16];
        public long[] E = new long[16];
        public byte[] F = new byte[1 << PZB.A];
        public int[] I = new int[257];
        public int[] J = new int[257];
        public uint[] K = new uint[257];

        public static JYB L(byte id, byte[] counts, byte[] symbols)
        {
          JYB table = new JYB();
          table.A = id;
          int k = 0;
          for (int i = 0; i < 16; i++)
          {
            table.B[i] = counts[i];
            if (counts[i] > 0)
            {
              table.C[i] = new byte[counts[i]];
              Array.Copy(symbols, k, table.C[i], 0, counts[i]);
              k += counts[i];
            }
          }
          table.U();
          return table;
        }

        /// <summary>
        /// Builds code counts and symbols from the counts in K (T.81 annex K.2), with code
        /// lengths limited to 16 bits.
        /// </summary>
        public void T()
        {
          long[] freq = new long[257];
          int[] codesize = new int[257];
          int[] others = new int[257];
          for (int i = 0; i < 256; i++)
          {
            freq[i] = this.K[i];
            others[i] = -1;
          }
          freq[256] = 1;
          others[256] = -1;
          while (true)
          {
            int c1 = -1;
            long v = long.MaxValue;
            for (int i = 0; i <= 256; i++)
            {
              if (freq[i] != 0 && freq[i] <= v)
              {
                v = freq[i];
                c1 = i;
              }
            }
            int c2 = -1;
            v = long.MaxValue;
            for (int i = 0; i <= 256; i++)
            {
              if (freq[i] != 0 && freq[i] <= v && i != c1)
              {
                v = freq[i];
                c2 = i;
              }
            }
            if (c2 < 0)
            {
              break;
            }
            freq[c1] += freq[c2];
            freq[c2] = 0;
            codesize[c1]++;
            while (others[c1] >= 0)
            {
              c1 = others[c1];
              codesize[c1]++;
            }
            others[c1] = c2;
            codesize[c2]++;
            while (others[c2] >= 0)
            {
              c2 = others[c2];
              codesize[c2]++;
            }
          }
          int[] bits = new int[33];
          for (int i = 0; i <= 256; i++)
          {
            if (codesize[i] != 0)
            {
              bits[codesize[i]]++;
            }
          }
          for (int i = 32; i > 16; i--)
          {
            while (bits[i] > 0)
            {
              int j = i - 2;
              while (bits[j] == 0)
              {
                j--;
              }
              bits[i] -= 2;
              bits[i - 1]++;
              bits[j + 1] += 2;
              bits[j]--;
            }
          }
          int last = 16;
          while (bits[last] == 0)
          {
            last--;
          }
          bits[last]--;
          int[] counts = new int[16];
          for (int i = 0; i < 16; i++)
          {
            this.B[i] = bits[i + 1];
            this.C[i] = bits[i + 1] > 0 ? new byte[bits[i + 1]] : null;
          }
          for (int length = 1; length <= 32; length++)
          {
            for (int symbol = 0; symbol < 256; symbol++)
            {
              if (codesize[symbol] == length)
              {
                int target = Math.Min(length, 16) - 1;
                while (target < 16 && (this.C[target] == null || counts[target] >= this.B[target]))
                {
                  target++;
                }
                if (target < 16)
                {
                  this.C[target][counts[target]++] = (byte)symbol;
                }
              }
            }
          }
        }

        /// <summary>
        /// Derives the codes of every symbol (T.81 annex C) and the decoder's tables from B and C.
        /// </summary>
        public void U()
        {
          Array.Clear(this.I, 0, this.I.Length);
          Array.Clear(this.J, 0, this.J.Length);
          for (int i = 0; i < this.F.Length; i++)
          {
            this.F[i] = 255;
          }
          int code = 0;
          for (int length = 1; length <= 16; length++)
          {
            this.D[length - 1] = code;
            int count = this.C[length - 1] == null ? 0 : this.B[length - 1];
            for (int k = 0; k < count; k++)
            {
              byte symbol = this.C[length - 1][k];
              this.I[symbol] = length;
              this.J[symbol] = code;
              if (length <= PZB.A)
              {
                int shift = PZB.A - length;
                for (int fill = 0; fill < (1 << shift); fill++)
                {
                  this.F[(code << shift) | fill] = (byte)length;
                }
              }
              code++;
            }
            this.E[length - 1] = count > 0 ? code - 1 : -1;
            code <<= 1;
          }
        }

        /// <summary>
        /// The same as U, for the tables of a lossless scan.
        /// </summary>
        public void V()
        {
          this.U();
        }

        /// <summary>
        /// Writes the table's id, counts and symbols.
        /// </summary>
        public void W(FH stream)
        {
          stream.XB(this.A);
          for (int i = 0; i < 16; i++)
          {
            stream.XB((byte)(this.C[i] == null ? 0 : this.B[i]));
          }
          for (int i = 0; i < 16; i++)
          {
            if (this.C[i] != null)
            {
              stream.XB(this.C[i], 0, this.B[i]);
            }
          }
        }
      }
    }
  }
}
