/*
 * Reads images in the chunked PNG layout and turns them into raster pages: GO checks the
 * eight-byte signature, OO walks the chunks through JEB and collects header, palette, resolution
 * and metadata into a JWB, and RO then builds an ImGearRasterPage from that JWB. JEB dispatches
 * each chunk by its four-character name to a handler, and names with no table entry go to LGB. The
 * palette array is allocated in OO, filled by LEB or TEB during the walk and trimmed to the bit
 * depth afterwards, so OO must run before RO. PEB, QEB, REB and CEB turn pHYs metadata back into
 * chunk bytes, DEB writes a chunk to a stream, and VEB, WEB and EEB compute CRCs.
 */
namespace A
{
	using System;
	using System.Collections.Generic;

	using ImageGear.Core;
	using ImageGear.Formats;

	internal partial class MWB : KY
	{

		const string QJ = "pHYs";
		const string RJ = "PLTE";
		const string SJ = "IDAT";
		const string TJ = "IEND";
		const string UJ = "IHDR";
		const string VJ = "tRNS";
		const string WJ = "gAMA";
		const string XJ = "cHRM";
		const string YJ = "sRGB";
		const string ZJ = "iCCP";
		const string AK = "bKGD";
		const string BK = "sBIT";
		const string CK = "sPLT";
		const string DK = "hIST";
		const string EK = "tIME";
		const string FK = "tEXt";
		const string GK = "zTXt";
		const string HK = "iTXt";
		const string IK = "pCAL";
		const string JK = "sCAL";
		const string KK = "gIFx";
		const string LK = "gIFg";
		/// <summary>
		/// "oFFs"
		/// </summary>
		const string MK = "oFFs";
		/// <summary>
		/// 'fRAc'
		/// </summary>
		const string NK = "fRAc";
		/// <summary>
		/// 'gIFt'
		/// </summary>
		const string OK = "gIFt";
		const int PK = 79;
		const int FG = 32768;
		const int QK = 0;
		const int RK = 1;
		const int SK = 4;
		const int TK = 13;
		const byte UK = 235;
		const string VK = "StripConfig";
		const string WK = "BufferSize";
		const string XK = "StripCount";
		const string YK = "CompLevel";
		const string ZK = "KeepAlpha";
		internal const string AL = "XML:com.adobe.xmp";


		const int BL = -1;
		const int CL = (0);
		const int DL = (0);


		/// <summary>
		/// Sets the format identity fields, then registers the default control parameters that MO
		/// later reads back by name.
		/// </summary>
		public MWB()
		{
			FP();
			PP();
			return;
		}
		

		/// <summary>
		/// Signature bytes that GO compares against the start of the stream; JEB seeks past exactly
		/// these 8 bytes before reading chunks.
		/// </summary>
		public static byte[] EL = new byte[] { (byte)137, (byte)80, (byte)78, (byte)71, (byte)13, (byte)10, (byte)26, (byte)10 };

		/// <summary>
		/// Wraps type, data and length into a CWB and appends it to the chunk list; the index from
		/// Add is discarded and the result is always 0.
		/// </summary>
		static int CEB(MWB.DWB chunks, byte[] type, byte[] data, int length)
		{
			MWB.CWB chunk;
			chunk = new MWB.CWB();
			chunk.E(type, data, length);
			int index = chunks.Add(chunk);
			return 0;
		}

		/// <summary>
		/// Writes one chunk in stream order: length, four type bytes, payload, then the CRC. When
		/// data is null the payload is skipped but length is still written, and all values use the
		/// stream's current byte order.
		/// </summary>
		static int DEB(FH stream, byte[] type, byte[] data, int offset, int length, int crc)
		{
			stream.XB(length);
			stream.XB(type, 0, 4);
			if (data != null)
			{
				stream.XB(data, offset, length);
			}
			stream.XB(crc);
			return 0;
		}

		/// <summary>
		/// Bitwise complement (x ^ -1 equals ~x), applied after WEB to finish a CRC that was
		/// started from -1; for example 0 becomes -1.
		/// </summary>
		int EEB(int value)
		{
			return value ^ -1;
		}

		void FP()
		{
			A = ImGearFormats.PNG;
			B = KBC.B(9780);
			C = KBC.B(9787);
			D = KBC.B(9838);
			F = KBC.B(9849);
		}

