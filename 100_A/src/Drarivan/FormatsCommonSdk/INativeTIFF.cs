/*
 * Copies and writes TIFF streams at the IFD level. One path copies an existing TIFF stream into a
 * new one, rebuilding each IFD and replacing the metadata of one chosen image from an ImGear
 * metadata tree. The other path saves a raster page through a TiffHeadWriter, adding EXIF, GPS,
 * interoperability and XMP structures when needed. When copying, an IFD is laid out in one way:
 * the entry count and zero-filled 12-byte entries come first, tag data larger than four bytes is
 * appended after them, and the entries are filled in last by going back to the saved head
 * position. Strip or tile data is copied after all other tag data, so the offsets entry reserved
 * earlier can be patched with the new positions.
 */
using System;
using System.Collections.Generic;

using ImageGear.Core;
using ImageGear.Utilities;
using ImageGear.Formats;

namespace Drarivan.FormatsCommonSdk
{
	internal partial class INativeTIFF : BV
	{
		/// <summary>
		/// Builds a resolution from the ResolutionUnit, XResolution and YResolution leaves under
		/// head. The unit comes from the stored unit value, falling back to defaultResolutionUnits
		/// for any value the switch does not name. Each axis defaults to 0/1, and a zero
		/// denominator on either axis resets both axes to 0/1 with NO_ABS units, so the returned
		/// denominators are never zero. For example XResolution 300/1, YResolution 300/1 and unit
		/// Inch give 300/1 per inch on both axes.
		/// </summary>
		public static ImGearResolution EBB(ImGearMetadataTree head, ImGearResolutionUnits defaultResolutionUnits)
		{
			ImGearResolution resolution = new ImGearResolution(ImGearResolutionUnits.NO_ABS);

			// When no ResolutionUnit leaf comes back, resUnit keeps default(PUStat), the enum's
			// zero value, and the switch below maps it like any stored value.
			PUStat resUnit = default(PUStat);
			{
				ImGearMetadataLeaf tag = CX(head, ImGearTIFTagIDs.ResolutionUnit);
				if (tag != null)
				{
					// The unit may arrive as a short, an int or an array whose first element is
					// used. Each form is narrowed through short to ushort, so in an unchecked
					// context an int of 70000 becomes 4464 (70000 minus 65536), and a value
					// outside the named units lands in the default branch.
					if (tag.Data is short)
						resUnit = (PUStat)(ushort)(short) tag.Data;
					else if (tag.Data is int)
						resUnit = (PUStat)(ushort)(short)(int) tag.Data;
					else if (tag.Data is Array)
					{
						// Only element 0 of the converted array is read, so an empty array makes
						// that index throw.
						int[] arrSourceValues = CAB(tag.Data);
						resUnit = (PUStat)(ushort)(short)arrSourceValues[0];
					}
				}
			}

			switch (resUnit)
			{
				case PUStat.None:
					resolution.Units = ImGearResolutionUnits.NO_ABS;
					break;
				case PUStat.Inch:
					resolution.Units = ImGearResolutionUnits.INCHES;
					break;
				case PUStat.Centimeter:
					resolution.Units = ImGearResolutionUnits.CENTIMETERS;
					break;
				default:
					resolution.Units = defaultResolutionUnits;
					break;
			}


			// Both axes start at 0/1 so that a missing XResolution or YResolution tag still leaves
			// a valid, non-zero denominator.
			resolution.YNumerator = resolution.XNumerator = 0;
			resolution.YDenominator = resolution.XDenominator = 1;
			
			{
				ImGearMetadataLeaf tag = CX(head, ImGearTIFTagIDs.XResolution);
				if (tag != null)
				{
					// XResolution may be a single rational, an array whose first element is a
					// rational, or an array read as numerator then denominator. Any other leaf
					// data leaves the 0/1 default. The last case needs elements boxed as int,
					// since unboxing to int throws InvalidCastException for any other element
					// type.
					if (tag.Data is ImGearRationalInt)
					{
						resolution.XNumerator = ((ImGearRationalInt)tag.Data).Numerator;
						resolution.XDenominator = ((ImGearRationalInt)tag.Data).Denominator;
					}
				
					else if (tag.Data is Array)
					{
						Array arr = (Array)tag.Data;
						if (arr.GetValue(0) is ImGearRationalInt)
						{
							resolution.XNumerator = ((ImGearRationalInt)arr.GetValue(0)).Numerator;
							resolution.XDenominator = ((ImGearRationalInt)arr.GetValue(0)).Denominator;
						}
						else
						{
							resolution.XNumerator = (int)arr.GetValue(0);
							resolution.XDenominator = (int)arr.GetValue(1);
						}
					}
				}
			}

			{
				ImGearMetadataLeaf tag = CX(head, ImGearTIFTagIDs.YResolution);
				if (tag != null)
				{
					// YResolution is parsed by the same three cases as XResolution.
					if (tag.Data is ImGearRationalInt)
					{
						resolution.YNumerator = ((ImGearRationalInt)tag.Data).Numerator;
						resolution.YDenominator = ((ImGearRationalInt)tag.Data).Denominator;
					}
					else if (tag.Data is Array)
					{
						Array arr = (Array)tag.Data;
						if (arr.GetValue(0) is ImGearRationalInt)
						{
							resolution.YNumerator = ((ImGearRationalInt)arr.GetValue(0)).Numerator;
							resolution.YDenominator = ((ImGearRationalInt)arr.GetValue(0)).Denominator;
						}
						else
						{
							resolution.YNumerator = (int)arr.GetValue(0);
							resolution.YDenominator = (int)arr.GetValue(1);
						}
					}
				}
			}

			// This check runs after both axes are read, so a zero denominator on one axis also
			// discards a valid value on the other. For example X 300/1 with Y 300/0 yields 0/1 on
			// both axes with NO_ABS units.
			if (resolution.YDenominator == 0 || resolution.XDenominator == 0)
			{
				resolution.YNumerator = resolution.XNumerator = 0;
				resolution.YDenominator = resolution.XDenominator = 1;

				resolution.Units = ImGearResolutionUnits.NO_ABS;
			}

			return resolution;
		}

