/*
 * Holds a marker segment whose whole payload is one 16-bit value DB: OC reads it, RC writes it
 * back, and PC exposes it as a metadata tree tagged with the marker, holding one SHORT leaf with
 * tag 340.
 */
namespace A
{
  using System;
  using ImageGear.Core;
  using ImageGear.Formats;

  internal partial class PZB
  {
    public class PYB : PZB.EYB
    {
      public ushort DB;

      public PYB(AYB marker, int length) : base(marker, length)
      {
      }

      public PYB(AYB marker, int length, ushort value) : base(marker, length)
      {
        this.DB = value;
      }

      public override void OC(FH stream)
      {
        this.DB = (ushort)stream.HC();
      }

      public override void RC(FH stream)
      {
        stream.XB(this.DB);
      }

      public override ImGearMetadataNode PC()
      {
        ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.Options, (Int32)(ushort)this.A);
        int index = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 340, this.DB, ImGearNativeDataTypes.SHORT, true));
        return tree;
      }
    }
  }
}