		/// <summary>
		/// Registers defaults in the same order and under the same names MO reads: three default to
		/// QK (0), one to 6 and one to true. MO unboxes each value to a fixed type, so changing a
		/// default's type here makes that cast in MO throw.
		/// </summary>
		void PP()
		{
			G.B(new ImGearControlParameter(KBC.B(9868), (object)MWB.QK));
			G.B(new ImGearControlParameter(KBC.B(9891), (object)MWB.QK));
			G.B(new ImGearControlParameter(KBC.B(2834), (object)MWB.QK));
			G.B(new ImGearControlParameter(KBC.B(9912), (object)6));
			G.B(new ImGearControlParameter(KBC.B(9931), (object)true));
			return;
		}

		/// <summary>
		/// Copies the five registered parameters into a fresh KWB; OO later takes XB.E as the
		/// keep-alpha flag.
		/// </summary>
		public override CY MO()
		{
			MWB.KWB options = new MWB.KWB();
			options.XB.A = (ImGearPNGStrip)this.G.GetByName(KBC.B(9868)).Value;
			options.XB.B = (int)this.G.GetByName(KBC.B(9891)).Value;
			options.XB.C = (int)this.G.GetByName(KBC.B(2834)).Value;
			options.XB.D = (int)this.G.GetByName(KBC.B(9912)).Value;
			options.XB.E = (bool)this.G.GetByName(KBC.B(9931)).Value;
			return options;
		}

