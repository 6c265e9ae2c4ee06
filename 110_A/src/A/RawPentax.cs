using System;
using System.Collections.Generic;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	/// <summary>
	/// Main class for PEF (Pentax Electronic File).
	/// </summary>
	internal class RawPentax : CameraRawCodec
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RawPentax class.
		/// </summary>
		public RawPentax()
		{
			Initialize();
		}

		private void Initialize()
		{
			// File Format Constants
			base.A = ImGearFormats.CameraRaw;
			base.B = XRB.B(1074);
			base.C = XRB.B(1081);
			base.D = XRB.B(1142);
		}
		#endregion Constructor

		#region Camera Model ID Table

		// The table that defines the mapping between the internal camera names
		// and the CameraRawCodec.CameraModelIDs enumeration.
		private CameraRawCodec.TMB[] GetCameraModels()
		{
			CameraRawCodec.TMB[] result;
			CameraRawCodec.TMB[] table;
			table = new CameraRawCodec.TMB[10];

			table[0] = new TMB(XRB.B(1153), String.Empty,
					CameraModelIDs.PENTAX_ISTDS, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					3950, -0.5f);
			table[1] = new TMB(XRB.B(1168), String.Empty,
					CameraModelIDs.PENTAX_ISTDS2, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					3950, -0.5f);
			table[2] = new TMB(XRB.B(1185), String.Empty,
					CameraModelIDs.PENTAX_ISTDL, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					3950, -0.5f);
			table[3] = new TMB(XRB.B(1200), String.Empty,
					CameraModelIDs.PENTAX_ISTDL2, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					3950, -0.5f);
			table[4] = new TMB(XRB.B(1217), XRB.B(1228),
					CameraModelIDs.SAMSUNG_GX1S, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					3950, -0.5f);
			table[5] = new TMB(XRB.B(1255), String.Empty,
					CameraModelIDs.PENTAX_ISTD, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					0, -0.6);
			table[6] = new TMB(XRB.B(1268), String.Empty,
					CameraModelIDs.PENTAX_K100D, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					0, -0.5f);

			table[7] = new TMB(XRB.B(1291), String.Empty,
					CameraModelIDs.PENTAX_K100D, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					0, -0.5f);
			table[8] = new TMB(XRB.B(1302), String.Empty,
					CameraModelIDs.PENTAX_K110D, 0, MMB.D,
					2024, 3040, 0, 0, 0, 0, 0, 0,
					3950, -0.5f);
			table[9] = new TMB(XRB.B(1313), String.Empty,
					CameraModelIDs.PENTAX_K10D, 0, MMB.D,
					2616, 3896, 0, 0, 0, 0, 0, 0,
					0, -0.5f);

			result = table;
			return result;
		}
		#endregion Camera Model ID Table

		/// <summary>
		/// Returns the unknown entry unless the make matches one of the two prefixes, the model is
		/// in the table, and the file has photometric -32733, 12 bits per sample, 1 sample per
		/// pixel and maker notes.
		/// </summary>
		private CameraRawCodec.TMB GetCameraModel(ImGearMetadataTree A)
		{
			ImGearMetadataLeaf leaf;
			String make = "";
			String model = "";
			int photometric = 0;
			int bitsPerSample = 0;
			int samplesPerPixel = 0;
			ImGearMetadataTree makerNotes = null;
			CameraRawCodec.UMB table = new CameraRawCodec.UMB(GetCameraModels());

			// Get Raw Make and Model
			leaf = CameraRawCodec.CX(A, 271);
			if (leaf != null)
			{
				if (leaf.Data is String)
					make = (String)leaf.Data;
			}
			leaf = CameraRawCodec.CX(A, 272);
			if (leaf != null && leaf.Data is String)
				model = (String)leaf.Data;
			leaf = CameraRawCodec.CX(A, 262);
			if (leaf != null)
				photometric = GTB.FAB(leaf.Data);
			leaf = CameraRawCodec.CX(A, 258);
			if (leaf != null)
				bitsPerSample = GTB.FAB(leaf.Data);
			leaf = CameraRawCodec.CX(A, 277);
			if (leaf != null)
				samplesPerPixel = GTB.FAB(leaf.Data);

			// With the first make prefix, the model also carries that prefix plus one separator,
			// which is removed before lookup. A model with nothing after the prefix is rejected.
			if (make.IndexOf(XRB.B(1322)) == 0)
			{
				if (model.Length > XRB.B(1322).Length + 1)
					model = model.Remove(0, XRB.B(1322).Length + 1);
				else
					return UMB.B;
			}

			else if (make.IndexOf(XRB.B(1335)) != 0)
				return UMB.B;

			TMB entry = table.C(model);
			makerNotes = CameraRawCodec.DX(A);

			if (entry.C != 0 && photometric == -32733
				&& bitsPerSample == 12 && samplesPerPixel == 1 && makerNotes != null)
			{
				return entry;
			}

			return UMB.B;
		}

		#region New Tiff Load/Save
		// Loads Tiff Meta Data aka Load Metadata
		/// <summary>
		/// Loads TIFF metata information aka (optionally) and reads its image.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <param name="D"></param>
		/// <param name="E"></param>
		/// <param name="F"></param>
		public override HY OO(FH A, int B, bool C, CY D, DY E,
			ImGearLoadOptions F)
		{
			ImGearMetadataTree metadataTree = null;

			if (E.A != null)
				metadataTree = (ImGearMetadataTree)E.A.Child;

			if (metadataTree == null)
			{
				GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
				metadataTree = (ImGearMetadataTree)tiffFilter.MAB(A, 0);
			}

			if (metadataTree == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT,
					XRB.B(976));
			}

			PefImage image = new PefImage();
			image.TE = GetCameraModel(metadataTree);
			image.LoadMetadata(metadataTree);
			image.YM();

			if (C)
				image.BuildMetadata((ImGearMetadataTree)metadataTree.Clone());

			WMB info = (WMB)D;
			image.UE = info.J;
			image.VE = info.K;
			image.WE = info.L;

			return image;
		}

		#endregion New Tiff Load/Save

		#region File format operations

		public override ImGearRasterPage RO(HY A)
		{
			ImGearRasterPage page = base.RO(A);
			return page;
		}

		private bool IsSupported(ImGearMetadataTree A)
		{
			return GetCameraModel(A).C != CameraModelIDs.UNKNOWN;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <returns></returns>
		// = Checks for decoding support for file
		public override bool GO(FH A, ref DY B)
		{
			// Same thing as TIFF
			if (B.A != null)
			{
				if (B.A.Format == ImGearMetadataFormats.TIFF)
				{
					return IsSupported((ImGearMetadataTree)B.A.Child);
				}
			}

			// Get Tiff Meta Data.
			ImGearMetadataTree metadata = CameraRawCodec.FX(A, ref B);

			return (metadata != null) ? IsSupported(metadata) : false;
		}


		#endregion File format operations

		#region Page-based file format operations

		/// <summary>
		/// Loads page.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <param name="D"></param>
		/// <returns></returns>
		// = Prepares for partial raster loading
		public override IY WO(FH A, int B, bool C, CY D)
		{
			PefPage page = new PefPage(A);
			return page;
		}

		/// <summary>
		/// Renders page.
		/// </summary>
		/// <param name="A"></param>
		/// <returns></returns>
		// = Renders image raster
		public override ImGearRasterPage YO(IY A)
		{
			PefPage page = (PefPage)A;
			return page.PreviewFilter.RO(page.PreviewImage);
		}

		/// <summary>
		/// Loads page raster.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		// = Loads raster into conventional loaded structure
		public override void XO(ImGearRasterPage A, FH B, IY C)
		{
			PefPage page = (PefPage)C;
			// Seeks to the preview found in PefPage and decodes its raster from there.
			long position = B.SB(page.PreviewOffset, EZ.A);
			page.PreviewFilter.QO(A, B, page.PreviewImage);
		}

		// Returns a new image structure.
		public override CY MO()
		{
			WMB info = (WMB)base.MO();
			return info;
		}

		// Tiff Load/Save add save with Tiff Mata Data.

		#region New TIFF Load/Save

		// Saves Tiff Meta Data aka Save Metadata
		/// <summary>
		/// 
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		public override int TN(FH A, CY B)
		{
			// Reports success without writing anything.
			return 1;
		}

		/// <summary>
		/// Loads image into QLV structure representing image
		/// from TIFF file.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		// = Loads raster
		public override void QO(ImGearRasterPage A, FH B, HY C)
		{
			base.QO(A, B, C);
		}

		#endregion New TIFF Load/Save

		/// <summary>
		/// Prepares for partial raster save operation.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <param name="D"></param>
		/// <param name="E"></param>
		/// <returns></returns>
		// = Prepares for partial raster saving
		public override FX DP(ImGearRasterPage A, CY B,
			ImGearCompressions C, ImGearSaveOptions D, bool E)
		{
			return null;
		}

		/// <summary>
		/// Saves page.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <param name="D"></param>
		/// <param name="E"></param>
		/// <param name="F"></param>
		/// <param name="G"></param>
		public override void BP(ImGearRasterPage A, FH B, int C, ImGearCompressions D,
			ImGearSavingModes E, ImGearSaveOptions F, CY G)
		{
		}
		#endregion Page-based file format operations
		#region Internal stuff

		// These classes may contain overridden code in inherited classes.
		internal class PefImage : VMB
		{
			public PefImage()
			{
			}

			/// <summary>
			/// Tag 512 supplies QE. Tag 513 supplies four levels, of which entries 0, 1 and 3
			/// become the three channel values and entry 2 is dropped.
			/// </summary>
			private void LoadMakerNotes(ImGearMetadataTree A)
			{
				ImGearMetadataTree makerNotes = CameraRawCodec.DX(A);

				if (makerNotes != null)
				{
					ImGearMetadataLeaf leaf = CameraRawCodec.CX(makerNotes, 512);
					if (leaf != null)
						QE = GTB.HAB(leaf.Data);

					leaf = CameraRawCodec.CX(makerNotes, 513);

					if (leaf != null)
					{
						int[] levels = GTB.HAB(leaf.Data);
						if (levels.Length == 4)
						{
							PE = new double[3];
							PE[0] = Convert.ToDouble(levels[0]);
							PE[1] = Convert.ToDouble(levels[1]);
							PE[2] = Convert.ToDouble(levels[3]);
						}
					}
				}
			}

			private void LoadImageInfo(ImGearMetadataTree A)
			{
				CameraRawCodec.GX(this, A);

				ImGearMetadataLeaf leaf = CameraRawCodec.CX(A, 256);
				if (leaf != null)
					GE = GTB.FAB(leaf.Data);

				leaf = CameraRawCodec.CX(A, 257);
				if (leaf != null)
					FE = GTB.FAB(leaf.Data);

				// A custom display name in the table overrides the name built from the prefix and
				// the model.
				if (TE.B.Length == 0)
					OE = XRB.B(1322) + XRB.B(1071) + TE.A;
				else
					OE = TE.B;
			}

			/// <summary>
			/// Image info runs first because it sets the size that later steps use.
			/// </summary>
			public void LoadMetadata(ImGearMetadataTree A)
			{
				LoadImageInfo(A);
				LoadMakerNotes(A);
			}

			public void BuildMetadata(ImGearMetadataTree A)
			{
				B = new ImGearMetadataTree(ImGearMetadataFormats.CAMERA_RAW, 1300);

				// The K10D passes true to BN, unlike every other model.
				if (TE.C == CameraModelIDs.PENTAX_K10D)
				{
					int index = B.Children.Add(BN(true));
				}
				else
				{
					B.Children.Add(BN(false));
				}
				B.Children.Add(A);

				ImGearMetadataTree whiteBalance = VM(ref QE);

				if (whiteBalance != null)
				{
					B.Children.Add(whiteBalance);
				}
			}

			// Determines how image is compessed when saving to a file.
			public override ImGearCompressions VL
			{
				get
				{
					if (TE.C == CameraModelIDs.PENTAX_K10D)
					{
						return ImGearCompressions.HUFFMAN;
					}
					else
						return ImGearCompressions.NONE;
				}
			}

		}


		internal class PefPage : IY
		{
			public int PreviewOffset;
			public HY PreviewImage;
			public KY PreviewFilter;

			/// <summary>
			/// Reads page 1 metadata to find the preview offset in tag 513, then decodes a JPEG at
			/// that offset. Without the tag the offset stays 0.
			/// </summary>
			public PefPage(FH A)
			{
				// Prepare for seek.
				long position = A.SB(0, EZ.A);

				// Load only meta data.
				GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
				GTB.WSB tiffImage = (GTB.WSB)tiffFilter.OO(A, 1, true, tiffFilter.MO(), new DY(),
					new ImGearLoadOptions());

				// Get preview image raw offset.
				ImGearMetadataTree metadata = (ImGearMetadataTree)tiffImage.WL.Clone();
				ImGearMetadataLeaf offsetLeaf = CameraRawCodec.CX(metadata, 513);

				if (offsetLeaf != null)
					PreviewOffset = GTB.FAB(offsetLeaf.Data);

				// Move to preview image raw offset.
				long previewPosition = A.SB(PreviewOffset, EZ.A);

				// Load the preview image.
				PreviewFilter = (KY)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
				PreviewImage = PreviewFilter.OO(A, 0, false, PreviewFilter.MO());
			}

			// Determines how image is compessed when saving to a file.
			public override ImGearCompressions VL
			{
				get
				{
					return ImGearCompressions.JPEG;
				}
			}
		}

		private class PefInfo : WMB
		{
			#region Constructor

			public PefInfo()
			{
			}
			#endregion Constructor
		}
		#endregion Internal stuff

	}
}
