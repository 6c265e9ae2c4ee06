/*
 * Builds the pixel formats a save can accept, writes image data strip by strip or tile by tile,
 * and links new directories into an existing chain of directories in the stream. ZO narrows the
 * formats by compression and photometric setting and passes them on to choose a save format. AQ
 * then picks a registered codec through BCB, and DCB records each strip's or tile's position and
 * byte count in an RSB. ZBB and ACB patch link fields and page tags across the chain after
 * writing. QSB reads and writes the header and walks the directory links, and RSB expands one
 * directory's metadata leaves into subtrees. Nested reads save and restore stream position and
 * byte order so the caller's place in the stream survives.
 */
using ImageGear.Formats;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using ImageGear.Core;
using TIF = ImageGear.Formats.TIF;


namespace A
{
    internal partial class BTB : BV
    {
        /// <summary>
        /// Bundles an ISB value, a native data type and an int; the static comparers D and E order
        /// instances by the ISB value read as ushort and by data type.
        /// </summary>
        private class FSB
		{
			public ISB A;
			public ImGearNativeDataTypes B;
            public int C;

			public FSB(ISB A, ImGearNativeDataTypes B, int C)
			{
				this.A = A;
				this.B = B;
				this.C = C;
			}

			private class DSB : IComparer<FSB>
			{
				public int Compare(FSB x, FSB y)
				{
					// Both operands are widened from ushort to int before subtracting, so the
					// difference stays within ±65535 and cannot overflow.
					return (ushort)x.A - (ushort)y.A;
				}
			}

			private class ESB : IComparer<FSB>
			{
				public int Compare(FSB x, FSB y)
				{
					return x.B - y.B;
				}
			}

			public static readonly IComparer<FSB> D = new FSB.DSB();
			public static readonly IComparer<FSB> E = new FSB.ESB();
		}

        /// <summary>
        /// Links directory D into the chain. It reads the first-directory offset at position 4,
        /// follows min(B, C) links, overwrites the link field where it stops with D, then writes
        /// the rest of the chain's offset into D's own link. Each SB(-4L, 1) step relies on TSB.N
        /// leaving the stream just past the four-byte field it returned.
        /// </summary>
        private void ZBB(XZ A, int B, int C, int D, ImGearSavingModes E)
		{
			int offset;
			bool isFirst = B == 0;
			A.SB(4, 0);
			offset = A.JC();
			// In MultiPage mode the walk stops one directory earlier; with B of 0 it becomes -1
			// and the loop does not run.
			if (E == ImGearSavingModes.MultiPage)
				B--;
			for (int index = 0; index < B && index < C; index++)
			{
				A.SB(offset, 0);
				offset = TSB.N(A);
			}

			// Example with B of 0: the stream goes back to position 8, the header field at 4 is
			// overwritten with D, and D then links to whatever the old first directory linked to.
			if (E == ImGearSavingModes.MultiPage)
			{
				long position = A.PB;
				int nextOffset = 0;
				A.SB(offset, 0);
				nextOffset = TSB.N(A);

                if (!isFirst)
                {
                    if (nextOffset > 0)
                    {
                        A.SB(nextOffset, 0);
                        nextOffset = TSB.N(A);
                    }

                }

				if (!isFirst)
				{
					A.SB(offset, 0);
					TSB.N(A);
				}
				else
					A.SB(position, 0);
				offset = nextOffset;
			}
			// Steps back over the link field just read and replaces it with D.
			A.SB(-4L, (NCB)1);
			A.XB(D);
			// PreserveOrder moves one directory further, so D links past the directory the
			// overwritten link used to reach.
			if (E == ImGearSavingModes.PreserveOrder && offset != 0)
			{
				A.SB(offset, 0);
				offset = TSB.N(A);
			}
            // D's link is read only to place the stream after it, so the following write lands on
            // that field.
            A.SB(D, (NCB)0);
			TSB.N(A);

			A.SB(-4L, (NCB)1);
			A.XB(offset);
		}