		/// <summary>
		/// Reads as many bytes as the signature holds and succeeds only on a full read with every
		/// byte equal; a short stream returns false. The stream is left positioned after the bytes
		/// read.
		/// </summary>
		public override bool GO(FH stream)
		{
			int length = MWB.EL.GetLength(0);
			byte[] signature = new byte[length];
			int read = stream.WB(signature, 0, length);
			if (read == length)
			{
				for (int i = 0; i < length; i++)
				{
					if (signature[i] != MWB.EL[i])
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reports a single page for every stream; options are not consulted.
		/// </summary>
		public override int TN(FH stream, CY options)
		{
			return 1;
		}

		/// <summary>
		/// Scales a sample of bitDepth bits to 0..255 as value*255/max, truncating: at depth 4, 15
		/// gives 255 and 5 gives 85. The ushort cast reads a negative short as unsigned, so -1 at
		/// depth 16 gives 255, and 255L keeps the product in 64 bits.
		/// </summary>
		static byte FEB(short value, int bitDepth)
		{
			uint max = (1U << bitDepth) - 1;
			return (byte)((ushort)value * 255L / max);
		}

		/// <summary>
		/// Inverse of FEB, mapping 0..255 to 0..max with truncation; at depth 4, 255 gives 15 and
		/// 128 gives 7.
		/// </summary>
		static short GEB(byte value, int bitDepth)
		{
			uint max = (1U << bitDepth) - 1;
			return (short)(value * max / 255);
		}

		/// <summary>
		/// Builds the page from the state OO filled in. Color types the switch does not handle, and
		/// single-channel bit depths other than 1, 2, 4, 8 and 16, leave depths null, and the
		/// method then returns null.
		/// </summary>
		public override ImGearRasterPage RO(HY info)
		{
			MWB.JWB png = (MWB.JWB)info;

			ImGearRasterPage page = null;
			int[] depths = null;
			ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.NONE);
			int depth = 0;
			int bitDepth = png.EJ.A.C;
			bool keepAlpha = png.EJ.H;
			int channels = 0;
			ImGearColorSpaceIDs colorSpaceId = ImGearColorSpaceIDs.NONE;
			switch (png.EJ.A.D)
			{
				case MWB.HWB.B:
					depths = new int[3];
					depths[0] = depths[1] = depths[2] = bitDepth;
					colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
					break;
				case MWB.HWB.E:
					// KeepAlpha decides whether the fourth channel becomes part of the page;
					// without it the page is plain RGB.
					if (keepAlpha)
					{
						channels = 4;
						colorSpaceId = ImGearColorSpaceIDs.RGBA;
					}
					else
					{
						channels = 3;
						colorSpaceId = ImGearColorSpaceIDs.RGB;
					}
					depths = new int[channels];
					for (int j = 0; j < channels; j++)
					{
						depths[j] = bitDepth;
					}
					colorSpace = new ImGearColorSpace(colorSpaceId);
					break;
				case MWB.HWB.A:
				case MWB.HWB.C:
					// Single-channel samples: depth 2 is widened to 4, because the switch below
					// accepts only 1, 4, 8 and 16; any other depth, such as 3, leaves depths null.
					depth = bitDepth;
					switch (bitDepth)
					{
						case 2:
							depth = 4;
							break;
						case 16:
							depth = 16;
							break;
					}
					switch (depth)
					{
						case 1:
							depths = new int[1];
							depths[0] = depth;
							break;
						case 4:
							depths = new int[1];
							depths[0] = depth;
							break;
						case 8:
							depths = new int[1];
							depths[0] = depth;
							break;
						case 16:
							depths = new int[1];
							depths[0] = depth;
							break;
					}
					if (png.EJ.A.D == MWB.HWB.A)
					{
						colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);
					}
					else
					{
						colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.I);
					}
					break;
				case MWB.HWB.D:
					if (keepAlpha)
					{
						channels = 2;
						colorSpaceId = (ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha);
					}
					else
					{
						channels = 1;
						colorSpaceId = ImGearColorSpaceIDs.Gy;
					}
					depths = new int[channels];
					for (int k = 0; k < channels; k++)
					{
						depths[k] = bitDepth;
					}
					colorSpace = new ImGearColorSpace(colorSpaceId);
					break;
			}
			if (depths != null)
			{
				page = new ImGearRasterPage(
					png.EJ.A.A,
					png.EJ.A.B,
					colorSpace,
					depths,
					false);
				// Resolution comes from the pHYs handler, or from the NO_ABS default with 1/1
				// denominators that IEB set.
				page.DIB.ImageResolution = png.EJ.D;
				// Palette images: HEB picks the palette index tied to tRNS, the entry with the
				// lowest alpha, and its color becomes the page transparency. An index outside the
				// trimmed palette is ignored.
				if (png.EJ.A.D == MWB.HWB.C)
				{
					int index = HEB(png.WL);
					if (png.YL != null && index >= 0 && index < png.YL.Length)
					{
						ImGearTransparency transparency = new ImGearTransparency(png.YL[index].Red, png.YL[index].Green, png.YL[index].Blue);
						page.Transparency = transparency;
					}
				}
				else if (png.EJ.A.D == MWB.HWB.A)
				{
					// Grayscale tRNS holds one short sample, which is rescaled to 8 bits by FEB at
					// depths[0].
					ImGearMetadataLeaf leaf = png.WL.Children.LookUp(ImGearPNGTagIDs.tRNS) as ImGearMetadataLeaf;
					if (leaf != null && leaf.Data is short)
					{
						byte gray = MWB.FEB((short)leaf.Data, depths[0]);
						ImGearTransparency transparency = new ImGearTransparency(gray, gray, gray);
						page.Transparency = transparency;
					}
				}
				else if (png.EJ.A.D == MWB.HWB.B)
				{
					// RGB tRNS must be a three-element array of shorts; anything else leaves the
					// page without transparency.
					ImGearMetadataLeaf leaf = png.WL.Children.LookUp(ImGearPNGTagIDs.tRNS) as ImGearMetadataLeaf;
					if (leaf != null)
					{
						Array values = (Array)leaf.Data;
						if (values.Length == 3)
						{
							if (values.GetValue(0).GetType() == typeof(short))
							{
								byte red = MWB.FEB((short)values.GetValue(0), depths[0]);
								byte green = MWB.FEB((short)values.GetValue(1), depths[1]);
								byte blue = MWB.FEB((short)values.GetValue(2), depths[2]);
								ImGearTransparency transparency = new ImGearTransparency(red, green, blue);
								page.Transparency = transparency;
							}
						}
					}
				}
				// The tree JEB built is attached as is; loadMetadata only affected whether the
				// header and pHYs handlers added their subtrees to it.
				page.Metadata.Child = png.WL;

				// A profile that fails to parse only raises a warning, so the page still loads,
				// just without a color profile.
				byte[] profile = VDB(png.WL);
				if (profile != null)
				{
					try
					{
						page.ColorProfile = new ImGearColorProfile(profile);
					}
					catch (Exception ex)
					{
						ImGearWarning.D(ImGearErrorCodes.CANT_READ_PROFILE, ex.Message);
					}
				}
			}
			return page;
		}

