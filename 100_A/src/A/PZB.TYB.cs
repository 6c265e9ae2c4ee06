/*
 * Models a header segment with an identifier, version, density unit code, X and Y densities and an
 * optional thumbnail of MB by NB three-byte pixels. The resolution constructors derive the header
 * fields from an ImGearResolution and, when given a page, take the thumbnail from it. RC writes
 * the header and then the thumbnail rows. OC parses the same layout back and keeps the thumbnail
 * bytes in PB, and OD tests for the identifier without moving the stream. The nested SYB handles
 * another thumbnail form: PD reads its one-byte code, ND builds a page sized from its header and
 * MD writes a page through it.
 */
namespace A
{
  using System;
  using ImageGear.Core;
  using ImageGear.Formats;

  internal partial class PZB
  {
    public class TYB : PZB.EYB
    {
      private const string JfifIdentifier = "JFIF\0";
      private const ushort JfifVersion = (ushort)0x0102;
      public string HB;
      public ushort IB;
      public byte JB;
      public ushort KB;
      public ushort LB;
      public byte MB;
      public byte NB;
      /// <summary>
      /// Stream position where the thumbnail pixels start, recorded by OC just before PB is read.
      /// </summary>
      public long OB;
      public byte[] PB;
      public ImGearCompressions QB;
      public ImGearRasterPage RB;

      public TYB(int length) : base (AYB.T, length)
      {
      }

      public TYB(ImGearResolution resolution, ImGearRasterPage page, ImGearCompressions compression) : this (resolution)
      {
        this.RB = page;
        this.QB = compression;
        // The casts keep only the low 8 bits, so a page 300 pixels wide gives MB 44.
        this.MB = (byte)this.RB.DIB.Width;
        this.NB = (byte)this.RB.DIB.Height;
      }

      public TYB(ImGearResolution resolution) : base(AYB.T, 0)
      {
        this.HB = KBC.B (32237);
        this.IB = 0x0102;
        // Feet become inches, and meters and millimeters become centimeters, so only those two
        // absolute units remain. JB is then 1 for inches, 2 for centimeters and 0 for anything
        // else.
        switch (resolution.Units)
        {
          case ImGearResolutionUnits.Feet:
            resolution.ConvertUnits(ImGearResolutionUnits.INCHES);
            break;

          case ImGearResolutionUnits.METERS:
          case ImGearResolutionUnits.Millimeters:
            resolution.ConvertUnits(ImGearResolutionUnits.CENTIMETERS);
            break;

          case ImGearResolutionUnits.NO_ABS:
            break;
        }
        this.JB = (byte)((resolution.Units == ImGearResolutionUnits.INCHES) ? 1 : ((resolution.Units == ImGearResolutionUnits.CENTIMETERS) ? 2 : 0));
        // Without absolute units the densities hold only the aspect ratio, scaled so that LB is
        // 10000: X 300/1 and Y 150/1 give KB 20000. A zero numerator sets both to 0.
        if (resolution.Units == ImGearResolutionUnits.NO_ABS)
        {
          if ((resolution.XNumerator == 0) || (resolution.YNumerator == 0))
          {
            this.KB = 0;
            this.LB = 0;
          }
          else
          {
            double horizontal = (double)resolution.XNumerator / (double)resolution.XDenominator;
            double vertical = (double)resolution.YNumerator / (double)resolution.YDenominator;
            this.KB = (ushort)((10000 * horizontal / vertical) + 0.5);
            this.LB = 10000;
          }
        }
        else
        {
          // With absolute units, each density is rounded to the nearest integer: 7200/100 gives
          // 72.
          this.KB = (ushort)((double)resolution.XNumerator / (double)resolution.XDenominator + 0.5);
          this.LB = (ushort)((double)resolution.YNumerator / (double)resolution.YDenominator + 0.5);
        }
        this.MB = 0;
        this.NB = 0;
      }

      public static void MD(ImGearRasterPage page, FH stream, PZB.TYB.SYB thumbnail)
      {
        thumbnail.SM(page, stream);
      }

      public static ImGearRasterPage ND(PZB.TYB.SYB thumbnail)
      {
        NVB.KVB options = new NVB.KVB();
        // RM reads the page size from UI, so the thumbnail must have UI set before ND is called.
        options.UI = thumbnail.UI;
        return thumbnail.RM(options);
      }

      public static bool OD(FH stream)
      {
        bool result = false;
        // Peeks at identifier-length bytes, then seeks back by the same count relative to the
        // current position, so the caller can still parse the segment from where it was. Only an
        // exact match returns true.
        byte[] data = stream.PC(KBC.B (32237).Length);
        string identifier = NQ.E(data.Length, data, 0);
        if (String.Compare(identifier, KBC.B (32237)) == 0)
          result = true;
        long position = stream.SB((long)(-KBC.B (32237).Length), EZ.B);
        return result;
      }

