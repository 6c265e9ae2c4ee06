/*
 * Identifies a supported camera model from a file's TIFF metadata and builds a read page for it.
 * OO takes metadata from info or parses the stream as TIFF, then calls DetectCamera to match the
 * Model string against a table and check each model group's tag values. It then fills a
 * SonyReadPage through ReadTags (orientation, dimensions, sub-IFD, private data), adjusts sizes
 * and bit depth per group, and sets the crop and the optional DNG metadata. RO decodes that page
 * through the base codec. Writing is delegated to the TIFF filter through TiffPageContext, created
 * by WO and then used by YO and XO.
 */
using System;
using IG = ImageGear.Core;
using System.Collections.Generic;
using ImageGear.Core;
using A;
using ImageGear.Formats;

namespace ImageGear.Formats.CameraRaw
{
	internal partial class RawSony : CameraRawCodec
	{
		public RawSony()
		{
			InitializeFormat();
		}

		private void InitializeFormat()
		{
            A = ImGearFormats.CameraRaw;
            B = "Sony";
			C = ImGearConstantStrings.FormatSonyRAW;
			D = ImGearConstantStrings.ExtensionsSonyRAW;
		}

		/// <summary>
		/// Retrieves LUP table of all supported cameras
		/// </summary>
		/// <returns></returns>
		private TMB[] GetSupportedCameras()
		{
			// The table is built anew on every call, and a new lookup object is made from it each
			// time DetectCamera runs.
			TMB[] cameras =
			  {
				new TMB(
					"DSLR-A100", "",
					CameraModelIDs.SONY_DSLR_A100,
					12, MMB.B,
					0, 0, 2608, 3881, 0, 0,
					0, 0, 0, -0.50),
				new TMB(
					"DSLR-A200", "",
					CameraModelIDs.SONY_DSLR_A200,
					12, MMB.B,
					0, 0, 2608, 3881, 0, 0,
					0, 0, 0, 0.00),
				new TMB(
					"DSLR-A230", "",
					CameraModelIDs.SONY_DSLR_A230,
					12, MMB.B,
					0, 0, 2608, 3881, 0, 0,
					0, 0, 0, 0.00),
				new TMB(
					"DSLR-A300", "",
					CameraModelIDs.SONY_DSLR_A300,
					12, MMB.B,
					0, 0, 2608, 3881, 0, 0,
					0, 0, 0, 0.50),
				new TMB(
					"DSLR-A330", "",
					CameraModelIDs.SONY_DSLR_A330,
					12, MMB.B,
					0, 0, 2608, 3881, 0, 0,
					0, 0, 0, 0.00),
				new TMB(
					"DSLR-A350", "",
					CameraModelIDs.SONY_DSLR_A350,
					12, MMB.D,
					0, 0, 3072, 4600, 0, 0,
					0, 0, 0, 0.00),
				new TMB(
					"DSLR-A550", "",
					CameraModelIDs.SONY_DSLR_A550,
					0, MMB.D,
					0, 0, 0, 0, 0, 0,
					0x100, 0, 16300, 0.35),
				new TMB(
					"DSLR-A700", "",
					CameraModelIDs.SONY_DSLR_A700,
					0, MMB.D,
					0, 0, 0, 0, 0, 0,
					0x100, 0, 8192, 0.75),
				new TMB(
					"DSLR-A900", "",
					CameraModelIDs.SONY_DSLR_A900,
					0, MMB.D,
					0, 0, 0, 0, 0, 0,
					0x100, 0, 8192, -0.35),
				new TMB(
					"NEX-3", "",
					CameraModelIDs.SONY_NEX_3,
					0, MMB.D,
					0, 0, 0, 0, 0, 0,
					0x100, 0, 8150, 0.35),
				new TMB(
					"NEX-5", "",
					CameraModelIDs.SONY_NEX_5,
					0, MMB.D,
					0, 0, 0, 0, 0, 0,
					0x100, 0, 8150, 0.35),
				new TMB(
					"DSC-R1", "",
					CameraModelIDs.SONY_DSC_R1,
					16, MMB.B,
					0, 3925, 2608, 3984, 0, 0,
					0x200, 0, 16383, 0.0),
				new TMB(
					"DSC-F828", "",
					CameraModelIDs.SONY_DSC_F828,
					14, MMB.G,
					2460, 3288,2460, 3360, 0, 5,
					0, 0xd27c0, 0, -0.25),
				new TMB(
					"DSC-V3", "",
					CameraModelIDs.SONY_DSC_V3,
					14, MMB.D,
					0, 3109, 0, 0, 0, 59,
					0, 0xc03c0, 0, -0.50)
			  };

			return cameras;
		}