        /// <summary>
        /// Stamps each directory in the chain, starting at the header's first-directory offset,
        /// with NEWSUBFILETYPE value 2 and a PAGENUMBER pair of page index and total. MultiPage
        /// mode uses C as the total, otherwise C + 1. Example: C of 2 outside MultiPage gives pairs
        /// (0,3), (1,3) and (2,3). Each directory is sought twice because the first TSB.O call
        /// moves the stream; the second call returns the next directory's offset.
        /// </summary>
        private void ACB(XZ A, int B, int C, ImGearSavingModes D)
        {
            int offset, pageCount;

            if (D == ImGearSavingModes.MultiPage)
                pageCount = C;
            else
                pageCount = C + 1;

            ushort[] pageNumber = new ushort[2];
            pageNumber[0] = 0;
            pageNumber[1] = (ushort)pageCount;

            A.SB(4, 0);
            offset = A.JC();

            for (int page = 0; page < pageCount; page++)
            {
                A.SB(offset, 0);

                TSB.O(A, ImGearTIFTagIDs.NEWSUBFILETYPE, ISB.D, 1, (uint)0x02);

                A.SB(offset, 0);
                pageNumber[0] = (ushort)page;
                offset = TSB.O(A, ImGearTIFTagIDs.PAGENUMBER, ISB.C, 2, pageNumber);
            }
        }

		/// <summary>
		/// Collects YBB formats for compression C, sets the strip height from VZ, and passes both
		/// to global A.ACB.U, which returns the chosen format. A compression outside the switch
		/// adds no formats.
		/// </summary>
		public override RBB ZO(ImGearRasterPage A, TU B, ImGearCompressions C, ImGearSaveOptions D, bool E)
		{
            USB settings = (USB)B;
            
			int stripHeight, stripCount;
			ArrayList formats = new ArrayList();
			bool addBilevel = false;
			bool addIndexed = false;
			bool addTrueColor = false;
			bool whiteIsZero = false;
			bool isYCbCr = false;
			bool allowWideDepth = true;

			// The numbered cases accept either the full bilevel, indexed and true-color set or
			// bilevel only; JPEG accepts only true color.
			switch (C)
			{
                case (ImGearCompressions)1:
                case (ImGearCompressions)6:
                case (ImGearCompressions)9:
                    addBilevel = true;
                    addIndexed = true;
                    addTrueColor = true;
                    break;
                case (ImGearCompressions)2:
                case (ImGearCompressions)3:
                case (ImGearCompressions)4:
                case (ImGearCompressions)5:
                    addBilevel = true;
                    break;
				case ImGearCompressions.JFIFJPEG:
					addTrueColor = true;
					// JPEG keeps the 16-bit entries only when the TIF filter's QB option equals 1.
					PVB filter = (PVB)ImGearFileFormats.Filters.Get(ImGearFormats.TIF);
					PVB.NVB jpegOptions = (PVB.NVB)filter.IO();
					if (jpegOptions.QB != 1)
						allowWideDepth = false;
                    break;
                case ImGearCompressions.W3CPNG:
                    addBilevel = true;
                    addIndexed = true;
                    addTrueColor = true;
                    break;
            }

            // YCbCr drops the 1/513/1537/1025 group; WhiteIsZero drops the 9/1033 group; either
            // one drops the 12-bit 6/1030 entries.
            if (settings.P == TIF.ImGearPhotoInterpretations.WhiteIsZero)
                whiteIsZero = true;
            else if (settings.P == TIF.ImGearPhotoInterpretations.YCbCr)
                isYCbCr = true;
			if (addBilevel)
				formats.Add(new YBB((ImGearColorSpaceIDs)3, 1, 0, null));
			if (addIndexed)
			{
				formats.Add(new YBB((ImGearColorSpaceIDs)3, 4, 0, null));
				formats.Add(new YBB((ImGearColorSpaceIDs)3, 8, 0, null));
			}

			if (addTrueColor)
			{
				formats.Add(new YBB((ImGearColorSpaceIDs)2, 8, 0, null));
				formats.Add(new YBB((ImGearColorSpaceIDs)514, 8, 0, null));
				formats.Add(new YBB((ImGearColorSpaceIDs)1538, 8, 0, null));
				formats.Add(new YBB((ImGearColorSpaceIDs)1026, 8, 0, null));
                formats.Add(new YBB((ImGearColorSpaceIDs)2, 12, 0, null));
                formats.Add(new YBB((ImGearColorSpaceIDs)514, 12, 0, null));
				formats.Add(new YBB((ImGearColorSpaceIDs)1538, 12, 0, null));
				formats.Add(new YBB((ImGearColorSpaceIDs)1026, 12, 0, null));

				if (allowWideDepth)
				{
					formats.Add(new YBB((ImGearColorSpaceIDs)2, 16, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)514, 16, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1538, 16, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1026, 16, 0, null));
				}

				if (!isYCbCr)
				{
					formats.Add(new YBB((ImGearColorSpaceIDs)1, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)513, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1537, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1025, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1, 12, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)513, 12, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1537, 12, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1025, 12, 0, null));
					if (allowWideDepth)
					{
						formats.Add(new YBB((ImGearColorSpaceIDs)1, 16, 0, null));
						formats.Add(new YBB((ImGearColorSpaceIDs)513, 16, 0, null));
						formats.Add(new YBB((ImGearColorSpaceIDs)1537, 16, 0, null));
						formats.Add(new YBB((ImGearColorSpaceIDs)1025, 16, 0, null));
					}
				}

