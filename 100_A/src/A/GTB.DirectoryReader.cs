/*
 * Reads the tag metadata of a TIFF image directory into the fields of the nested WSB class. PP
 * does most of the work: it looks up tags through EP and takes the compression, size, tiling,
 * samples, bit depths, photometric interpretation, extra samples, palette, fill order, planar
 * configuration, and strip or tile offsets and byte counts, filling gaps with defaults or throwing
 * ImGear errors. BM calls LP, which passes a YSB to JP, and then OP. OP runs PP, or, when IP is
 * true, SP plus the strip-offset lookup. SP parses JPEG header data with PZB at the position held
 * in UH, and OP and BM fall back to it when a JPEG image has no width or height. QP and RP parse
 * name lists, YP writes the layout QP reads, and TP maps a library compression to a TIFF
 * compression code.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;
using AYB = A.PZB.AYB;

namespace A
{
	internal partial class GTB : KY
	{
		public partial class WSB : HY
		{
			/// <summary>
			/// Returns the first child with tag 330 that is itself a metadata tree, or null; a leaf
			/// carrying tag 330 is passed over.
			/// </summary>
			private static ImGearMetadataTree FindSubIfdTree(ImGearMetadataTree tree)
			{
				foreach (ImGearMetadataNode node in tree.Children)
				{
					if (node.Tag == 330 && node is ImGearMetadataTree)
					{
						return (ImGearMetadataTree)node;
					}
				}
				return null;
			}

			/// <summary>
			/// This overload returns JP's result and builds YSB from the offset; the overload
			/// without an offset discards JP's result.
			/// </summary>
			public uint LP(FH stream, ZSB settings, ImGearLoadOptions loadOptions, int offset)
			{
				return JP(stream, settings, loadOptions, new YSB(offset));
			}

			public void LP(FH stream, ZSB settings, ImGearLoadOptions loadOptions)
			{
				this.JP(stream, settings, loadOptions, new YSB());
			}

			/// <summary>
			/// Uses STRIP_OFFSETS only when its data is an Array. A missing tag, a scalar value or
			/// a null from HAB gives a one-element array, so defaultOffset 8 with no tag yields
			/// {8}.
			/// </summary>
			private int[] GetStripOffsets(int defaultOffset)
			{
				int[] offsets = null;
				ImGearMetadataLeaf imGearMetadataLeaf = this.EP(ImGearTIFTagIDs.STRIP_OFFSETS);
				if (imGearMetadataLeaf != null)
				{
					if (imGearMetadataLeaf.Data is Array)
					{
						offsets = GTB.HAB(imGearMetadataLeaf.Data);
					}
				}
				if (offsets == null)
				{
					offsets = new int[1];
					offsets[0] = defaultOffset;
				}
				return offsets;
			}

			private void CheckNewStyleJpeg(FH stream)
			{
				// Applies only to JPEG with a stream. VG becomes JPEG_2 when none of the three
				// JPEG table tags exists and QAB accepts the data at the first strip offset.
				if (this.VG == ImGearTIFFCompression.JPEG && stream != null)
				{
					XY byteOrder = stream.FC;
					int[] offsets = null;
					ImGearMetadataLeaf leaf = this.EP(ImGearTIFTagIDs.STRIP_OFFSETS);
					if (leaf != null)
					{
						offsets = GTB.HAB(leaf.Data);
						// FC is saved, set to (XY)1 for the QAB call and restored afterward, so
						// reads made after this method see the value the caller had.
						stream.FC = (XY)1;
						if (this.EP(ImGearTIFTagIDs.JPEGQTABLES) == null && this.EP(ImGearTIFTagIDs.JPEGACTABLES) == null && this.EP(ImGearTIFTagIDs.JPEGDCTABLES) == null && GTB.QAB(stream, offsets[0]))
						{
							this.VG = ImGearTIFFCompression.JPEG_2;
						}
						stream.FC = byteOrder;
					}
				}
			}

			public void OP(FH stream, ZSB settings)
			{
				// When IP holds, PP is skipped: SP fills the size from JPEG data, GH falls back to
				// UH when there are no array strip offsets, and KB is taken from WL as PP would.
				if (this.IP())
				{
					this.SP(stream, 0);
					this.GH = this.GetStripOffsets(this.UH);
					this.KB = GTB.JBB(this.WL);
				}
				else
				{
					this.PP(settings, stream);
				}
				// After PP, a zero K or L survives only for JPEG or JPEG_2, because PP throws for
				// any other compression. SP then reads the size from the JPEG data. On the IP
				// branch, SP has already thrown on a zero size.
				if (this.K == 0 || this.L == 0)
				{
					if (this.VG == ImGearTIFFCompression.JPEG || this.VG == ImGearTIFFCompression.JPEG_2)
					{
						this.SP(stream, 0);
					}
				}
			}

			public void BM(FH stream, ZSB settings, ImGearLoadOptions loadOptions)
			{
				this.LP(stream, settings, loadOptions);
				this.OP(stream, settings);
			}

			public void BM(FH stream, CY reader, ImGearMetadataTree metadata, int offset)
			{
				// WL is replaced before PP so that PP's tag lookups can see the given tree. PP
				// uses BG as its settings, not a passed-in value.
				this.WL = metadata;
				this.PP(this.BG, stream);
				if (this.K == 0 || this.L == 0)
				{
					if (this.VG == ImGearTIFFCompression.JPEG || this.VG == ImGearTIFFCompression.JPEG_2)
					{
						// The offset is added to UH in SP's first seek, so the JPEG position is
						// taken relative to it.
						this.SP(stream, offset);
					}
				}
			}

			public void PP(ZSB settings, FH stream)
			{
				// With no COMPRESSION tag, VG comes from settings.U. The eight listed values map
				// to their TIFF codes; any other value goes through int, short and ushort and
				// keeps its low 16 bits, so 0x10005 gives 5.
				ImGearMetadataLeaf leaf = this.EP(ImGearTIFTagIDs.COMPRESSION);
				if (leaf == null)
				{
					this.VG = (settings.U == ImGearCompressions.NONE) ? ImGearTIFFCompression.Uncompressed
						: (settings.U == ImGearCompressions.CCITT_HUFFMAN) ? ImGearTIFFCompression.CCITT_1D
						: (settings.U == ImGearCompressions.CCITT_G3) ? ImGearTIFFCompression.GROUP_3
						: (settings.U == ImGearCompressions.CCITT_G4) ? ImGearTIFFCompression.GROUP_4
						: (settings.U == ImGearCompressions.LZW) ? ImGearTIFFCompression.LZW
						: (settings.U == ImGearCompressions.JPEG) ? ImGearTIFFCompression.JPEG
						: (settings.U == ImGearCompressions.PACKBITS) ? ImGearTIFFCompression.Packbits
						: (settings.U == ImGearCompressions.DEFLATE) ? ImGearTIFFCompression.Deflate
						: (ImGearTIFFCompression)(ushort)(short)(int)settings.U;
				}
				else
				{
					this.VG = (ImGearTIFFCompression)(int)GTB.GAB(leaf.Data);
				}
				// Runs before the EI switch and the bit-depth default below, both of which test
				// VG, so they see JPEG_2 if CheckNewStyleJpeg switches to it.
				if (this.VG == ImGearTIFFCompression.JPEG)
				{
					this.CheckNewStyleJpeg(stream);
				}
				// For GROUP_3, T4_OPTIONS values 0, 1, 4 and 5 pick distinct SSB members. A
				// missing tag counts as 0, and any other value gets SSB.B as 0 does. Compressions
				// outside the three CCITT cases leave EI unchanged.
				int group3Options = 0;
				leaf = this.EP(ImGearTIFTagIDs.T4_OPTIONS);
				if (leaf != null)
				{
					group3Options = GTB.FAB(leaf.Data);
				}
				switch (this.VG)
				{
				case ImGearTIFFCompression.CCITT_1D:
					this.EI = GTB.SSB.A;
					break;
				case ImGearTIFFCompression.GROUP_3:
					switch (group3Options)
					{
					case 0:
						this.EI = GTB.SSB.B;
						break;
					case 1:
						this.EI = GTB.SSB.D;
						break;
					case 4:
						this.EI = GTB.SSB.C;
						break;
					case 5:
						this.EI = GTB.SSB.E;
						break;
					default:
						this.EI = GTB.SSB.B;
						break;
					}
					break;
				case ImGearTIFFCompression.GROUP_4:
					this.EI = GTB.SSB.F;
					break;
				}
				// Reset so that a missing IMAGE_WIDTH or IMAGE_LENGTH tag leaves 0 rather than an
				// earlier value. Zero then throws error 19, except for JPEG and JPEG_2, whose size
				// SP can supply.
				this.K = 0;
				this.L = 0;
				leaf = this.EP(ImGearTIFTagIDs.IMAGE_WIDTH);
				if (leaf != null)
				{
					this.K = (int)GTB.GAB(leaf.Data);
				}
				leaf = this.EP(ImGearTIFTagIDs.IMAGE_LENGTH);
				if (leaf != null)
				{
					this.L = (int)GTB.GAB(leaf.Data);
				}
				if (this.K == 0 || this.L == 0)
				{
					if (this.VG != ImGearTIFFCompression.JPEG && this.VG != ImGearTIFFCompression.JPEG_2)
					{
						ImGearException.ThrowError((ImGearErrorCodes)19, "", this.K, this.L);
					}
				}
				// Tiling needs both tile tags; with only one, YH is not set and the strip path
				// below applies. A zero tile dimension throws error 20.
				if (this.EP(ImGearTIFTagIDs.TILE_WIDTH) != null)
				{
					if (this.EP(ImGearTIFTagIDs.TILE_LENGTH) != null)
					{
						this.YH = true;
						leaf = this.EP(ImGearTIFTagIDs.TILE_WIDTH);
						this.AI = (int)GTB.GAB(leaf.Data);
						leaf = this.EP(ImGearTIFTagIDs.TILE_LENGTH);
						this.BI = (int)GTB.GAB(leaf.Data);
						if (this.AI == 0 || this.BI == 0)
						{
							ImGearException.ThrowError((ImGearErrorCodes)20, "", this.K, this.L);
						}
					}
				}
				leaf = this.EP(ImGearTIFTagIDs.SAMPLES_PER_PIXEL);
				if (leaf != null)
				{
					this.QH = GTB.FAB(leaf.Data);
				}
				// A missing tag leaves QH as it was, and a zero becomes 1, so the arrays sized by
				// QH below have at least one element.
				if (this.QH == 0)
				{
					this.QH = 1;
				}
				leaf = this.EP(ImGearTIFTagIDs.BITS_PER_SAMPLE);
				if (leaf != null)
				{
					this.JE = GTB.HAB(leaf.Data);
				}
				// Without a usable BITS_PER_SAMPLE, the first entry defaults to 8 for JPEG and to
				// 1 otherwise. The remaining entries start at 0 and are filled by the loop below.
				if (this.JE == null)
				{
					this.JE = new int[this.QH];
					if (this.VG == ImGearTIFFCompression.JPEG)
					{
						this.JE[0] = 8;
					}
					else
					{
						this.JE[0] = 1;
					}
				}
				// Resizes to QH entries, truncating or padding with zeros: QH 3 with {8} gives
				// {8,0,0}, which the loop below turns into {8,8,8}.
				if (this.JE.GetLength(0) != this.QH)
				{
					int[] bitsPerSample = new int[this.QH];
					int copyCount = Math.Min(this.JE.GetLength(0), bitsPerSample.GetLength(0));
					for (int i = 0; i < copyCount; i++)
					{
						bitsPerSample[i] = this.JE[i];
					}
					for (int i = copyCount; i < bitsPerSample.GetLength(0); i++)
					{
						bitsPerSample[i] = 0;
					}
					this.JE = bitsPerSample;
				}
				if (this.JE[0] == 0)
				{
					this.JE[0] = 1;
				}
				// Any entry after the first that is 0 or above 256 copies the first entry.
				for (int i = 1; i < this.QH; i++)
				{
					if (this.JE[i] == 0 || this.JE[i] > 256)
					{
						this.JE[i] = this.JE[0];
					}
				}
				// PREDICTOR is read only for Deflate, DeflateObsolete and LZW: 2 gives RSB.B and
				// any other value RSB.A. Without the tag, FI is unchanged.
				if (this.VG == ImGearTIFFCompression.Deflate || this.VG == ImGearTIFFCompression.DeflateObsolete || this.VG == ImGearTIFFCompression.LZW)
				{
					leaf = this.EP(ImGearTIFTagIDs.PREDICTOR);
					if (leaf != null)
					{
						if (GTB.FAB(leaf.Data) == 2)
						{
							this.FI = GTB.RSB.B;
						}
						else
						{
							this.FI = GTB.RSB.A;
						}
					}
				}
				leaf = this.EP(ImGearTIFTagIDs.PHOTOMETRIC_INTERPRETATION);
				if (leaf != null)
				{
					this.RH = (ImGearPhotoInterpretations)((short)GTB.FAB(leaf.Data));
				}
				// An undefined RH is guessed from the compression and QH. Compressions not listed
				// here leave it undefined.
				if (!Enum.IsDefined(typeof(ImGearPhotoInterpretations), this.RH))
				{
					switch (this.VG)
					{
					case ImGearTIFFCompression.Uncompressed:
					case ImGearTIFFCompression.LZW:
					case ImGearTIFFCompression.Packbits:
						if (this.QH > 1)
						{
							this.RH = ImGearPhotoInterpretations.RGB;
						}
						else
						{
							this.RH = ImGearPhotoInterpretations.RGB_PALETTE;
						}
						break;
					case ImGearTIFFCompression.JPEG:
						if (this.QH > 1)
						{
							this.RH = ImGearPhotoInterpretations.RGB;
						}
						else
						{
							this.RH = ImGearPhotoInterpretations.MIN_IS_BLACK;
						}
						break;
					case ImGearTIFFCompression.CCITT_1D:
					case ImGearTIFFCompression.GROUP_3:
					case ImGearTIFFCompression.GROUP_4:
						this.RH = ImGearPhotoInterpretations.MIN_IS_WHITE;
						break;
					}
				}
				// SEPARATED with exactly three samples is treated as RGB, so it needs no fourth
				// channel.
				if (this.RH == ImGearPhotoInterpretations.SEPARATED && this.QH == 3)
				{
					this.RH = ImGearPhotoInterpretations.RGB;
				}
				// extraSamples is QH minus the channels the color model uses. RGB with 4 samples
				// gives 1 and SEPARATED with 5 gives 1, while RGB with 2 samples goes negative and
				// throws error 10.
				int extraSamples;
				switch (this.RH)
				{
				case ImGearPhotoInterpretations.SEPARATED:
					extraSamples = this.QH - 4;
					break;
				case ImGearPhotoInterpretations.RGB:
				case ImGearPhotoInterpretations.YCBCR:
				case ImGearPhotoInterpretations.CIELAB:
					extraSamples = this.QH - 3;
					break;
				case ImGearPhotoInterpretations.MIN_IS_WHITE:
				case ImGearPhotoInterpretations.MIN_IS_BLACK:
				case ImGearPhotoInterpretations.RGB_PALETTE:
					extraSamples = this.QH - 1;
					break;
				default:
					extraSamples = 0;
					break;
				}
				if (extraSamples < 0)
				{
					ImGearException.ThrowError((ImGearErrorCodes)10, KBC.B(4874), this.QH, (int)this.RH);
				}
				// ZH starts as {1 or 0 from settings.JB, 0, ...}. An EXTRA_SAMPLES tag then
				// overwrites at most extraSamples entries, so two extras and a one-value tag give
				// {tag[0], 0}.
				if (extraSamples > 0)
				{
					this.ZH = new short[extraSamples];
					this.ZH[0] = (short)(settings.JB ? 1 : 0);
					for (int i = 1; i < extraSamples; i++)
					{
						this.ZH[i] = 0;
					}
					leaf = this.EP(ImGearTIFTagIDs.EXTRA_SAMPLES);
					if (leaf != null)
					{
						short[] sampleTypes = GTB.IAB(leaf.Data);
						Array.Copy(sampleTypes, 0, this.ZH, 0, Math.Min(extraSamples, sampleTypes.Length));
					}
				}
				// The child with tag 4 of Photoshop resource 1007 is kept as raw bytes in GI. The
				// same child of resource 1006 is parsed by QP into HI.
				ImGearMetadataNode photoshopNode = this.FP(ImGearTIFTagIDs.PRIVATE__PHOTOSHOP);
				ImGearMetadataTree photoshopTree = photoshopNode as ImGearMetadataTree;
				if (photoshopTree != null)
				{
					ImGearMetadataTree resource = (ImGearMetadataTree)photoshopTree.Children.LookUp((ImGearPHOTOSHOPTagIDs)1007);
					if (resource != null)
					{
						leaf = resource.Children.L((ImGearPHOTOSHOPTagIDs)4);
						if (leaf != null)
						{
							this.GI = (byte[])leaf.Data;
						}
					}
					resource = (ImGearMetadataTree)photoshopTree.Children.LookUp((ImGearPHOTOSHOPTagIDs)1006);
					if (resource != null)
					{
						leaf = resource.Children.L((ImGearPHOTOSHOPTagIDs)4);
						if (leaf != null)
						{
							this.HI = GTB.WSB.QP((byte[])leaf.Data);
						}
					}
				}
				// FILL_ORDER is accepted as ushort or short. Any value other than OSB.A or OSB.B
				// is replaced by OSB.B for GROUP_3 and by OSB.A otherwise.
				this.WH = GTB.OSB.A;
				leaf = this.EP(ImGearTIFTagIDs.FILL_ORDER);
				if (leaf != null && leaf.Data != null)
				{
					if (leaf.Data is ushort)
					{
						this.WH = (GTB.OSB)((ushort)leaf.Data);
					}
					else if (leaf.Data is short)
					{
						this.WH = (GTB.OSB)((ushort)((short)leaf.Data));
					}
				}
				if (this.WH != GTB.OSB.A && this.WH != GTB.OSB.B)
				{
					if (this.VG == ImGearTIFFCompression.GROUP_3)
					{
						this.WH = GTB.OSB.B;
					}
					else
					{
						this.WH = GTB.OSB.A;
					}
				}
				// PLANAR_CONFIGURATION is honored only when QH > 1; single-sample images keep
				// LSB.B.
				this.VH = GTB.LSB.B;
				leaf = this.EP(ImGearTIFTagIDs.PLANAR_CONFIGURATION);
				if (this.QH > 1 && leaf != null)
				{
					this.VH = (GTB.LSB)((ushort)GTB.FAB(leaf.Data));
				}
				// Palettes are built only when the first depth is 8 or less. Both MIN_IS grayscale
				// models use GP.J; other models need a COLORMAP.
				if (this.JE[0] <= 8)
				{
					if (this.RH == ImGearPhotoInterpretations.MIN_IS_WHITE || this.RH == ImGearPhotoInterpretations.MIN_IS_BLACK)
					{
						this.YL = global::A.GP.J(this.JE[0]);
					}
					else
					{
						leaf = this.EP(ImGearTIFTagIDs.COLORMAP);
						if (leaf != null)
						{
							int paletteSize = EL.C(this.JE[0]);
							this.YL = new ImGearRGBQuad[paletteSize];
							if (paletteSize > 0 && leaf.Data is short[])
							{
								short[] colorMap = (short[])leaf.Data;
								// The COLORMAP holds all reds, then all greens, then all blues.
								// Green therefore starts at a third of the full length and blue at
								// two thirds, even when entryCount is clamped: 768 values give 256
								// entries with green at 256 and blue at 512.
								int valueCount = colorMap.GetLength(0);
								int entryCount = valueCount / 3;
								if (entryCount > paletteSize)
								{
									ImGearWarning.D((ImGearErrorCodes)10, KBC.B(4989));
									entryCount = paletteSize;
									valueCount = entryCount * 3;
								}
								// If any scanned value, read unsigned, exceeds 255, the map is
								// taken as 16-bit and each high byte is kept (0xFF00 gives 255).
								// Otherwise each low byte is used as is.
								bool isSixteenBit = false;
								int redIndex = 0;
								int greenIndex = colorMap.GetLength(0) / 3;
								int blueIndex = greenIndex * 2;
								for (int i = 0; i < valueCount; i++)
								{
									if ((ushort)colorMap[i] > 255)
									{
										isSixteenBit = true;
										break;
									}
								}
								if (isSixteenBit)
								{
									for (int i = 0; i < entryCount; i++)
									{
										this.YL[i].Red = (byte)(colorMap[redIndex++] >> 8);
										this.YL[i].Green = (byte)(colorMap[greenIndex++] >> 8);
										this.YL[i].Blue = (byte)(colorMap[blueIndex++] >> 8);
									}
								}
								else
								{
									for (int i = 0; i < entryCount; i++)
									{
										this.YL[i].Red = (byte)colorMap[redIndex++];
										this.YL[i].Green = (byte)colorMap[greenIndex++];
										this.YL[i].Blue = (byte)colorMap[blueIndex++];
									}
								}
							}
						}
					}
				}
				// In FIX mode an existing palette becomes pure black and white while keeping which
				// entry was darker by RGB sum. Entry 0 at (10,10,10) and entry 1 at (200,200,200)
				// make entry 0 black and entry 1 white. KEEP_AS_IS and LEGACY only fill a missing
				// palette.
				if (this.JE[0] == 1 && this.RH == ImGearPhotoInterpretations.RGB_PALETTE)
				{
					ImGearTIFFBitonalPaletteMode paletteMode = settings.KB;
					if (paletteMode == ImGearTIFFBitonalPaletteMode.FIX)
					{
						if (this.YL == null)
						{
							this.YL = global::A.GP.J(this.JE[0]);
						}
						else if (this.YL[0].Red + this.YL[0].Green + this.YL[0].Blue < this.YL[1].Red + this.YL[1].Green + this.YL[1].Blue)
						{
							this.YL[0].Red = this.YL[0].Green = this.YL[0].Blue = 0;
							this.YL[1].Red = this.YL[1].Green = this.YL[1].Blue = 255;
						}
						else
						{
							this.YL[0].Red = this.YL[0].Green = this.YL[0].Blue = 255;
							this.YL[1].Red = this.YL[1].Green = this.YL[1].Blue = 0;
						}
					}
					else if (paletteMode == ImGearTIFFBitonalPaletteMode.KEEP_AS_IS)
					{
						if (this.YL == null)
						{
							this.YL = new ImGearRGBQuad[1 << this.JE[0]];
							for (int i = 0; i < this.YL.Length; i++)
							{
								this.YL[i].Red = this.YL[i].Green = this.YL[i].Blue = 0;
							}
						}
					}
					else if (paletteMode == ImGearTIFFBitonalPaletteMode.LEGACY && this.YL == null)
					{
						this.YL = global::A.GP.J(this.JE[0]);
					}
				}
				// UH, from JPEG_INTERCHANGE_FORMAT, is the position SP seeks to, and it also
				// serves as a fallback offset below.
				this.KB = GTB.JBB(this.WL);
				leaf = this.EP(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT);
				if (leaf != null)
				{
					this.UH = GTB.FAB(leaf.Data);
				}
				// TILE_OFFSETS is preferred over STRIP_OFFSETS. With neither tag, GH holds one
				// offset: UH, or CI when UH is 0.
				leaf = this.EP(ImGearTIFTagIDs.TILE_OFFSETS);
				if (leaf == null)
				{
					leaf = this.EP(ImGearTIFTagIDs.STRIP_OFFSETS);
				}
				if (leaf != null)
				{
					this.GH = GTB.HAB(leaf.Data);
				}
				else
				{
					this.GH = new int[1];
					if (this.UH != 0)
					{
						this.GH[0] = this.UH;
					}
					else
					{
						this.GH[0] = this.CI;
					}
				}
				leaf = this.EP(ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT_LENGTH);
				// A single offset with a JPEG_INTERCHANGE_FORMAT_LENGTH tag takes that length as
				// its count. Otherwise STRIP_BYTE_COUNTS is preferred over TILE_BYTE_COUNTS, and
				// counts whose length differs from GH are dropped to null.
				if (this.GH.Length == 1 && leaf != null)
				{
					this.TH = new int[1];
					this.TH[0] = GTB.FAB(leaf.Data);
				}
				else
				{
					leaf = this.EP(ImGearTIFTagIDs.STRIP_BYTE_COUNTS);
					if (leaf == null)
					{
						leaf = this.EP(ImGearTIFTagIDs.TILE_BYTE_COUNTS);
					}
					if (leaf != null)
					{
						this.TH = GTB.HAB(leaf.Data);
						if (this.TH.GetLength(0) != this.GH.GetLength(0))
						{
							this.TH = null;
						}
					}
				}
				if (!this.YH)
				{
					// A zero ROWS_PER_STRIP becomes 1, is raised to L divided by the offset count,
					// and is capped at L. With L 100, 4 offsets and a tag of 8, SH is
					// max(8,25)=25. Tiled images use BI instead.
					leaf = this.EP(ImGearTIFTagIDs.ROWS_PER_STRIP);
					if (leaf != null)
					{
						this.SH = GTB.FAB(leaf.Data);
						if (this.SH == 0)
						{
							this.SH = 1;
						}
						this.SH = Math.Max(this.SH, this.L / this.GH.GetLength(0));
						this.SH = Math.Min(this.SH, this.L);
					}
					else
					{
						this.SH = this.L;
					}
				}
				else
				{
					this.SH = this.BI;
				}
				leaf = this.EP(ImGearTIFTagIDs.ORIENTATION);
				if (leaf != null)
				{
					this.XE = (ImGearOrientationModes)(int)GTB.GAB(leaf.Data);
				}
				leaf = this.EP(ImGearTIFTagIDs.SOFTWARE);
				if (leaf != null)
				{
					if (leaf.Data is string)
					{
						string software = leaf.Data as string;
						// Prefix match: XH is set when SOFTWARE begins with JI or KI.
						if (string.Compare(software, 0, GTB.WSB.JI, 0, GTB.WSB.JI.Length) == 0 || string.Compare(software, 0, GTB.WSB.KI, 0, GTB.WSB.KI.Length) == 0)
						{
							this.XH = true;
						}
					}
				}
				// LSB.A with several samples but only one offset is switched to LSB.B.
				if (this.VH == GTB.LSB.A)
				{
					if (this.QH > 1)
					{
						if (this.GH.GetLength(0) == 1)
						{
							this.VH = GTB.LSB.B;
						}
					}
				}
			}

			/// <summary>
			/// Reads entries of a length byte followed by that many bytes, each widened to a char,
			/// so {2,'A','B',0,1,'C'} gives {"AB","C"}. A zero length adds nothing. A length
			/// running past the end is skipped, and the bytes after it are read as further lengths.
			/// BN.K is asked for an array one longer, and each text goes in its last slot.
			/// </summary>
			public static string[] QP(byte[] data)
			{
				string[] names = new string[0];
				int position = 0;
				while (position < data.Length)
				{
					string text = string.Empty;
					int length = (int)data[position];
					position++;
					if (length != 0 && position + length <= data.Length)
					{
						for (int i = 0; i < length; i++)
						{
							text += (char)data[position];
							position++;
						}
						names = (string[])BN.K(names, names.Length + 1);
						names[names.Length - 1] = text;
					}
				}
				return names;
			}

			/// <summary>The names as QP reads them: each a length byte and that many characters.</summary>
			public static byte[] YP(string[] names)
			{
				// A null array gives an empty result. Characters keep only their low 8 bits. An
				// empty name writes a lone zero, which QP reads as no entry.
				System.IO.MemoryStream data = new System.IO.MemoryStream();
				if (names != null)
				{
					foreach (string name in names)
					{
						int length = System.Math.Min(name.Length, 255);
						data.WriteByte((byte)length);
						for (int i = 0; i < length; i++)
						{
							data.WriteByte((byte)name[i]);
						}
					}
				}
				return data.ToArray();
			}

			/// <summary>
			/// Each entry is a count read with ZY.G, after which the position moves 4 bytes,
			/// followed by that many characters read with ZY.C, 2 bytes each. Parsing stops at a
			/// negative count or one needing more bytes than remain: with 10 bytes left, a count of
			/// at most 5 passes.
			/// </summary>
			public static string[] RP(byte[] data)
			{
				string[] names = new string[0];
				int position = 0;
				while (position + 4 <= data.Length)
				{
					string text = string.Empty;
					int length = ZY.G(data, position, (XY)1);
					position += 4;
					if (length < 0 || length > (data.Length - position) / 2)
					{
						break;
					}
					for (int i = 0; i < length; i++)
					{
						text += (char)ZY.C(data, position, (XY)1);
						position += 2;
					}
					names = (string[])BN.K(names, names.Length + 1);
					names[names.Length - 1] = text;
				}
				return names;
			}

			internal void SP(FH stream, int offset)
			{
				// Parsing happens only when UH is nonzero, but the zero-size check at the end runs
				// either way. FC is set to (XY)1 and is not restored here.
				if (this.UH != 0)
				{
					PZB pZB = new PZB();
					PZB.HZB hZB = null;
					stream.SB((long)(this.UH + offset), 0);
					PZB.BYB bYB = new PZB.BYB();
					stream.FC = (XY)1;
					AYB aYB = (AYB)((ushort)stream.HC());
					// When the value read by HC is AYB.A, the stream moves by -2 with mode (EZ)1
					// before V parses. Otherwise V parses at the first strip offset, and a missing
					// STRIP_OFFSETS tag throws error 10.
					if (aYB == AYB.A)
					{
						stream.SB(-2L, (EZ)1);
						hZB = pZB.V(stream, bYB);
					}
					else
					{
						int stripOffset = 0;
						ImGearMetadataLeaf imGearMetadataLeaf = this.EP(ImGearTIFTagIDs.STRIP_OFFSETS);
						if (imGearMetadataLeaf != null)
						{
							if (imGearMetadataLeaf.Data is Array)
							{
								stripOffset = GTB.HAB(imGearMetadataLeaf.Data)[0];
							}
							else
							{
								stripOffset = GTB.FAB(imGearMetadataLeaf.Data);
							}
							stream.SB((long)stripOffset, 0);
							hZB = pZB.V(stream, bYB);
						}
						else
						{
							ImGearException.ThrowError((ImGearErrorCodes)10, KBC.B(5135));
						}
					}
					// K and L are taken from the parsed header and SH defaults to L. RH changes
					// only for the four listed DYB cases. All QH entries of JE get the same depth,
					// a.D.
					if (hZB != null && hZB.A != null)
					{
						PZB.HYB a = hZB.A;
						this.K = a.F;
						this.L = a.E;
						if (this.SH == 0)
						{
							this.SH = this.L;
						}
						a.XC(hZB);
						switch (a.I)
						{
						case PZB.DYB.H:
							this.RH = ImGearPhotoInterpretations.MIN_IS_BLACK;
							break;
						case PZB.DYB.D:
						case PZB.DYB.E:
							this.RH = ImGearPhotoInterpretations.RGB;
							break;
						case PZB.DYB.F:
							this.RH = ImGearPhotoInterpretations.SEPARATED;
							break;
						case PZB.DYB.C:
							this.RH = ImGearPhotoInterpretations.YCBCR;
							break;
						}
						this.QH = a.G;
						this.JE = new int[this.QH];
						for (int i = 0; i < a.G; i++)
						{
							this.JE[i] = a.D;
						}
					}
				}
				if (this.K == 0 || this.L == 0)
				{
					ImGearException.ThrowError((ImGearErrorCodes)19, "", this.K, this.L);
				}
			}

			/// <summary>
			/// UNKNOWN maps like NONE, and both G3 variants give GROUP_3. JPEG becomes JPEG_2 when
			/// settings.Z is set or a three-color strip or tile mode is chosen. Unlisted values
			/// throw error 15.
			/// </summary>
			public ImGearTIFFCompression TP(ImGearCompressions compression, ZSB settings)
			{
				ImGearTIFFCompression result = ImGearTIFFCompression.Uncompressed;
				switch (compression)
				{
				case ImGearCompressions.UNKNOWN:
				case ImGearCompressions.NONE:
					result = ImGearTIFFCompression.Uncompressed;
					break;
				case ImGearCompressions.CCITT_HUFFMAN:
					result = ImGearTIFFCompression.CCITT_1D;
					break;
				case ImGearCompressions.CCITT_G3:
				case ImGearCompressions.CCITT_G3_2D:
					result = ImGearTIFFCompression.GROUP_3;
					break;
				case ImGearCompressions.CCITT_G4:
					result = ImGearTIFFCompression.GROUP_4;
					break;
				case ImGearCompressions.LZW:
					result = ImGearTIFFCompression.LZW;
					break;
				case ImGearCompressions.JPEG:
					if (settings.Z || settings.R == ImGearStripModes.THREE_COLOR_STRIP || settings.R == ImGearStripModes.THREE_COLOR_TILE)
					{
						result = ImGearTIFFCompression.JPEG_2;
					}
					else
					{
						result = ImGearTIFFCompression.JPEG;
					}
					break;
				case ImGearCompressions.PACKBITS:
					result = ImGearTIFFCompression.Packbits;
					break;
				case ImGearCompressions.DEFLATE:
					result = ImGearTIFFCompression.Deflate;
					break;
				default:
					ImGearException.ThrowError((ImGearErrorCodes)15);
					break;
				}
				return result;
			}
		}
	}
}