		/// <summary>
		/// Retrieves type of camera is given file if supported by the format
		/// </summary>
		/// <param name="tree">Metadata tree</param>
		/// <returns></returns>
		private TMB DetectCamera(ImGearMetadataTree tree)
		{
			// Stays the fallback UMB.B unless one of the group checks below returns the matched
			// row; IsSupported counts any result whose C is UNKNOWN as unsupported.
			TMB result = UMB.B;

			ImGearMetadataLeaf leaf;
			String make = "";
			String model = "";
			int width = 0;
			int height = 0;
			int byteCount = 0;
			int photometric = 0;
			int[] bitsPerSample = null;
			int samplesPerPixel = 0;

			ImGearMetadataTree linkedTree = null;

			UMB models = new UMB(GetSupportedCameras());

			// Tags left absent keep their zero, empty or null defaults, so a later check such as
			// samplesPerPixel == 0 passes either for a missing tag or for a stored 0.
			leaf = CX(tree, 256);
			if (leaf != null) { width = GTB.FAB(leaf.Data); }

			leaf = CX(tree, 257);
			if (leaf != null) { height = GTB.FAB(leaf.Data); }

			leaf = CX(tree, 279);
			if (leaf != null) { byteCount = GTB.FAB(leaf.Data); }

			leaf = CX(tree, 271);
			if (leaf != null && leaf.Data is string) { make = (string)leaf.Data; }

			leaf = CX(tree, 272);
			if (leaf != null && leaf.Data is string) { model = (string)leaf.Data; }

			leaf = CX(tree, 262);
			if (leaf != null) { photometric = GTB.FAB(leaf.Data); }

			leaf = CX(tree, 258);
			if (leaf != null && leaf.Data is Array) { bitsPerSample = GTB.HAB(leaf.Data); }

			leaf = CX(tree, 277);
			if (leaf != null) { samplesPerPixel = GTB.FAB(leaf.Data); }

			// The row is chosen only by the Model string; the Make string and the other tag values
			// are checked afterwards, group by group.
			TMB camera = models.C(model);
			linkedTree = DX(tree);

			// For this five-ID group, width, height, photometric and samplesPerPixel are replaced
			// by the values in the tree under tag 330, when that child is a tree; byteCount and
			// bitsPerSample keep their IFD0 values.
			if (camera.C == CameraModelIDs.SONY_DSLR_A700 ||
				camera.C == CameraModelIDs.SONY_DSLR_A550 ||
				camera.C == CameraModelIDs.SONY_DSLR_A900 ||
				camera.C == CameraModelIDs.SONY_NEX_3 ||
				camera.C == CameraModelIDs.SONY_NEX_5)
			{
				IG.ImGearMetadataNode subNode = tree.Children.LookUp(330);

				if (subNode is IG.ImGearMetadataTree)
				{
					IG.ImGearMetadataTree subIfd = subNode as IG.ImGearMetadataTree;
					
					leaf = CX(subIfd, 256);
					if (leaf != null) { width = GTB.FAB(leaf.Data); }

					leaf = CX(subIfd, 257);
					if (leaf != null) { height = GTB.FAB(leaf.Data); }

					leaf = CX(subIfd, 262);
					if (leaf != null) { photometric = GTB.FAB(leaf.Data); }

					leaf = CX(subIfd, 277);
					if (leaf != null) { samplesPerPixel = GTB.FAB(leaf.Data); }
				}
			}


			if (camera.C != CameraModelIDs.UNKNOWN)
			{
				// Needs three 14-bit samples and a strip byte count of exactly two bytes per
				// pixel; for example, 3288 × 2460 gives 8,088,480 pixels and requires byteCount
				// 16,176,960. If any condition fails, control falls through to checks that cannot
				// match these IDs and ends at UMB.B.
				if (camera.C == CameraModelIDs.SONY_DSC_F828 ||
					camera.C == CameraModelIDs.SONY_DSC_V3)			// DSC-F828 and DSC-V3
					if (make.IndexOf("SONY") == 0 &&
						photometric == 2 &&
						bitsPerSample != null &&
						bitsPerSample.Length == 3 &&
						bitsPerSample[0] == 14 &&
						samplesPerPixel == 3 &&
						linkedTree != null &&
						byteCount == width * height * 2)
					{
						return camera;
					}

				// Requires a linked tree from DX, and photometric and samples-per-pixel both 0.
				if (camera.C == CameraModelIDs.SONY_DSC_R1)			// DSC-R1
					if (make.IndexOf("SONY") == 0 &&
						photometric == 0 &&
						samplesPerPixel == 0 &&
						linkedTree != null) { return camera; }

				if (camera.C == CameraModelIDs.SONY_DSLR_A100 ||
					camera.C == CameraModelIDs.SONY_DSLR_A200 ||
					camera.C == CameraModelIDs.SONY_DSLR_A230 ||
					camera.C == CameraModelIDs.SONY_DSLR_A300 ||
					camera.C == CameraModelIDs.SONY_DSLR_A330 ||
					camera.C == CameraModelIDs.SONY_DSLR_A350)		// DSLR-AXXX
				if (make.IndexOf("SONY") == 0 && photometric == 0 && samplesPerPixel == 0) { return camera; }

				if (camera.C == CameraModelIDs.SONY_DSLR_A700 ||
					camera.C == CameraModelIDs.SONY_DSLR_A550 ||
					camera.C == CameraModelIDs.SONY_DSLR_A900 ||
					camera.C == CameraModelIDs.SONY_NEX_3 ||
					camera.C == CameraModelIDs.SONY_NEX_5)
					if (make.IndexOf("SONY") == 0 && photometric == -32733 && samplesPerPixel == 1 && width != 0 && height != 0)
				{ return camera; }

				result = UMB.B;
			}

			return result;

		}

