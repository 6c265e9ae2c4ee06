/*
 * Builds, prepares and writes a segment that lists image components, each with an id byte and a
 * packed table byte. ZC fills the list from a DIB's channels. XC then links each entry to its
 * component in a frame (HYB) and derives the block sizes AB and BB. RC writes the count, the
 * id/table pairs and the bytes X, Y and Z. XC loops over G and H, so they must be filled by ZC or
 * by parsing before XC is called.
 */
namespace A
{
  using System;
  using ImageGear.Core;

  internal partial class PZB
  {
    public partial class OYB : PZB.EYB
    {
      public void XC(PZB.HYB frame, bool useFrameBase)
      {
        // Unless the frame's marker is AYB.E or the caller asks for the frame base, W becomes the
        // smallest component id in this list, so ids are matched relative to it; for ids 1, 2 and
        // 3, W is 1.
        if (frame.A != AYB.E && !useFrameBase)
        {
          this.W = int.MaxValue;
          for (int i = 0; i < this.G; i++)
          {
            this.W = Math.Min(this.W, this.H[i].A);
          }
        }
        else
        {
          this.W = frame.L;
        }
        for (int i = 0; i < this.G; i++)
        {
          this.H[i].L(this.G, this.W, frame);
        }
        if (this.G == 1)
        {
          int index = this.H[0].C;
          // With one component, the frame's J is divided by that component's F factor before
          // scaling by 8, and the division truncates: J 640 with F 2 gives 2560.
          this.AB = frame.J / frame.H[index].F * 8;
          this.BB = (frame.K / frame.H[index].G) * 8;
        }
        else
        {
          this.AB = frame.J * 8;
          this.BB = frame.K * 8;
        }
      }

      public void ZC(ImGearDIB dib, FX info, PZB.CYB mode, PZB.MZB table)
      {
        this.G = (byte)info.C.Length;
        this.H = new NYB[this.G];
        for (int i = 0; i < this.G; i++)
        {
          this.H[i] = new NYB();
          this.H[i].A = (byte)(i + 1);
          if (mode == PZB.CYB.B)
          {
            // Table bytes are 0, 16 and 32 for the first, second and later components; 16 packs 1
            // in the high nibble and 0 in the low one.
            this.H[i].B = (byte)(i == 1 ? 16 : i == 0 ? 0 : 32);
            this.X = (byte)table;
          }
        }
        if (mode != PZB.CYB.B)
        {
          this.X = 0;
          // The switch indexes H[1], H[2] and H[3], so CMYK and YCCK need four channels and the
          // default case needs three; 17 packs 1 into both nibbles.
          switch (info.A.Value)
          {
            case ImGearColorSpaceIDs.CMYK:
            case ImGearColorSpaceIDs.YCCK:
              this.H[0].B = this.H[3].B = 0;
              this.H[1].B = this.H[2].B = 17;
              break;
            case ImGearColorSpaceIDs.I:
              this.H[0].B = 0;
              break;
            default:
              this.H[0].B = 0;
              this.H[1].B = this.H[2].B = 17;
              break;
          }
        }
        this.Y = 63;
        this.Z = 0;
      }

      public override void RC(FH stream)
      {
        stream.XB(this.G);
        for (int i = 0; i < this.G; i++)
        {
          stream.XB(this.H[i].A);
          stream.XB(this.H[i].B);
        }
        stream.XB(this.X);
        stream.XB(this.Y);
        stream.XB(this.Z);
      }

      public class NYB
      {
        public byte A;
        public byte B;
        public int C;
        public int D;
        public int E;
        public int F;
        public PZB.BZB G;
        public int H;

        public NYB()
        {
        }

        public int I { get { return (this.B >> 4); } }

        public int J { get { return (this.B & 0xF); } }

        public static byte K(int high, int low)
        {
          return (byte)((high << 4) | (low & 0xF));
        }

        public void L(int count, int baseId, PZB.HYB frame)
        {
          this.C = 0;
          for (int i = 0; i < frame.G; i++)
          {
            // Matches by id offset: this.A minus baseId must equal the frame component's id minus
            // frame.L. If no component matches, C stays 0 and the first frame component is used.
            if ((this.A - baseId) == (frame.H[i].A - frame.L))
            {
              this.C = i;
              break;
            }
          }
          // With a single component in the list, the sampling factors E and F are forced to 1.
          if (count == 1)
          {
            this.E = 1;
            this.F = 1;
          }
          else
          {
            this.E = frame.H[this.C].F;
            this.F = frame.H[this.C].G;
          }
          this.D = frame.H[this.C].C;
          // The BZB source depends on frame.D: DZB.UB when it is 8, EZB.UB otherwise.
          if (frame.D == 8)
          {
            this.G = new PZB.BZB(PZB.DZB.UB);
          }
          else
          {
            this.G = new PZB.BZB(PZB.EZB.UB);
          }
          this.H = 0;
        }
      }
    }
  }
}
