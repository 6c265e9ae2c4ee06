using ImageGear.Core;
using ImageGear.Formats;

using System.Collections.Generic;

namespace A
{

   internal partial class GTB : KY
   {
      /// <summary>
      /// Contains all information about a directory entry for decoding.
      /// </summary>
      public struct XSB
      {
         /// <summary>
         /// A directory entry occupies 12 bytes: a 2-byte tag, a 2-byte type, a 4-byte count and a
         /// 4-byte value or offset.
         /// </summary>
         public const int A = 12;
         public ushort B;
         public short C;
         public int D;
         public int E;

         public ImGearNativeDataTypes F
         {
            get
            {
               return ZZ((NSB)C);
            }
         }

         public NSB G
         {
            get
            {
               return (NSB)C;
            }
         }

         public ImGearTIFTagIDs H
         {
            get
            {
               return (ImGearTIFTagIDs)B;
            }
         }

         public ImGearNativeDataTypes I
         {
            get
            {
               ImGearNativeDataTypes value = 0;
               KSB sT = XZ(G);
               if (sT != null)
                  value = sT.B;
               return value;
            }
         }


         public int J
         {
            get
            {
               // Total payload size in bytes, equal to the value size times the count. For
               // example, 3 values of a 2-byte type need 6 bytes.
               return ImGearNativeDataTypeHelper.GetValueSize(F) * D;
            }
         }

         /// <summary>
         /// Reads element C of this entry's value. Small arrays are unpacked from the inline field
         /// E. Larger ones are read at E + B plus the element offset. For byte data C is 1-based
         /// when inline and becomes a byte index when read from the file. The stream position is
         /// always restored.
         /// </summary>
         public uint K(FH A, long B, int C)
         {
            long offset = A.PB;
            uint value;
            switch (G)
            {
               case NSB.A:
                  if (this.D <= 4)
                  {
                     switch (C)
                     {
                        case 1:
                           value = (uint)(E & 0xff);
                           break;
                        case 2:
                           value = (uint)((E & 0xffff) >> 8);
                           break;
                        case 3:
                           value = (uint)((E & 0xffffff) >> 16);
                           break;
                        case 4:
                           value = (uint)E >> 24;
                           break;
                        default:
                           throw new System.ArgumentOutOfRangeException(KBC.B(6237), KBC.B(6248));
                     }
                  }
                  else
                  {
                     // For byte data the inline limit is 4 elements, for 2-byte data it is 2, and
                     // for 4-byte data it is 1. Past that, E is an offset relative to B.
                     A.SB((uint)E + B + C, EZ.A);
                     value = A.UB();
                  }
                  break;

               case NSB.C:
                  if (this.D <= 2)
                  {
                     switch (C)
                     {
                        case 1:
                           value = (uint)(E & 0xffff);
                           break;
                        case 2:
                           value = (uint)E >> 16;
                           break;
                        default:
                           throw new System.ArgumentOutOfRangeException(KBC.B(6237), KBC.B(6248));
                     }
                  }
                  else
                  {
                     A.SB((uint)E + B + C * 2, EZ.A);
                     value = (uint)A.HC();
                  }
                  break;

               case NSB.D:
                  if (this.D == 1)
                  {
                     value = (uint)E;
                  }
                  else
                  {
                     A.SB((uint)E + B + C * 4, EZ.A);
                     value = (uint)A.JC();
                  }
                  break;

               default:
                  throw new System.Exception(KBC.B(6384));
            }
            A.SB(offset, EZ.A);

            return value;
         }