		/// <summary>
		/// Returns a clone of the profile bytes under the iCCP subtree, or null when either node is
		/// absent, so the page gets its own array rather than the one held in metadata.
		/// </summary>
		byte[] VDB(ImGearMetadataTree root)
		{
			byte[] result = null;
			ImGearMetadataTree metadata_tree = root.Children.M(ImGearPNGTagIDs.iCCP);
			if (metadata_tree != null)
			{
				ImGearMetadataLeaf profile = metadata_tree.Children.L(ImGearPNGTagIDs.ICCProfile);
				if (profile != null && profile.Data is Array)
				{
					result = (byte[])((byte[])profile.Data).Clone();
				}
			}
			return result;
		}

		/// <summary>
		/// Widens a short or int tRNS value to int; any other type yields 0, which HEB then returns
		/// as palette index 0.
		/// </summary>
		static int FAB(object value)
		{
			if (value is short)
			{
				return (short)value;
			}
			if (value is int)
			{
				return (int)value;
			}
			return 0;
		}

		/// <summary>
		/// Finds the palette index used as the transparent color. For a byte array it returns the
		/// first index with the lowest alpha, so {255, 0, 128, 0} gives 1. Arrays of other element
		/// types leave -1, a scalar is returned through FAB, and a missing tRNS gives -1.
		/// </summary>
		int HEB(ImGearMetadataTree root)
		{
			int result = -1;
			ImGearMetadataNode node = root.Children.LookUp(ImGearPNGTagIDs.tRNS);
			if (node is ImGearMetadataLeaf)
			{
				ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
				if (leaf.Data is Array)
				{
					Array values = (Array)leaf.Data;
					Type type = leaf.Data.GetType();
					Type elementType = type.GetElementType();
					// Starting at 256, above any byte value, guarantees that the first entry wins
					// the first comparison.
					short lowest = 256;
					for (int i = 0; i < values.Length; i++)
					{
						if (elementType == typeof(byte))
						{
							byte alpha = (byte)values.GetValue(i);
							if (lowest > alpha)
							{
								lowest = alpha;
								result = i;
							}
						}
					}
				}
				else
				{
					result = FAB(leaf.Data);
				}
			}
			return result;
		}



		/// <summary>
		/// Drives the read: seeds the resolution, copies keep-alpha and the loadMetadata flag into
		/// EJ, runs JEB, then trims the palette for palette images. XMP parsing defaults to on when
		/// no load options are given.
		/// </summary>
		public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY options, DY extra, ImGearLoadOptions loadOptions)
		{
			// Always 256 entries, because MEB and UEB index up to 255 without checking the length.
			ImGearRGBQuad[] palette = new ImGearRGBQuad[256];
			MWB.KWB pngOptions = (MWB.KWB)options;
			MWB.JWB image = new MWB.JWB();
			this.IEB(ref image.EJ);
			image.EJ.H = pngOptions.XB.E;
			image.EJ.E = loadMetadata;


			if (loadOptions != null)
			{
				image.EJ.F = loadOptions.ParseXMP;
			}
			else
			{
				image.EJ.F = true;
			}
			this.JEB(stream, ref image, ref image.EJ, palette);
			// Palette images keep 2^bitDepth entries for depths below 8 (depth 4 gives 16 colors)
			// and all 256 otherwise; the bounds check in RO uses this trimmed length.
			if (image.EJ.A.D == MWB.HWB.C)
			{
				int count = palette.Length;
				if (image.EJ.A.C >= 0 && image.EJ.A.C < 8)
				{
					count = 1 << image.EJ.A.C;
				}
				ImGearRGBQuad[] colors = new ImGearRGBQuad[count];
				Array.Copy(palette, 0, colors, 0, count);
				image.YL = colors;
			}
			return image;
		}