		/// <summary>
		/// Throws ErrorParameter when the byte range starting at offset with the given length does
		/// not lie inside the source stream. The test is written as length &gt; fileLength - offset
		/// rather than offset + length &gt; fileLength, so a huge length cannot overflow the sum.
		/// For example, with a 1000-byte source, offset 990 with length 20 fails because 20 exceeds
		/// 10, while offset 1000 with length 0 passes. The PB value saved on entry is handed back
		/// with NCB.Begin after the length is taken.
		/// </summary>
		private static void CheckSourceRange(XZ sourceFile, long offset, long length)
		{
			long pos = sourceFile.PB;
			long fileLength = sourceFile.SB(0, NCB.End);
			sourceFile.SB(pos, NCB.Begin);
			if (offset < 0 || length < 0 || offset > fileLength || length > fileLength - offset)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ErrorParameter, "Tag data lies outside of the source file.");
			}
		}

		private static bool IsTagMustBeStoredAsAsfValue(ImGearTIFTagIDs asfTagIDs)
		{
			// Array.BinarySearch only gives a correct answer when DI is sorted ascending. A
			// non-negative result means the tag was found.
			return Array.BinarySearch<ImGearTIFTagIDs>(DI, asfTagIDs) >= 0;
		}

		private static bool IsTagMustBeStoredAsSepareteIFDRecord(ImGearTIFTagIDs asfTagIDs)
		{
			// As above, EI must be sorted ascending for the search result to mean anything.
			return Array.BinarySearch<ImGearTIFTagIDs>(EI, asfTagIDs) >= 0;
		}

		/// <summary>
		/// Copies one source entry, changing only where its data lives. By the TIFF rule, a value
		/// of four bytes or fewer sits in the entry itself and is copied as is. Larger data is read
		/// at ifdHead plus the stored offset, appended to the destination, and the new entry points
		/// at it relative to startImageOffset. The source range is validated first. The destination
		/// is then padded to an even offset, so the next appended value starts on a word boundary:
		/// a relative position of 101 gets one zero byte to reach 102.
		/// </summary>
		private SIFD_REC GetFileRecordTIFF(long ifdHead, long startImageOffset, SIFD_REC sourceTagInfo, XZ sourceFile, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = sourceTagInfo.TagCode;
			resultTagInfo.DataType = sourceTagInfo.DataType;
			resultTagInfo.Count = sourceTagInfo.Count;
			if (sourceTagInfo.ByteSize <= 4)
			{
				resultTagInfo.Value = sourceTagInfo.Value;
			}
			else
			{
				resultTagInfo.Value = (int) (destFile.PB - startImageOffset);
				CheckSourceRange(sourceFile, sourceTagInfo.Value + ifdHead, (long) sourceTagInfo.ByteSize);
				long pos = sourceFile.PB;
				long Off1 = sourceFile.SB(sourceTagInfo.Value + ifdHead, NCB.Begin);
				destFile.XB(sourceFile.PC(sourceTagInfo.ByteSize));
				if (((destFile.PB - startImageOffset) & 1) == 1)
					destFile.XB((byte)0);
				// The saved source PB is passed back so the caller's next entry starts from the
				// same source state.
				sourceFile.SB(pos, NCB.Begin);
			}
			return resultTagInfo;
		}

		/// <summary>
		/// Builds an ASCII (type 2) entry for propTagIDs from a string held in the leaf data. If
		/// leaf is not a leaf or holds no string, the entry keeps Count 1 and nothing is written.
		/// When the string is empty or its last char is not 0, KBC.B(3941) is appended before CQ.A
		/// produces the bytes. Results of up to four bytes are packed into Value with WCB.G under
		/// destFile.FC; longer ones are appended and padded to an even offset.
		/// </summary>
		private SIFD_REC GetFileRecordTIFF(ImGearTIFTagIDs propTagIDs, long startImageOffset, ImGearMetadataNode leaf, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = (ushort)propTagIDs;
			resultTagInfo.Count = 1;
			resultTagInfo.DataType = 2;
		
			ImGearMetadataLeaf leafStart = leaf as ImGearMetadataLeaf;
			if (leafStart != null)
				if (leafStart.Data != null && leafStart.Data is String)
				{
					String str = (String)leafStart.Data;
					if (str.Length == 0 || str[str.Length -1] != 0)
						str = str + KBC.B(3941);
					
					byte[] arr;
					arr = CQ.A(str);
					
					resultTagInfo.Count = arr.Length;
					
					// For example a three-byte result fills indices 0 to 2 of a four-byte buffer
					// and leaves index 3 zero before packing, so the entry always carries four
					// bytes inline.
					if (arr.Length <= 4)
					{
						if (arr.Length < 4)
						{
							byte[] arrTemp = new byte[4];
							for (int iCounter = 0; iCounter < arr.Length; iCounter++)
							{
								arrTemp[iCounter] = arr[iCounter];
							}
							arr = arrTemp;
						}
						resultTagInfo.Value = WCB.G(arr, 0, destFile.FC);
					}
					else
					{
						resultTagInfo.Value = (int) (destFile.PB - startImageOffset);
						destFile.XB(arr);
						if (((destFile.PB - startImageOffset) & 1) == 1)
							destFile.XB((byte)0);
					}
				}
			return resultTagInfo;
		}

		/// <summary>
		/// Builds a BYTE (type 1) entry for the XMPData tag from the array CSB.GB returns for the
		/// tree. Arrays of four bytes or fewer are packed into Value, and longer ones are appended
		/// and referenced relative to startImageOffset. A node that is not a tree leaves Count 1
		/// and writes nothing.
		/// </summary>
		private SIFD_REC GetFileRecordTIFF_XmpClip(long startImageOffset, ImGearMetadataNode nodeTree, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = (ushort)ImGearTIFTagIDs.XMPData;
			resultTagInfo.Count = 1;
			resultTagInfo.DataType = 1;

			ImGearMetadataTree treeStart = nodeTree as ImGearMetadataTree;
			if (treeStart != null)
			{
				byte[] arr;
				arr = CSB.GB(treeStart);
				
				resultTagInfo.Count = arr.Length;
				
				if (arr.Length <= 4)
				{
					if (arr.Length < 4)
					{
						byte[] arrTemp = new byte[4];
						for (int iCounter = 0; iCounter < arr.Length; iCounter++)
						{
							arrTemp[iCounter] = arr[iCounter];
						}
						arr = arrTemp;
					}
					resultTagInfo.Value = WCB.G(arr, 0, destFile.FC);
				}
				else
				{
					resultTagInfo.Value = (int) (destFile.PB - startImageOffset);
					destFile.XB(arr);
				}
			}
			return resultTagInfo;
		}

		/// <summary>
		/// Same layout as the XMP entry, but for the IPTCTags tag, with its bytes taken from XXB.M
		/// for the tree.
		/// </summary>
		private SIFD_REC GetFileRecordTIFF_IptcClip(long startImageOffset, ImGearMetadataNode nodeTree, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = (ushort)ImGearTIFTagIDs.IPTCTags;
			resultTagInfo.Count = 1;
			resultTagInfo.DataType = 1;

			ImGearMetadataTree treeStart = nodeTree as ImGearMetadataTree;
			if (treeStart != null)
			{
				byte[] arr;
				arr = XXB.M(treeStart);
				
				resultTagInfo.Count = arr.Length;
				
				if (arr.Length <= 4)
				{
					if (arr.Length < 4)
					{
						byte[] arrTemp = new byte[4];
						for (int iCounter = 0; iCounter < arr.Length; iCounter++)
						{
							arrTemp[iCounter] = arr[iCounter];
						}
						arr = arrTemp;
					}
					resultTagInfo.Value = WCB.G(arr, 0, destFile.FC);
				}
				else
				{
					resultTagInfo.Value = (int) (destFile.PB - startImageOffset);
					destFile.XB(arr);
				}
			}
			return resultTagInfo;
		}

		/// <summary>
		/// Writes an EXIF structure and returns a LONG entry for ExifIFDPointer, whose Value is the
		/// relative position where the first written tree starts. After ZRB.L fills in the EXIF,
		/// interoperability and GPS heads, the trees are written in the order root, EXIF,
		/// interoperability, GPS. Each tree's next offset is where the following written tree
		/// begins, or 0 for the last one. For example, with the root at relative 1000 and size 200,
		/// and an EXIF tree of size 150, the root points to 1200, and the EXIF tree points to 1350
		/// when more trees follow.
		/// </summary>
		private SIFD_REC GetFileRecordTIFF_ExifOffset(long startImageOffset, ImGearMetadataNode nodeTree, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = (ushort)ImGearTIFTagIDs.ExifIFDPointer;
			resultTagInfo.DataType = 4;
			resultTagInfo.Count = 1;
			resultTagInfo.Value = (int) (destFile.PB - startImageOffset);

			ImGearMetadataTree treeStart = nodeTree as ImGearMetadataTree;
			if (treeStart != null)
			{
				int nextOffset = (int) (destFile.PB - startImageOffset);
				ImGearMetadataTree exifHead = null;
				ImGearMetadataTree interoperabilityHead = null;
				ImGearMetadataTree gpsHead = null;
				// ZRB.BB is called with the EXIF format and 20. nextOffset starts at the current
				// relative position and goes to ZRB.L by reference, then is recomputed below.
				ImGearMetadataTree exifRoot = ZRB.BB(treeStart, ImGearMetadataFormats.EXIF, 20);
				ZRB.L(exifRoot, ref nextOffset, ref exifHead, ref interoperabilityHead, ref gpsHead);

				if (exifHead != null || gpsHead != null)
					nextOffset = (int) (TYPE_IFD.GetTreeSize(exifRoot) - startImageOffset + destFile.PB);
				else
					nextOffset = 0;

				TYPE_IFD.WriteTree(exifRoot, destFile, (int) startImageOffset, nextOffset);

				// The interoperability tree is only written when an EXIF tree exists, while GPS is
				// written whenever present, so the chained offsets skip whichever trees are
				// missing.
				if (exifHead != null)
				{
					if (interoperabilityHead != null || gpsHead != null)
						nextOffset += TYPE_IFD.GetTreeSize(exifHead);
					else
						nextOffset = 0;

					TYPE_IFD.WriteTree(exifHead, destFile, (int) startImageOffset, nextOffset);

					if (interoperabilityHead != null)
					{
						if (gpsHead != null)
							nextOffset += TYPE_IFD.GetTreeSize(interoperabilityHead);
						else
							nextOffset = 0;

						TYPE_IFD.WriteTree(interoperabilityHead, destFile, (int) startImageOffset, nextOffset);
					}
				}
				if (gpsHead != null)
				{
					TYPE_IFD.WriteTree(gpsHead, destFile, (int) startImageOffset, 0);
				}
			}
			return resultTagInfo;
		}
		
		/// <summary>
		/// Builds a BYTE entry for PhotoshopImageResources from the bytes GTB.Q returns. Value
		/// starts at 0, and a null or empty array leaves Count 1 and Value 0 with nothing written.
		/// Non-empty data follows the same four-byte rule as the other metadata entries.
		/// </summary>
		private SIFD_REC GetFileRecordTIFF_PhotoshopClip(long startImageOffset, ImGearMetadataNode nodeTree, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = (ushort)ImGearTIFTagIDs.PhotoshopImageResources;
			resultTagInfo.Count = 1;
			resultTagInfo.DataType = 1;
			resultTagInfo.Value = 0;

			ImGearMetadataTree treeStart = nodeTree as ImGearMetadataTree;
			if (treeStart != null)
			{
				byte[] arr;
				arr = GTB.Q(treeStart);
				if (arr != null && arr.Length > 0)
				{
					resultTagInfo.Count = arr.Length;

					if (arr.Length <= 4)
					{
						if (arr.Length < 4)
						{
							byte[] arrTemp = new byte[4];
							for (int iCounter = 0; iCounter < arr.Length; iCounter++)
							{
								arrTemp[iCounter] = arr[iCounter];
							}
							arr = arrTemp;
						}
						resultTagInfo.Value = WCB.G(arr, 0, destFile.FC);
					}
					else
					{
						resultTagInfo.Value = (int) (destFile.PB - startImageOffset);
						destFile.XB(arr);
					}
				}
			}
			return resultTagInfo;
		}

		/// <summary>
		/// Chooses how one output entry is produced. Tags found in DI are rebuilt from the matched
		/// metadata node. XMP, IPTC, EXIF (under either tag ID) and Photoshop data each have their
		/// own writer, and any other such tag is written as a string entry. All remaining tags are
		/// copied raw from the source IFD.
		/// </summary>
		private SIFD_REC GetDestTagInfo(long sourceFileOffset, long destFileOffset, SourceDestToPropId sourceTagInfo, XZ sourceFile, XZ destFile)
		{
			if (IsTagMustBeStoredAsAsfValue(sourceTagInfo.Dest.TagID))
			{
				switch (sourceTagInfo.Dest.TagID)
				{
					case ImGearTIFTagIDs.XMPData:
						return GetFileRecordTIFF_XmpClip(destFileOffset, sourceTagInfo.Node, destFile);
					case ImGearTIFTagIDs.IPTCTags:
						return GetFileRecordTIFF_IptcClip(destFileOffset, sourceTagInfo.Node, destFile);
					case ImGearTIFTagIDs.ExifProfile:
					case ImGearTIFTagIDs.ExifIFDPointer:
						return GetFileRecordTIFF_ExifOffset(destFileOffset, sourceTagInfo.Node, destFile);
					case ImGearTIFTagIDs.PhotoshopImageResources:
						return GetFileRecordTIFF_PhotoshopClip(destFileOffset, sourceTagInfo.Node, destFile);
					default:
						return GetFileRecordTIFF(sourceTagInfo.Dest.TagID, destFileOffset, sourceTagInfo.Node, destFile);
				}
			}
			return GetFileRecordTIFF(sourceFileOffset, destFileOffset, sourceTagInfo.Source, sourceFile, destFile);
		}

		/// <summary>
		/// Copies the sub-IFD that a pointer entry refers to. The returned entry keeps the source
		/// tag, type and count, and points at the relative position where the copy begins. The
		/// sub-IFD is read at sourceFileOffset plus the stored value, then written through CopyIfd
		/// with bLastFlag true, so its next-IFD field is 0. CopyIfd treats ExifIFDPointer entries
		/// the same way, so nested pointers recurse. The source PB is saved and put back around the
		/// read.
		/// </summary>
		private SIFD_REC CopySubIfd(long sourceFileOffset, long destFileOffset, SIFD_REC sourceTagInfo, XZ sourceFile, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = sourceTagInfo.TagCode;
			resultTagInfo.DataType = sourceTagInfo.DataType;
			resultTagInfo.Count = sourceTagInfo.Count;
			resultTagInfo.Value = (int) (destFile.PB - destFileOffset);

			long pos = sourceFile.PB;
			sourceFile.PB = (long) sourceTagInfo.Value + sourceFileOffset;
			TYPE_IFD subIfd = new TYPE_IFD((int) sourceFileOffset);
			subIfd.Read(sourceFile);
			CopyIfd(destFileOffset, subIfd, sourceFile, destFile, true);
			sourceFile.PB = pos;
			return resultTagInfo;
		}

		/// <summary>
		/// Reserves destination room for StripOffsets or TileOffsets. The entry is forced to LONG
		/// (type 4), points at the current relative position, and gets one zero placeholder per
		/// offset. GetSourceTagInfoAA later writes the real positions over these placeholders once
		/// the data has been copied. The source arguments are not read.
		/// </summary>
		private SIFD_REC GetSourceTagInfo(long sourceFileOffset, long destFileOffset, SIFD_REC sourceTagInfo, XZ sourceFile, XZ destFile)
		{
			SIFD_REC resultTagInfo;
			resultTagInfo = new SIFD_REC();
			resultTagInfo.TagCode = sourceTagInfo.TagCode;
			resultTagInfo.DataType = 4;
			resultTagInfo.Count = sourceTagInfo.Count;
			resultTagInfo.Value = (int) (destFile.PB - destFileOffset);
			
			for (int iCounter = 0; iCounter < sourceTagInfo.Count; iCounter++)
			{
				destFile.XB(0);
			}
			return resultTagInfo;
		}

		/// <summary>
		/// Copies strip or tile data and patches the placeholders reserved by GetSourceTagInfo.
		/// offsetLenghtTagInfo supplies the byte counts and offsetTagInfo the offsets; a count
		/// mismatch throws ErrorParameter before anything is copied. For each index, the source
		/// range is validated, the new position relative to headPosition is stored through
		/// WriteValue, and the bytes are appended with no padding between them. For example, two
		/// strips of 500 and 300 bytes starting at relative 2000 get offsets 2000 and 2500.
		/// </summary>
		private SIFD_REC GetSourceTagInfoAA(long ifdHead, long headPosition, SIFD_REC offsetLenghtTagInfo, SIFD_REC offsetTagInfo, SIFD_REC  resultTagInfo, XZ sourceFile, XZ destFile)
		{
			if (offsetLenghtTagInfo.Count != offsetTagInfo.Count)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ErrorParameter, KBC.B(3944));
			}

			long curPosInSourceStream = sourceFile.PB;
			
			for (int tagNumber = 0; tagNumber < offsetTagInfo.Count; tagNumber++)
			{
				uint JPEGInterchangeFormatLength;
				uint JPEGInterchangeOffset;
				long curOffset;

				JPEGInterchangeFormatLength = offsetLenghtTagInfo.ReadValue(sourceFile, ifdHead, tagNumber);
				JPEGInterchangeOffset = offsetTagInfo.ReadValue(sourceFile, ifdHead, tagNumber);

				CheckSourceRange(sourceFile, JPEGInterchangeOffset + ifdHead, (long) JPEGInterchangeFormatLength);
				curOffset = sourceFile.SB(JPEGInterchangeOffset + ifdHead, NCB.Begin);
				resultTagInfo.WriteValue(destFile, headPosition, tagNumber, (uint) (destFile.PB - headPosition));
				destFile.XB(sourceFile.PC((int) JPEGInterchangeFormatLength));
			}
			
			// The source PB saved before the loop is handed back so the caller's state is
			// unchanged.
			sourceFile.SB(curPosInSourceStream, NCB.Begin);

			return resultTagInfo;
		}


		/// <summary>
		/// Fills destTree with one destination entry per source entry, at the same index.
		/// Byte-count entries are copied like any other tag, offset entries get placeholders,
		/// ExifIFDPointer entries copy their sub-IFD, and every other entry is copied raw. Only the
		/// first byte-count entry and the first offset entry are remembered. A repeat is reported
		/// through ImGearWarning.D and still gets its own entry, but its placeholders are not
		/// filled.
		/// </summary>
		private void RewriteTags(long headPosition, TYPE_IFD sourceTree, SIFD_REC[] destTree, XZ sourceFile, XZ destFile)
		{
			int resolutionTagInfoIndex = -1;
			int resolutionLengthTagInfoIndex = -1;

			for (int posCounter = 0; posCounter < sourceTree.Entries.Length; posCounter++)
			{
				ImGearTIFTagIDs tagIDs = (ImGearTIFTagIDs) sourceTree.Entries[posCounter].TagCode;
				switch (tagIDs)
				{
					case ImGearTIFTagIDs.StripByteCounts:
					case ImGearTIFTagIDs.TileByteCounts:
						if (resolutionTagInfoIndex < 0)
						{
							resolutionTagInfoIndex = posCounter;
						}
						else
						{
							ImGearWarning.D(ImGearErrorCodes.ErrorParameter, KBC.B(4045));
						}
						destTree[posCounter] = GetFileRecordTIFF(sourceTree.HeadOffset, headPosition, sourceTree.Entries[posCounter], sourceFile, destFile);
						break;

					case ImGearTIFTagIDs.StripOffsets:
					case ImGearTIFTagIDs.TileOffsets:
						if (resolutionLengthTagInfoIndex < 0)
						{
							resolutionLengthTagInfoIndex = posCounter;
						}
						else
						{
							ImGearWarning.D(ImGearErrorCodes.ErrorParameter, KBC.B(4175));
						}
						destTree[posCounter] = GetSourceTagInfo(sourceTree.HeadOffset, headPosition, sourceTree.Entries[posCounter], sourceFile, destFile);
						break;

					case ImGearTIFTagIDs.ExifIFDPointer:
						destTree[posCounter] = CopySubIfd(sourceTree.HeadOffset, headPosition, sourceTree.Entries[posCounter], sourceFile, destFile);
						break;

					default:
						destTree[posCounter] = GetFileRecordTIFF(sourceTree.HeadOffset, headPosition, sourceTree.Entries[posCounter], sourceFile, destFile);
						break;
				}
			}

			// The data is copied only after the loop, so it lands behind all other tag data.
			// Without both a byte-count and an offset entry nothing is copied, and any offset
			// placeholders stay zero.
			if (resolutionTagInfoIndex >= 0 && resolutionLengthTagInfoIndex >= 0)
			{
				destTree[resolutionLengthTagInfoIndex] = GetSourceTagInfoAA(sourceTree.HeadOffset, headPosition, sourceTree.Entries[resolutionTagInfoIndex], sourceTree.Entries[resolutionLengthTagInfoIndex], destTree[resolutionLengthTagInfoIndex], sourceFile, destFile);
			}
		}

		/// <summary>
		/// Copies one IFD, changing only where its data lives. Following the TIFF layout, it emits
		/// a 2-byte entry count, twelve zero bytes per entry and a zero next-IFD field, then lets
		/// RewriteTags append all tag data behind them. It then returns to the saved head position
		/// to fill in each entry and the next-IFD field; 10 entries, for example, occupy 2 + 120 +
		/// 4 = 126 bytes before any data. The next-IFD field is 0 when bLastFlag is set, and
		/// otherwise the relative end of this IFD's data, where the following IFD is written.
		/// </summary>
		private void CopyIfd(long fileStartOffset, TYPE_IFD sourceTree, XZ sourceFile, XZ destFile, bool bLastFlag)
		{
			// write current count properties to dest file
			destFile.XB((ushort)sourceTree.Entries.Length);

			// get set of positions for future tags writing
			long fileDestHeadPosition = destFile.PB;

			// The zero entries only hold space; each is replaced once the tag's final type, count
			// and value are known.
			byte[] destBuffer = new byte[12];
			for (int propertyIndex = 0; propertyIndex < sourceTree.Entries.Length; propertyIndex++)
			{
				destFile.XB(destBuffer);
			}
			// write zero offset to indicate end of current ifd structure
			destFile.XB(0u);

			SIFD_REC[] destTags = new SIFD_REC[sourceTree.Entries.Length];
			RewriteTags(fileStartOffset, sourceTree, destTags, sourceFile, destFile);

			long curPos = destFile.PB;
			destFile.SB(fileDestHeadPosition, NCB.Begin);

			// Each entry is emitted as tag code, data type, count and value, the TIFF entry order,
			// so the next-IFD field follows right after the last entry.
			for (int i = 0; i < destTags.Length; i++)
			{
				SIFD_REC destTag = destTags[i];
				destFile.XB(destTag.TagCode);
				destFile.XB(destTag.DataType);
				destFile.XB((uint) destTag.Count);
				destFile.XB((uint) destTag.Value);
			}

			destFile.XB((uint)(bLastFlag ? 0 : curPos - fileStartOffset));

			// Going back to curPos leaves the destination after this IFD's data for whatever is
			// written next.
			long curOff = destFile.SB(curPos, NCB.Begin);
		}

		/// <summary>
		/// Writes the chosen image's IFD with metadata merged from destNodeTree. The entry list
		/// comes from GetImgGearProperties, so tags in DI may be dropped, taken from node data or
		/// added. The layout and back-patching are the same as in CopyIfd. Unlike RewriteTags,
		/// ExifIFDPointer has no case of its own here and goes through GetDestTagInfo.
		/// </summary>
		private void PerformTags(long sourceFileOffset, TYPE_IFD sourceTree, XZ sourceFile, XZ destFile, ImGearMetadataTree destNodeTree, bool bLastFlag)
		{
			SourceDestToPropId[] destTree = GetImgGearProperties(sourceTree, destNodeTree);

			// write current count properties to dest file
			destFile.XB((ushort)destTree.Length);

			// get set of positions for future tags writing
			long fileDestHeadPosition = destFile.PB;

 			byte[] destBuffer = new byte[12];
			{
				for (int propertyIndex = 0; propertyIndex < destTree.Length; propertyIndex++)
				{
					destFile.XB(destBuffer);
				}
			}
			// write zero offset to indicate end of current ifd structure
			destFile.XB(0u);

			int resolutionTagInfoIndex = -1;
			int resolutionLengthTagInfoIndex = -1;
			int i;
		
			for (i = 0; i < destTree.Length; i++)
			{
				switch (destTree[i].Dest.TagID)
				{
					case ImGearTIFTagIDs.StripByteCounts:
					case ImGearTIFTagIDs.TileByteCounts:
						if (resolutionTagInfoIndex < 0)
						{
							resolutionTagInfoIndex = i;
						}
						else
						{
							ImGearWarning.D(ImGearErrorCodes.ErrorParameter, KBC.B(4045));
						}
						destTree[i].Dest = GetFileRecordTIFF(sourceTree.HeadOffset, sourceFileOffset, destTree[i].Source, sourceFile, destFile);
						break;

					case ImGearTIFTagIDs.StripOffsets:
					case ImGearTIFTagIDs.TileOffsets:
						if (resolutionLengthTagInfoIndex < 0)
						{
							resolutionLengthTagInfoIndex = i;
						}
						else
						{
							ImGearWarning.D(ImGearErrorCodes.ErrorParameter, KBC.B(4175));
						}
						destTree[i].Dest = GetSourceTagInfo(sourceTree.HeadOffset, sourceFileOffset, destTree[i].Source, sourceFile, destFile);
						break;

					default:
						destTree[i].Dest = GetDestTagInfo(sourceTree.HeadOffset, sourceFileOffset, destTree[i], sourceFile, destFile);
						break;
				}
			}
			// As in RewriteTags, the strip or tile data is copied last, and the patched entry
			// replaces the placeholder in Dest.
			if (resolutionTagInfoIndex >= 0 && resolutionLengthTagInfoIndex >= 0)
			{
				destTree[resolutionLengthTagInfoIndex].Dest = GetSourceTagInfoAA(sourceTree.HeadOffset, sourceFileOffset, destTree[resolutionTagInfoIndex].Source, destTree[resolutionLengthTagInfoIndex].Source, destTree[resolutionLengthTagInfoIndex].Dest, sourceFile, destFile);
			}

			// Write destnation tags
			long curFilePosition = destFile.PB;
			destFile.SB(fileDestHeadPosition, NCB.Begin);
			for (i = 0; i < destTree.Length; i++)
			{
				SIFD_REC destTags = destTree[i].Dest;

				destFile.XB(destTags.TagCode);
				destFile.XB(destTags.DataType);
				destFile.XB((uint) destTags.Count);
				destFile.XB((uint) destTags.Value);
			}
			
			// As in CopyIfd, an IFD that is not last points to the relative end of its own data.
			destFile.XB((uint)(bLastFlag ? 0 : curFilePosition - sourceFileOffset));
			
			destFile.SB(curFilePosition, NCB.Begin);
		}

		/// <summary>
		/// Builds the entry list for the image being rewritten. Source entries whose tag is in DI
		/// are kept only when nodeTree has a child under that tag, and then carry that node; other
		/// source entries are kept as they are. Each DI tag that nodeTree holds but the source
		/// lacks is then appended with a new SIFD_REC carrying only its tag code and the node.
		/// These added entries therefore follow the source entries in the returned order.
		/// </summary>
		private SourceDestToPropId[] GetImgGearProperties(TYPE_IFD ifdDescr, ImGearMetadataTree nodeTree)
		{
			List<SourceDestToPropId> resultList = new List<SourceDestToPropId>();
			
			for (int iCounter = 0; iCounter < ifdDescr.Entries.Length; iCounter++)
			{
				if (IsTagMustBeStoredAsAsfValue(ifdDescr.Entries[iCounter].TagID))
				{
					ImGearMetadataNode node = nodeTree.Children.LookUp(ifdDescr.Entries[iCounter].TagID);

					if (node != null)
					{
						SourceDestToPropId tagInfo;
						tagInfo = new SourceDestToPropId();
						tagInfo.Source = ifdDescr.Entries[iCounter];
						tagInfo.Dest = ifdDescr.Entries[iCounter];
						tagInfo.Node = node;
						resultList.Add(tagInfo);
					}
				}
				else
				{
					SourceDestToPropId tagInfo;
					tagInfo = new SourceDestToPropId();
					tagInfo.Source = ifdDescr.Entries[iCounter];
					tagInfo.Dest = ifdDescr.Entries[iCounter];
					resultList.Add(tagInfo);
				}
			}

			//------------------  add proprietary tags
			for (int iCounter = 0; iCounter < DI.Length; iCounter++)
			{
				ImGearMetadataNode node = nodeTree.Children.LookUp(DI[iCounter]);
				if (node != null)
				{

					// The presence test scans all source entries for each DI tag, so its cost
					// grows with both lengths.
					bool bPresent = false;
					for (int i = 0; i < ifdDescr.Entries.Length; i++)
					{
						if (ifdDescr.Entries[i].TagID == DI[iCounter])
						{
							bPresent = true;
							break;
						}
					}

					if (!bPresent)
					{
						SourceDestToPropId tagInfo;

						tagInfo = new SourceDestToPropId();
						tagInfo.Dest = new SIFD_REC();
						tagInfo.Dest.TagCode = (ushort) DI[iCounter];
						tagInfo.Node = node;
						resultList.Add(tagInfo);
					}
				}
			}

			return resultList.ToArray();
		}

		/// <summary>
		/// Copies a TIFF stream from sourceFile to destFile while replacing the metadata of one
		/// image. It checks the header signature against 42, walks the IFD chain into
		/// ifdDescriptors and writes a new header. It then copies the IFDs before the selected
		/// image unchanged, writes the selected one through PerformTags when nodeTree is given or
		/// CopyIfd otherwise, and copies the rest.
		/// </summary>
		private void WriteFileTIFF(XZ sourceFile, XZ destFile, ImGearMetadataTree nodeTree, int imageNumber)
		{
			const uint tiffSignature = 42;

			STIF_HEADER sourceHead;
			sourceHead = new STIF_HEADER((int)sourceFile.PB);
			sourceHead.Read(sourceFile);
			
			if (sourceHead.Signature != tiffSignature)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ErrorParameter, KBC.B(4313));
			}
			uint headOffset;
			// The value from JC() is used as the first IFD offset; each offset in the chain is
			// then taken relative to sourceHead.BaseOffset.
			headOffset = (uint)sourceFile.JC();
			
			List<uint> ifdOffsetList = new List<uint>();
			List<TYPE_IFD> ifdDescriptors = new List<TYPE_IFD>();

			TYPE_IFD sourceTree = null;
			
			ifdOffsetList.Add(headOffset);
			do
			{

				long curIFDPos = sourceFile.SB(headOffset + sourceHead.BaseOffset, NCB.Begin);

				// read source tags
				sourceTree = new TYPE_IFD(sourceHead.BaseOffset);
				sourceTree.Read(sourceFile);
				ifdDescriptors.Add(sourceTree);

				// ifdOffsetList stays sorted because a new offset is inserted at ~ipos, the
				// complement BinarySearch returns for a missing item. A next offset that was
				// already visited therefore ends the walk instead of looping forever: a chain 8,
				// 500, 8 stops after reading the IFD at 500. A next offset of 0 ends the loop
				// through the while condition.
				int ipos = ifdOffsetList.BinarySearch(sourceTree.NextIfdOffset);
				
				if (ipos >= 0)
				{
					headOffset = 0;
				}
				else
				{
					headOffset = sourceTree.NextIfdOffset;
					ifdOffsetList.Insert(~ipos, headOffset);
				}

			} while(headOffset != 0);


			long fileStartOffset = destFile.PB;
			destFile.FC = sourceFile.FC;
			
			// write dest file header
			destFile.XB(sourceHead.ByteOrder);
			destFile.XB(sourceHead.Signature);
			// The first-IFD offset points just past this four-byte field, so the first copied IFD
			// follows the header directly; for a classic header at fileStartOffset this gives 8.
			destFile.XB((uint)(destFile.PB + 4 - fileStartOffset));

			int thumbnailIfdInfoIndex = -1;
			int currentIndex = 0;
			
			while (currentIndex < ifdDescriptors.Count)
			{
				// The && short-circuits, so thumbnailIfdInfoIndex only advances for IFDs that
				// TYPE_IFD.IsImage accepts, and the loop stops at the image whose zero-based count
				// equals imageNumber. For example, with IFDs image, non-image, image and
				// imageNumber 1, the first two are copied and index 2 is selected.
				if (TYPE_IFD.IsImage(ifdDescriptors[currentIndex], false, false) && (++thumbnailIfdInfoIndex == imageNumber))
					break;

				CopyIfd(fileStartOffset, ifdDescriptors[currentIndex], sourceFile, destFile, currentIndex == ifdDescriptors.Count - 1);
				
				++currentIndex;
			}

			if (currentIndex == ifdDescriptors.Count)
			{
				// When every IFD was passed over, a non-null nodeTree raises FileNotHaveImage.
				if (nodeTree != null)
					ImGearException.ThrowError(ImGearErrorCodes.FileNotHaveImage, KBC.B(4402));
			}
			
			if (nodeTree == null)
			{
				CopyIfd(fileStartOffset, ifdDescriptors[currentIndex], sourceFile, destFile, currentIndex == ifdDescriptors.Count - 1);
			}
			else
			{
				PerformTags(fileStartOffset, ifdDescriptors[currentIndex], sourceFile, destFile, nodeTree, currentIndex == ifdDescriptors.Count - 1);
			}
			++currentIndex;
			while (currentIndex < ifdDescriptors.Count)
			{
				CopyIfd(fileStartOffset, ifdDescriptors[currentIndex], sourceFile, destFile, currentIndex == ifdDescriptors.Count - 1);

				++currentIndex;
			}
		}

		/// <summary>
		/// head must be TIFF-format metadata whose Child is a tree, or UnsupportedFormat is thrown;
		/// that tree then drives WriteFileTIFF for the image at imageNumber.
		/// </summary>
		public override void BO(XZ input, XZ output, ImGearMetadataHead head, int imageNumber)
		{
			if (head.Format != ImGearMetadataFormats.TIFF || head.Child == null || !(head.Child is ImGearMetadataTree))
			{
				ImGearException.ThrowError(ImGearErrorCodes.UnsupportedFormat, KBC.B(4505));
			}
			WriteFileTIFF(input, output, (ImGearMetadataTree) head.Child, imageNumber);
		}

		/// <summary>
		/// Saves one raster page as a TIFF image, with AUTO compression treated as NONE. For modes
		/// other than OVERWRITE, when CO returns true, PN's result sets firstIfdOffset and output
		/// is set with NCB.End. Otherwise a classic or BigTIFF header is written, depending on
		/// IsBigTIFF. After WBB writes the page, FixupTIFFFile receives the new IFD position, page
		/// numbers are optionally updated, and a thumbnail page may follow.
		/// </summary>
		public override void XO(ImGearRasterPage input, XZ output, int imageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU asfData)
		{
			TiffSaveOptions saveOpt = (TiffSaveOptions) asfData;
		
			int firstIfdOffset = 0;
			int imageCount = 0;

			if (compression == ImGearCompressions.AUTO)
				compression = ImGearCompressions.NONE;

			UU fileInfo = new UU();
			if (savingMode != ImGearSavingModes.OVERWRITE && CO(output, ref fileInfo))
			{
				firstIfdOffset = PN(output, asfData);
				output.SB(0, NCB.End);
			}
			else
			{
				STIF_HEADER   sif_HeaderOut = new STIF_HEADER(saveOpt.IsBigTIFF ? UCB.BigTiff : UCB.Classic);
			
				sif_HeaderOut.Write(output);
			}

			if (savingMode == ImGearSavingModes.APPEND)
			{
				imageIndex = firstIfdOffset;			
			}
	
			// REPLACE uses firstIfdOffset as the count unchanged, and other modes add one for the
			// new page. For example, appending where PN gives 3 sets imageIndex 3 and imageCount
			// 4, while a fresh OVERWRITE save keeps imageIndex as passed and sets imageCount 1.
			if (savingMode == ImGearSavingModes.REPLACE)
				imageCount = firstIfdOffset;
			else
				imageCount = firstIfdOffset + 1;

			int nextIfdOffset = WBB(input, output, imageIndex, imageCount, compression, asfData, 0, true, saveOptions);

			FixupTIFFFile(output, imageIndex, firstIfdOffset, nextIfdOffset, savingMode );

			if (saveOpt.WritePageNumbers)
			{
				UpdatePageNumbers(output, imageIndex, firstIfdOffset, savingMode);
			}
			
			// A thumbnail is only considered when exactly one image results and metadata tags must
			// be written. It is stored uncompressed as a further IFD, with writeMetadata false and
			// the incremented index, offset and count. It is linked in APPEND mode whatever mode
			// the page used.
			if (IsMetadataTagsMustBeWrited(saveOpt, input.Metadata) && imageCount == 1)
			{
				ImGearRasterPage thumb = null;
				if (saveOptions != null)
					thumb = BV.IP(input, saveOptions.Thumbnail);
				
				if (thumb != null)
				{
					output.SB(0, NCB.End);

					imageIndex = imageIndex + 1;
					firstIfdOffset  = firstIfdOffset + 1;
					imageCount = imageCount + 1;

					nextIfdOffset = WBB(thumb, output, imageIndex, imageCount, ImGearCompressions.NONE, saveOpt, 0, false, ImGearSaveOptions.H);

					FixupTIFFFile(output, imageIndex, firstIfdOffset, nextIfdOffset, ImGearSavingModes.APPEND);
				}
			}
		}

		/// <summary>
		/// Writes one page's IFD and data to output and returns the position of that IFD. For JPEG
		/// the compressed stream comes from the JPG filter options; otherwise it comes from ZO, and
		/// a null result throws CannotImplementFormat. Tags are built on a TiffHeadWriter in a
		/// fixed order: Initialize and Prepare, then page and metadata tags only when writeMetadata
		/// is set, then tree, compression and stream tags, optional EXIF and XMP, and finally a
		/// sort, since TIFF expects entries in ascending tag order.
		/// </summary>
		public int WBB(ImGearRasterPage input, XZ output, int imageIndex, int imageCount, ImGearCompressions compression, TU asfData, int startOffset, bool writeMetadata, ImGearSaveOptions saveOptions)
		{
			TiffSaveOptions exportOption = (TiffSaveOptions) asfData;

			int nextIfdOffset;

			RBB hffFile;
			if (compression == ImGearCompressions.JPEG)
			{
				PVB filter = (PVB) ImGearFileFormats.Filters.Get(ImGearFormats.JPG);
				PVB.NVB jpegOption = (PVB.NVB) ((XU) filter).IO();
				HAC.TYB saveJpegOption = new HAC.TYB(jpegOption);
				saveJpegOption.G = false;
				hffFile = HAC.KD(input, saveJpegOption, true, saveOptions ); 
			}
			else
				hffFile = ZO(input, asfData, compression, saveOptions);

			if (hffFile == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.CannotImplementFormat, KBC.B(4596), (int)ImGearFormats.TIFF, (int)compression);
			}

			using (hffFile)
			{
				// initialize the destnation head
				TiffHeadWriter wfrHead = new TiffHeadWriter();
				wfrHead.Options = exportOption;
				wfrHead.Initialize(input, compression, exportOption, hffFile);

				wfrHead.Prepare();

				bool bWriteExif = IsMetadataTagsMustBeWrited(exportOption, input.Metadata);
				if (writeMetadata)
				{
					wfrHead.AddPageTags(input, imageIndex, imageCount, exportOption);
					wfrHead.AddMetadataTags(input.Metadata, exportOption);
				}
				wfrHead.AddTreeTags(input.Metadata != null ? (ImGearMetadataTree) input.Metadata.Child : null);
				
				wfrHead.AddCompressionTags(hffFile);
				
				wfrHead.AddStreamTags(input, hffFile);
				
				ImGearMetadataTree exifHead;
				ImGearMetadataTree interoperabilityHead;
				ImGearMetadataTree gpsHead;

				int length;

				exifHead = null;
				interoperabilityHead = null;
				gpsHead = null;

				length = 0;
				// When EXIF must be written and KeepSourceExif is set, an existing TIFF node is
				// reused: the metadata root itself for TIFF, its TiffProfile child for an EXIF
				// container, or the TiffProfile inside APP1Profile for JPEG. The found node is
				// cloned; if none is found, ZRB.W provides one. An ExifProfile child is added when
				// missing before ZRB.Z and ZRB.L run on it.
				if (bWriteExif)
				{
					ImGearMetadataTree sourceLinkedValue = input.Metadata != null ? (ImGearMetadataTree) input.Metadata.Child : null;
					ImGearMetadataTree exifProf = null;
					if (input.Metadata != null
						&& input.Metadata.Child != null
						&& exportOption.KeepSourceExif)
					{
						ImGearMetadataTree inputEXIF = null;

						if (((ImGearMetadataNode)sourceLinkedValue).Format == ImGearMetadataFormats.TIFF)
						{
							inputEXIF = sourceLinkedValue;
						}
						else if (((ImGearMetadataNode)sourceLinkedValue).Format == ImGearMetadataFormats.EXIFContainer)
						{
							inputEXIF = sourceLinkedValue.Children.M(ImGearTIFTagIDs.TiffProfile);
						}
						else if (((ImGearMetadataNode)sourceLinkedValue).Format == ImGearMetadataFormats.JPEG)
						{
							// a JPEG file keeps its TIFF node inside the APP1 marker
							inputEXIF = sourceLinkedValue.Children.M(new Enum[] { ImGearJPEGTagIDs.APP1Profile, ImGearTIFTagIDs.TiffProfile });
						}
						if (inputEXIF != null)
						{
							exifProf = (ImGearMetadataTree)((ImGearMetadataNode)inputEXIF).Clone();
						}
					}
					//if none was found in the root, create a new one
					if (exifProf == null)
					{
						exifProf = ZRB.W();
					}
					ImGearMetadataTree destExifHead = (ImGearMetadataTree)exifProf.Children.M(ImGearEXIFTagIDs.ExifProfile);
					if (destExifHead == null)
					{
						destExifHead = ZRB.X();
						exifProf.Children.Add(destExifHead);
					}

					ZRB.Z(destExifHead, input.DIB, compression, hffFile);
					ZRB.L(exifProf, ref length, ref exifHead, ref interoperabilityHead, ref gpsHead);
				}

				if (input.Metadata != null)
				{
					// XMP data, when present, is cloned and passed through the CSB steps together
					// with the writer's tags and any EXIF head. The resulting bytes replace
					// whatever tag 700, the TIFF XMP tag, the writer held, and a null buffer
					// leaves tag 700 removed.
					ImGearMetadataTree xmpHead = CSB.AC(input.Metadata);

					if (xmpHead != null)
					{
						ImGearMetadataTree exportXmpHead = ((ImGearMetadataNode)xmpHead).Clone() as ImGearMetadataTree;
						CSB.MC(exportXmpHead, ImGearFormats.TIFF);
						CSB.NC(exportXmpHead, wfrHead.Tags);
						if (exifHead != null)
							CSB.OC(exportXmpHead, exifHead);

						byte[] xmpBuffer = CSB.GB(exportXmpHead);
						wfrHead.Tags.Children.Remove(700);
						if (xmpBuffer != null)
						{
							ImGearMetadataLeaf xmpLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, 700, xmpBuffer, ImGearNativeDataTypes.ASCII, false);
							wfrHead.Tags.Children.AddOrdered(xmpLeaf);
						}
					}
				}
					
				// sort metadata tags
				wfrHead.Tags.Children.Sort();

				// write ifd file structure
				if (exportOption.PlanarLayout == false)
				{

					long curOffset;
					
					curOffset = output.PB;
					// Rounds curOffset up to an even value, because TIFF requires an IFD to start
					// on a word boundary. The added term is curOffset minus curOffset with its low
					// bit cleared, so 1001 becomes 1002 and 1002 stays.
					curOffset += curOffset - ((curOffset >> 1) << 1);
					
					output.SB(curOffset, NCB.Begin);

					// In this layout the IFD comes before the data. The lStreamLength returned by
					// ZRB.J is skipped with NCB.Current to leave room for the IFD, and AQ writes
					// after that room. After WriteTail, output goes back to curOffset for
					// WriteChildHeads, then to curClipStart, which recorded where the data ended.
					nextIfdOffset = (int)curOffset;

					int lStreamLength = ZRB.J(wfrHead.Tags, exifHead, interoperabilityHead, gpsHead, (int) curOffset);
					output.SB((long) lStreamLength, NCB.Current);
					// write common file structure
					AQ(input, output, wfrHead, hffFile);
					
					long curClipStart;
					curClipStart = output.PB;
					
					wfrHead.WriteTail(startOffset);
					long curClipEnd;
					curClipEnd = output.SB(curOffset, NCB.Begin);
					WriteChildHeads(output, wfrHead.Tags, exifHead, interoperabilityHead, gpsHead, startOffset);

					output.SB(curClipStart, NCB.Begin);
				}
	
				else
				{
				// write the rest planar data streams
					AQ(input, output, wfrHead, hffFile);
					
					// In the planar layout the data is written first, and the IFD follows at the
					// next even position, which is also the value returned.
					uint curOffset;
					
					curOffset = (uint) output.PB;
					curOffset += curOffset - ((curOffset >> 1) << 1);
					
					output.SB((long) curOffset, NCB.Begin);
					ZRB.J(wfrHead.Tags, exifHead, interoperabilityHead, gpsHead, (int) curOffset);
					
					wfrHead.WriteTail(startOffset);
					
					nextIfdOffset = (int) curOffset;

					WriteChildHeads(output, wfrHead.Tags, exifHead, interoperabilityHead, gpsHead, startOffset);
				}
			}

			return nextIfdOffset;
		}

		/// <summary>
		/// AlwaysWriteExif forces true. Otherwise KeepSourceExif defers to ZRB.EB on head, and with
		/// neither flag set the answer is false.
		/// </summary>
		private bool IsMetadataTagsMustBeWrited(TiffSaveOptions imageState, ImGearMetadataHead head)
		{
			if (!imageState.AlwaysWriteExif)
			{
				if (imageState.KeepSourceExif)
				{
					return ZRB.EB(head);
				}
				else
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the tag tree and then its EXIF, interoperability and GPS trees through
		/// TYPE_IFD.WriteTree, each with a next offset of 0. Nothing is written when injectedChild
		/// is null, and the interoperability tree is only written together with an EXIF tree.
		/// </summary>
		private void WriteChildHeads(XZ output, ImGearMetadataTree injectedChild, ImGearMetadataTree exifHead, ImGearMetadataTree interiopHead, ImGearMetadataTree gpsHead, int start)
		{
			if (injectedChild != null)
			{
				TYPE_IFD.WriteTree(injectedChild, output, start, 0);
				if (exifHead != null)
				{
					TYPE_IFD.WriteTree(exifHead, output, start, 0);
					if (interiopHead != null)
					{
						TYPE_IFD.WriteTree(interiopHead, output, start, 0);
					}
				}
				if (gpsHead != null)
				{
					TYPE_IFD.WriteTree(gpsHead, output, start, 0);
				}
			}
		}
	}
}