		override public HY OO(
            FH stream,
			int pageIndex,
            bool loadMetadata,
			CY options, DY info, ImGearLoadOptions loadOptions)
		{
			ImGearMetadataTree tree = null;

			// Metadata already parsed into info is reused; the stream is parsed as TIFF from
			// offset 0 only when none is present.
			if (info.A != null) { tree = (ImGearMetadataTree)info.A.Child; }
			if (tree == null)
			{
				GTB tiffFilter =
					(GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
                tree = tiffFilter.MAB(stream, 0);
			}

			if (tree == null) { ImGearException.ThrowError(
							 ImGearErrorCodes.UNSUPPORTED_FORMAT, "TIFF"); }

			SonyReadPage page = new SonyReadPage();

			// The camera must be set before ReadTags, because ReadTags chooses by TE.C whether to
			// read the sub-IFD and the private data.
			page.TE = DetectCamera(tree);
			page.ReadTags(tree, stream);

			// For the six-ID DSLR group, the values ReadTags took from tags 256 and 257 are
			// cleared before YM runs.
			if (page.TE.C == CameraModelIDs.SONY_DSLR_A100 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A200 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A230 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A300 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A330 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A350) { page.FE = page.GE = 0; }
			page.YM();

			if (page.TE.C == CameraModelIDs.SONY_DSLR_A700 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A550 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A900 ||
				page.TE.C == CameraModelIDs.SONY_NEX_3 ||
				page.TE.C == CameraModelIDs.SONY_NEX_5)
			{
				// Derives bits per pixel from the bytes after LE: with GE 6000 and FE 4000,
				// 24,000,000 bytes gives 24,000,000 * 8 / 6000 / 4000 = 8. Integer division
				// truncates, so 36,000,000 bytes gives 12, which is not 8, and SE and QE[0] are
				// then halved.
				page.JE = (int)(stream.QB - page.LE) * 8 / page.GE / page.FE;
				if (page.JE != 8)
				{
					page.SE   >>= 1;
					page.QE[0] >>= 1;
				}
			}

			// Fallback for pages without a sub-IFD tree, where ReadSubIfd never set DE and EE.
			if (page.DE == 0) { page.DE = page.FE; }
			if (page.EE == 0) { page.EE = page.GE; }

			page.SetCropRectangle();

            if (loadMetadata) 
            {
                // The clone keeps the DNG tree from sharing nodes with the source tree, which may
                // belong to info.
                page.CreateDngTree((ImGearMetadataTree)((ImGearMetadataNode)tree).Clone());
            }

			// The options must be a WMB; any other CY type throws InvalidCastException here.
			WMB readOptions = (WMB)options;

            page.UE = readOptions.J;
            page.VE = readOptions.K;
            page.WE = readOptions.L;               
 
			return page;
		}

		override public ImGearRasterPage RO(HY readPage)
		{
			SonyReadPage page = (SonyReadPage)readPage;
			// JE is set to 12 only for the base decode, then set back, so the page keeps the value
			// computed in OO.
			int bitDepth = page.JE;
			
			if (page.TE.C == CameraModelIDs.SONY_DSLR_A700 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A550 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A900 ||
				page.TE.C == CameraModelIDs.SONY_NEX_3 ||
				page.TE.C == CameraModelIDs.SONY_NEX_5) { page.JE = 12; }

			ImGearRasterPage rasterPage = (ImGearRasterPage)base.RO(page);
			page.JE = bitDepth;

			rasterPage.Orientation = new ImGearOrientation(
				(readPage as SonyReadPage).OrientationMode);

			return rasterPage;

		}

		private bool IsSupported(ImGearMetadataTree tree)
		{
			return !(this.DetectCamera(tree).C == CameraModelIDs.UNKNOWN);

		}

		override public bool GO(FH stream, ref DY info)
		{
			if (info.A != null &&
				info.A.Format == ImGearMetadataFormats.TIFF)
			{
				// Cached TIFF metadata is checked directly, without reading the stream.
				return IsSupported((ImGearMetadataTree)info.A.Child);
			}

			ImGearMetadataTree tree = FX(stream, ref info);

			if (tree != null) { return IsSupported(tree); }

			return false;
		}

		override public IY WO(FH stream, int pageIndex, bool saveMetadata, CY options)
		{
			// Loads TIFF page 0 from the stream at once, so YO and XO work on an already opened
			// page.
			TiffPageContext context = new TiffPageContext(stream);
			return context;
		}

		override public ImGearRasterPage YO(IY pageContext)
		{
			TiffPageContext context = (TiffPageContext)pageContext;
			return context.TiffFilter.RO(context.TiffPage);
		}

		override public void XO(ImGearRasterPage page, FH stream, IY pageContext)
		{
			TiffPageContext context = (TiffPageContext)pageContext;
			context.TiffFilter.QO(page, stream, context.TiffPage);
		}

		override public CY MO()
		{
			WMB options = (WMB)base.MO();

			return options;
		}

		override public int TN(FH stream, CY options)
		{
			// Always reports one page, whatever the stream or options.
			return 1;
		}

		override public void QO(ImGearRasterPage page, FH stream, HY readPage)
		{
			base.QO(page, stream, readPage);
		}

		override public FX DP(ImGearRasterPage page, CY options,
			ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag) { return null; }

		override public void BP(ImGearRasterPage page, FH stream, int pageIndex,
			ImGearCompressions compression, ImGearSavingModes savingMode,
			ImGearSaveOptions saveOptions, CY options) { }

		// INTERNAL CLASSES

		private enum Sr2TagIds
		{
			
			SubIfdOffset       = 0x7200,
			SubIfdLength       = 0x7201,
			SubIfdKey          = 0x7221,
			WhiteBalanceLevels = 0x7303

		}

		/// <summary>
		/// Holds the per-file state that ReadTags, ReadSubIfd and ReadPrivateData fill in: the
		/// decryptor built from the key tag, a six-point curve and the TIFF orientation, together
		/// with the base page fields.
		/// </summary>
		internal class SonyReadPage : VMB
		{
			public Sr2Decryptor		Decryptor;
			public short[]	Curve;
			public ImGearOrientationModes OrientationMode = ImGearOrientationModes.TopLeft;

			public SonyReadPage()
			{

			}

			#region Old IFD

			/// <summary>
			/// Parses a TIFF directory at the stream's current position. If it has both an offset
			/// and a length tag, that block is read, decrypted, parsed as its own directory, and a
			/// clone of it is added to the returned tree.
			/// </summary>
			private ImGearMetadataTree ReadSr2Tree(FH stream)
			{
				int offset = (int)stream.PB;

				GTB.YSB reader = new GTB.YSB(offset, ImGearMetadataFormats.TIFF);

				reader.M(stream);
				ImGearMetadataTree tree = reader.S(stream);

				ImGearMetadataLeaf leaf = CX(tree, (int)Sr2TagIds.SubIfdKey);
				if (leaf != null)
				{
					// Decryptor is created only when the key tag exists; the decryption below uses
					// it.
					Decryptor = new Sr2Decryptor(global::A.BN.E(1, (byte[])leaf.Data, 0, XY.A)[0]);
				}

				int subIfdOffset = 0;
				int subIfdLength = 0;
				leaf = CX(tree, (int)Sr2TagIds.SubIfdOffset);
				if (leaf != null)	{ subIfdOffset = GTB.FAB(leaf.Data); }

				leaf = CX(tree, (int)Sr2TagIds.SubIfdLength);
				if (leaf != null)	{ subIfdLength = GTB.FAB(leaf.Data); }

				if (subIfdOffset > 0 && subIfdLength > 0)
				{
					long position = stream.SB(subIfdOffset, EZ.A);

					byte[] data = stream.PC(subIfdLength);
					// The count passed is in four-byte units: for example, a length of 1000 bytes
					// gives 250.
					Decryptor.Decrypt(ref data, subIfdLength / 4, true);

					FH subStream = FH.CC(data, 0, subIfdLength, XY.A);
					// The sub-stream gets the FC setting of the file stream, so both are read the
					// same way.
					subStream.FC = stream.FC;

					// The decrypted block starts at index 0 of subStream although it came from
					// subIfdOffset in the file, so this reader gets -subIfdOffset where the outer
					// reader got its start position.
					GTB.YSB subReader = new GTB.YSB(-subIfdOffset, ImGearMetadataFormats.TIFF);

					subReader.M(subStream);
					ImGearMetadataTree subTree = subReader.S(subStream);

					leaf = CX(subTree, (int)Sr2TagIds.WhiteBalanceLevels);

					int[] levels = leaf != null ? GTB.HAB(leaf.Data) : null;

					if (levels != null && levels.Length >= 4)
					{
						PE = new double[4];

						for (int i = 0; i < 4; i++)
						{
							// Swaps only the first two entries: i = 0 goes to PE[1], i = 1 to
							// PE[0], and i = 2 and 3 keep their places. So levels {a, b, c, d}
							// become {b, a, c, d}.
							PE[i ^ (i < 2 ? 1 : 0)] = levels[i];
						}

						PE = (double[])global::A.BN.K(PE, 3);

					}

					int index = tree.Children.Add(
						(ImGearMetadataNode)((ImGearMetadataNode)subTree).Clone());
				}

				// An empty directory yields null, which the caller treats as having no private
				// data.
				return tree.Children.Count > 0 ? tree : null;
			}


			private void ReadPrivateData(ImGearMetadataTree tree, FH stream)
			{
				ImGearMetadataLeaf leaf = CX(tree, 0xC634);

				if (leaf != null)
				{
					int offset = global::A.BN.E(1, (byte[])leaf.Data, 0, XY.A)[0];
					long position = stream.SB(offset, EZ.A);

					// For this model, the data at the offset is parsed as a maker note, and its
					// first three PE values are copied; the encrypted-directory path is not used.
					if (this.TE.C == CameraModelIDs.SONY_DSLR_A100)
					{
						// Decipher IFD

						KQB.HQB  makerNote = new KQB.HQB();
						makerNote.EO(stream, stream.PB);

						if (makerNote.PE != null)
						{
							this.PE = new double[3];
							Array.Copy(makerNote.PE, 0, PE, 0, 3);
						}
						return;
					}
					else
					{
						ImGearMetadataTree sr2Tree = ReadSr2Tree(stream);

						if (sr2Tree != null)
						{
							if (sr2Tree.Children.Count > 0)
							{
								((ImGearMetadataNode)sr2Tree).Tag = 0xC634;
									
								// The raw tag leaf is replaced by a clone of the parsed tree
								// carrying the same tag, so the metadata keeps the decoded form.
								tree.Children.Remove((ImGearMetadataNode)leaf);

								int index = tree.Children.Add(
									(ImGearMetadataNode)((ImGearMetadataNode)sr2Tree).Clone());

								leaf = CX(sr2Tree, 0x7250);

								if (leaf != null && leaf.Data is System.Array)
								{
									Array values = (Array)leaf.Data;
									// Only Int16 arrays are turned back into bytes in the stream's
									// FC order and parsed as a maker note; other element types
									// leave PE unchanged.
									if (values.GetValue(0) is Int16)
									{
										// Decipher IFD

										byte[] bytes = global::A.BN.A(values.Length * 2, (short[])values, 0, stream.FC);
										FH valueStream = FH.CC(bytes, 0, bytes.Length, XY.A);
										valueStream.FC = stream.FC;

										KQB.HQB  makerNote = new KQB.HQB();
										makerNote.EO(valueStream, valueStream.PB);

										if (makerNote.PE != null)
										{
											this.PE = new double[3];
											Array.Copy(makerNote.PE, 0, this.PE, 0, 3);
										}

									}
								}
							}
						}
					}
				}
			}

			#endregion

			public void SetCropRectangle()	
			{
				// Only the two ID-matched models get a crop; it spans IE by DE, and for one of
				// them it starts 9 pixels in on the x axis.
				if (this.TE.C == CameraModelIDs.SONY_DSC_V3)
				{
					this.RE = new ImGearRectangle(
								 new ImGearPoint(9, 0),
								 new ImGearPoint(this.IE, this.DE));
				}
				else if (this.TE.C == CameraModelIDs.SONY_DSC_F828)
				{
					this.RE = new ImGearRectangle(
								 new ImGearPoint(0, 0),
								 new ImGearPoint(this.IE, this.DE));
				}

			}

			/// <summary>
			/// Reads interested tags from TagDB in IFD0
			/// </summary>
			/// <param name="tree"></param>
			public void ReadTags(ImGearMetadataTree tree, FH stream)	
			{
				CameraRawCodec.GX(this, tree);

				ImGearMetadataLeaf leaf;

				leaf = tree.Children.L(ImGearTIFTagIDs.ORIENTATION);
				if (leaf != null) {OrientationMode = (ImGearOrientationModes)GTB.FAB(leaf.Data);}

				leaf = CX(tree, 256);
				if (leaf != null) {this.GE = GTB.FAB(leaf.Data);}

				leaf = CX(tree, 257);
				if (leaf != null) {this.FE  = GTB.FAB(leaf.Data);}

				// These two models have no tag-330 handling and no private-data read; their
				// geometry comes only from IFD0 and YM.
				if (this.TE.C != CameraModelIDs.SONY_DSC_F828 &&
					this.TE.C != CameraModelIDs.SONY_DSC_V3)
				{
					ImGearMetadataNode subNode =
						tree.Children.LookUp(330);

					if (subNode != null && subNode is ImGearMetadataTree)
					{
						ReadSubIfd(subNode as ImGearMetadataTree);
					}
					else if (subNode != null && subNode is ImGearMetadataLeaf)
					{
						ImGearMetadataLeaf offsetLeaf = (ImGearMetadataLeaf)subNode;
						// When tag 330 is a single value rather than a tree, that value becomes LE
						// directly.
						this.LE = GTB.FAB(offsetLeaf.Data);
					}

					ReadPrivateData(tree, stream);
				}

				this.OE = "SONY" + XRB.B(1071) + this.TE.A;

			}

			/// <summary>
			/// Writes both the DE/FE and the EE/GE pairs, so OO's zero fallbacks do not apply once
			/// this has run.
			/// </summary>
			void ReadSubIfd(ImGearMetadataTree tree)
			{
				ImGearMetadataLeaf leaf = CX(tree, 257);
				if (leaf != null)	{ DE = FE = GTB.FAB(leaf.Data); }

				leaf = CX(tree, 256);
				if (leaf != null)	{ EE = GE = GTB.FAB(leaf.Data); }

				leaf = CX(tree, 277);
				if (leaf != null)	{ this.KE = GTB.FAB(leaf.Data); }

				leaf = CX(tree, 258);
				if (leaf != null)	{ this.JE = GTB.FAB(leaf.Data); }

				leaf = CX(tree, 273);
				if (leaf != null)	{ this.LE = GTB.FAB(leaf.Data); }

				leaf = CX(tree, 0x7010);
				if (leaf != null)
				{
					int[] points = GTB.HAB(leaf.Data);
					this.Curve = new short[6];

					// Curve[0] stays 0 and Curve[5] is 4095, with at most four points written into
					// slots 1 to 4. Shift binds tighter than &, so 20000 becomes 20000 >> 2 =
					// 5000, and 5000 & 4095 = 904.
					for (int i = 0; i < points.Length && i < this.Curve.Length - 2; i++)
					{
						this.Curve[(i + 1)] =
							(short)(points[i] >> 2 & 4095);
					}
					this.Curve[5] = 4095;
				}

			}

			public void CreateDngTree(ImGearMetadataTree tree)
			{
				base.B = new ImGearMetadataTree(
					ImGearMetadataFormats.CAMERA_RAW, 1300);

				base.B.Children.Add((ImGearMetadataNode) base.BN(false));

				int index = base.B.Children.Add(
					(ImGearMetadataNode)tree);

				// VM may return null; the extra tree is added only when present.
				ImGearMetadataTree extraTree = base.VM(ref base.QE);
				if (extraTree != null)
				{
					int added = base.B.Children.Add(
						(ImGearMetadataNode)extraTree);
				}
			}

			override public ImGearCompressions VL
			{
				get { return ImGearCompressions.None; }
			}
		}    


		internal class TiffPageContext : IY
		{
			public HY	TiffPage;
			public KY	TiffFilter;

			public TiffPageContext(FH stream)
			{
				TiffFilter  = (KY)
					ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);

				TiffPage = TiffFilter.OO(stream, 0, false,
					((KY)TiffFilter).MO(), new DY(),
					new ImGearLoadOptions());
			}

			public override ImGearCompressions VL
			{
				// Reports the compression of the TIFF page loaded in the constructor.
				get { return TiffPage.VL; }
			}
		}

		private class SonyOptions : WMB
		{
			public SonyOptions() {}
		}
	}
}