		/// <summary>
		/// Overload with no extra data and no load options, so XMP parsing defaults to on.
		/// </summary>
		public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY options)
		{
			return OO(stream, pageIndex, loadMetadata, options, default(DY), (ImGearLoadOptions)null);
		}

		/// <summary>
		/// Default resolution with 1/1 denominators and NO_ABS units, which is kept when no pHYs
		/// chunk arrives.
		/// </summary>
		void IEB(ref MWB.BWB info)
		{
			info.D = new ImGearResolution();
			info.D.XDenominator = 1;
			info.D.YDenominator = 1;
			info.D.Units = ImGearResolutionUnits.NO_ABS;
		}

		/// <summary>
		/// Walks the chunks from offset 8 in XY.B byte order and restores the saved order
		/// afterwards. The name at string 9950 is skipped without buffering, and the name at 9959
		/// ends the loop. Every other chunk is buffered and dispatched. Running out of stream ends
		/// the walk without an error.
		/// </summary>
		void JEB(FH stream, ref MWB.JWB image, ref MWB.BWB info, ImGearRGBQuad[] palette)
		{
			XY savedByteOrder = stream.FC;
			stream.FC = XY.B;
			stream.SB(8L, EZ.B);
			info.C = 0;
			byte[] type = new byte[5];
			long chunkStart = 0L;
			bool done = false;
			byte[] data = null;
			int dataPosition = 0;
			string name = "";
			// The root tree is shared with info.I, so handlers that add to info.I.Children build
			// the same tree that OO returns in WL.
			image.WL = new ImGearMetadataTree(ImGearMetadataFormats.PNGTag, 14);
			info.I = image.WL;
			try
			{
				do
				{
					chunkStart = stream.PB;
					int length = stream.JC();
					byte[] chunkType = stream.PC(4);
					type = chunkType;
					if (type.GetLength(0) == 4)
					{
						name = NQ.E(4, type, 0);
						if (name == KBC.B(9950))
						{
							data = null;
							stream.SB((long)length, EZ.B);
							int crc = stream.JC();
							// Only the first occurrence sets info.C, since later chunks see a
							// nonzero value; the stored value is the offset of the chunk's length
							// field.
							if (info.C == 0)
							{
								info.C = (int)chunkStart;
							}
						}
						else if (name == KBC.B(9959))
						{
							done = true;
						}
						else
						{
							try
							{
								// Allocates two spare bytes beyond length; if the allocation
								// fails, the exception is rethrown with the chunk name in the
								// message.
								data = new byte[length + 2];
							}
							catch (OutOfMemoryException inner)
							{
								string message = KBC.B(9968) + name + KBC.B(10043);
								throw new OutOfMemoryException(message, inner);
							}
							dataPosition = (int)stream.PB;
							stream.VB(data, 0, length);
							int crc = stream.JC();
							if (name != null)
							{
								// The name-to-index table is built once into the static IBC.U and
								// reused by later reads; its indexes must match the case labels
								// below.
								if (IBC.U == null)
								{
									var names = new Dictionary<string, int>(25);
									names.Add(KBC.B(10048), 0);
									names.Add(KBC.B(10057), 1);
									names.Add(KBC.B(10066), 2);
									names.Add(KBC.B(9950), 3);
									names.Add(KBC.B(9959), 4);
									names.Add(KBC.B(10075), 5);
									names.Add(KBC.B(10084), 6);
									names.Add(KBC.B(10093), 7);
									names.Add(KBC.B(10102), 8);
									names.Add(KBC.B(10111), 9);
									names.Add(KBC.B(10120), 10);
									names.Add(KBC.B(10129), 11);
									names.Add(KBC.B(10138), 12);
									names.Add(KBC.B(10147), 13);
									names.Add(KBC.B(10156), 14);
									names.Add(KBC.B(10165), 15);
									names.Add(KBC.B(10174), 16);
									names.Add(KBC.B(10183), 17);
									names.Add(KBC.B(10192), 18);
									names.Add(KBC.B(10201), 19);
									names.Add(KBC.B(10210), 20);
									names.Add(KBC.B(10219), 21);
									names.Add(KBC.B(10228), 22);
									names.Add(KBC.B(10237), 23);
									names.Add(KBC.B(10246), 24);
									IBC.U = names;
								}
								int index;
								// In a do-while, continue jumps to the while test, so handled
								// chunks never reach LGB; only names missing from the table fall
								// through to it.
								if (IBC.U.TryGetValue(name, out index))
								{
									switch (index)
									{
										case 0:
											// Header parsing always updates info.A, but its
											// metadata subtree is kept only when metadata loading
											// is on. LEB then resets the palette and OEB sets
											// levels for the new bit depth.
											ImGearMetadataTree header = KEB(ref info.A, data, length, info.E);
											if (info.E)
											{
												info.I.Children.Add(header);
											}
											LEB(ref info.A, ref palette);
											OEB(ref info.A, ref info.G);
											continue;
										case 1:
											// Resolution is applied even when metadata is off;
											// only the subtree is dropped.
											ImGearMetadataTree physical = SEB(stream, ref info.B, ref info.D, data, length);
											if (!info.E)
											{
												continue;
											}
											info.I.Children.Add(physical);
											continue;
										case 2:
											TEB(ref info.A, palette, data, length, crc);
											continue;
										case 3:
											if (info.C == 0)
											{
												info.C = (int)chunkStart;
											}
											continue;
										case 4:
											done = true;
											continue;
										case 5:
											XEB(info, data, length);
											continue;
										case 6:
											YEB(stream, ref info, data, length);
											continue;
										case 7:
											AFB(info, data, length);
											continue;
										case 8:
											BFB(info, data, length);
											continue;
										case 9:
											CFB(stream, dataPosition, ref info, data, length);
											continue;
										case 10:
											DFB(info, data, length);
											continue;
										case 11:
											FFB(info, data, length);
											continue;
										case 12:
											PFB(info, data, length);
											continue;
										case 13:
											QFB(info, data, length);
											continue;
										case 14:
											RFB(info, data, length);
											continue;
										case 15:
											SFB(info, data, length);
											continue;
										case 16:
											MGB(stream, dataPosition, ref info, data, length);
											continue;
										case 17:
											TGB(info, data);
											continue;
										case 18:
											YFB(info, data, length);
											continue;
										case 19:
											ZFB(info, data, length);
											continue;
										case 20:
											DGB(info, data, length);
											continue;
										case 21:
											FGB(info, data, length);
											continue;
										case 22:
											GGB(info, data, length);
											continue;
										case 23:
											HGB(info, data, length);
											continue;
										case 24:
											KGB(info, data, length);
											continue;
									}
								}
							}
							LGB(stream, ref info, chunkType, data, length);
						}
					}
				}
				while (!done);
			}
			catch (System.IO.EndOfStreamException )
			{
			}
			stream.FC = savedByteOrder;
		}

		/// <summary>
		/// Reads two 32-bit values at offsets 0 and 4 in XY.B order (RO uses them as page width and
		/// height), then single bytes at offsets 8 to 12, where C is the bit depth and D the color
		/// type. Data must hold at least 13 bytes. The subtree is built only when createMetadata is
		/// set; otherwise the result is null.
		/// </summary>
		ImGearMetadataTree KEB(ref MWB.ZVB header, byte[] data, int length, bool createMetadata)
		{
			ImGearMetadataTree result = null;
			header.A = ZY.G(data, 0, XY.B);
			header.B = ZY.G(data, 4, XY.B);
			header.C = data[8];
			header.D = (MWB.HWB)data[9];
			header.E = data[10];
			header.F = data[11];
			header.G = data[12];
			if (createMetadata)
			{
				result = new ImGearMetadataTree(
					ImGearMetadataFormats.PNGTag, 
					(int)1229472850);
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789684,
					header.A, 
					ImGearNativeDataTypes.LONG, 
					true));
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789685,
					header.B,
					ImGearNativeDataTypes.LONG, 
					true));
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789686,
					header.C,
					ImGearNativeDataTypes.BYTE, 
					true));
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789687,
					(byte)header.D,
					ImGearNativeDataTypes.BYTE,
					true));
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789688,
					header.E,
					ImGearNativeDataTypes.BYTE, 
					true));
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789689,
					header.F,
					ImGearNativeDataTypes.BYTE, 
					true));
				result.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.PNGTag, 
					(int)1883789690,
					header.G,
					ImGearNativeDataTypes.BYTE, 
					true));
			}
			return result;
		}

		/// <summary>
		/// Clears all 256 entries, then fills a gray ramp for the two grayscale color types. 16-bit
		/// images use the 8-bit ramp, so 8-bit and 16-bit grayscale both get 256 levels.
		/// </summary>
		void LEB(ref MWB.ZVB header, ref ImGearRGBQuad[] palette)
		{
			int depth;
			if (header.C == 16)
			{
				depth = 8;
			}
			else
			{
				depth = header.C;
			}
			MEB(palette);
			switch (header.D)
			{
				case MWB.HWB.A:
				case MWB.HWB.D:
					NEB(ref palette, depth);
					break;
			}
		}

		void MEB(ImGearRGBQuad[] palette)
		{
			for (int i = 0; i <= 255; i++)
			{
				palette[i].Blue = 0;
				palette[i].Green = 0;
				palette[i].Red = 0;
				palette[i].Reserved = 0;
			}
		}

		/// <summary>
		/// Fills 2^depth evenly spaced gray levels for depths below 8 and all 256 otherwise: depth
		/// 2 gives 0, 85, 170, 255 and depth 1 gives 0, 255. The count &gt; 1 test keeps depth 0
		/// from dividing by zero.
		/// </summary>
		void NEB(ref ImGearRGBQuad[] palette, int depth)
		{
			int count = palette.Length;
			if (depth >= 0 && depth < 8)
			{
				count = 1 << depth;
			}
			for (int i = 0; i < count; i++)
			{
				byte level;
				level = (byte)(count > 1 ? 255 * i / (count - 1) : 0);

				palette[i].Blue = level;
				palette[i].Green = level;
				palette[i].Red = level;
				palette[i].Reserved = 0;
			}
		}

		/// <summary>
		/// Sets fixed levels: A, B and C get 60160 (235 shifted left by 8 bits) for 16-bit samples
		/// and 235 otherwise, while D is 235 in both cases.
		/// </summary>
		void OEB(ref MWB.ZVB header, ref MWB.AWB levels)
		{
			if (header.C == 16)
			{
				levels.A = 60160;
				levels.B = 60160;
				levels.C = 60160;
			}
			else
			{
				levels.A = 235;
				levels.B = 235;
				levels.C = 235;
			}
			levels.D = 235;
		}

		/// <summary>
		/// Serializes a uint LONG leaf into four bytes in XY.B order. A missing or mistyped leaf
		/// raises a warning naming the field and yields four zero bytes, so the payload keeps its
		/// fixed size.
		/// </summary>
		byte[] PEB(ImGearMetadataLeaf leaf, string name)
		{
			byte[] bytes = new byte[4];
			if (leaf != null)
			{
				if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.LONG && leaf.Data != null && leaf.Data is uint)
				{
					ZY.O((uint)leaf.Data, bytes, 0, XY.B);
				}
				else
				{
					ImGearWarning.D(ImGearErrorCodes.DATABLOCK_CONVERSION, KBC.B(10255) + name);
				}
			}
			else
			{
				ImGearWarning.D(ImGearErrorCodes.DATABLOCK_CONVERSION, KBC.B(10308) + name + KBC.B(10345));
			}
			return bytes;
		}

		/// <summary>
		/// Single-byte counterpart of PEB: returns 0 after a warning when the leaf is missing or
		/// not a BYTE.
		/// </summary>
		byte QEB(ImGearMetadataLeaf leaf, string name)
		{
			byte value = 0;
			if (leaf != null)
			{
				if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.BYTE && leaf.Data != null && leaf.Data is byte)
				{
					value = (byte)leaf.Data;
				}
				else
				{
					ImGearWarning.D(ImGearErrorCodes.DATABLOCK_CONVERSION, KBC.B(10255) + name);
				}
			}
			else
			{
				ImGearWarning.D(ImGearErrorCodes.DATABLOCK_CONVERSION, KBC.B(10308) + name + KBC.B(10345));
			}
			return value;
		}

		/// <summary>
		/// Rebuilds a pHYs chunk from page metadata as two four-byte fields and one byte, a 9-byte
		/// payload in the same offsets SEB reads. The chunk is appended through CEB. Nothing is
		/// added unless the head, its child tree and the pHYs subtree all exist in PNGTag format.
		/// </summary>
		void REB(MWB.DWB chunks, ImGearMetadataHead head)
		{
			if (head != null)
			{
				if (((ImGearMetadataNode)head).Format == ImGearMetadataFormats.PNGTag)
				{
					if (head.Child != null && head.Child is ImGearMetadataTree && head.Child.Format == ImGearMetadataFormats.PNGTag)
					{
						ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
						ImGearMetadataTree physical = root.Children.M(ImGearPNGTagIDs.pHYs);
						if (physical != null)
						{
							List<byte> bytes = new List<byte>();
							bytes.AddRange(PEB(physical.Children.L(ImGearPNGTagIDs.pHYs_PixelsPerUnitX), KBC.B(10370)));
							bytes.AddRange(PEB(physical.Children.L(ImGearPNGTagIDs.pHYs_PixelsPerUnitY), KBC.B(10405)));
							bytes.Add(QEB(physical.Children.L(ImGearPNGTagIDs.pHYs_UnitSpecifier), KBC.B(10440)));
							byte[] type = NQ.A(KBC.B(10057));
							int result = MWB.CEB(chunks, type, bytes.ToArray(), bytes.Count);
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses 32-bit values at offsets 0 and 4 and a byte at 8 into physical and the
		/// resolution. Units are METERS only when that byte is 1; otherwise they are NO_ABS. For
		/// example, 2835, 2835, 1 gives 2835 per meter on both axes. The subtree is always built,
		/// and JEB decides whether to keep it.
		/// </summary>
		ImGearMetadataTree SEB(FH stream, ref MWB.YVB physical, ref ImGearResolution resolution, byte[] data, int length)
		{
			physical.A = ZY.G(data, 0, XY.B);
			physical.B = ZY.G(data, 4, XY.B);
			physical.C = data[8];
			resolution.XNumerator = physical.A;
			resolution.XDenominator = 1;
			resolution.YNumerator = physical.B;
			resolution.YDenominator = 1;
			resolution.Units = ((physical.C != 1) ? ImGearResolutionUnits.NO_ABS : ImGearResolutionUnits.METERS);
			ImGearMetadataTree result = new ImGearMetadataTree(
				ImGearMetadataFormats.PNGTag, 
				(int)1883789683);
			result.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNGTag, (int)1883789691, (uint)physical.A, ImGearNativeDataTypes.LONG, false));
			result.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNGTag, (int)1883789692, (uint)physical.B, ImGearNativeDataTypes.LONG, false));
			result.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNGTag, (int)1883789693, physical.C, ImGearNativeDataTypes.BYTE, false));
			return result;
		}

		/// <summary>
		/// Palette chunk handler: clears the palette, then lets UEB fill it.
		/// </summary>
		void TEB(ref MWB.ZVB header, ImGearRGBQuad[] palette, byte[] data, int length, int crc)
		{
			MEB(palette);
			UEB(palette, header.C, length, data, crc);
		}

		/// <summary>
		/// Copies RGB triples into the palette, length/3 entries capped at 256: 48 bytes give 16
		/// entries, and a trailing partial triple is ignored. Entries past that count stay zero
		/// from MEB. The CRC covers the four type bytes and then the data, starting from -1 and
		/// finished by EEB.
		/// </summary>
		void UEB(ImGearRGBQuad[] palette, int bitDepth, int length, byte[] data, int storedCrc)
		{
			int[] table = new int[256];
			VEB(table);
			int crc = WEB(-1, NQ.A(KBC.B(10066)), 4, table);
			crc = WEB(crc, data, length, table);
			int expectedCrc = storedCrc;
			int computedCrc = EEB(crc);
			MEB(palette);
			short count = (short)(length / 3);
			short offset = 0;
			for (short entry = 0; entry < count && entry < 256; entry++)
			{
				palette[entry].Red = data[offset++];
				palette[entry].Green = data[offset++];
				palette[entry].Blue = data[offset++];
			}
		}

		/// <summary>
		/// Builds the 256-entry lookup table for a reflected table-driven CRC: each byte value is
		/// shifted right eight times, XORing in the constant whenever the low bit is set. Because n
		/// and the constant are non-negative longs, the shifts bring in zero bits.
		/// </summary>
		void VEB(int[] table)
		{
			long value;
			for (short n = 0; n < 256; n += 1)
			{
				value = (long)n;
				for (short bit = 0; bit < 8; bit += 1)
				{
					value = (((value & 1L) != 0L) ? (3988292384L ^ (value >> 1)) : (value >> 1));
				}
				table[(int)n] = (int)value;
			}
		}

		/// <summary>
		/// Updates crc over the first length bytes of data, one byte per step: it indexes the table
		/// with the low byte of crc XOR the data byte, then XORs the entry with crc shifted right
		/// by 8. Calls can be chained, as UEB does for the type bytes and then the data.
		/// </summary>
		int WEB(int crc, byte[] data, int length, int[] table)
		{
			long value = (long)crc;
			for (int i = 0; i < length; i++)
			{
				value = table[(value ^ data[i]) & 255L] ^ (value >> 8);
			}
			return (int)value;
		}
	}
}
