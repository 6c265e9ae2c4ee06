/*
 * Builds the TIFF tag directory that the encoder writes, keeping it in the children of WL in tag
 * order. HQ rebuilds the Photoshop resource block and stores it as tag 34377. IQ copies tags from
 * the source metadata, taken from either a TIFF tree or the APP1 and APP13 segments of a JPEG, and
 * then adds EXIF and GPS IFD entries when B asks for them. KQ and MQ rewrite the strip or tile
 * offset tags and the JPEG table tags. Every write goes through DQ, which first removes any leaf
 * with the same tag through CQ, so each tag appears once.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

using System;
using System.Collections.Generic;

namespace A
{

   internal partial class GTB : KY
   {

      //*****************************************************************************************************************************
      /// <summary>
      /// Contains all information required for encoding.
      /// </summary>
      public partial class WSB : HY
      {
         /// <summary>
         /// Starts from the source Photoshop tree if one exists, otherwise from an empty tag-34377
         /// tree. It replaces resources 1007 and 1006 with new ones built from GI and YP(HI), and
         /// can nest the source TIFF Photoshop subtree as resource 1028. It then serializes the
         /// result with WXB.Q and sets the directory's Photoshop tag from those bytes.
         /// </summary>
         public void HQ(ImGearMetadataTree A)
         {
            ImGearMetadataLeaf leaf = null;

            // With no source tree, nothing is written and any existing Photoshop tag in the
            // directory stays as it was.
            if (A == null)
               return;

            ImGearMetadataTree mt = null;
            // The TIFF Photoshop tag is tried first; only when it is absent does the lookup go
            // through the JPEG APP13 segment to its Photoshop subtree.
            ImGearMetadataTree tTag = A.Children.LookUp(ImGearTIFTagIDs.PRIVATE__PHOTOSHOP) as ImGearMetadataTree;
            ImGearMetadataTree temp;
            if (tTag == null)
            {
               temp = A.Children.LookUp(ImGearJPEGTagIDs.ApplicationSegment_13) as ImGearMetadataTree;
               if (temp != null)
                  tTag = temp.Children.LookUp(ImGearJPEGTagIDs.PhotoshopTAG) as ImGearMetadataTree;
            }
            // A found tree is cloned and the clone is what gets edited; when none was found, a new
            // TIFF-format tree with tag 34377 is used.
            if (tTag == null)
               mt = new ImGearMetadataTree(ImGearMetadataFormats.TIFF, 34377);
            else
               mt = (ImGearMetadataTree)tTag.Clone();

            // An existing DisplayInfo child is detached before the new 'Graphics' resource is
            // added, so the block ends up with only the newly built one.
            ImGearMetadataTree element = (ImGearMetadataTree)mt.Children.LookUp(ImGearPHOTOSHOPTagIDs.DisplayInfo);
            if (element != null)
            {
               mt.Children.Remove(element);
               element.J(tTag);
            }

            element = new ImGearMetadataTree(ImGearMetadataFormats.TIF_8BIM, 1007, "Graphics");

            // Each resource gets two leaves: a SHORT leaf holding the byte length of its payload,
            // then an NChar leaf holding the payload bytes themselves.
            element.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIF_8BIM, 1007, GI.Length, ImGearNativeDataTypes.SHORT, false, "data"));
            int tempInt = element.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIF_8BIM, 4, GI, ImGearNativeDataTypes.NChar, false));

            int tempInt2 = mt.Children.Add(element);

            // Resource 1006 follows the same pattern as above: any existing child is removed and a
            // rebuilt 'Sub Divide' resource is added from the bytes of YP(HI).
            ImGearMetadataTree tMDT = (ImGearMetadataTree)mt.Children.LookUp(1006);
            if (tMDT != null)
            {
               mt.Children.Remove(tMDT);
               tMDT.J(tTag);
            }

            tMDT = new ImGearMetadataTree(ImGearMetadataFormats.TIF_8BIM, 1006, "Sub Divide");
            byte[] bStr = YP(HI);

            tMDT.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIF_8BIM, 1006, bStr.Length, ImGearNativeDataTypes.SHORT, false, "data"));
            tempInt = tMDT.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIF_8BIM, 4, bStr, ImGearNativeDataTypes.NChar, false));

            tempInt2 = mt.Children.Add(tMDT);

            ImGearMetadataTree pMT;

            // The Photoshop subtree of a TIFF source is found directly, and that of a TIF_STD
            // source through its TIFF child. For any other format nothing is nested.
            if (A.Format == ImGearMetadataFormats.TIFF)
               pMT = A.Children.M(ImGearTIFTagIDs.PRIVATE__PHOTOSHOP);
            else if (A.Format == ImGearMetadataFormats.TIF_STD)
               pMT = A.Children.M((ImGearTIFTagIDs)ImGearMetadataFormats.TIFF, ImGearTIFTagIDs.PRIVATE__PHOTOSHOP);
            else
               pMT = null;

            if (pMT != null)
            {

               // Resource 1028 is removed first so that repeated calls do not stack several nested
               // copies. AddOrdered then puts the new one in tag order.
               mt.Children.Remove(1028);

               ImGearMetadataTree photoshopDataTree = new ImGearMetadataTree(ImGearMetadataFormats.TIF_8BIM, 1028);
               int tempInt3 = mt.Children.AddOrdered(photoshopDataTree);

               ImGearMetadataTree clonedPhotoshopTree = pMT.Clone() as ImGearMetadataTree;

               // The clone is given the TIF_8BIM format and the PhotoshopTAG tag so that it
               // serializes as a child of resource 1028 and not as a TIFF tag.
               clonedPhotoshopTree.Format = ImGearMetadataFormats.TIF_8BIM;
               clonedPhotoshopTree.Tag = (int)ImGearPHOTOSHOPTagIDs.PhotoshopTAG;
               int tempInt4 = photoshopDataTree.Children.Add(clonedPhotoshopTree);
            }

            WXB.D(mt, KB);

            byte[] encodedPhotoshopTAG = WXB.Q(mt);
            // An empty encoding leaves the directory untouched. A byte[] with the BYTE type passes
            // JQ, so a non-empty encoding replaces any existing tag 34377.
            if (encodedPhotoshopTAG.Length != 0)
            {
               leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, 34377, encodedPhotoshopTAG, ImGearNativeDataTypes.BYTE, false);
               if (JQ(leaf))
                  DQ(leaf);
            }

         }

         //*****************************************************************************************************************************
         /// <summary>
         /// Iterate through the Metadata header and copy the data to the encoder
         /// </summary>
         public void IQ(ImGearMetadataHead A, GTB.ZSB B)
         {
            // Only the first child of the head is examined; a head with no child adds nothing at
            // all, not even the EXIF or GPS entries below.
            ImGearMetadataTree rtree = (ImGearMetadataTree)A.Child;
            ImGearMetadataLeaf leaf = null;

            if (rtree == null)
               return;

            // A TIF_STD root keeps its tags in a TIFF child, while a TIFF root holds them itself.
            if (rtree.Format == ImGearMetadataFormats.TIFF || rtree.Format == ImGearMetadataFormats.TIF_STD)
            {
               ImGearMetadataTree tree;
               if (rtree.Format == ImGearMetadataFormats.TIFF)
                  tree = rtree;
               else if (rtree.Format == ImGearMetadataFormats.TIF_STD)
                  tree = rtree.Children.M(ImGearMetadataFormats.TIFF);
               else
                  tree = null;

               if (tree != null)
               {
                  // Leaves are copied as they are. Subtrees are dropped unless they are IPTC
                  // subtrees, and the 34377 subtree is skipped here entirely.
                  for (int i = 0; i < tree.Children.Count; i++)
                  {
                     ImGearMetadataNode node = tree.Children[i];
                     if (node is ImGearMetadataLeaf)
                     {
                        leaf = node as ImGearMetadataLeaf;
                     }
                     else
                        switch (node.Tag)
                        {
                         case 34377:
                           continue;
                         // A subtree for the press-caption tag is serialized to bytes and written
                         // as a UChar leaf. The page's tree keeps the subtree.
                         case (int)ImGearTIFTagIDs.IPTC:
                           byte[] bytes = XTB.M((ImGearMetadataTree)node);
                           leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)ImGearTIFTagIDs.IPTC, bytes, ImGearNativeDataTypes.BYTE, false);
                           break;
                        default:
                           leaf = null;
                           break;
                        }
                     // Tile width, length, offsets and byte counts are never copied from the
                     // source; every other leaf is kept only if JQ accepts its type and data.
                     if (leaf != null && JQ(leaf) && leaf.Tag != (int)ImGearTIFTagIDs.TILE_WIDTH && leaf.Tag != (int)ImGearTIFTagIDs.TILE_LENGTH && leaf.Tag != (int)ImGearTIFTagIDs.TILE_BYTE_COUNTS && leaf.Tag != (int)ImGearTIFTagIDs.TILE_OFFSETS)
                        DQ(leaf);
                  }
               }
            }
            else
               if (rtree.Format == ImGearMetadataFormats.JPEG)
            {
               // Only leaves of the TIFF subtree under APP1 are copied, and only when B.IB is set;
               // this path has no tile-tag filter.
               if (B.IB)
               {
                  ImGearMetadataTree tree;
                  tree = rtree.Children.M(ImGearJPEGTagIDs.ApplicationSegment_1,
                     (ImGearTIFTagIDs)ImGearMetadataFormats.TIFF);
                  if (tree != null)
                  {
                     for (int i = 0; i < tree.Children.Count; i++)
                     {
                        ImGearMetadataNode node = tree.Children[i];
                        if (node is ImGearMetadataLeaf)
                        {
                           leaf = (ImGearMetadataLeaf)node;
                           if (leaf != null && JQ(leaf))
                              DQ(leaf);
                        }
                     }
                  }
               }

               // The Photoshop tree found through this four-step path is serialized and becomes
               // the PRIVATE__PHOTOSHOP byte tag of the directory.
               ImGearMetadataTree tree2 = rtree.Children.M(ImGearJPEGTagIDs.ApplicationSegment_13,
                  ImGearJPEGTagIDs.PhotoshopTAG, ImGearPHOTOSHOPTagIDs.PhotoshopTAG, ImGearPHOTOSHOPTagIDs.PhotoshopTAG);
               if (tree2 != null)
               {
                  byte[] bytes = XTB.M(tree2);
                  leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)ImGearTIFTagIDs.PRIVATE__PHOTOSHOP, bytes, ImGearNativeDataTypes.BYTE, false);
                  if (JQ(leaf))
                  {
                     DQ(leaf);
                  }
               }
            }

            #region ____________ add EXIF and GPS IFD tags if required ____________
            // The EXIF IFD entry is added with value 0 as a LONG when B.HB is set, or when B.IB is
            // set and XVB.EB(A) holds. The GPS IFD entry is added with value 0 as an SLONG only
            // under B.IB, and only when the tree from XVB.CB has a TIF_FRX_PAGES child.
            if (B.HB || (B.IB && XVB.EB(A)))
            {
               DQ(ImGearTIFTagIDs.EXIF_IFD, 0, ImGearNativeDataTypes.LONG);
               if (B.IB)
               {
                  ImGearMetadataTree FrxTree = XVB.CB(A);
                  if (FrxTree != null)
                  {
                     ImGearMetadataTree tree3 = FrxTree.Children.M(ImGearMetadataFormats.TIF_FRX_PAGES);
                     if (tree3 != null)
                     {
                        DQ(ImGearTIFTagIDs.GPS_IFD, 0, ImGearNativeDataTypes.SLONG);
                     }
                  }
               }
            }
            #endregion add EXIF and GPS IFD tags if required

         }

         /// <summary>
         /// Determines if a given leaf will be encoded.
         /// </summary>
         public static bool JQ(ImGearMetadataLeaf A)
         {
            // A leaf is accepted only when its NativeType is an ImGearNativeDataTypes and its Data
            // has a matching CLR type. A null Data fails every check. For example, a SHORT leaf
            // holding int[] is rejected, as is a FLOAT leaf holding a float[], since FLOAT, DOUBLE
            // and STRING take scalars only.
            if (!(A.NativeType is ImGearNativeDataTypes))
               return false;

            bool IsValid = false;
            switch ((ImGearNativeDataTypes)A.NativeType)
            {
               case ImGearNativeDataTypes.Char:
               case ImGearNativeDataTypes.BYTE:
               case ImGearNativeDataTypes.SBYTE:
               case ImGearNativeDataTypes.NChar:
                  if ((A.Data is byte) || (A.Data is sbyte) || (A.Data is byte[]) || (A.Data is sbyte[]))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.SSHORT:
               case ImGearNativeDataTypes.SHORT:
                  if ((A.Data is Int16) || (A.Data is UInt16) || (A.Data is Int16[]) || (A.Data is UInt16[]))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.SLONG:
               case ImGearNativeDataTypes.LONG:
                  if ((A.Data is Int32) || (A.Data is UInt32) || (A.Data is Int32[]) || (A.Data is UInt32[]))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.UInt64:
               case ImGearNativeDataTypes.Int64:
                  if ((A.Data is Int64) || (A.Data is UInt64) || (A.Data is Int64[]) || (A.Data is UInt64[]))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.RATIONAL:
               case ImGearNativeDataTypes.SRATIONAL:
                  if ((A.Data is ImGearRationalInt) || (A.Data is ImGearRationalInt[]))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.STRING:
                  if ((A.Data is string))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.FLOAT:
                  if ((A.Data is Single))
                     IsValid = true;
                  break;
               case ImGearNativeDataTypes.DOUBLE:
                  if ((A.Data is Double))
                     IsValid = true;
                  break;
               // Native types not listed above are rejected.
               default:
                  break;
            }
            return IsValid;
         }

         /// <summary>
         /// Modifies strip variables based on shift factor.
         /// </summary>
         public void KQ(int A)
         {
            //change strip offsets
            int i;
            // Each entry of GH is reduced by A. For example, with A = 200 an offset of 1000
            // becomes 800.
            for (i = 0; i < GH.Length; i++)
            {
               GH[i] -= A;
            }

            ImGearTIFTagIDs tag;

            // YH selects the layout: when false the strip tags are used, when true the tile tags.
            if (!YH)
               tag = ImGearTIFTagIDs.STRIP_OFFSETS;
            else
               tag = ImGearTIFTagIDs.TILE_OFFSETS;

            // The tags of the other layout are removed so the directory never holds both. In tile
            // mode ROWS_PER_STRIP goes too.
            if (!YH)
            {
               CQ(ImGearTIFTagIDs.TILE_OFFSETS);
               CQ(ImGearTIFTagIDs.TILE_BYTE_COUNTS);
            }
            else
            {
               CQ(ImGearTIFTagIDs.STRIP_OFFSETS);
               CQ(ImGearTIFTagIDs.STRIP_BYTE_COUNTS);
               CQ(ImGearTIFTagIDs.ROWS_PER_STRIP);
            }

            // GH is copied into the existing leaf's int[] in place. A leaf with another data type
            // is left unchanged, and CopyTo throws when that array is shorter than GH.
            ImGearMetadataLeaf leaf = EP(tag);

            if (leaf != null && leaf.Data is int[])
            {
               int[] resetOffsets = (int[])leaf.Data;
               GH.CopyTo(resetOffsets, 0);
            }

            if (!YH)
               tag = ImGearTIFTagIDs.STRIP_BYTE_COUNTS;
            else
               tag = ImGearTIFTagIDs.TILE_BYTE_COUNTS;

            // Byte counts are refreshed in the same way from TH into the strip or tile byte-count
            // leaf.
            leaf = EP(tag);
            if (leaf != null)
            {
               if (leaf.Data is int[])
               {
                  int[] resetByteCounts = (int[])leaf.Data;
                  TH.CopyTo(resetByteCounts, 0);
               }
            }
         }

         /// <summary>
         /// Fits array A to exactly B entries. Null or empty input raises INVALID_PARAMETER. A
         /// shorter array grows one slot per pass, each new last slot taking the value before it,
         /// so {10, 20} with B = 4 becomes {10, 20, 20, 20}. A longer array goes to BN.K with
         /// length B.
         /// </summary>
         private uint[] LQ(uint[] A, int B)
         {
            uint[] offsets = A;
            if (A == null || A.Length == 0)
               ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, KBC.B(5920));

            if (A.Length < B)
            {
               for (int i = A.Length; i < B; i++)
               {
                  offsets = (uint[])BN.K(offsets, offsets.Length + 1);
                  offsets[offsets.Length - 1] = offsets[offsets.Length - 2];
               }
            }
            else
               if (A.Length > B)
            {
               offsets = (uint[])BN.K(offsets, B);
            }
            return offsets;
         }

         /// <summary>
         /// Set JPEG table tags in metadata.
         /// </summary>
         public void MQ(PZB.HZB A, long B, long C)
         {
            // Each of the three table lists is fitted to QH entries through LQ before it is stored
            // as LONG.
            DQ(ImGearTIFTagIDs.JPEGQTABLES, LQ(A.B.U, QH), ImGearNativeDataTypes.LONG);
            DQ(ImGearTIFTagIDs.JPEGDCTABLES, LQ(A.C.P, QH), ImGearNativeDataTypes.LONG);
            DQ(ImGearTIFTagIDs.JPEGACTABLES, LQ(A.C.O, QH), ImGearNativeDataTypes.LONG);
            // The two values of A.A are cast to short and stored as a signed SHORT pair.
            short[] arr = new short[2];
            arr[0] = (short)A.A.J;
            arr[1] = (short)A.A.K;
            DQ(ImGearTIFTagIDs.YCBCR_SUBSAMPLING, arr, ImGearNativeDataTypes.SSHORT);
            // The long arguments B and C are cast to int to fit the LONG tags.
            DQ(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT, (int)B, ImGearNativeDataTypes.LONG);
            DQ(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT_LENGTH, (int)C, ImGearNativeDataTypes.LONG);
         }

         public override ImGearCompressions VL
         {
            get
            {
               ImGearCompressions compression = ImGearCompressions.NONE;

               // Maps VG to the general compression enum. GROUP_3 is split by EI: SSB.D or SSB.E
               // gives CCITT_G3_2D, and any other value gives CCITT_G3. Thunderscan maps to
               // PACKBITS, and unlisted values give Unknown.
               switch (VG)
               {
                  case ImageGear.Formats.TIF.ImGearTIFFCompression.Uncompressed:
                     compression = ImGearCompressions.NONE;
                     break;
                  case ImageGear.Formats.TIF.ImGearTIFFCompression.CCITT_1D:
                     compression = ImGearCompressions.CCITT_HUFFMAN;
                     break;
                  case ImageGear.Formats.TIF.ImGearTIFFCompression.GROUP_3:

                     switch (EI)
                     {
                        case GTB.SSB.D:  //Type1dFax2d:
                        case GTB.SSB.E: //Type2dFax2d:
                           compression = ImGearCompressions.CCITT_G3_2D;
                           break;

                        default:
                           compression = ImGearCompressions.CCITT_G3;
                           break;
                     }
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.GROUP_4:
                     compression = ImGearCompressions.CCITT_G4;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.LZW:
                     compression = ImGearCompressions.LZW;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.JPEG:
                  case ImageGear.Formats.TIF.ImGearTIFFCompression.JPEG_2:
                     compression = ImGearCompressions.JPEG;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.Packbits:
                     compression = ImGearCompressions.PACKBITS;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.ABIC_BW:
                     compression = ImGearCompressions.FAX_BW;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.ABIC_GRAY:
                     compression = ImGearCompressions.FAX_GRAY;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.ABIC_IOCA:
                     compression = ImGearCompressions.ABIC_IOCA;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.JBIG:
                     compression = ImGearCompressions.JBIG;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.Deflate:
                  case ImageGear.Formats.TIF.ImGearTIFFCompression.DeflateObsolete:
                     compression = ImGearCompressions.DEFLATE;
                     break;

                  case ImageGear.Formats.TIF.ImGearTIFFCompression.Thunderscan:
                     compression = ImGearCompressions.PACKBITS;
                     break;

                  default:
                     compression = ImGearCompressions.Unknown;
                     break;
               }

               return compression;
            }
         }

         /// <summary>Sets a tag of the directory: A replaces the leaf of its tag, or joins in tag order.</summary>
         public void DQ(ImGearMetadataLeaf A)
         {
            // The removal must run before the insert; without it AddOrdered would leave two leaves
            // with the same tag.
            CQ((ImGearTIFTagIDs)A.Tag);
            WL.Children.AddOrdered(A);
         }

         /// <summary>Sets tag A of the directory to value B of type C.</summary>
         public void DQ(ImGearTIFTagIDs A, object B, ImGearNativeDataTypes C)
         {
            // No JQ check is made here, so callers that copy outside data test the leaf with JQ
            // first.
            DQ(new ImGearMetadataLeaf(ImGearMetadataFormats.TIFF, (int)A, B, C, false));
         }

         /// <summary>Removes tag A from the directory.</summary>
         public void CQ(ImGearTIFTagIDs A)
         {
            // Removing a tag that is not present does nothing.
            ImGearMetadataNode node = WL.Children.LookUp((int)A);
            if (node != null)
               WL.Children.Remove(node);
         }
      }

   }

}