         /// <summary>
         /// Writes value D into element C of a 4-byte-type entry. A single value replaces E in
         /// memory only. Array elements are written to the stream, with the position restored.
         /// Other types throw.
         /// </summary>
         public void L(FH A, long B, int C, uint D)
         {
            // C, index in array, D, value
            if (G == NSB.D)
            {
               // direct save this value
               if (this.D == 1)
               {
                  if (C != 0)
                     throw new System.ArgumentOutOfRangeException(KBC.B(6237), KBC.B(6552));

                  E = (int)D;
                  return;
               }

               if (C < 0 || C >= this.D)
                  throw new System.ArgumentOutOfRangeException(KBC.B(6237), KBC.B(6552));

               // we need to offset by the array
               long offset = A.PB;
               A.SB((uint)E + B + C * 4, EZ.A);
               A.XB(D); // save one uint
               A.SB(offset, EZ.A);
            }
            else
            {
               // nope, we can't do this
               throw new System.Exception(KBC.B(6669));
            }
         }
      }

      //*****************************************************************************************************************************
      /// <summary>
      /// contains a directory and all its data for decoding
      /// </summary>
      public partial class YSB
      {
         /// <summary>
         /// maximum entries allowed for a valid TIFF
         /// </summary>
         public const int A = 1000;

         /// <summary>
         /// current array of directory enties
         /// </summary>
         public XSB[] B;

         /// <summary>
         /// stream position after the directory
         /// </summary>
         public int C;

         /// <summary>
         /// current size of array
         /// </summary>
         private ushort D;

         /// <summary>
         /// offset of next ifd, 0 if none
         /// </summary>
         private uint E;

         /// <summary>
         /// offset of this ifd
         /// </summary>
         private int F;

         private ImGearMetadataFormats G;

         /// <summary>
         /// file offsets of the enclosing sub IFDs being loaded
         /// </summary>
         private HashSet<int> ancestorOffsets;

         /// <summary>
         /// all metadata from this point is in the current format
         /// normally tiff, can be exif or other types 
         /// </summary>
         public YSB()
         {
            F = 0;
            G = ImGearMetadataFormats.TIFF;
         }

         /// <summary>
         /// directory at the given offset
         /// </summary>
         public YSB(int A)
         {
            F = A;
            G = ImGearMetadataFormats.TIFF;
         }

         /// <summary>
         /// all data should be in the specified format
         /// </summary>
         public YSB(int A, ImGearMetadataFormats B)
         {
            F = A;
            G = B;
         }

         /// <summary>
         /// Offset of this IFD
         /// </summary>
         public long H
         {
            get
            {
               return F;
            }
         }

         /// <summary>
         /// Offset of the next IFD
         /// </summary>
         public uint I
         {
            get
            {
               return E;
            }
         }

         /// <summary>
         /// Size of current IFD
         /// </summary>
         public int J
         {
            get
            {
               return D;
            }
         }

         /// <summary>
         /// modifies subIFD pointers, offset, index of directory
         /// which must be a subIFD
         /// </summary>
         public void K(FH A, int B)
         {
            // V(330) looks up the SubIFDs tag. B is 1-based. Zero or a negative B does nothing,
            // and an index past the count throws.
            XSB entry = V(330);
            if (entry.B == 330) // subIFD
            {
               if (B > 0)
               {
                  B--; // for zero based
                  if (entry.D > B) // index in count
                  {
                     uint offset = 0;
                     if (entry.D > 1) // array
                     {
                        // RB checks that the end of the offset array lies within the stream before
                        // any offset is read from it.
                        if (A.RB((long)(uint)entry.E + F + entry.J))
                        {
                           A.SB((long)(uint)entry.E + F + B * 4, EZ.A);
                           offset = (uint)A.JC();
                        }
                     }
                     else
                     {
                        // direct copy from the pointer
                        offset = (uint)entry.E;
                     }
                     // modify, go the offset 
                     A.SB(offset + F, EZ.A);
                     M(A); // load the ifd
                  }
                  else
                     ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, KBC.B(6817));
               }
            }
         }

