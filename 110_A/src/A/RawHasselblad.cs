using System;
using System.Collections.Generic;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	/// <exclude/>
	internal class RawHasselblad : CameraRawCodec
	{
		// Tags used by this format
		private const int PreviewImageStartTag = 46275; // PREVIEW_IMAGE_START tag
		private const int MovImageTemplateTag = 46279; // MOV_IMAGE template tag
		private const int MakerNotesTag = 50459; // Manufacturer Notes tag
		
		// The maker of most cameras using the .3FR format
		private const String HasselbladMake = "Hasselblad";

		// Camera ImageInfo name to ID translation
		private CameraRawCodec.TMB[] CameraModels = new CameraRawCodec.TMB[]
			{
				new CameraRawCodec.TMB(XRB.B(1050), String.Empty,
					CameraRawCodec.CameraModelIDs.HASSELBLAD_CFV, 0, CameraRawCodec.MMB.D, 0, 0, 0, 0, 0, 0, 0, 0, 32767,
					-0.25),
				new CameraRawCodec.TMB(XRB.B(1057), String.Empty,
					CameraRawCodec.CameraModelIDs.HASSELBLAD_H3D, 0, CameraRawCodec.MMB.B, 5444, 7248, 0, 0, 4, 7, 0, 0,
					32000, -0.25),
				new CameraRawCodec.TMB(XRB.B(1064), String.Empty,
					CameraRawCodec.CameraModelIDs.HASSELBLAD_H4D, 0, CameraRawCodec.MMB.B, 5502, 7328, 0, 0, 4, 41, 0, 0,
					32000, -0.25
				),
			};

		/// <summary>
		/// Initializes a new instance of the RawHasselblad class.
		/// </summary>
		public RawHasselblad()
		{
			Initialize();
		}

		private void Initialize()
		{
			// File Format Constants
			base.A = ImGearFormats.CameraRaw;
			base.B = XRB.B(893);
			base.C = XRB.B(900);
			base.D = XRB.B(953);
		}

		#region File format operations
		/// <summary>
		/// Loads TIFF metata information (optionally) and reads its image.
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

			RawImage image = new RawImage(A);
			// GetCameraModel may replace the tree it is given with the maker-notes tree, so it gets
			// its own reference and LoadMetadata below reads the file's tree.
			ImGearMetadataTree modelTree = metadataTree;
			image.TE = GetCameraModel(ref modelTree, out image.PreviewData);
			image.LoadMetadata(metadataTree);

			// An embedded preview is decoded from its own byte array, so the strip offset into the
			// file is cleared.
			if (image.PreviewData != null)
				image.LE = 0;

			image.YM();

			// Falls back to the full image height and width when no value was set.
			if (image.DE == 0)
				image.DE = image.FE;

			if (image.EE == 0)
				image.EE = image.GE;

			if (C)
				image.BuildMetadata((ImGearMetadataTree)metadataTree.Clone());

			WMB info = (WMB)D;
			image.UE = info.J;
			image.VE = info.K;
			image.WE = info.L;

			return image;
		}
		/// <summary>
		/// Checks for decoding support for file.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <returns></returns>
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

			// Load from the image...
			GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);

			if (tiffFilter.GO(A, ref B))
			{
				GTB.WSB tiffImage = (GTB.WSB)tiffFilter.OO(A, 0, true, tiffFilter.MO(), new DY(),
					new ImGearLoadOptions());

				if (tiffImage.WL != null)
				{
					// A metadata tree with no children is treated as unsupported.
					if (tiffImage.WL.Children.Count > 0)
					{
						ImGearMetadataHead head = new ImGearMetadataHead(
							ImGearMetadataFormats.TIFF);
						head.Child = (ImGearMetadataNode)tiffImage.WL.Clone();

						B.A = head;
						CameraRawCodec.EX(A, B, 0);

						return IsSupported(tiffImage.WL);
					}
				}
			}

			return false;
		}
		private bool IsSupported(ImGearMetadataTree A)
		{
			byte[] B;
			return GetCameraModel(ref A, out B).C != CameraRawCodec.CameraModelIDs.UNKNOWN;
		}

		/// <summary>
		/// Identifies the camera. When the file carries maker notes that parse as TIFF, A is
		/// replaced by that tree, and the caller's reference changes too. B receives the preview
		/// bytes only when the MOV template tag is present.
		/// </summary>
		private CameraRawCodec.TMB GetCameraModel(ref ImGearMetadataTree A, out byte[] B)
		{
			B = null;
			String model = String.Empty;
			CameraRawCodec.UMB table = new CameraRawCodec.UMB(CameraModels);
			
			ImGearMetadataLeaf leaf;
			leaf = CameraRawCodec.CX(A, MovImageTemplateTag); // MOV_IMAGE_TEMPLATE

			if (leaf != null)
			{
				leaf = CameraRawCodec.CX(A, PreviewImageStartTag); // PREVIEW_IMAGE_START
				if (leaf != null && (leaf.Data is byte[]))
					B = (byte[])leaf.Data;
			}

			leaf = CameraRawCodec.CX(A, MakerNotesTag); // MAKER_NOTES
			if (leaf != null && leaf.Data is byte[])
			{
				GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
				using (FH makerNotesStream = FH.CC((byte[])leaf.Data, 0, ((byte[])leaf.Data).Length, XY.A))
				{
					GTB.WSB makerNotes = (GTB.WSB)tiffFilter.OO(makerNotesStream, 0, true, tiffFilter.MO(), new DY(),
						new ImGearLoadOptions());

					if (makerNotes.WL != null && makerNotes.WL.Children.Count > 0)
						A = makerNotes.WL;
				}
			}

			ImGearMetadataTree imageInfo = CameraRawCodec.DX(A);

			if (imageInfo != null)
			{
				leaf = CameraRawCodec.CX(imageInfo, 21); // IMAGEINFO_MODEL
				if (leaf != null)
				{
					if (leaf.Data is String)
						model = (String)leaf.Data;
				}
			}

			// Models without the expected prefix map to the unknown entry.
			if (!model.StartsWith(XRB.B(1029)))
				return UMB.B;

			// Removes the prefix plus one separator character. A model no longer than that is
			// looked up unchanged.
			if (model.Length > XRB.B(1029).Length + 1)
				model = model.Remove(0, XRB.B(1029).Length + 1);

			CameraRawCodec.TMB entry = table.C(model);
			return entry;
		}
		#endregion

		#region Raster-based file format operations
		/// <summary>
		/// Returns image raster representing current page.
		/// </summary>
		/// <returns>ImGearRasterPage object</returns>
		// = Renders image to raster
		public override ImGearRasterPage RO(HY A)
		{
			ImGearRasterPage page = base.RO(A);
			page.Orientation = new ImGearOrientation((A as RawImage).OrientationMode);
			return page;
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
			RawImage image = C as RawImage;

			if (image.PreviewData == null)
			{
				base.QO(A, B, C);
				return;
			}
		   
			// The preview is decoded from memory. FC is copied from the file stream so that the
			// in-memory stream matches it.
			using (FH preview = FH.CC(image.PreviewData, 0, image.PreviewData.Length, XY.A))
			{
				preview.FC = B.FC;
				base.QO(A, preview, C);
			}
		}
		#endregion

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
			RawPage page = new RawPage(A);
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
			RawPage page = (RawPage)A;
			return page.TiffFilter.RO(page.TiffImage);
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
			RawPage page = (RawPage)C;
			page.TiffFilter.QO(A, B, page.TiffImage);
		}
		#endregion
		internal class RawImage : VMB
		{
			public byte[] PreviewData = null;

			public ImGearOrientationModes OrientationMode = ImGearOrientationModes.TOP_LEFT;

			public RawImage(FH A)
			{
			}

			public override ImGearCompressions VL { get { return ImGearCompressions.JPEG; } }

			/// <summary>
			/// The raw size, depth and strip offset come from the SUB_IFDS directory, and
			/// orientation comes from the top level.
			/// </summary>
			public void LoadMetadata(ImGearMetadataTree A)
			{
				//Call Meta Data
				CameraRawCodec.GX(this, A);

				// Extract the raw image directory.
				ImGearMetadataTree rawIfd = A.Children.M(ImGearTIFTagIDs.SUB_IFDS);

				ImGearMetadataLeaf leaf = CameraRawCodec.CX(rawIfd, 256); // ImageWidth
				if (leaf != null)
					GE = GTB.FAB(leaf.Data);

				leaf = CameraRawCodec.CX(rawIfd, 257); // ImageLength
				if (leaf != null)
					FE = GTB.FAB(leaf.Data);

				leaf = CameraRawCodec.CX(rawIfd, 258); // BitsPerSample
				if (leaf != null)
					JE = GTB.FAB(leaf.Data);

				leaf = CameraRawCodec.CX(rawIfd, 277); // SamplesPerPixel
				if (leaf != null)
					KE = GTB.FAB(leaf.Data);

				leaf = CameraRawCodec.CX(rawIfd, 273); // StripOffsets
				if (leaf != null)
					LE = GTB.FAB(leaf.Data);


			    leaf = A.Children.L(ImGearTIFTagIDs.ORIENTATION); // Orientation
				if (leaf != null)
					OrientationMode = (ImGearOrientationModes)GTB.FAB(leaf.Data);

				// White balance multipliers are the reciprocals of AsShotNeutral, so a neutral of
				// 0.5 becomes a multiplier of 2.0. With fewer than three values the multipliers
				// stay at 1.0.
				leaf = CameraRawCodec.CX(A, 50728); // AsShotNeutral
				ImGearRationalInt[] neutral = (leaf != null) ? leaf.Data as ImGearRationalInt[] : null;
				if (neutral != null && neutral.Length >= 3)
				{
					PE = new double[] { 1.0 / neutral[0].ToDouble(), 1.0 / neutral[1].ToDouble(), 
                    1.0 / neutral[2].ToDouble()};
				}
				else
					PE = new double[] { 1.0, 1.0, 1.0 };

				OE = XRB.B(1029) + XRB.B(1071) + TE.A;
			}

			public void BuildMetadata(ImGearMetadataTree A)
			{
				B = new ImGearMetadataTree(ImGearMetadataFormats.CAMERA_RAW, 1300);
				int index = B.Children.Add(BN(false));
				B.Children.Add(A);

				ImGearMetadataTree whiteBalance = VM(ref QE);
				if (whiteBalance != null)
				{
					int whiteBalanceIndex = B.Children.Add((ImGearMetadataNode)whiteBalance);
				}
			}
		}

		internal class RawPage : IY
		{
			public HY TiffImage;
			public KY TiffFilter;

			/// <summary>
			/// Rewinds the stream and loads it through the TIFF filter, and rendering then goes
			/// through that filter.
			/// </summary>
			public RawPage(FH A)
			{
				A.SB(0, EZ.A);
				TiffFilter = (KY)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);

				TiffImage = TiffFilter.OO(A, 0, true, TiffFilter.MO(), new DY(), new ImGearLoadOptions());
			}

			public override ImGearCompressions VL { get { return TiffImage.VL; } }
		}
	}
}