				if (!whiteIsZero && C != ImGearCompressions.JFIFJPEG)
				{
					formats.Add(new YBB((ImGearColorSpaceIDs)9, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1033, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)9, 12, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1033, 12, 0, null));
					if (allowWideDepth)
					{
						formats.Add(new YBB((ImGearColorSpaceIDs)9, 16, 0, null));
						formats.Add(new YBB((ImGearColorSpaceIDs)1033, 16, 0, null));
					}
				}
				// Neither this group nor the 9/1033 group is offered for JPEG.
				if (C != ImGearCompressions.JFIFJPEG)
				{
					formats.Add(new YBB((ImGearColorSpaceIDs)6, 8, 0, null));
					formats.Add(new YBB((ImGearColorSpaceIDs)1030, 8, 0, null));
					if (!isYCbCr && !whiteIsZero)
					{
						formats.Add(new YBB((ImGearColorSpaceIDs)6, 12, 0, null));
						formats.Add(new YBB((ImGearColorSpaceIDs)1030, 12, 0, null));
					}
					if (allowWideDepth)
					{
						formats.Add(new YBB((ImGearColorSpaceIDs)6, 16, 0, null));
						formats.Add(new YBB((ImGearColorSpaceIDs)1030, 16, 0, null));
					}
				}
			}

			VZ(settings, A.DIB.Width, A.DIB.Height, out stripHeight, out stripCount);

			RBB.QBB request = new RBB.QBB(D);
			request.A = E;
			request.C = formats;
			request.F = stripHeight;
			// The global:: prefix is needed because the parameter A and the method ACB hide the
			// namespace A and its class ACB.
			RBB result = global::A.ACB.U(A, request);
			// When E is set, a result in color space 3 (the one used for the bilevel and indexed
			// entries) with a null result.B.B is rejected as invalid save parameters.
			if (E && result != null && result.A.Value == (ImGearColorSpaceIDs)3 && result.B.B == null)
				ImGearException.ThrowError(ImGearErrorCodes.LOADSAVE_INVALIDSAVEPARAMETERS, KBC.B(4734));
			return result;
		}

        /// <summary>
        /// Returns the codec built by the A factory of the first YSB in FI whose B matches the
        /// requested type; items that are not YSB are skipped. With no match it raises an
        /// invalid-compression error naming the type.
        /// </summary>
        private ZSB BCB(StripCodecType A, ImGearDIB B, RSB C, XZ D, RBB E, NX F)
		{
			foreach (object item in FI)
            {
                YSB codec = item as YSB;
                if (codec != null)
                {
                    if (codec.B == A)
                        return codec.A(B, C, D, E, F);
                }
			}
			ImGearException.ThrowError(ImGearErrorCodes.LOADSAVE_INVALIDCOMPRESSION, KBC.B(2176)+ A.ToString()+ KBC.B(2173));
            return null;
		}

		/// <summary>
		/// BCB searches in registration order, so an earlier YSB for the same type wins.
		/// </summary>
		internal void CCB(YSB A)
		{
			FI.Add(A);
		}

        /// <summary>
        /// Encodes plane E with codec D, storing each strip's or tile's start position in C.PF and
        /// its byte count in C.RH at slot E × per-plane count + index, then calls BB once all are
        /// written. C.WH selects the tile layout.
        /// </summary>
        private void DCB(ImGearDIB A, XZ B, RSB C, ZSB D, int E)
		{
			// Example: 12 PF entries and 3 channels give 4 strips per plane; in planar mode plane
			// 2 fills slots 8 to 11, while chunky mode writes all 12 with E of 0.
			int stripsPerPlane = C.PF.Length / C.GI.C.Length;
			bool planar = C.TH == GSB.A;

			int stripTotal = planar ? stripsPerPlane : C.PF.Length;
			int row = 0;

            if (!C.WH)
            {
                int width = A.Width;
                for (int strip = 0; strip < stripTotal; strip++)
                {
                    int slot = E * stripsPerPlane + strip;
                    C.PF[slot] = (int)B.PB;
                    // AB returns the row where the next strip starts, so rows advance by what the
                    // codec consumed.
                    row = D.AB(B, row, 0, width, E);
                    C.RH[slot] = (int)B.PB - C.PF[slot];
                }
            }
            else
            {
                // Tiles per plane come from stepping YH across and ZH down. Example: 100×50 with
                // 32×32 tiles gives x of 0, 32, 64, 96 and y of 0, 32, so 8 tiles; the last column
                // is min(32, 4) = 4 pixels wide.
                int tileWidth = 0;
                int tilesPerPlane = 0;
                for (int y = 0; y < A.Height; y += C.ZH)
                    for (int x = 0; x < A.Width; x += C.YH)
                        tilesPerPlane++;
                // The tile index keeps counting across tile rows so slots stay consecutive within
                // the plane.
                int tile = 0;
                while (row < A.Height)
                {
                    for (int x = 0; x < A.Width; x += C.YH)
                    {
                        int slot = E * tilesPerPlane + tile;
                        tileWidth = Math.Min(C.YH, A.Width - x);
                        C.PF[slot] = (int)B.PB;
                        D.AB(B, row, x, tileWidth, E);
                        C.RH[slot] = (int)B.PB - C.PF[slot];
                        tile++;
                    }
                    row += C.ZH;
                } 
            }
			D.BB();
		}

        /// <summary>
        /// Chooses a codec from the compression in C, then encodes once per plane when C.TH is
        /// GSB.A, otherwise once as plane 0. Uncompressed and Packbits share the Simple codec and
        /// differ only in the object passed, ATB or VX; a compression outside the switch leaves
        /// codec null.
        /// </summary>
        private void AQ(ImGearRasterPage A, XZ B, RSB C, RBB D)
		{
			ZSB codec = null;
			ImGearDIB dib = A.DIB;
			switch (C.GF)
			{
				case TIF.ImGearTIFFCompression.Uncompressed:
					codec = BCB(StripCodecType.Simple, dib, C, B, D, new ATB());
					break;
				case TIF.ImGearTIFFCompression.LZW:
					codec = BCB(StripCodecType.LZW, dib, C, B, D, null);
					break;
				case TIF.ImGearTIFFCompression.CCITT_1D:
                case TIF.ImGearTIFFCompression.GROUP_3:
                case TIF.ImGearTIFFCompression.GROUP_4:
					codec = BCB(StripCodecType.Group34, dib, C, B, D, null);
					break;
				case TIF.ImGearTIFFCompression.Packbits:
					codec = BCB(StripCodecType.Simple, dib, C, B, D, new VX());
					break;
				case TIF.ImGearTIFFCompression.Deflate:
                case TIF.ImGearTIFFCompression.DeflateObsolete:
					codec = BCB(StripCodecType.Deflate, dib, C, B, D, null);
					break;
				case TIF.ImGearTIFFCompression.JPEG:
                case TIF.ImGearTIFFCompression.JPEG_2:
					codec = BCB(StripCodecType.JPEG, dib, C, B, D, null);
					break;
			}

			if(C.TH == GSB.A)
			{
				for (int plane = 0; plane < D.C.Length; plane++)
					DCB(dib, B, C, codec, plane);
			}
			else
				DCB(dib, B, C, codec, 0);
		}

		/// <summary>
		/// Reads the header from position 0 and parses the directory at header.M(0) with the given
		/// settings. It returns null when header.L is below 2 or that directory lacks node 1100,
		/// and otherwise returns ZRB.YRB data read at header.M(1).
		/// </summary>
		public override ZU SO(XZ A, int B, bool C, TU D)
		{
			ZRB.YRB exifData = null;
			QSB header = new QSB();
			A.SB(0, NCB.A);
			header.O(A, true, true);
			if (header.L < 2)
				return null;
			RSB directory = new RSB();
			A.SB(header.M(0), NCB.A);
			directory.BM(A, (USB)D, new ImGearLoadOptions());
			directory.YG = (USB)D;
			ImGearMetadataNode node = directory.WL.Children.LookUp(1100);
            if (node == null)
                return null;

			A.SB(header.M(1), NCB.A);
			exifData = new ZRB.YRB();
			exifData.BM(A);
			return exifData;
		}

		public override ImGearRasterPage UO(ZU A)
		{
            // Only ZRB.YRB data becomes a page; other ZU types give null.
            if (A is ZRB.YRB)
                return ZRB.N((ZRB.YRB)A);
			return null;
		}

		public override void TO(ImGearRasterPage A, XZ B, ZU C)
		{
            // Other ZU types are ignored and nothing is written.
            if (C is ZRB.YRB)
                ZRB.O(A, B, (ZRB.YRB)C);
		}

		/// <summary>
		/// Converts unit 4 to inches and units 1 and 5 to per-centimeter, leaving others unchanged;
		/// ref carries the converted value back to the caller's variable.
		/// </summary>
		public static void ECB(ref ImGearResolution A)
		{
			switch (A.Units)
			{
				case (ImGearResolutionUnits)4:
					A.ConvertUnits(ImGearResolutionUnits.Inch);
					break;
				case (ImGearResolutionUnits)1:
				case (ImGearResolutionUnits)5:
					A.ConvertUnits(ImGearResolutionUnits.PER_CENTIMETER);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Any unit other than per-centimeter or inch maps to NoAbsoluteUnit, so a unit ECB
		/// converts must be converted first to keep an absolute unit.
		/// </summary>
		public static TIF.ImGearTIFFResolutionUnit FCB(ImGearResolutionUnits A)
		{
			switch (A)
			{
				case ImGearResolutionUnits.PER_CENTIMETER:
					return TIF.ImGearTIFFResolutionUnit.Centimeter;
				case ImGearResolutionUnits.Inch:
					return TIF.ImGearTIFFResolutionUnit.Inch;
				default:
					return TIF.ImGearTIFFResolutionUnit.NoAbsoluteUnit;
			}
		}

		/// <summary>
		/// byteOrder starts at 18761, which maps to order 0 throughout this class, and 19789 maps
		/// to 1. The constructors without a UCB leave version at 0 until Q reads it.
		/// </summary>
		public class QSB : AV
		{
			private const short Magic = 42;
			private short byteOrder = 18761;
			private short version;
			private int baseOffset;

			public QSB() { baseOffset = 0; }

			public QSB(int A) { baseOffset = A; }

			public QSB(UCB A)
			{
				baseOffset = 0;
				// Order 0 selects 18761 and any other order 19789; version is set to 42 so R is
				// valid before anything is read.
				byteOrder = A == 0 ? (short)18761 : (short)19789;
				version = 42;
			}

			public short R { get { return version; } }

			public short S { get { return byteOrder; } }

			public UCB T
			{
				get
				{
					// Any marker other than 18761 reports order 1, matching the choice W makes.
					if (byteOrder != 18761) return (UCB)1;
					return (UCB)0;
				}
			}

			public int U { get { return baseOffset; } }
			/// <summary>
			/// int.MaxValue removes the limit on how many directories are collected.
			/// </summary>
			public void O(XZ A, bool B, bool C) { O(A, B, int.MaxValue, C); }

			public void Q(XZ A)
			{
				// FC is reset to 0 so the marker is always read the same way; 19789 switches the
				// stream to order 1 before the version is read, and any other marker is an invalid
				// file.
				A.FC = 0;
				byteOrder = A.HC();
				if (byteOrder != 18761)
				{
					if (byteOrder == 19789)
					{
						A.FC = (UCB)1;
					}
					else
						ImGearException.ThrowError(ImGearErrorCodes.INVALIDFILE);
				}
				version = A.HC();
			}

			public void O(XZ A, bool B, int C, bool D)
			{
				Q(A);
				// The position after the version holds the first-directory offset, saved so a
				// second walk can read it again.
				long position = A.PB;
				this.B = ReadDirectoryOffsets(A, B, D, true, C);
				A.SB(position, NCB.A);
				// If no directory passes with flag D, the walk is repeated with that flag forced
				// to true.
				if (this.B.Length == 0)
					this.B = ReadDirectoryOffsets(A, B, true, true, C);
			}

			/// <summary>
			/// Follows directory links from the offset at the current position, each relative to
			/// baseOffset. It keeps directories accepted by TSB.W with flags C and D, or every
			/// parsed one when B is false.
			/// </summary>
			private int[] ReadDirectoryOffsets(XZ A, bool B, bool C, bool D, int E)
			{
				uint offset = (uint)A.JC();
				ArrayList offsets = new ArrayList();
				TSB directory = new TSB(baseOffset);
				HashSet<uint> visited = new HashSet<uint>();
				// The walk stops at a zero link, at an offset outside the stream, or at limit E. A
				// directory that links to itself ends the walk, so a self-loop does not run
				// forever, and an offset already visited also ends it.
				while (offset != 0 && A.RB(offset + baseOffset) && offsets.Count < E && visited.Add(offset))
				{
					// uint plus int is computed as long, so adding baseOffset cannot wrap.
					A.SB(offset + baseOffset, NCB.A);
					try { directory.M(A); }
					catch (IOException) { directory = new TSB(baseOffset); }
					if (directory.B != null && (TSB.W(directory, C, D) || !B)) offsets.Add(offset);
					if (offset == directory.I)
						offset = 0;
					else
						offset = directory.I;
				}
				int[] result = new int[offsets.Count];
				for (int index = 0; index < offsets.Count; index++)
					result[index] = (int)(uint)offsets[index];
				return result;
			}

			public void P()
			{
				// Exposes the header's byte-order and version fields as WORD leaves under tags
				// 59937 and 59938.
				N = new ImGearMetadataTree(ImGearMetadataFormats.TIF, 20);
				N.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIF, 59937, byteOrder, ImGearNativeDataTypes.WORD, true));
				N.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.TIF, 59938, version, ImGearNativeDataTypes.WORD, true));
			}

			public void W(XZ A)
			{
				// Writes marker, the value 42 whatever version holds, and a zero first-directory
				// offset at bytes 4 to 7, which ZBB and ACB later read.
				UCB order = byteOrder == 18761 ? (UCB)0 : (UCB)1;
				A.FC = order;
				A.XB(byteOrder);
				A.XB((short)42);
				int firstOffset = 0;
				A.XB(firstOffset);
			}

			public void W(XZ A, UCB B)
			{
				// This overload also stores the marker, so S and T report the order that was
				// written.
				byteOrder = B != 0 ? (short)19789 : (short)18761;
				A.FC = B;
				A.XB(byteOrder);
				A.XB((short)42);
				int firstOffset = 0;
				A.XB(firstOffset);
			}
		}

        public partial class RSB : YU
        {
            private static string HI = KBC.B(5944);
            private static string II = KBC.B(5995);
            private static string JI = KBC.B(6046);

            #region instance fields
            public int HB;

            public int IB;

            public int OH;

            public int[] JE;

            public TIF.ImGearPhotoInterpretations PH;

            public int QH;

            public int[] PF;

            public int[] RH;

            public int SH;

            public TIF.ImGearTIFFCompression GF;

            public GSB TH;

            public JSB UH;

            public bool VH;

			public bool WH;

            public short[] XH;

            public ImGearResolution KC;

            public int YH;

			public int ZH;

			public int AI;

			public bool BI;

			public NSB CI;

			public MSB DI;

			public byte[] EI;

			public string[] FI;

			public RBB GI;
			#endregion

            public ImGearOrientationModes XE = ImGearOrientationModes.TopLeft;

			public USB YG;

			public bool KI;

			public ImGearMetadataLeaf EP(ImGearTIFTagIDs A)
			{
				// The cast throws InvalidCastException when the tag maps to a subtree rather than
				// a leaf; FP returns either kind.
				return (ImGearMetadataLeaf)WL.Children.LookUp((int)A);
			}

			public ImGearMetadataNode FP(ImGearTIFTagIDs A)
			{
				return WL.Children.LookUp((int)A);
			}

			/// <summary>
			/// When tag 34665 is a leaf, a ZRB built with B reads into WL; position and byte order
			/// are saved and restored so the caller's place in the stream survives.
			/// </summary>
			private void GP(XZ A, int B)
			{
				ImGearMetadataNode exifNode = WL.Children.LookUp(34665);
				if (exifNode != null)
				{
					if(exifNode is ImGearMetadataLeaf)
					{
						long position = A.PB;
						UCB byteOrder = A.FC;
						ZRB reader = new ZRB(B);
						reader.A = WL;
						reader.G(A);
						A.SB(position, NCB.A);
						A.FC = byteOrder;
					}
				}
			}

			/// <summary>
			/// Replaces the leaf for tag B with a parsed subtree: image resources through GTB.F,
			/// the transformation matrix through XXB.I, SubIFDs by parsing each referenced
			/// directory, XMP through CSB.O. A leaf with data of another type, or whose parse gives
			/// null, stays. Position and byte order are restored for the next call.
			/// </summary>
			private void HP(XZ A, ImGearTIFTagIDs B)
			{
				byte[] data;
				ImGearMetadataNode node = WL.Children.LookUp((int)B);
				if (node != null)
				{
					if (node is ImGearMetadataLeaf)
					{
						ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
						long position = A.PB;
						UCB byteOrder = A.FC;
						switch (B)
						{
							case ImGearTIFTagIDs.ImageResources:
                                if (leaf.Data is byte[])
                                {
                                    data = (byte[])leaf.Data;
                                    XZ resourceStream = XZ.CC(data, 0, data.Length, (PCB)1);
                                    ImGearMetadataTree resourceTree = GTB.F(resourceStream, ImGearMetadataFormats.TIF, 34377, data.Length);
                                    if (resourceTree != null)
                                    {
                                        WL.Children.Remove(leaf);
                                        WL.Children.Add(resourceTree);
                                    }
                                }
                                break;
							case ImGearTIFTagIDs.IntergraphTransformationMatrix:
                                if (leaf.Data is byte[])
                                {
                                    data = (byte[])leaf.Data;
                                    XZ transformStream = XZ.CC(data, 0, data.Length, (PCB)1);
                                    ImGearMetadataTree transformTree = XXB.I(transformStream, ImGearMetadataFormats.TIF, 33723);
                                    if (transformTree != null)
                                    {
                                        WL.Children.Remove(leaf);
                                        WL.Children.Add(transformTree);
                                    }
                                }
                                break;
							case ImGearTIFTagIDs.SubIFDs:
								// Array data holds several offsets, read through CAB; any other
								// value is a single offset read through AAB. Offsets outside the
								// stream are skipped.
								int[] offsets;
								if (leaf.Data is Array)
									offsets = CAB(leaf.Data);
								else
								{
                                    offsets = new int[1];
									offsets[0] = AAB(leaf.Data);
								}
								bool added = false;
								for (int index = 0; index < offsets.Length; index++)
								{
									if (A.RB(offsets[index]))
									{
										A.SB(offsets[index], NCB.A);
										TSB directory = new TSB();
										directory.M(A);
										ImGearMetadataTree subTree = directory.S(A);
										if (subTree != null)
                                        {
											if (subTree.Children.Count > 0)
											{
												subTree.Tag = (int)ImGearTIFTagIDs.SubIFDs;
												WL.Children.Add(subTree);
												if (!added)
													added = true;
											}
										}
									}
								}
								// The leaf is removed only if some subdirectory gave a non-empty
								// tree; otherwise it stays, and a native type of 0 becomes 2.
								if (added)
									WL.Children.Remove(leaf);
								else
								{
									if ((ImGearNativeDataTypes)leaf.NativeType == (ImGearNativeDataTypes)0)
										leaf.NativeType = (ImGearNativeDataTypes)2;
								}
								break;
							case ImGearTIFTagIDs.XMP:
                                if(leaf.Data is byte[])
                                { 
								    data = (byte[])leaf.Data;
								    // The read-only stream is disposed in finally even when CSB.O
								    // throws.
								    Stream xmpStream = new MemoryStream(data, false);
								    try
								    {
									    ImGearMetadataTree xmpTree = CSB.O(xmpStream);
									    if (xmpTree != null)
									    {
										    xmpTree.Format = ImGearMetadataFormats.TIF;
										    xmpTree.Tag = (int)ImGearTIFTagIDs.XMP;
										    WL.Children.Remove(leaf);
										    WL.Children.AddOrdered(xmpTree);
									    }
                                    }
                                    finally
                                    {
                                        if (xmpStream != null)
                                            xmpStream.Dispose();
                                    }
                                }
								break;
						}
						A.SB(position, NCB.A);
						A.FC = byteOrder;
					}
				}
			}

			/// <summary>
			/// Reads COMPRESSION into GF first because the JPEG check depends on it; without that
			/// tag GF keeps its current value. Returns true and sets SH only when
			/// JPEGINTERCHANGEFORMAT is positive and GF is JPEG or JPEG_2.
			/// </summary>
			private bool IP()
			{
				bool hasJpegStream = false;
				ImGearMetadataLeaf leaf = EP(ImGearTIFTagIDs.COMPRESSION);
				if (leaf != null)
					GF = (TIF.ImGearTIFFCompression)BAB(leaf.Data);
				leaf = EP(ImGearTIFTagIDs.JPEGINTERCHANGEFORMAT);
				if (leaf != null)
				{
					if (BAB(leaf.Data) > 0 && (GF == TIF.ImGearTIFFCompression.JPEG || GF == TIF.ImGearTIFFCompression.JPEG_2))
					{
						SH = (int)BAB(leaf.Data);
						hasJpegStream = true;
					}
				}
				return hasJpegStream;
			}

			/// <summary>
			/// Parses directory D into WL, expands its special leaves, and returns D.I, the link
			/// value ReadDirectoryOffsets follows to the next directory.
			/// </summary>
			private uint JP(XZ A, USB B, ImGearLoadOptions C, TSB D)
			{
				int directoryIndex = -1;
				D.M(A);
                // directoryIndex is still -1 here, so only a non-empty B.GB matters;
                // Convert.ToInt32 parses it in base 10 and throws FormatException on non-digits.
                if (directoryIndex == -1 && B.GB != null && B.GB.Length > 0)
				{
					directoryIndex = Convert.ToInt32(B.GB, 10);
					D.K(A, directoryIndex);
				}
				WL = D.S(A);
				// ImageResources is expanded before the clipping-path lookup below, which searches
				// inside that subtree.
				HP(A, ImGearTIFTagIDs.SubIFDs);
				GP(A, (int)D.H);
				HP(A, ImGearTIFTagIDs.ImageResources);
				HP(A, ImGearTIFTagIDs.IntergraphTransformationMatrix);
                if(C.ParseXMP)
                    HP(A, ImGearTIFTagIDs.XMP);

                // Without a transformation tree, a clone of the clipping-path entry is added under
                // tag 33723, the tag HP passes to XXB.I; cloning leaves the original inside the
                // resources.
                if (WL.Children.M(ImGearTIFTagIDs.IntergraphTransformationMatrix) == null)
                {
                    ImGearMetadataTree clipPathSource;
                    clipPathSource = WL.Children.M(ImGearTIFTagIDs.ImageResources, ImGearPHOTOSHOPTagIDs.ImageResource_ClippingPathInformation, ImGearPHOTOSHOPTagIDs.ImageResource_ClippingPathInformation_2) as ImGearMetadataTree;
                    if (clipPathSource != null)
                    {
                        ImGearMetadataTree clipPath = clipPathSource.Clone() as ImGearMetadataTree;
                        clipPath.Format = ImGearMetadataFormats.TIF;
                        clipPath.Tag = 33723;
                        WL.Children.Add(clipPath);
                    }
                }

				AI = D.C;

				return D.I;
			}

			/// <summary>
			/// Returns the first direct child tagged SubIFDs that is a tree, like those HP adds, or
			/// null when there is none.
			/// </summary>
			private static ImGearMetadataTree KP(ImGearMetadataTree A)
			{
                foreach (ImGearMetadataNode node in A.Children)
                {
                    if (node.Tag == (int)ImGearTIFTagIDs.SubIFDs && node is ImGearMetadataTree)
                        return (ImGearMetadataTree)node;
                }
                return null;
			}
        }
    }
}
