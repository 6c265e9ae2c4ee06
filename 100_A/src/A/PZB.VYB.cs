/*
 * Holds an identifier-tagged segment on marker AYB.U whose contents are gathered in an XVB (FC).
 * The metadata constructor stores the first and second child trees tagged 20 as FC.A and FC.B,
 * along with the page and compression. OD tests a stream for the identifier.
 */
namespace A
{
  using System;
  using ImageGear.Core;
  using ImageGear.Formats;

  internal partial class PZB
  {
    public partial class VYB : PZB.EYB
    {
      public const string DC = "Exif\0\0";
      private const int EC = 5;
      private string HB;
      public XVB FC = new XVB();

      public VYB(int length) : base(AYB.U, length)
      {
      }

      public VYB(ImGearMetadataNode metadata, ImGearRasterPage page, ImGearCompressions compression) : base(AYB.U, 0)
      {
        this.HB = KBC.B (9718);
        this.FC = new XVB();
        if (metadata is ImGearMetadataTree)
        {
          ImGearMetadataTree tree = (ImGearMetadataTree)metadata;
          ImGearMetadataTree first = null;
          ImGearMetadataTree second = null;
          // The loop stops at the second match; with only one match FC.B stays null, and with none
          // both do.
          foreach (ImGearMetadataNode node in tree.Children)
          {
            if (node is ImGearMetadataTree && node.Tag == 20)
            {
              if (first == null)
                first = (ImGearMetadataTree)node;
              else
              {
                second = (ImGearMetadataTree)node;
                break;
              }
            }
          }
          this.FC.A = first;
          this.FC.C = page;
          this.FC.D = compression;
          this.FC.B = second;
        }
      }

      public static bool OD(FH stream)
      {
        bool result = false;
        byte[] data = stream.PC(KBC.B (9718).Length);
        string identifier = NQ.E(data.Length, data, 0);
        if (String.Compare(identifier, KBC.B (9718)) == 0)
          result = true;
        // Seeks back by the bytes just read, relative to the current position, so the stream ends
        // where it started whatever the result.
        long position = stream.SB((long)(-KBC.B (9718).Length), EZ.B);
        return result;
      }
    }
  }
}
