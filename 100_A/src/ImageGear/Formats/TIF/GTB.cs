using System;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A
{
	/// <summary>
	/// Summary description for ImGearTIFFCommon.
	/// </summary>
	internal partial class GTB : KY
	{
		#region class ImGearTIFImageDirectory

		public partial class YSB
		{
			#region method ReadValue
			/// <summary>
			/// Reads the value of a directory entry. Values larger than four bytes
			/// are read from the offset recorded in the entry.
			/// </summary>
			/// <param name="stream">The stream to read from.</param>
			/// <param name="index">The index of the entry.</param>
			/// <returns>The value, or null if it lies outside the stream.</returns>
			public object T(FH stream, int index)
			{
				object value = null;
				byte[] data = null;
				int size = this.B[index].J;

				if (size > 4)
				{
					if (stream.RB((long)(uint)this.B[index].E + F + size))
					{
						stream.SB((long)(uint)this.B[index].E + F, EZ.A);
						data = stream.PC(size);
						value = GTB.CAB((GTB.NSB)(ushort)this.B[index].C, this.B[index].D, stream.FC, data);
					}
					else if (!stream.RB((long)(uint)this.B[index].E + F + 1))
					{
						value = null;
					}
					else
					{
						int fullSize = size;
						int available = P(stream, this.B[index], ref size);
						stream.SB((long)(uint)this.B[index].E + F, EZ.A);
						data = stream.PC(size);
						if (fullSize - size > 0)
						{
							data = (byte[])BN.K(data, fullSize);
							BN.O(data, available, fullSize - available, (byte)0);
						}
						value = GTB.CAB((GTB.NSB)(ushort)this.B[index].C, this.B[index].D, stream.FC, data);
					}
				}
				else
				{
					value = GTB.CAB((GTB.NSB)(ushort)this.B[index].C, this.B[index].D, stream.FC, this.B[index].E);
				}
				return value;
			}
			#endregion

			#region method ReadSubDirectory
			/// <summary>
			/// Reads the structure found at the given offset and restores the stream position.
			/// </summary>
			/// <param name="stream">The stream to read from.</param>
			/// <param name="offset">The offset of the structure.</param>
			public void U(FH stream, uint offset)
			{
				int oldPosition = (int)stream.PB;
				stream.SB((long)offset, EZ.A);
				XVB reader = new XVB();
				reader.H(stream);
				stream.SB((long)oldPosition, EZ.A);
			}
			#endregion

			#region method FindEntry
			/// <summary>
			/// Finds the entry with the given tag.
			/// </summary>
			/// <param name="tag">The tag to look for.</param>
			/// <returns>The entry, or an empty entry if the tag is not present.</returns>
			public GTB.XSB V(ushort tag)
			{
				GTB.XSB entry = default(GTB.XSB);
				for (int i = 0; i < B.Length; i++)
				{
					if (B[i].B == tag)
					{
						entry = B[i];
						break;
					}
				}
				return entry;
			}
			#endregion

			#region method IsImagePage
			/// <summary>
			/// Determines whether a directory describes an image that should be reported as a page.
			/// </summary>
			/// <param name="directory">The directory to check.</param>
			/// <param name="includeReduced">If set, reduced-resolution images are accepted.</param>
			/// <param name="includeMasks">If set, transparency masks are accepted.</param>
			/// <returns>True if the directory holds an accepted image.</returns>
			public static bool W(GTB.YSB directory, bool includeReduced, bool includeMasks)
			{
				bool hasImageData = false;
				bool isReduced = false;
				bool isMask = false;

				// StripOffsets, TileOffsets or JPEGInterchangeFormat
				if (directory.V(273).B != 0 || directory.V(324).B != 0 || directory.V(513).B != 0)
					hasImageData = true;

				// NewSubfileType
				GTB.XSB subFile = directory.V(254);
				if (subFile.B != 0)
				{
					uint flags = (uint)subFile.E;
					if ((flags & 1u) != 0u)
						isReduced = true;
					if ((flags & 4u) != 0u)
						isMask = true;
				}
				else
				{
					// SubfileType
					subFile = directory.V(255);
					if (subFile.B != 0 && (GTB.PSB)(ushort)subFile.E == GTB.PSB.B)
						isReduced = true;
				}

				if (!hasImageData)
					return false;
				if (isReduced && !includeReduced)
					return false;
				if (isMask && !includeMasks)
					return false;
				return true;
			}
			#endregion

			#region method GetValueAreaOffset
			private static int GetValueAreaOffset(int start, int entryCount)
			{
				return start + 2 + entryCount * 12 + 4;
			}
			#endregion

			#region method GetSize
			/// <summary>
			/// Computes the number of bytes the metadata tree takes as a directory.
			/// </summary>
			public static int Y(ImGearMetadataTree tree)
			{
				return Z(tree, null);
			}

			/// <summary>
			/// Writes the metadata tree as a directory, or computes its size if the stream is null.
			/// </summary>
			public static int Z(ImGearMetadataTree tree, FH stream)
			{
				return Z(tree, stream, 0, 0);
			}
			#endregion

			#region method GetStringLength
			private static int GetStringLength(string text)
			{
				int length = text.Length;
				if (length > 0 && text[length - 1] != '\0')
					length++;
				return length;
			}
			#endregion

			#region method CountEntries
			private static int CountEntries(ImGearMetadataTree tree)
			{
				int count = 0;
				foreach (ImGearMetadataNode node in tree.Children)
				{
					ImGearMetadataLeaf leaf = node as ImGearMetadataLeaf;
					if (leaf != null
						&& (ImGearNativeDataTypes)leaf.NativeType != default(ImGearNativeDataTypes)
						&& !GTB.LBB((ImGearTIFTagIDs)leaf.Tag))
						count++;
				}
				return count;
			}
			#endregion

			#region method Write
			/// <summary>
			/// Writes the metadata tree as a directory, followed by the values that do not
			/// fit into their entries.
			/// </summary>
			/// <param name="tree">The metadata to write.</param>
			/// <param name="stream">The stream to write to, or null to compute the size only.</param>
			/// <param name="baseOffset">The stream position that offsets are relative to.</param>
			/// <param name="nextDirectoryOffset">The offset of the next directory.</param>
			/// <returns>The number of bytes of the directory and its values.</returns>
			public static int Z(ImGearMetadataTree tree, FH stream, int baseOffset, int nextDirectoryOffset)
			{
				if (tree == null)
					return 0;

				int entryCount = CountEntries(tree);
				GTB.XSB entry = default(GTB.XSB);
				int start = stream != null ? (int)stream.PB - baseOffset : 0;
				int valueOffset = GetValueAreaOffset(start, entryCount);
				XY byteOrder = stream != null ? stream.FC : default(XY);

				if (stream != null)
					stream.XB((short)entryCount);

				for (int i = 0; i < tree.Children.Count; i++)
				{
					ImGearMetadataLeaf leaf = tree.Children[i] as ImGearMetadataLeaf;
					if (leaf == null
						|| (ImGearNativeDataTypes)leaf.NativeType == default(ImGearNativeDataTypes)
						|| GTB.LBB((ImGearTIFTagIDs)leaf.Tag))
						continue;

					entry.B = (ushort)leaf.Tag;
					GTB.KSB type = GTB.BAB((ImGearNativeDataTypes)leaf.NativeType);
					entry.C = (short)(ushort)type.A;
					if (leaf.Data is Array)
						entry.D = ((Array)leaf.Data).Length;
					else if (leaf.Data is string)
						entry.D = GetStringLength((string)leaf.Data);
					else
						entry.D = 1;

					int dataSize = entry.D * type.C;
					if (dataSize > 4)
					{
						// values start on a word boundary
						valueOffset += valueOffset & 1;
						entry.E = valueOffset;
						valueOffset += dataSize;
					}
					else
					{
						entry.E = GTB.DAB(type.A, entry.D, byteOrder, leaf.Data);
					}

					if (stream != null)
					{
						// ImageSourceData is written as undefined bytes
						if (entry.B == 37724)
							entry.C = (short)GTB.NSB.G;

						stream.XB(entry.B);
						stream.XB(entry.C);
						stream.XB(entry.D);
						stream.XB(entry.E);
					}
				}

				if (stream != null)
					stream.XB(nextDirectoryOffset);

				if (stream != null)
				{
					valueOffset = GetValueAreaOffset(start, entryCount);
					for (int i = 0; i < tree.Children.Count; i++)
					{
						ImGearMetadataLeaf leaf = tree.Children[i] as ImGearMetadataLeaf;
						if (leaf == null
							|| (ImGearNativeDataTypes)leaf.NativeType == default(ImGearNativeDataTypes)
							|| GTB.LBB((ImGearTIFTagIDs)leaf.Tag))
							continue;

						GTB.KSB type = GTB.BAB((ImGearNativeDataTypes)leaf.NativeType);
						int count;
						if (leaf.Data is Array)
							count = ((Array)leaf.Data).Length;
						else if (leaf.Data is string)
							count = GetStringLength((string)leaf.Data);
						else
							count = 1;

						int dataSize = count * type.C;
						if (dataSize > 4)
						{
							if ((valueOffset & 1) != 0)
							{
								valueOffset++;
								stream.XB((byte)0);
							}
							stream.XB(GTB.EAB(type.A, count, byteOrder, leaf.Data));
							valueOffset += dataSize;
						}
					}
				}

				int size = valueOffset - start;
				if ((size & 1) != 0)
				{
					size++;
					if (stream != null)
						stream.XB((byte)0);
				}
				return size;
			}
			#endregion
		}

		#endregion

		#region class ImGearTIFOptions

		/// <summary>
		/// TIFF format options.
		/// </summary>
		public class ZSB : CY
		{
			public bool N;
			public ImGearPhotoInterpretations P;
			public ImGearStripModes R;
			public bool V;
			public bool W;
			public bool X;
			public bool Y;
			public bool AB;
			public int BB;
			public int CB;
			public int DB;
			public int EB;
			public bool FB;
			public bool HB;
			public ImGearTIFFBitonalPaletteMode KB;
			public bool LB;
			public ImGearFillOrder O = ImGearFillOrder.MSB;
			public bool Q = true;
			public int S = 32768;
			public int T = 1;
			public ImGearCompressions U = ImGearCompressions.NONE;
			public bool Z = true;
			public string GB = string.Empty;
			public bool IB = true;
			public bool JB = true;

			public ZSB()
			{
			}
		}

		#endregion

		#region enum ImGearTIFFPlanarConfigurations

		/// <summary>
		/// The planar configurations of the samples in an image.
		/// </summary>
		public enum TSB : ushort
		{
			/// <summary>
			/// Unknown
			/// </summary>
			A = 0,

			B = 1,

			C = 2
		}

		#endregion

		#region enum ImGearStripCodecType

		/// <summary>
		/// An internal enumeration of codec types.
		/// </summary>
		internal enum StripCodecType : int
		{
			/// <summary>
			/// Simple (bitonal or packed pixel data).
			/// </summary>
			Simple = 0,
			
			/// <summary>
			/// T.4 (CCITT Group3).
			/// </summary>
			Group34 = 1,
			
			/// <summary>
			/// Deflate (ZLIB).
			/// </summary>
			Deflate = 2,
			
			/// <summary>
			/// LZW compression.
			/// </summary>
			LZW = 3,
			
			/// <summary>
			/// JPEG compression.
			/// </summary>
			JPEG = 4
		}

		#endregion

		#region enum ImGearTIFFSampleLayouts

		/// <summary>
		/// How the samples of a pixel are stored in the strip data.
		/// </summary>
		#pragma warning disable 612
		public enum LSB : ushort
		{
			/// <summary>
			/// Each sample is stored in its own plane.
			/// </summary>
			A = 2,

			/// <summary>
			/// The samples of a pixel are stored together.
			/// </summary>
			B = 1
		}
		#pragma warning restore 612

		#endregion

		#region enum ImGearTIFFFieldTypes

		/// <summary>
		/// The data types of a directory entry.
		/// </summary>
		public enum NSB : ushort
		{
			/// <summary>
			/// 8-bit unsigned integer.
			/// </summary>
			A = 1,

			/// <summary>
			/// 8-bit character string.
			/// </summary>
			B = 2,

			/// <summary>
			/// 16-bit unsigned integer.
			/// </summary>
			C = 3,

			/// <summary>
			/// 32-bit unsigned integer.
			/// </summary>
			D = 4,

			/// <summary>
			/// Two 32-bit unsigned integers, numerator and denominator.
			/// </summary>
			E = 5,

			/// <summary>
			/// 8-bit signed integer.
			/// </summary>
			F = 6,

			/// <summary>
			/// 8-bit byte of any content.
			/// </summary>
			G = 7,

			/// <summary>
			/// 16-bit signed integer.
			/// </summary>
			H = 8,

			/// <summary>
			/// 32-bit signed integer.
			/// </summary>
			I = 9,

			/// <summary>
			/// Two 32-bit signed integers, numerator and denominator.
			/// </summary>
			J = 10,

			/// <summary>
			/// Single precision floating point.
			/// </summary>
			K = 11,

			/// <summary>
			/// Double precision floating point.
			/// </summary>
			L = 12,

			/// <summary>
			/// 32-bit offset of a directory.
			/// </summary>
			M = 13
		}

		#endregion

		#region enum ImGearTIFOrientations

		/// <summary>
		/// Values for Image Orientation (TIFTAG_ORIENTATION)
		/// </summary>
		public enum USB : ushort
		{
			/// <summary>
			/// Unknown
			/// </summary>
			A = 0,

			/// <summary>
			/// Rows are in 0 (bottom) to n-1 (top) order
			/// </summary>
			B = 1,

			/// <summary>
			/// Rows are in n-1 (top) to 0 (bottom) order
			/// </summary>
			C = 2
		}

		#endregion

		#region enum ImGearTIFBitonalPaletteModes

		/// <summary>
		/// Values for the ImGearTIFBitonalPaletteModes Tag (TIFTAG_BITONALPALETTEMODE)
		/// </summary>
		public enum OSB : ushort
		{
			A = 1,

			B = 2
		}

		#endregion

		#region enum ImGearTIFFaxModes

		/// <summary>
		/// Values for the ImGearTIFFaxModes Tag (TIFTAG_FAXMODE)
		/// </summary>
		public enum MSB : ushort
		{
			/// <summary>
			/// Classic CCITT MH
			/// </summary>
			A = 1,

			/// <summary>
			/// G3-1D, possibly extended with uncompressed data mode
			/// </summary>
			B = 2,

			/// <summary>
			/// G4-2D, possibly extended with uncompressed data mode
			/// </summary>
			C = 3
		}

		#endregion

		#region enum ImGearTIFFax3Modes

		/// <summary>
		/// Values for the ImGearTIFFax3Modes Tag (TIFTAG_FAX3MODE)
		/// </summary>
		#pragma warning disable 612
		public enum SSB : int
		{
			/// <summary>
			/// 1D, no uncompressed mode possible
			/// </summary>
			A = 2,

			/// <summary>
			/// 1D, uncompressed mode may be used
			/// </summary>
			B = 3,

			/// <summary>
			/// Enables 2D, no uncompressed mode possible
			/// </summary>
			C = 4,

			/// <summary>
			/// 2D, uncompressed mode may be used
			/// </summary>
			D = 10,

			/// <summary>
			/// 2D, uncompressed mode achieved with 2D-coding mode
			/// </summary>
			E = 11,

			/// <summary>
			/// 2D, uncompressed mode achieved with uncompressed
			/// strings in 2D-coding mode
			/// </summary>
			F = 12
		}
		#pragma warning restore 612

		#endregion

		#region enum ImGearTIFSubFileTypes

		/// <summary>
		/// Values for the old-style SubfileType TIFF tag.
		/// </summary>
		public enum PSB : ushort
		{
			/// <summary>
			/// Full-resolution image data.
			/// </summary>
			A = 1,

			/// <summary>
			/// Reduced-resolution image data.
			/// </summary>
			B = 2,

			/// <summary>
			/// A single page of a multi-page image.
			/// </summary>
			C = 3
		}

		#endregion

		#region enum ImGearTIFNewSubFileTypes

		/// <summary>
		/// Values for bitflags of the NewSubFileType TIFF tag.
		/// </summary>
		public enum QSB : int
		{
			/// <summary>
			/// The image is a reduced-resolution version of another image in this TIFF file.
			/// </summary>
			A = 1,

			/// <summary>
			/// The image is a single page of a multi-page image (used for telefacsimile). 
			/// </summary>
			B = 2,

			/// <summary>
			/// The image is a transparency mask for another image in this TIFF file.
			/// </summary>
			C = 4
		}

		#endregion

		#region enum ImGearTIFPredictors

		/// <summary>
		/// Values for the Predictor TIFF tag.
		/// </summary>
		public enum RSB : int
		{
			/// <summary>
			/// No prediction is applied.
			/// </summary>
			A = 1,

			/// <summary>
			/// Horizontal differencing.
			/// </summary>
			B = 2
		}

		#endregion

		#region class ImGearTIFFields

		/// <summary>
		/// An internal class which describes a TIFF field (a data value in a directory).
		/// </summary>
		private struct CTB
		{
			/// <summary>
			/// A tag descriptor which describes the tag value to load/write and the
			/// type we are expecting/writing as.
			/// </summary>
			public XSB A;
			/// <summary>
			/// A tag descriptor which describes the tag value to load/write as recorded
			/// in the directory entry.
			/// </summary>
			public XSB B;
			/// <summary>
			/// The metadata node in which the directory value is stored.
			/// </summary>
			public ImGearMetadataNode C;
		}

		#endregion

		#region class ImGearCCITTCodec

		/// <summary>
		/// Summary description for ImGearCCITTCodec.
		/// </summary>
		internal abstract class BTB
		{
			#region method Decompress
			/// <summary>
			/// Do CCITT decompress starting with the specified row, returning
			/// the number of rows actually read.
			/// </summary>
			/// <param name="stream">The stream to read data from.</param>
			/// <param name="startRow">The row to start reading at.</param>
			/// <param name="rowCount">The number of rows to read.</param>
			/// <returns>The number of rows read.</returns>
			public abstract int W(FH stream, int startRow, int rowCount);
			#endregion
		}
		#endregion

		#region class ImGearCCITTCodecFactory

		/// <summary>
		/// An abstract factory class to construct a CCITT codec for performing decompress.
		/// </summary>
		internal abstract class ATB
		{
			#region method CreateDecoder

			/// <summary>
			/// Create a CCITT codec for reading the image data.
			/// </summary>
			/// <param name="image">The destination of the image data.</param>
			/// <param name="directory">The directory information of the image.</param>
			/// <param name="stream">The stream to read compressed data from.</param>
			/// <param name="codecInterface">A TIF image codec interface to use with the codec.</param>
			/// <returns>A new codec suitable for decompressing the current image.</returns>
			public abstract BTB A(ImGearDIB image, WSB directory, FH stream, CH codecInterface);

			#endregion

			#region properties

			#region method get_Type
			/// <summary>
			/// Access to the codec type supported by this factory class.
			/// </summary>
			public abstract StripCodecType B { get;}
			#endregion
			#endregion
		}
		#endregion

		#region class ImGearPackBitsCodecFactoryBase

		/// <summary>
		/// Summary description for ImGearPackBitsCodec.
		/// </summary>
		internal abstract class DTB
		{
			#region method Create

			public abstract ETB A(
				ImGearDIB image, 
				WSB directory,         
				FH stream, 
				FX propBag,
				EQ isect);

			#endregion

			#region properties
			#region method get_Type
			/// <summary>
			/// Access to the codec type supported by this factory class.
			/// </summary>
			public abstract StripCodecType B {get;}
			#endregion
			#endregion
		}
		#endregion

		#region class ImGearStripCodec

		/// <summary>
		/// A codec that transfers image rows through a strip.
		/// </summary>
		internal abstract class ETB
		{
			/// <summary>
			/// Processes the rows of one strip, returning the next row.
			/// </summary>
			/// <param name="stream">The stream of the strip data.</param>
			/// <param name="startRow">The first row of the strip.</param>
			/// <param name="xStart">The first column.</param>
			/// <param name="xCount">The number of columns.</param>
			/// <param name="plane">The plane, when planes are stored apart.</param>
			/// <returns>The row following the strip.</returns>
			public abstract int AB(FH stream, int startRow, int xStart, int xCount, int plane);

			/// <summary>
			/// Completes a switch between codecs.
			/// </summary>
			public abstract void BB();
		}

		#endregion

		#region class ImGearStreamWriter

		/// <summary>
		/// Writes sample data straight to the stream.
		/// </summary>
		public class FTB : EQ
		{
			public FTB()
			{
			}

			public override void P(FH stream, byte[] data, int offset, int count)
			{
				stream.XB(data, offset, count);
			}

			public override void P(FH stream, short[] data, int offset, int count)
			{
				stream.XB(data, offset, count);
			}
		}

		#endregion
	}
}
