using System;
using IG = ImageGear.Core;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Codecs;
using ImageGear.Formats;

namespace ImageGear.Formats.CameraRaw
{
	internal class RawSony : CameraRawCodec
	{
		public RawSony()
		{
			InitializeFormat();
		}

		private void InitializeFormat()
		{
            _Format      = ImGearFormats.CameraRaw;
            _Name        = "Sony";
			_Description = ImGearConstantStrings.FormatSonyRAW;
			_Extensions  = ImGearConstantStrings.ExtensionsSonyRAW;
		}

		/// <summary>
		/// Retrieves LUP table of all supported cameras
		/// </summary>
		/// <returns></returns>
		private TMB[] GetSupportedCameras()
		{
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

			leaf = CX(tree, 256);
			if (leaf != null) { width = BTB.AAB(leaf.Data); }

			leaf = CX(tree, 257);
			if (leaf != null) { height = BTB.AAB(leaf.Data); }

			leaf = CX(tree, 279);
			if (leaf != null) { byteCount = BTB.AAB(leaf.Data); }

			leaf = CX(tree, 271);
			if (leaf != null && leaf.Data is string) { make = (string)leaf.Data; }

			leaf = CX(tree, 272);
			if (leaf != null && leaf.Data is string) { model = (string)leaf.Data; }

			leaf = CX(tree, 262);
			if (leaf != null) { photometric = BTB.AAB(leaf.Data); }

			leaf = CX(tree, 258);
			if (leaf != null && leaf.Data is Array) { bitsPerSample = BTB.CAB(leaf.Data); }

			leaf = CX(tree, 277);
			if (leaf != null) { samplesPerPixel = BTB.AAB(leaf.Data); }

			TMB camera = models.C(model);
			linkedTree = DX(tree);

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
					if (leaf != null) { width = BTB.AAB(leaf.Data); }

					leaf = CX(subIfd, 257);
					if (leaf != null) { height = BTB.AAB(leaf.Data); }

					leaf = CX(subIfd, 262);
					if (leaf != null) { photometric = BTB.AAB(leaf.Data); }

					leaf = CX(subIfd, 277);
					if (leaf != null) { samplesPerPixel = BTB.AAB(leaf.Data); }
				}
			}