         /// <summary>
         /// removes an entry from the list
         /// </summary>
         public void L(int A)
         {
            // Entry 0 is never removed. Out-of-range indexes are ignored.
            if (A > 0 && A < D) // don't touch 0 entry
            {
               XSB[] temp = new XSB[D - 1];
               int j = 0;
               for (int i = 0; i < D; i++)
               {
                  if (A != i)
                  {
                     temp[j].B = B[i].B;
                     temp[j].C = B[i].C;
                     temp[j].D = B[i].D;
                     temp[j].E = B[i].E;
                     j++;
                  }
               }
               B = temp;
               D--;
            }
         }

         /// <summary>
         /// Initializes internal variables from the given TIFF file
         /// </summary>
         public void M(FH A)
         {
            D = (ushort)A.HC();
            if (D > YSB.A) // sanity check - not an IFD?
               D = 0;
            B = new XSB[D];

            for (int i = 0; i < D; i++)
            {
               B[i].B = (ushort)A.HC();
               B[i].C = A.HC();
               B[i].D = A.JC(); // count
               B[i].E = A.JC(); // offset or data

               // The press-caption tag is reinterpreted as a byte array. Its count becomes the
               // byte size before the type is changed, because the size J depends on the original
               // type.
               if (B[i].B == (int)ImGearTIFTagIDs.PRIVATE__PHOTOSHOP)
               {
                  // byte array
                  B[i].D = B[i].J;
                  B[i].C = 1;
               }

               // Tag 34310 entries with counts above 16383 are read as byte data.
               if (B[i].B == 34310 && B[i].D > 16383)
                  // direct store the value
                  B[i].C = 1;
            }

            // check for more IFDs
            // directories
            if (A.RB(A.PB + 4))
               E = (uint)A.JC();
            else
               E = 0;

            C = (int)A.PB;
         }

         /// <summary>
         /// returns offset of next IFD 
         /// </summary>
         public static int N(FH A)
         {
            int count = A.HC();
            if (count > YSB.A) // IFD sanity check
               count = 0;

            int offsetNumberOfEntriesToNextIFD = count * 12;

            // go to the end of the directory table
            long curLoc = A.SB(offsetNumberOfEntriesToNextIFD, EZ.B);
            int offset = A.JC();

            return offset;
         }

         /// <summary>
         /// After this method returns, the file pointer refers to the value immediately following the IFD with the tag you searched for
         /// </summary>
         public static int O(FH A, ImGearTIFTagIDs B, NSB C, int D, object E)
         {
            XSB ifdEntry = new XSB();
            int count = A.HC();
            if (count > YSB.A) // sanity
               count = 0;

            bool found = false;
            int i = 0;
            while (i < count && !found)
            {
               ifdEntry.B = (ushort)A.HC();
               ifdEntry.C = A.HC();
               ifdEntry.D = A.JC();

               if (ifdEntry.B == (ushort)B && ifdEntry.C == (short)C && ifdEntry.D == D)
               {
                  // the IFD is data, not an offset.  We'll go to the end of this IFD as an optimization
                  int objSizeInBytes = DAB(C, D, A.FC, E);
                  A.XB(objSizeInBytes);
                  found = true;
               }
               else
               {
                  // Skip this entry, which was not the one we wanted.
                  long curLoc = A.SB(4, EZ.B); // the IFD table includes 12 bytes of numbers, for each item	    
               }
               i++;
            }

            // Entries not yet visited are skipped, 12 bytes each, to reach the next-IFD offset.
            int countOffsetSizeInBytes = (count - i) * 12; // the file pointer is immediately after the token we're searching for;  Thus, this is the number of bytes remaining in the IFD
            A.SB(countOffsetSizeInBytes, EZ.B);// the IFD table includes 12 bytes of numbers, for each remaining item
            int offset = A.JC();
            return offset;
         }

