/*
 * Represents a marker segment with no payload: reading and writing do nothing, and it adds no
 * metadata node.
 */
namespace A
{
  using ImageGear.Core;

  internal partial class PZB
  {
    public class QYB : PZB.EYB
    {

      public QYB(AYB marker, int length) : base (marker, length)
      {
      }

      public override void OC(FH stream)
      {
      }

      public override void RC(FH stream)
      {
      }

      public override ImGearMetadataNode PC()
      {
        return null;
      }
    }
  }
}
