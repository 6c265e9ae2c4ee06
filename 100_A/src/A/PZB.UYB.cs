/*
 * Reads and writes XMP packets stored in marker segments, including packets split across extended
 * segments. On reading, OC takes the main packet and SD copies each extended chunk into one
 * buffer. PC then parses both and merges the extended nodes into the main tree, so SD calls must
 * come after OC and before PC. On writing, the tree constructor prepares a copy of the XMP tree
 * and SplitXmp divides it into a main packet plus chunks linked by an MD5-based GUID, which SC
 * emits. OD and RD peek at a segment's signature and restore the stream position.
 */
namespace A
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Security.Cryptography;
  using System.Text;
  using ImageGear.Core;
  using ImageGear.Formats;

  internal partial class PZB
  {
    public class UYB : PZB.EYB
    {
      private const string XmpSignature = "http://ns.adobe.com/xap/1.0/\0";
      private const string ExtendedXmpSignature = "http://ns.adobe.com/xmp/extension/\0";
      private const int GuidLength = 32;
      private const int ExtendedHeaderLength = 77;
      private const string XmpNoteNamespace = "http://ns.adobe.com/xmp/note/";
      private const string XmpNotePrefix = "xmpNote";
      private const string HasExtendedXmpName = "xmpNote:HasExtendedXMP";
      private byte[] xmpData;
      private byte[] extendedXmpData;
      private string extendedXmpGuid;
      /// <summary>
      /// Index 0 holds the main packet; any later entries are extended chunks, written in order.
      /// </summary>
      private readonly byte[][] segments;

      public UYB(int length) : base(AYB.U, length)
      {
      }

      public UYB(ImGearMetadataNode metadata, ImGearRasterPage page, ImGearCompressions compression) : base(AYB.U, 0)
      {
      }

      public UYB(ImGearMetadataTree xmpTree, ImGearMetadataTree exifTree)
        : base(AYB.U, 0)
      {
        // Without an XMP tree, segments stays null and SC writes nothing.
        if (xmpTree == null)
          return;
        ImGearMetadataTree tree = (ImGearMetadataTree)xmpTree.Clone();
        HSB.MC(tree, ImGearFormats.JPEG);
        if (exifTree != null)
        {
          // The copy is passed to HSB.NC with the Exif tree, and to HSB.OC with its EXIF IFD
          // subtree when that subtree exists.
          HSB.NC(tree, exifTree);
          ImGearMetadataTree subTree = exifTree.Children.M(ImGearMetadataFormats.EXIF_EXIF_IFD);
          if (subTree != null)
            HSB.OC(tree, subTree);
        }
        this.segments = this.SplitXmp(tree);
      }

      public string QD { get { return this.extendedXmpGuid; } }

      public static bool OD(FH stream, int length)
      {
        bool result = false;
        // The signature must fit after 4 bytes, so shorter segments return false without reading.
        // The signature only has to start the decoded string, and the position is restored from PB
        // as an absolute offset.
        if (length >= (4 + KBC.B(32305).Length))
        {
          long position = stream.PB;
          string signature = NQ.E(stream.PC(KBC.B(32305).Length));
          if (signature.IndexOf(KBC.B(32305)) == 0)
            result = true;
          stream.SB(position, EZ.A);
        }
        return result;
      }

      public static bool RD(FH stream, int length, out string guid)
      {
        bool result = false;
        guid = null;
        // Also needs room for the 32-character GUID. The GUID is returned only when the extended
        // signature matches; otherwise guid stays null.
        if (length >= (4 + KBC.B(32364).Length + UYB.GuidLength))
        {
          long position = stream.PB;
          string signature = NQ.E(stream.PC(KBC.B(32364).Length));
          if (signature.IndexOf(KBC.B(32364)) == 0)
          {
            guid = NQ.E(stream.PC(UYB.GuidLength));
            result = true;
          }
          stream.SB(position, EZ.A);
        }
        return result;
      }

      public override void OC(FH stream)
      {
        // Skips the signature and reads the rest; B includes the two length bytes, hence the extra
        // - 2. Clearing extendedXmpData here means chunks from SD must arrive after this call.
        long position = stream.SB((long)KBC.B(32305).Length, EZ.B);
        this.xmpData = stream.PC(this.B - KBC.B(32305).Length - 2);
        this.extendedXmpData = null;
      }

      public override ImGearMetadataNode PC()
      {
        ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.Options, 65505);
        ImGearMetadataTree xmpTree;
        using (Stream stream = new MemoryStream(this.xmpData, false))
        {
          xmpTree = HSB.O(stream);
          if (xmpTree != null)
          {
            xmpTree.Format = ImGearMetadataFormats.Options;
            xmpTree.Tag = 395;
          }
          // A GUID found in the main packet is kept for QD. The node holding it, three levels
          // above the leaf, is removed so it does not stay among the ordinary properties.
          ImGearMetadataLeaf guidLeaf = FindExtendedXmpGuid(xmpTree);
          if (guidLeaf != null)
          {
            this.extendedXmpGuid = guidLeaf.Data as string;
            xmpTree.Children.Remove(guidLeaf.Parent.Parent.Parent);
          }
        }
        if (this.extendedXmpData != null)
        {
          using (Stream stream = new MemoryStream(this.extendedXmpData, false))
          {
            ImGearMetadataTree extendedTree = HSB.O(stream);
            // Moves every extended top-level node to the end of the main tree, detaching each one
            // from its old tree before adding it.
            while (extendedTree.Children.Count > 0)
            {
              ImGearMetadataNode node = extendedTree.Children[0];
              extendedTree.Children.RemoveAt(0);
              int index = xmpTree.Children.Add(node);
            }
          }
        }
        // The result wraps a signature leaf (396) and the XMP tree (395) under a tree tagged
        // 65505.
        int signatureIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.Options, 396, String.Copy (KBC.B (32305)), ImGearNativeDataTypes.ASCII, true));
        tree.Children.Add(xmpTree);
        return tree;
      }

      // See 'ExtendedXMP_1-0.pdf', section 5.1.
      public override void RC(FH stream)
      {
        // No op.
      }

      // See 'ExtendedXMP_1-0.pdf', section 5.1.
      public override void SC(FH stream)
      {
        if (this.segments == null)
          return;
        byte[] mainData = this.segments[0];
        // The length counts its own two bytes, the signature and the main packet.
        this.B = 2 + KBC.B(32305).Length + mainData.Length;
        stream.XB((ushort)this.A);
        stream.XB((ushort)this.B);
        stream.XB(NQ.A(KBC.B(32305)));
        stream.XB(mainData);
        int totalLength = 0;
        for (int i = 1; i < this.segments.Length; i++)
          totalLength += this.segments[i].Length;
        if (totalLength == 0)
          return;
        int offset = 0;
        for (int i = 1; i < this.segments.Length; i++)
        {
          // Each extended segment repeats the GUID and the full extended length and gives its
          // chunk's start offset: chunks of 65400 and 100 bytes get offsets 0 and 65400, each with
          // total 65500.
          int segmentLength = UYB.ExtendedHeaderLength
                + this.segments[i].Length;
          stream.XB((ushort)this.A);
          stream.XB((ushort)segmentLength);
          stream.XB(NQ.A(KBC.B(32364)));
          stream.XB(NQ.A(this.extendedXmpGuid));
          stream.XB((UInt32)totalLength);
          stream.XB((UInt32)offset);
          stream.XB(this.segments[i]);
          offset += this.segments[i].Length;
        }
      }

      // See 'ExtendedXMP_1-0.pdf', section 5.2.
      public void SD(FH stream, int length)
      {
        // Skips the signature and GUID, reads the full extended length and this chunk's offset,
        // then reads the chunk, whose size is length minus the fixed header size.
        long position = stream.SB((long)(KBC.B(32364).Length + UYB.GuidLength), EZ.B);
        int totalLength = stream.JC();
        int offset = stream.JC();
        byte[] data = stream.PC(length - UYB.ExtendedHeaderLength);
        // Chunks with negative fields, no data or an end beyond totalLength are dropped; with a
        // total of 70000, a 4600-byte chunk may start at most at offset 65400.
        if (totalLength < 0 || offset < 0 || data == null || offset > totalLength - data.Length)
          return;
        // The first accepted chunk sizes the buffer, and a later chunk giving a different total is
        // ignored. Otherwise chunks may arrive in any order.
        if (this.extendedXmpData == null)
          this.extendedXmpData = new byte[totalLength];
        else if (this.extendedXmpData.Length != totalLength)
          return;
        Array.Copy(data, 0, this.extendedXmpData, offset, data.Length);
      }

      public override void QC(FH source, FH target, ImGearMetadataHead metadata)
      {
        // Skips the old segment in the source and writes segments rebuilt from the metadata's XMP
        // tree, with no Exif tree passed.
        if (this.B > 2)
          source.SB((long)(this.B - 2), EZ.B);
        ImGearMetadataTree xmpTree = HSB.AC(metadata);
        if (xmpTree != null)
          new UYB(xmpTree, null).SC(target);
      }

      private byte[][] SplitXmp(ImGearMetadataTree tree)
      {
        byte[] mainData = HSB.GB(tree);
        // A packet of at most UInt16.MaxValue - 33 bytes goes in one segment with no GUID.
        if (mainData.Length <= (UInt16.MaxValue - 33))
        {
          byte[][] single = new byte[1][];
          single[0] = mainData;
          this.extendedXmpGuid = null;
          return single;
        }
        ImGearMetadataTree mainTree = (ImGearMetadataTree)tree.Clone();
        ImGearMetadataTree extendedTree = new ImGearMetadataTree(tree.Format, tree.Tag, tree.Name);
        // Builds a node with a description holding the extended-XMP property and a GUID leaf that
        // is filled in later, and inserts it first in the main tree.
        ImGearMetadataTree rdfTree = new ImGearMetadataTree(ImGearMetadataFormats.Unrecognized, 1, KBC.B(32435));
        ImGearMetadataTree descriptionTree = new ImGearMetadataTree(ImGearMetadataFormats.Unrecognized, 3);
        ImGearMetadataLeaf aboutLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.Unrecognized, 4, KBC.B(32494), ImGearNativeDataTypes.ASCII, true);
        ImGearMetadataLeaf rdfLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.Unrecognized, 5, KBC.B(32435), ImGearNativeDataTypes.ASCII, true);
        int aboutIndex = descriptionTree.Children.Add(aboutLeaf);
        int rdfIndex = descriptionTree.Children.Add(rdfLeaf);
        ImGearMetadataTree propertiesTree = new ImGearMetadataTree(ImGearMetadataFormats.Unrecognized, 6);
        ImGearMetadataTree hasExtendedTree = new ImGearMetadataTree(ImGearMetadataFormats.Unrecognized, 7, KBC.B(32509));
        ImGearMetadataLeaf guidLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.Unrecognized, 8, KBC.B(32554), ImGearNativeDataTypes.ASCII, true);
        hasExtendedTree.Children.Add(guidLeaf);
        int propertyIndex = propertiesTree.Children.Add(hasExtendedTree);
        rdfTree.Children.Add(descriptionTree);
        rdfTree.Children.Add(propertiesTree);
        mainTree.Children.Insert(0, rdfTree);
        // Moves top-level nodes from the end of the main tree to the front of the extended tree
        // until the main packet fits, so the extended tree keeps their original order.
        while (mainData.Length > (UInt16.MaxValue - 33))
        {
          int last = mainTree.Children.Count - 1;
          ImGearMetadataNode node = mainTree.Children[last];
          mainTree.Children.RemoveAt(last);
          extendedTree.Children.Insert(0, node);
          mainData = HSB.GB(mainTree);
        }
        byte[] extendedData = HSB.GB(extendedTree, false);
        byte[] digest;
        // The GUID is the MD5 digest of the extended bytes written as text, with room for two
        // characters per byte. The main packet is serialized again afterwards so that it carries
        // the GUID.
        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
          digest = md5.ComputeHash(extendedData);
        StringBuilder guid = new StringBuilder(digest.Length * 2);
        foreach (byte value in digest)
          guid.AppendFormat(CultureInfo.InvariantCulture, KBC.B(32619), value);
        this.extendedXmpGuid = guid.ToString();
        guidLeaf.Data = this.extendedXmpGuid;
        mainData = HSB.GB(mainTree);
        // Extended data of up to UInt16.MaxValue - 77 bytes fits in one extended segment.
        if (extendedData.Length <= (UInt16.MaxValue - UYB.ExtendedHeaderLength))
        {
          byte[][] pair = new byte[2][];
          pair[0] = mainData;
          pair[1] = extendedData;
          return pair;
        }
        // Larger data is cut into 65400-byte chunks, rounding up: 150000 bytes give 3 chunks of
        // 65400, 65400 and 19200.
        int chunkCount = ((extendedData.Length - 1) / 0xFF78) + 1;
        byte[][] chunks = new byte[1 + chunkCount][];
        chunks[0] = mainData;
        int offset = 0;
        int remaining = extendedData.Length;
        for (int i = 1; i < chunks.Length; i++)
        {
          int size = Math.Min(remaining, 0xFF78);
          chunks[i] = new byte[size];
          Array.Copy(extendedData, offset, chunks[i], 0, size);
          offset += size;
          remaining -= size;
        }
        return chunks;
      }

      private static ImGearMetadataLeaf FindExtendedXmpGuid(ImGearMetadataTree tree)
      {
        ImGearMetadataNodeList children = tree.Children;
        string[] path = new string[3];
        path[0] = KBC.B(32435);
        path[1] = ImGearXMPTagIDs.DESCRIPTION.ToString();
        path[2] = KBC.B(32509);
        // Follows a three-name path to the extended-XMP property and returns its Value leaf, or
        // null if the path is not found.
        ImGearMetadataTree hasExtendedTree = children.M(path);
        if (hasExtendedTree != null)
        {
          ImGearMetadataLeaf guidLeaf = hasExtendedTree.Children.L(ImGearXMPTagIDs.Value);
          return guidLeaf;
        }
        return null;
      }
    }
  }
}
#pragma warning restore 1591