			if (camera.C != CameraModelIDs.UNKNOWN)
			{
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

		override public YU KO(
            XZ stream,
			int pageIndex,
            bool loadMetadata,
			TU options, UU info, ImGearLoadOptions loadOptions)
		{
			ImGearMetadataTree tree = null;

			if (info != null  &&  info.A != null) { tree = (ImGearMetadataTree)info.A.Child; }
			if (tree == null)
			{
				BTB tiffFilter =
					(BTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
                tree = tiffFilter.HAB(stream, 0);
			}

			if (tree == null) { ImGearException.ThrowError(
							 ImGearErrorCodes.UnsupportedFile, "TIFF"); }

			SonyReadPage page = new SonyReadPage();

			page.TE = DetectCamera(tree);
			page.ReadTags(tree, stream);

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
				page.JE = (int)(stream.QB - page.LE) * 8 / page.GE / page.FE;
				if (page.JE != 8)
				{
					page.SE   >>= 1;
					page.QE[0] >>= 1;
				}
			}

			if (page.DE == 0) { page.DE = page.FE; }
			if (page.EE == 0) { page.EE = page.GE; }

			page.SetCropRectangle();

            if (loadMetadata) 
            {
                page.CreateDngTree((ImGearMetadataTree)((ImGearMetadataNode)tree).Clone());
            }

			WMB readOptions = (WMB)options;

            page.UE = readOptions.J;
            page.VE = readOptions.K;
            page.WE = readOptions.L;               
 
			return page;
		}

		override public ImGearRasterPage NO(YU readPage)
		{
			SonyReadPage page = (SonyReadPage)readPage;
			int bitDepth = page.JE;
			
			if (page.TE.C == CameraModelIDs.SONY_DSLR_A700 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A550 ||
				page.TE.C == CameraModelIDs.SONY_DSLR_A900 ||
				page.TE.C == CameraModelIDs.SONY_NEX_3 ||
				page.TE.C == CameraModelIDs.SONY_NEX_5) { page.JE = 12; }

			ImGearRasterPage rasterPage = (ImGearRasterPage)base.NO(page);
			page.JE = bitDepth;

			rasterPage.Orientation = new ImGearOrientation(
				(readPage as SonyReadPage).OrientationMode);

			return rasterPage;

		}

		private bool IsSupported(ImGearMetadataTree tree)
		{
			return !(this.DetectCamera(tree).C == CameraModelIDs.UNKNOWN);

		}

		override public bool CO(XZ stream, ref UU info)
		{
			if (info.A != null &&
				info.A.Format == ImGearMetadataFormats.TIFF)
			{
				return IsSupported((ImGearMetadataTree)info.A.Child);
			}

			ImGearMetadataTree tree = FX(stream, ref info);

			if (tree != null) { return IsSupported(tree); }

			return false;
		}

		override public ZU SO(XZ stream, int pageIndex, bool saveMetadata, TU options)
		{
			TiffPageContext context = new TiffPageContext(stream);
			return context;
		}

		override public ImGearRasterPage UO(ZU pageContext)
		{
			TiffPageContext context = (TiffPageContext)pageContext;
			return context.TiffFilter.NO(context.TiffPage);
		}

		override public void TO(ImGearRasterPage page, XZ stream, ZU pageContext)
		{
			TiffPageContext context = (TiffPageContext)pageContext;
			context.TiffFilter.MO(page, stream, context.TiffPage);
		}

		override public TU IO()
		{
			WMB options = (WMB)base.IO();

			return options;
		}

		override public int PN(XZ stream, TU options)
		{
			return 1;
		}

		override public void MO(ImGearRasterPage page, XZ stream, YU readPage)
		{
			base.MO(page, stream, readPage);
		}

		override public RBB ZO(ImGearRasterPage page, TU options,
			ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag) { return null; }

		override public void XO(ImGearRasterPage page, XZ stream, int pageIndex,
			ImGearCompressions compression, ImGearSavingModes savingMode,
			ImGearSaveOptions saveOptions, TU options) { }

		// INTERNAL CLASSES

		private enum Sr2TagIds
		{
			
			SubIfdOffset       = 0x7200,
			SubIfdLength       = 0x7201,
			SubIfdKey          = 0x7221,
			WhiteBalanceLevels = 0x7303

		}

		/// <summary>
		/// Decryption dispatcher for SR2SubIFD only (other blocks are stored as is)
		/// </summary>
		internal class Sr2Decryptor
		{
			private const int	PadSize = 128;

			private uint[]		_pad;
			private int         _index;
			private int         _key;

			public Sr2Decryptor(int	key)
			{
				_pad = new uint[Sr2Decryptor.PadSize];
				_key  = key;
			}

			public int Key
			{
				get { return _key; }
				set { _key = value; }
			}

			private static uint SwapBytes(uint	value)
			{
				return value << 24 | (0xff00 & value) << 8 | (0xff0000 & value) >> 8 | value >> 24;
			}

			public void Decrypt(ref byte[]	data,
						  int			count,
						  bool			start)
			{
				int offset = 0;

				if (data == null)
				{
					return;
				}

				count = Math.Min(count, data.Length / 4);

				if (start)
				{
					_index = 0;

					while (_index < 4)
					{
						_key = _key * 48828125 + 1;
						_pad[_index] = (uint)_key;
						_index++;
					}

					_pad[3] = _pad[3] << 1 | (_pad[0] ^ _pad[2]) >> 31;
					_index = 4;

					while (_index < 127)
					{
						_pad[_index] =
							(_pad[(_index - 4)] ^ _pad[(_index - 2)]) << 1 |
							(_pad[(_index - 3)] ^ _pad[(_index - 1)]) >> 31;

						_index++;
					}

					_index = 0;

					while (_index < 127)
					{
						_pad[_index] = SwapBytes(_pad[_index]);
						_index++;
					}
				}

				while (count-- > 0)
				{
					_pad[(_index & (Sr2Decryptor.PadSize - 1))] =
						_pad[((_index + 1) & (Sr2Decryptor.PadSize - 1))] ^
						_pad[((_index + Sr2Decryptor.PadSize / 2 + 1) & (Sr2Decryptor.PadSize - 1))];

					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] & 0xff);
					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] >> 8);
					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] >> 16);
					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] >> 24);


					_index++;
				}
			}
		}

		internal class SonyReadPage : VMB
		{
			public Sr2Decryptor		Decryptor;
			public short[]	Curve;
			public ImGearOrientationModes OrientationMode = ImGearOrientationModes.TopLeft;

			public SonyReadPage()
			{

			}

			#region Old IFD

			private ImGearMetadataTree ReadSr2Tree(XZ stream)
			{
				int offset = (int)stream.PB;

				BTB.TSB reader = new BTB.TSB(offset, ImGearMetadataFormats.TIFF);

				reader.M(stream);
				ImGearMetadataTree tree = reader.S(stream);

				ImGearMetadataLeaf leaf = CX(tree, (int)Sr2TagIds.SubIfdKey);
				if (leaf != null)
				{
					Decryptor = new Sr2Decryptor(WCB.G((byte[])leaf.Data, 0, UCB.A));
				}

				int subIfdOffset = 0;
				int subIfdLength = 0;
				leaf = CX(tree, (int)Sr2TagIds.SubIfdOffset);
				if (leaf != null)	{ subIfdOffset = BTB.AAB(leaf.Data); }

				leaf = CX(tree, (int)Sr2TagIds.SubIfdLength);
				if (leaf != null)	{ subIfdLength = BTB.AAB(leaf.Data); }

				if (subIfdOffset > 0 && subIfdLength > 0)
				{
					long position = stream.SB(subIfdOffset, NCB.A);

					byte[] data = stream.PC(subIfdLength);
					Decryptor.Decrypt(ref data, subIfdLength / 4, true);

					XZ subStream = XZ.CC(data, 0, subIfdLength, PCB.A);
					subStream.FC = stream.FC;

					BTB.TSB subReader = new BTB.TSB(-subIfdOffset, ImGearMetadataFormats.TIFF);

					subReader.M(subStream);
					ImGearMetadataTree subTree = subReader.S(subStream);

					leaf = CX(subTree, (int)Sr2TagIds.WhiteBalanceLevels);

					int[] levels = leaf != null ? BTB.CAB(leaf.Data) : null;

					if (levels != null && levels.Length >= 4)
					{
						PE = new double[4];

						for (int i = 0; i < 4; i++)
						{
							PE[i ^ (i < 2 ? 1 : 0)] = levels[i];
						}

						PE = (double[])YY.K(PE, 3);

					}

					int index = tree.Children.Add(
						((ImGearMetadataNode)subTree).Clone());
				}

				return tree.Children.Count > 0 ? tree : null;
			}


			private void ReadPrivateData(ImGearMetadataTree tree, XZ stream)
			{
				ImGearMetadataLeaf leaf = CX(tree, 0xC634);

				if (leaf != null)
				{
					int offset = WCB.G((byte[])leaf.Data, 0, UCB.A);
					long position = stream.SB(offset, NCB.A);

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
									
								tree.Children.Remove((ImGearMetadataNode)leaf);

								int index = tree.Children.Add(
									((ImGearMetadataNode)sr2Tree).Clone());

								leaf = CX(sr2Tree, 0x7250);

								if (leaf != null && leaf.Data is System.Array)
								{
									Array values = (Array)leaf.Data;
									if (values.GetValue(0) is Int16)
									{
										// Decipher IFD

										byte[] bytes = YY.A(values.Length * 2, (short[])values, 0, stream.FC);
										XZ valueStream = XZ.CC(bytes, 0, bytes.Length, PCB.A);
										valueStream.FC = stream.FC;

										KQB.HQB  makerNote = new KQB.HQB();
										makerNote.EO(stream, stream.PB);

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
			public void ReadTags(ImGearMetadataTree tree, XZ stream)	
			{
				CameraRawCodec.GX(this, tree);

				ImGearMetadataLeaf leaf;

				leaf = tree.Children.L(ImGearTIFTagIDs.Orientation);
				if (leaf != null) {OrientationMode = (ImGearOrientationModes)BTB.AAB(leaf.Data);}

				leaf = CX(tree, 256);
				if (leaf != null) {this.GE = BTB.AAB(leaf.Data);}

				leaf = CX(tree, 257);
				if (leaf != null) {this.FE  = BTB.AAB(leaf.Data);}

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
						this.LE = BTB.AAB(offsetLeaf.Data);
					}

					ReadPrivateData(tree, stream);
				}

				this.OE = APC.GA + APC.YF + this.TE.A;

			}

			void ReadSubIfd(ImGearMetadataTree tree)
			{
				ImGearMetadataLeaf leaf = CX(tree, 257);
				if (leaf != null)	{ DE = FE = BTB.AAB(leaf.Data); }

				leaf = CX(tree, 256);
				if (leaf != null)	{ EE = GE = BTB.AAB(leaf.Data); }

				leaf = CX(tree, 277);
				if (leaf != null)	{ this.KE = BTB.AAB(leaf.Data); }

				leaf = CX(tree, 258);
				if (leaf != null)	{ this.JE = BTB.AAB(leaf.Data); }

				leaf = CX(tree, 273);
				if (leaf != null)	{ this.LE = BTB.AAB(leaf.Data); }

				leaf = CX(tree, 0x7010);
				if (leaf != null)
				{
					int[] points = BTB.CAB(leaf.Data);
					this.Curve = new short[6];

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
					ImGearMetadataFormats.DNG, 1300);

				base.B.Children.Add((ImGearMetadataNode) base.BN(false));

				int index = base.B.Children.Add(
					(ImGearMetadataNode)tree);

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


		internal class TiffPageContext : ZU
		{
			public YU	TiffPage;
			public BV	TiffFilter;

			public TiffPageContext(XZ stream)
			{
				TiffFilter  = (BV)
					ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);

				TiffPage = TiffFilter.KO(stream, 0, false,
					((XU)TiffFilter).IO(), new UU(),
					new ImGearLoadOptions());
			}

			public override ImGearCompressions VL
			{
				get { return TiffPage.VL; }
			}
		}

		private class SonyOptions : WMB
		{
			public SonyOptions() {}
		}
	}
}
