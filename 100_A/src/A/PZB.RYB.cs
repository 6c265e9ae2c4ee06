/*
 * Moves a text comment segment between the stream, a string and the metadata tree, where the text
 * sits in a leaf tagged 350. OC and RC convert bytes with NQ.E and NQ.A. QC skips the segment in
 * the source and writes comments taken from metadata to the target instead.
 */
namespace A
{
  using System;
  using ImageGear.Core;
  using ImageGear.Formats;

  internal partial class PZB
  {
    public class RYB : PZB.EYB
    {
      private string comment;

      public RYB(AYB marker, int length) : base(marker, length)
      {
      }

      public RYB(string text) : base(AYB.JB, 0)
      {
        this.comment = text;
      }

      public RYB(ImGearMetadataNode metadata) : base(AYB.JB, 0)
      {
        // If the node is not a tree, or child 350 is missing or not a string, comment stays null.
        if (metadata is ImGearMetadataTree)
        {
          ImGearMetadataTree tree = (ImGearMetadataTree)metadata;
          ImGearMetadataNode node = tree.Children.LookUp(350);
          if (node != null && node is ImGearMetadataLeaf)
          {
            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
            if (leaf.Data is string)
              this.comment = (string)leaf.Data;
          }
        }
      }

      public override void OC(FH stream)
      {
        // B counts the two length bytes, so the payload is B - 2 bytes; a B of 10 reads 8 bytes.
        byte[] data = stream.PC(this.B - 2);
        this.comment = NQ.E(data.Length, data, 0);
      }

      public override void RC(FH stream)
      {
        byte[] data = NQ.A(this.comment);
        stream.XB(data);
      }

      public override ImGearMetadataNode PC()
      {
        ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.Options, (Int32)(ushort)this.A);
        int index = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 350, this.comment, ImGearNativeDataTypes.ASCII, false));
        return tree;
      }

      public override void QC(FH source, FH target, ImGearMetadataHead metadata)
      {
        // Skips this segment's payload in the source, relative to the current position, because
        // the text written to the target comes from metadata.
        if (this.B > 2)
          source.SB((long)(this.B - 2), EZ.B);
        ImGearMetadataTree root = metadata.Child as ImGearMetadataTree;
        foreach (ImGearMetadataNode node in root.Children)
        {
          // Each child tree tagged 0xFFFE becomes one new segment: the marker, a length equal to
          // the text bytes plus 2, then the bytes.
          if (node is ImGearMetadataTree && node.Tag == 0xFFFE)
          {
            ImGearMetadataTree commentTree = (ImGearMetadataTree)node;
            ImGearMetadataLeaf leaf = commentTree.Children.L(ImGearJPEGTagIDs.Comment);
            if (leaf != null && (null != leaf.Data))
              if (leaf.Data is string)
              {
                string text = (string)leaf.Data;
                byte[] data = NQ.A(text);
                target.XB((UInt16)this.A);
                target.XB((ushort)(data.Length + 2));
                target.XB(data);
              }
          }
        }
      }
    }
  }
}