         /// <summary>
         /// retrieves the size of the next field
         /// </summary>
         private int P(FH A, XSB B, ref int C)
         {
            int pos = C, Emod = 0, Emodp = 0, Esize, offset;

            ImGearNativeDataTypes nativeType = ZZ((NSB)B.C);
            Esize = ImGearNativeDataTypeHelper.GetValueSize(nativeType);

            Emodp = 0; //reset the + amount of bytes
            offset = (int)A.PB;
            long t;

            t = A.SB(0, EZ.C);
            C = (int)(A.PB - (B.E + F));
            Emod = pos - C;
            if (Emod > 0)
            {
               Emodp = Emod / Esize + 1;
               int temp = Emodp * Esize;
               pos = pos - temp;
               ImGearWarning.D(ImGearErrorCodes.WarningMalformedFileContents, KBC.B(6902));
            }

            t = A.SB(offset, EZ.A);
            return pos;
         }

         //*****************************************************************************************************************************
         /// <summary>
         /// For privately owned FRX data MDTs, the Format field is actually a PORTION of a tag number, a TIF IFD tag acts as a container
         /// for certain metadata.
         /// so if we have a subtree we must discover the type of the subtree.
         /// It could be a tag, PagesMetadata, FlashpixVersion metadata.
	      /// That's where this function comes into the picture.  It returns the format to use for the loading data.
         /// </summary>
         private ImGearMetadataFormats Q(int A)
         {
            // FRX subtrees derive their format from the tag number. A zero result falls back to
            // the directory's own format.
            ImGearMetadataFormats retformat = G;
            if (retformat == ImGearMetadataFormats.TIF_FRX)
               retformat = SZB.RZB.B(retformat, A);

            if (retformat == 0)
               retformat = G;

            return retformat;
         }

         /// <summary>
         /// Get the sub IFD
         /// </summary>
         private ImGearMetadataTree R(FH A, int B, int C)
         {
            // ancestorOffsets holds the offsets already on the current descent path. A sub IFD
            // that points back to an ancestor returns null, which prevents infinite recursion.
            // Each child gets its own copy, so sibling branches may share offsets.
            if (ancestorOffsets != null && ancestorOffsets.Contains(C))
               return null;

            ImGearMetadataTree value = null;
            long tempoffset = A.SB(C, EZ.A);
            //set the subIFD format to certain value
            ImGearMetadataFormats fmt = Q(B);
            // Sub IFDs are read with a base offset of 0, so their entry offsets are absolute.
            YSB desc = new YSB(0, fmt);
            desc.ancestorOffsets = ancestorOffsets == null ? new HashSet<int>() : new HashSet<int>(ancestorOffsets);
            desc.ancestorOffsets.Add(C);
            desc.M(A);
            value = desc.S(A);
            if (value != null)
            {
               if (fmt != ImGearMetadataFormats.UNKNOWN)
                  value.Format = fmt;
               else
                  value.Format = ImGearMetadataFormats.UNKNOWN;
            }
            return value;
         }

         /// <summary>
         /// load the initialized IFD, returns null on error
         /// </summary>
         public ImGearMetadataTree S(FH A)
         {
            object buffer = null;
            ImGearMetadataTree value = new ImGearMetadataTree(this.G, (int)this.G);// create the tree for each type

            for (int i = 0; i < this.J; i++)
            {
               // Type 13 marks a nested IFD, which is loaded recursively. Trees that are null
               // because of a cycle are skipped.
               if (this.B[i].C == 13) // sub IFD
               {
                  ImGearMetadataTree ifdTree = R(A, this.B[i].B, this.B[i].E);
                  if (ifdTree != null)
                     value.Children.Add(ifdTree);
               }
               else
               {
                  buffer = T(A, i);
                  if (buffer != null)
                  {
                     bool need8bit = LBB((ImGearTIFTagIDs)this.B[i].B);
                     int addSize = value.Children.Add(new ImGearMetadataLeaf(this.G, this.B[i].B, buffer, this.B[i].F, need8bit));
                  }
               }
            }

            // store our current position
            if (C < A.PB)
               this.C = (int)A.PB;

            return value;
         }
      }

   }
}