      public override void OC(FH stream)
      {
        byte[] data = stream.PC(KBC.B (32237).Length);
        this.HB = NQ.E(data.Length, data, 0);
        this.IB = (ushort)stream.HC();
        this.JB = stream.UB();
        this.KB = (ushort)stream.HC();
        this.LB = (ushort)stream.HC();
        this.MB = stream.UB();
        this.NB = stream.UB();
        // Pixel data follows the header fields at the position kept in OB, with three bytes per
        // pixel, so a 2 by 1 thumbnail is 6 bytes.
        this.OB = stream.PB;
        int size = this.MB * this.NB * 3;
        this.PB = stream.PC(size);
        // Swaps the first and third byte of each triple, which reverses the channel order in
        // place.
        for (int i = 0; i < size; i += 3)
        {
          byte swap = this.PB[i];
          this.PB[i] = this.PB[i + 2];
          this.PB[i + 2] = swap;
        }
      }

      public override void RC(FH stream)
      {
        byte[] data = NQ.A(this.HB);
        stream.XB(data);
        stream.XB(this.IB);
        stream.XB(this.JB);
        stream.XB(this.KB);
        stream.XB(this.LB);
        // A thumbnail is written only when a page is set and the compression is not
        // ChromographRle; otherwise both size bytes are 0 and no pixels follow.
        if (this.RB != null && this.QB != ImGearCompressions.ChromographRle)
        {
          stream.XB(this.MB);
          stream.XB(this.NB);
          int rowLength = this.RB.DIB.ChannelCount * this.RB.DIB.Width;
          // Rows are written from the first raster row down to the last.
          for (int row = 0; row < this.RB.DIB.Height; row++)
          {
            ImGearArrayRef raster = this.RB.DIB.GetRaster(row);
            // 24-bit pixels are written with their bytes reversed, mirroring the swap in OC. Other
            // depths write each of Width bytes three times, once per channel.
            if (24 == this.RB.DIB.BitDepth)
            {
              for (int i = 0; i < rowLength; i += 3)
              {
                stream.XB((byte[])raster.Content, raster.Offset + i + 2, 1);
                stream.XB((byte[])raster.Content, raster.Offset + i + 1, 1);
                stream.XB((byte[])raster.Content, raster.Offset + i + 0, 1);
              }
            }
            else
            {
              for (int i = 0; i < this.RB.DIB.Width; i++)
              {
                stream.XB((byte[])raster.Content, raster.Offset + i, 1);
                stream.XB((byte[])raster.Content, raster.Offset + i, 1);
                stream.XB((byte[])raster.Content, raster.Offset + i, 1);
              }
            }
          }
        }
        else
        {
          stream.XB((byte)0);
          stream.XB((byte)0);
        }
      }

      public IY PD(FH stream)
      {
        PZB.TYB.SYB thumbnail = new PZB.TYB.SYB();
        // BM checks only the one-byte code: it accepts 0x10, 0x11 and 0x13 and throws
        // INVALID_FORMAT for any other value.
        thumbnail.BM(stream);
        return thumbnail;
      }

      public override ImGearMetadataNode PC()
      {
        ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.Options, (Int32)(ushort)this.A);
        // Each header field becomes one leaf, with tags 360 to 366 in field order.
        int identifierIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 360, (string)this.HB, ImGearNativeDataTypes.ASCII, true));
        int versionIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 361, (ushort)this.IB, ImGearNativeDataTypes.SHORT, true));
        int unitsIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 362, (byte)this.JB, ImGearNativeDataTypes.BYTE, true));
        int xDensityIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 363, (ushort)this.KB, ImGearNativeDataTypes.SHORT, true));
        int yDensityIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 364, (ushort)this.LB, ImGearNativeDataTypes.SHORT, true));
        int widthIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 365, (byte)this.MB, ImGearNativeDataTypes.BYTE, true));
        int heightIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 366, (byte)this.NB, ImGearNativeDataTypes.BYTE, true));
        return tree;
      }

      public class SYB : IY
      {
        public HZB UI;

        public SYB()
        {
        }

        public void BM(FH stream)
        {
          short extensionCode = stream.UB();
          switch (extensionCode)
          {
            case 0x10:
            case 0x11:
            case 0x13:
              break;

            default:
              ImGearException.ThrowError(ImGearErrorCodes.INVALID_FORMAT, KBC.B (32248));
              break;
          }
        }

        public ImGearRasterPage RM(NVB.KVB options)
        {
          NVB filter = (NVB)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
          HZB header = options.UI;
          int[] depths = null;
          depths = new int[3];
          depths[0] = 8;
          depths[1] = 8;
          depths[2] = 8;
          // Sizes the page from the header's MB and NB, with three 8-bit channels in YCbCr.
          ImGearRasterPage page = new ImGearRasterPage(
          header.F.MB,
          header.F.NB,
          new ImGearColorSpace(ImGearColorSpaceIDs.YCbCr), depths, false);
          return page;
        }

        public void SM(ImGearRasterPage page, FH stream)
        {
          // Seeks to absolute position 0 before handing the DIB, the stream and the header UI to
          // PZB.Z.
          long position = stream.SB(0L, EZ.A);
          NVB filter = (NVB)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
          PZB.Z ((SK)page.DIB, stream, UI);
        }

        public override ImGearCompressions VL { get { return ImGearCompressions.NONE; } }
      }
    }
  }
}
