/*
 * Reads Canon camera raw files on top of the TIFF filter. OO gets a TIFF metadata tree, either
 * from the caller or by running the TIFF filter. DetectCameraModel then checks the make, model,
 * photometric and samples-per-pixel tags against the GetCameraModels table. MQB fills in colour,
 * orientation and raw-offset data from the tree and its maker notes, and HO then reads frame
 * geometry at that offset. For pixel loading, NQB branches on the model: EOS-1D, EOS-1Ds and
 * D2000C go through the TIFF filter, and other models go through the JPEG filter at an offset read
 * from a chained directory.
 */
namespace A
{
	using System;
	using System.Runtime.CompilerServices;

	using ImageGear.Core;
	using ImageGear.Formats;

	/// <summary>
	/// Codec for Canon raw files; the format check is GO, metadata and geometry come from OO, and
	/// pixels come from WO, YO and XO.
	/// </summary>
	internal class RawCanon : CameraRawCodec
	{
		/// <summary>
		/// Every instance fills its identifying fields at construction; NQB relies on this when it
		/// builds a throwaway RawCanon only to call OO.
		/// </summary>
		public RawCanon()
		{
			InitializeFields();
		}
		private void InitializeFields()
		{
			#region Inicialización de campos

			// A is the format this codec reports; B, C and D are strings taken from the XRB.B
			// resource table by index.
			A = ImGearFormats.CameraRaw;
			B = XRB.B(8117);
			C = XRB.B(8124);
			D = XRB.B(8175);
			#endregion
		}
		/// <summary>
		/// Builds the lookup table of supported models. DetectCameraModel wraps the returned array
		/// in a UMB and looks the stripped model name up with UMB.C, so each entry's first argument
		/// is the key that must match.
		/// </summary>
		private CameraRawCodec.TMB[] GetCameraModels()
		{
			CameraRawCodec.TMB[] result;

			// Entries are positional TMB constructor calls, and one model ID can appear under
			// several keys. The three entries built with MMB.B (EOS-1Ds, EOS-1D, D2000C) are the
			// models that later take the TIFF path instead of the JPEG path.
			CameraRawCodec.TMB[] models = new CameraRawCodec.TMB[] 
			{
				// EOS Digital Rebel XTi

				new CameraRawCodec.TMB(
					XRB.B(8186),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XTi,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					0,
					0.25
				),
				// EOS Digital Rebel XTi

				new CameraRawCodec.TMB(
					XRB.B(8229),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XTi,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					0,
					0.25
				),
				// EOS Digital Rebel XTi

				new CameraRawCodec.TMB(
					XRB.B(8262),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XTi,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					0,
					0.25
				),
				// EOS Digital Rebel XT

				new CameraRawCodec.TMB(
					XRB.B(8299),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XT,
					12,
					CameraRawCodec.MMB.D,
					2314,
					3474,
					2328,
					3516,
					14,
					42,
					0,
					0,
					0,
					0.25
				),
				// EOS Digital Rebel XT

				new CameraRawCodec.TMB(
					XRB.B(8336),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XT,
					12,
					CameraRawCodec.MMB.D,
					2314,
					3474,
					2328,
					3516,
					14,
					42,
					0,
					0,
					0,
					0.25
				),
				// EOS 350D

				new CameraRawCodec.TMB(
					XRB.B(8377),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_350D_DIGITAL,
					12,
					CameraRawCodec.MMB.D,
					2314,
					3474,
					2328,
					3516,
					14,
					42,
					0,
					0,
					0,
					0.25
				),
				// EOS 5D Mark II

				new CameraRawCodec.TMB(
					XRB.B(8410),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_5DMarkII,
					12,
					CameraRawCodec.MMB.D,
					3753,
					5634,
					3804,
					5792,
					51,
					14,
					0,
					0,
					15600,
					0.65
				),
				// EOS 50D

				new CameraRawCodec.TMB(
					XRB.B(8439),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_50D,
					14,
					CameraRawCodec.MMB.D,
					3177,
					4770,
					3228,
					4832,
					51,
					62,
					0,
					0,
					15500,
					1.4
				),
				// EOS 550D

				new CameraRawCodec.TMB(
					XRB.B(8454),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_550D,
					14,
					CameraRawCodec.MMB.D,
					3465,
					5202,
					3516,
					5344,
					51,
					142,
					0,
					0,
					15500,
					1.4
				),
				// EOS 5D

				new CameraRawCodec.TMB(
					XRB.B(8471),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_5D,
					12,
					CameraRawCodec.MMB.D,
					2920,
					4386,
					2954,
					4476,
					34,
					90,
					0,
					0,
					3700,
					0.25
				),
				// EOS 7D

				new CameraRawCodec.TMB(
					XRB.B(8484),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_7D,
					14,
					CameraRawCodec.MMB.D,
					3465,
					5202,
					3516,
					5360,
					51,
					158,
					0,
					0,
					15760,
					0.0
				),
				// EOS 7D

				new CameraRawCodec.TMB(
					XRB.B(8484),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_7D,
					14,
					CameraRawCodec.MMB.D,
					3465,
					5202,
					3516,
					5360,
					51,
					158,
					0,
					0,
					15760,
					0.0
				),
				// EOS-1D Mark III

				new CameraRawCodec.TMB(
					XRB.B(8497),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIII,
					16,
					CameraRawCodec.MMB.D,
					2600,
					3908,
					2622,
					3984,
					20,
					76,
					0,
					0,
					15100,
					1.35
				),
				// EOS-1D Mark IV

				new CameraRawCodec.TMB(
					XRB.B(8528),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIV,
					14,
					CameraRawCodec.MMB.D,
					3273,
					4916,
					3318,
					5120,
					45,
					142,
					0,
					0,
					15100,
					0.0
				),
				// EOS-1Ds Mark III

				new CameraRawCodec.TMB(
					XRB.B(8557),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DsMarkIII,
					16,
					CameraRawCodec.MMB.D,
					3752,
					5640,
					3774,
					5712,
					20,
					62,
					0,
					0,
					15100,
					0.35
				),
				// EOS-1Ds Mark II

				new CameraRawCodec.TMB(
					XRB.B(8590),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DsMarkII,
					12,
					CameraRawCodec.MMB.D,
					3336,
					5010,
					3349,
					5108,
					13,
					98,
					0,
					0,
					3700,
					0.35
				),
				// EOS-1Ds

				new CameraRawCodec.TMB(
					XRB.B(8621),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DS,
					12,
					CameraRawCodec.MMB.B,
					2718,
					4082,
					0,
					0,
					0,
					0,
					0,
					0,
					3500,
					0.0
				),
				// EOS-1D Mark II N

				new CameraRawCodec.TMB(
					XRB.B(8636),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIIN,
					12,
					CameraRawCodec.MMB.D,
					2348,
					3522,
					2360,
					3596,
					12,
					74,
					0,
					0,
					3700,
					0.25
				),
				// EOS-1D Mark II

				new CameraRawCodec.TMB(
					XRB.B(8669),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkII,
					12,
					CameraRawCodec.MMB.D,
					2348,
					3522,
					2360,
					3596,
					12,
					74,
					0,
					0,
					3700,
					0.35
				),
				// EOS 40D

				new CameraRawCodec.TMB(
					XRB.B(8698),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_40D,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3908,
					2622,
					3944,
					18,
					30,
					0,
					0,
					13600,
					0.0
				),
				// EOS 30D

				new CameraRawCodec.TMB(
					XRB.B(8713),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_30D,
					12,
					CameraRawCodec.MMB.D,
					2348,
					3522,
					2360,
					3596,
					12,
					74,
					0,
					0,
					0,
					0.0
				),
				// EOS 20D

				new CameraRawCodec.TMB(
					XRB.B(8728),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_20D,
					12,
					CameraRawCodec.MMB.D,
					2348,
					3522,
					2360,
					3596,
					12,
					74,
					0,
					0,
					0,
					0.25
				),
				// EOS 20D

				new CameraRawCodec.TMB(
					XRB.B(8743),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_20D,
					12,
					CameraRawCodec.MMB.D,
					2348,
					3522,
					2360,
					3596,
					12,
					74,
					0,
					0,
					0,
					0.25
				),
				// PowerShot G9

				new CameraRawCodec.TMB(
					XRB.B(8760),
					"",
					CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G9,
					12,
					CameraRawCodec.MMB.D,
					3024,
					4032,
					3048,
					4104,
					12,
					48,
					0,
					0,
					0,
					-0.6
				),
				// EOS 1D X

				new CameraRawCodec.TMB(
					XRB.B(8785),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1DX,
					14,
					CameraRawCodec.MMB.D,
					3482,
					5218,
					3584,
					5344,
					100,
					126,
					0,
					0,
					15438,
					0.01
				),
				// EOS-1D

				new CameraRawCodec.TMB(
					XRB.B(8802),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1D,
					12,
					CameraRawCodec.MMB.B,
					1662,
					2496,
					0,
					0,
					0,
					0,
					0,
					0,
					3500,
					0.25
				),
				// EOS 450D

				new CameraRawCodec.TMB(
					XRB.B(8815),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_450D,
					14,
					CameraRawCodec.MMB.D,
					2856,
					4290,
					2876,
					4312,
					18,
					22,
					0,
					0,
					16000,
					1.0
				),
				// EOS 450D

				new CameraRawCodec.TMB(
					XRB.B(8832),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_450D,
					14,
					CameraRawCodec.MMB.D,
					2856,
					4290,
					2876,
					4312,
					18,
					22,
					0,
					0,
					16000,
					0.0
				),
				// EOS 450D

				new CameraRawCodec.TMB(
					XRB.B(8875),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_450D,
					14,
					CameraRawCodec.MMB.D,
					2856,
					4290,
					2876,
					4312,
					18,
					22,
					0,
					0,
					16000,
					0.0
				),
				// EOS 500D

				new CameraRawCodec.TMB(
					XRB.B(8914),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_500D,
					14,
					CameraRawCodec.MMB.D,
					3178,
					4770,
					3204,
					4832,
					26,
					62,
					0,
					0,
					13200,
					0.15
				),
				// EOS 500D

				new CameraRawCodec.TMB(
					XRB.B(8931),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_500D,
					14,
					CameraRawCodec.MMB.D,
					3178,
					4770,
					3204,
					4832,
					26,
					62,
					0,
					0,
					13200,
					0.15
				),
				// EOS 500D

				new CameraRawCodec.TMB(
					XRB.B(8958),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_500D,
					14,
					CameraRawCodec.MMB.D,
					3178,
					4770,
					3204,
					4832,
					26,
					62,
					0,
					0,
					13200,
					0.15
				),
				// EOS 1000D

				new CameraRawCodec.TMB(
					XRB.B(8997),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1000D,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					3600,
					0.25
				),
				// EOS 1000D

				new CameraRawCodec.TMB(
					XRB.B(9016),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1000D,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					3600,
					0.25
				),
				// EOS 1000D

				new CameraRawCodec.TMB(
					XRB.B(9057),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_1000D,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					3600,
					0.25
				),
				// EOS D2000C

				new CameraRawCodec.TMB(
					XRB.B(9094),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C,
					12,
					CameraRawCodec.MMB.B,
					1160,
					1736,
					1160,
					1736,
					0,
					0,
					0,
					0,
					0,
					0.5
				),
				// EOS K215

				new CameraRawCodec.TMB(
					XRB.B(9115),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_K215,
					14,
					CameraRawCodec.MMB.D,
					3752,
					5640,
					3774,
					5712,
					20,
					62,
					0,
					0,
					15100,
					0.35
				),
				// EOS K236

				new CameraRawCodec.TMB(
					XRB.B(9132),
					"",
					CameraRawCodec.CameraModelIDs.CANON_EOS_K236,
					12,
					CameraRawCodec.MMB.D,
					2602,
					3906,
					2622,
					3948,
					18,
					42,
					0,
					0,
					3650,
					0.25
				),
				// PowerShot G10

				new CameraRawCodec.TMB(
					XRB.B(9149),
					"",
					CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G10,
					12,
					CameraRawCodec.MMB.E,
					3326,
					4432,
					3348,
					4480,
					10,
					12,
					0,
					0,
					0,
					-0.6
				),
				// PowerShot G11

				new CameraRawCodec.TMB(
					XRB.B(9176),
					"",
					CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G11,
					12,
					CameraRawCodec.MMB.D,
					2760,
					3684,
					2784,
					3744,
					16,
					8,
					0,
					0,
					0,
					0.0
				),
				// PowerShot S90

				new CameraRawCodec.TMB(
					XRB.B(9203),
					"",
					CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S90,
					12,
					CameraRawCodec.MMB.D,
					2760,
					3684,
					2784,
					3744,
					16,
					8,
					0,
					0,
					0,
					0.0
				),
				// PowerShot SX1 IS

				new CameraRawCodec.TMB(
					XRB.B(9230),
					"",
					CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_SX1_IS,
					12,
					CameraRawCodec.MMB.D,
					2760,
					3960,
					2772,
					4152,
					12,
					192,
					0,
					0,
					0,
					-0.6
				)
			};

			result = models;
			
			return result;
		}
		/// <summary>
		/// Returns the table entry for the file's camera, or the UMB.B fallback when the tags do
		/// not fit. The make must begin with the XRB.B(5301) prefix on every path that returns a
		/// real model. Tags that are absent leave photometric, samplesPerPixel and rawOffset at 0,
		/// which the default branch below requires.
		/// </summary>
		private CameraRawCodec.TMB DetectCameraModel(ImageGear.Core.ImGearMetadataTree tiffTree)
		{
			ImageGear.Core.ImGearMetadataLeaf leaf;
			string make = "";
			string modelName = "";
			int photometric = 0;
			int samplesPerPixel = 0;
			ImageGear.Core.ImGearMetadataTree makerNotes = null;
			int rawOffset = 0;
			CameraRawCodec.UMB modelTable = new CameraRawCodec.UMB(this.GetCameraModels());
			// 0x10f and 0x110 are the standard TIFF Make and Model tags; a non-string value is
			// ignored and leaves the empty default.
			leaf = CameraRawCodec.CX(tiffTree, 0x10f);
			if (leaf != null)
			{
				if (leaf.Data is string)
				{
					make = (string)leaf.Data;
				}
			}
			leaf = CameraRawCodec.CX(tiffTree, 0x110);
			if (leaf != null)
			{
				if (leaf.Data is string)
				{
					modelName = (string)leaf.Data;
				}
			}
			// 0x106 and 0x115 are the standard PhotometricInterpretation and SamplesPerPixel tags.
			leaf = CameraRawCodec.CX(tiffTree, 0x106);
			if (leaf != null)
			{
				photometric = GTB.FAB(leaf.Data);
			}
			leaf = CameraRawCodec.CX(tiffTree, 0x115);
			if (leaf != null)
			{
				samplesPerPixel = GTB.FAB(leaf.Data);
			}
			// When the model starts with the maker prefix, that prefix and the one character after
			// it are cut off. For example, a prefix of 5 characters and a 12-character model give
			// Substring(6, 6).
			if (modelName.IndexOf(XRB.B(5301)) == 0)
			{
				modelName = modelName.Substring(XRB.B(5301).Length + 1, (modelName.Length - XRB.B(5301).Length) - 1);
			}
			else
			{
				// A model without the prefix is still accepted if the make carries it; otherwise
				// the file is rejected here.
				if (make.IndexOf(XRB.B(5301)) != 0)
				{
					return CameraRawCodec.UMB.B;
				}
			}
			CameraRawCodec.TMB cameraModel = modelTable.C(modelName);
			makerNotes = CameraRawCodec.DX(tiffTree);
			if (makerNotes != null)
			{
				// Maker-note tag 0x81 gives a raw offset, used below only as a zero or non-zero
				// test to tell model variants apart.
				leaf = CameraRawCodec.CX(makerNotes, 0x81);
				if (leaf != null)
				{
					rawOffset = GTB.FAB(leaf.Data);
				}
			}
			// Model IDs are checked only when the lookup found a non-zero ID, and only when the
			// make itself has the prefix.
			if ((int)cameraModel.C != 0)
			{
				if (make.IndexOf(XRB.B(5301)) == 0)
				{
					switch (cameraModel.C)
					{
						// EOS-1Ds and EOS-1D files need photometric 2, three samples per pixel and
						// a positive maker-note offset.
						case CameraRawCodec.CameraModelIDs.CANON_EOS_1DS:
						case CameraRawCodec.CameraModelIDs.CANON_EOS_1D:
							if ((photometric == 2) && (samplesPerPixel == 3))
							{
								if (rawOffset > 0)
								{
									return cameraModel;
								}
							}
							break;

						// D2000C needs the same photometric and sample counts but no maker-note
						// offset, which separates it from the two models above.
						case CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C:
							if ((photometric == 2) && (samplesPerPixel == 3))
							{
								if (rawOffset == 0)
								{
									return cameraModel;
								}
							}
							break;

						// All other models need the three values to be 0, meaning the tags were
						// absent or zero.
						default:
							if (photometric == 0)
							{
								if (samplesPerPixel == 0)
								{
									if (rawOffset == 0)
									{
										return cameraModel;
									}
								}
							}
							break;
					}
					return CameraRawCodec.UMB.B;
				}
			}
			return CameraRawCodec.UMB.B;
		}
		/// <summary>
		/// Walks the TIFF directory chain directly from the stream and appends to B a clone of each
		/// directory linked after the first one. The first directory is read only to get its
		/// next-directory link.
		/// </summary>
		internal static void EZ(FH A, ref ImageGear.Core.ImGearMetadataTree B)
		{
			// The stream is rewound first because the TIFF header is at offset 0.
			A.SB(0L, 0);
			GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
			// The TIFF header: its byte order mark and version.
			A.FC = A.HC() == 0x4949 ? XY.A : XY.B;
			// The second 16-bit word, the TIFF version, is read only to move past it before the
			// 32-bit first-directory offset.
			A.HC();
			long firstOffset = A.JC();
			long position = A.SB(firstOffset, 0);
			GTB.YSB directory = new GTB.YSB(0, ImGearMetadataFormats.TIFF);
			directory.M(A);
			// directory.I holds the next-directory offset after each M call; the loop ends when it
			// reads 0.
			while (directory.I > 0)
			{
				long nextPosition = A.SB(directory.I, 0);
				directory.M(A);
				ImageGear.Core.ImGearMetadataTree directoryTree = directory.S(A);
				B.Children.Add((ImageGear.Core.ImGearMetadataNode)directoryTree.Clone());
			}
		}
		/// <summary>
		/// Builds the MQB image info for page B. When C is true, MQB also keeps a clone of the TIFF
		/// tree as metadata, and the options in D must be a CameraRawCodec.WMB.
		/// </summary>
		public override HY OO(FH A, int B, bool C, CY D, DY E, ImGearLoadOptions F)
		{
			#region Inicialización de campos

			ImageGear.Core.ImGearMetadataTree tiffTree = null;
			#endregion

			// A metadata head already parsed by GO is reused; otherwise the TIFF filter reads the
			// file again from offset 0.
			if (E.A != null)
			{
				tiffTree = (ImageGear.Core.ImGearMetadataTree)(E.A.Child);
			}
			if (tiffTree == null)
			{
				long position = A.SB(0L, 0);
				GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
				GTB.WSB tiffInfo = (GTB.WSB)tiffFilter.OO(A, 0, true, tiffFilter.MO(), new DY(), F);
				if (tiffInfo.WL != null)
				{
					// A TIFF result with no children counts as no tree, which leads to the error
					// thrown below.
					if (tiffInfo.WL.Children.Count > 0)
					{
						tiffTree = (ImageGear.Core.ImGearMetadataTree)(tiffInfo.WL.Clone());
					}
				}
			}
			if (tiffTree == null)
			{
				ImageGear.Core.ImGearException.ThrowError((ImGearErrorCodes)10, XRB.B(9263));
			}
			RawCanon.MQB info = new RawCanon.MQB();
			info.TE = this.DetectCameraModel(tiffTree);
			// When LE is 0, the chained directories are appended to tiffTree before CN reads it.
			// This lets the FO lookups in ReadRawImageInfo find them.
			if (info.LE == 0)
			{
				RawCanon.EZ(A, ref tiffTree);
			}
			// Order matters: CN sets TE-based data and LE, YM and TN derive further fields, and HO
			// seeks to LE, so HO must come last.
			info.CN(tiffTree);
			info.YM();
			info.TN();
			if (C)
			{
				info.DN((ImageGear.Core.ImGearMetadataTree)(tiffTree.Clone()));
			}
			// The three WMB option values are copied onto the info before HO runs.
			CameraRawCodec.WMB options = (CameraRawCodec.WMB)D;
			info.UE = options.J;
			info.VE = options.K;
			info.WE = options.L;
			info.HO(A);
			return info;
		}
		/// <summary>
		/// Adds the orientation read from the file's orientation tag; info not built by this codec
		/// gets TOP_LEFT.
		/// </summary>
		public override ImageGear.Core.ImGearRasterPage RO(HY A)
		{
			ImageGear.Core.ImGearRasterPage page = base.RO(A);
			page.Orientation = new ImageGear.Core.ImGearOrientation(((object)A is RawCanon.MQB) ? ((RawCanon.MQB)(object)A).XE : ImGearOrientationModes.TOP_LEFT);
			return page;
		}
		/// <summary>
		/// Accepts a tree only when DetectCameraModel finds a model other than UNKNOWN.
		/// </summary>
		private bool IsSupportedModel(ImageGear.Core.ImGearMetadataTree tiffTree)
		{
			CameraRawCodec.TMB cameraModel = this.DetectCameraModel(tiffTree);
			return (cameraModel.C != CameraRawCodec.CameraModelIDs.UNKNOWN);
		}
		/// <summary>
		/// Format check. When B has no TIFF head yet, it runs the TIFF filter, stores a clone of
		/// the result in B.A for later OO calls, and then checks the camera model. It returns false
		/// if the stream is not TIFF or yields no directories.
		/// </summary>
		public override bool GO(FH A, ref DY B)
		{
			if (B.A != null)
			{
				if (B.A.Format == ImGearMetadataFormats.TIFF)
				{
					return this.IsSupportedModel((ImageGear.Core.ImGearMetadataTree)(B.A.Child));
				}
			}
			GTB tiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
			if (tiffFilter.GO(A, ref B))
			{
				GTB.WSB tiffInfo = (GTB.WSB)tiffFilter.OO(A, 0, true, tiffFilter.MO(), new DY(), new ImGearLoadOptions());
				if (tiffInfo.WL != null)
				{
					if (tiffInfo.WL.Children.Count > 0)
					{
						ImageGear.Core.ImGearMetadataHead head = new ImageGear.Core.ImGearMetadataHead(ImGearMetadataFormats.TIFF);
						head.Child = (ImGearMetadataNode)tiffInfo.WL.Clone();
						B.A = head;
						CameraRawCodec.EX(A, B, 0L);
						return this.IsSupportedModel(tiffInfo.WL);
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Only creates the NQB context; that constructor does all the parsing before any pixels
		/// are read.
		/// </summary>
		public override IY WO(FH A, int B, bool C, CY D)
		{
			RawCanon.NQB context = new RawCanon.NQB(A);
			return context;
		}
		public override ImageGear.Core.ImGearRasterPage YO(IY A)
		{
			RawCanon.NQB context = (RawCanon.NQB)A;
			// The TIFF-path models are EOS-1D, EOS-1Ds and D2000C, matching the branch in the NQB
			// constructor; all others use the JPEG filter state.
			if (context.UG == CameraRawCodec.CameraModelIDs.CANON_EOS_1D || context.UG == CameraRawCodec.CameraModelIDs.CANON_EOS_1DS || context.UG == CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C)
			{
				return context.AF.RO(context.ZE);
			}
			return context.DF.RO(context.CF);
		}
		public override void XO(ImageGear.Core.ImGearRasterPage A, FH B, IY C)
		{
			RawCanon.NQB context = (RawCanon.NQB)C;
			if (context.UG == CameraRawCodec.CameraModelIDs.CANON_EOS_1D || context.UG == CameraRawCodec.CameraModelIDs.CANON_EOS_1DS || context.UG == CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C)
			{
				context.AF.QO(A, B, context.ZE);
				return;
			}
			// The JPEG data starts at VG, so the stream is positioned there before the JPEG filter
			// reads pixels.
			long position = B.SB(context.VG, 0);
			context.DF.QO(A, B, context.CF);
		}

		#region Clases anidadas

		/// <summary>
		/// Plain holder for the three values read from tag 0xc640.
		/// </summary>
		internal class LQB
		{
			#region Inicialización de campos

			public int A;
			public int B;
			public int C;
			#endregion

			public LQB(int A, int B, int C)
			{
				this.A = A;
				this.B = B;
				this.C = C;
			}
		}
		/// <summary>
		/// Image info for Canon raw files. It extends the shared raw info with Canon colour data,
		/// the decoded frame layout and orientation.
		/// </summary>
		internal class MQB : CameraRawCodec.VMB
		{
			#region Inicialización de campos

			/// <summary>
			/// Set only when tag 0xc640 holds exactly three values; otherwise it stays null.
			/// </summary>
			public RawCanon.LQB OG;
			/// <summary>
			/// Four values from maker-note tag 0x4001, read 15 entries after the start of the
			/// colour levels and stored in the same channel order as PE.
			/// </summary>
			public int[] PG;
			/// <summary>
			/// True when the frame at LE has three components and the first one's F field is 2; HO
			/// copies geometry only in that case.
			/// </summary>
			public bool QG;
			public int RG;
			public int SG;
			/// <summary>
			/// Filled from maker-note tag 0x10, but only when that value is an int.
			/// </summary>
			public uint TG;
			public short[] BG;
			public ImGearOrientationModes XE = ImGearOrientationModes.TOP_LEFT;
			#endregion

			/// <summary>
			/// Reads colour levels into PE and the raw offset into LE from the maker notes. If
			/// there are no maker notes, nothing changes.
			/// </summary>
			private void ReadMakerNotes(ImageGear.Core.ImGearMetadataTree tiffTree)
			{
				ImageGear.Core.ImGearMetadataLeaf leaf;
				int whiteBalanceIndex;
				int index;
				int channel;
				ImageGear.Core.ImGearMetadataTree makerNotes = CameraRawCodec.DX(tiffTree);
				if (makerNotes != null)
				{
					if (this.TE.C == CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G9)
					{
						whiteBalanceIndex = 0;
						leaf = CameraRawCodec.CX(makerNotes, 4);
						if (leaf != null)
						{
							if (leaf.Data != null)
							{
								if (leaf.Data is short[])
								{
									short[] cameraSettings = leaf.Data as short[];
									if ((cameraSettings.Length > 0x1a) && (cameraSettings.Length < 0x23))
									{
										// Two 16-bit settings form one index, high word first; for
										// example entries 0 and 5 give 5.
										whiteBalanceIndex = (cameraSettings[6] << 0x10) + cameraSettings[7];
									}
								}
							}
						}
						leaf = CameraRawCodec.CX(makerNotes, 0x29);
						if (leaf != null)
						{
							if (leaf.Data != null)
							{
								if (leaf.Data is byte[])
								{
									byte[] whiteBalanceData = leaf.Data as byte[];
									int[] whiteBalanceSlots = new int[] { 0, 1, 2, 3, 4, 7, 8, 0, 0, 0, 0, 0, 0, 0, 5, 8, 9, 6 };
									// An index outside 0..17 falls back to slot 0. For example,
									// index 5 maps to slot 7, which gives offset 8 + 32*7 = 232.
									int slot = ((whiteBalanceIndex >= 0) && (whiteBalanceIndex < 0x12)) ? whiteBalanceSlots[whiteBalanceIndex] : 0;
									int offset = 8 + (0x20 * slot);
									int[] levels = global::A.BN.E(4, whiteBalanceData, offset, XY.A);
									this.PE = new double[4];
									for (channel = 0; channel < 4; channel++)
									{
										// channel ^ (channel >> 1) ^ 1 maps 0 to 1, 1 to 0, 2 to 2
										// and 3 to 3, so the first two levels swap places.
										this.PE[((channel ^ (channel >> 1)) ^ 1)] = (double)(levels[channel]);
									}
								}
							}
						}
					}
					leaf = CameraRawCodec.CX(makerNotes, 0x10);
					if (leaf != null)
					{
						if (leaf.Data is int)
						{
							// This runs for every model; the G9 branch above only sets PE.
							this.TG = GTB.GAB(leaf.Data);
						}
					}
					leaf = CameraRawCodec.CX(makerNotes, 0x81);
					if (leaf != null)
					{
						// This offset can be replaced by tag 0x111 in ReadRawImageInfo, which runs
						// after this method for every model except EOS-1D and EOS-1Ds.
						this.LE = GTB.FAB(leaf.Data);
					}
					leaf = CameraRawCodec.CX(makerNotes, 0x4001);
					if (leaf != null)
					{
						if (leaf.Data is System.Array)
						{
							int[] colorData = GTB.HAB(leaf.Data);
							if (colorData == null)
							{
								// If the data is not an int array, it is rebuilt from byte pairs,
								// low byte first; bytes 0x34, 0x12 give 0x1234.
								byte[] colorBytes = leaf.Data as byte[];
								if (colorBytes == null)
								{
									return;
								}
								colorData = new int[colorBytes.Length / 2];
								for (index = 0; index < (colorBytes.Length / 2); index++)
								{
									colorData[index] = colorBytes[index * 2] | (colorBytes[(index * 2) + 1] << 8);
								}
							}
							// The array length selects where the levels start: 582 gives 25, 653
							// gives 34, 2560 gives 71, and any other length gives 63.
							int position = (colorData.Length == 0x246) ? 0x19 : ((colorData.Length == 0x28d) ? 0x22 : ((colorData.Length == 0xa00) ? 0x47 : 0x3f));
							// Reads use indexes position..position+3 and position+15..position+18,
							// so shorter data leaves PE and PG unchanged.
							if (colorData.Length < (position + 4 + 11 + 4))
							{
								return;
							}
							this.PE = new double[4];
							for (channel = 0; channel < 4; channel++)
							{
								// channel ^ (channel >> 1) maps 0 to 0, 1 to 1, 2 to 3 and 3 to 2,
								// so the last two values swap places.
								this.PE[channel ^ (channel >> 1)] = (double)(colorData[position++]);
							}
							this.PE = (double[])(global::A.BN.K(this.PE, 3));
							// For the EOS-1D Mark III, levels that do not decrease across the
							// first three entries are discarded, which leaves PE null.
							if ((this.TE.C == CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIII) && (this.PE[2] >= this.PE[1]))
							{
								if (this.PE[1] >= this.PE[0])
								{
									this.PE = null;
								}
							}
							this.PG = new int[4];
							position += 11;
							for (channel = 0; channel < 4; channel++)
							{
								this.PG[channel ^ (channel >> 1)] = colorData[position++];
							}
						}
					}
				}
			}
			/// <summary>
			/// Runs the shared GX step, builds the display name in OE from two resource strings and
			/// the table key TE.A, and reads orientation.
			/// </summary>
			private void ReadCameraInfo(ImageGear.Core.ImGearMetadataTree tiffTree)
			{
				CameraRawCodec.GX(this, tiffTree);
				this.OE = XRB.B(5301) + XRB.B(1071) + this.TE.A;
				ImageGear.Core.ImGearMetadataLeaf orientationLeaf = tiffTree.Children.L((ImGearTIFTagIDs)274);
				if (orientationLeaf != null)
				{
					int orientation = GTB.FAB(orientationLeaf.Data);
					// Only values that are defined ImGearOrientationModes members are used;
					// anything else keeps TOP_LEFT.
					if (Enum.IsDefined(typeof(ImGearOrientationModes), orientation))
					{
						this.XE = (ImGearOrientationModes)orientation;
					}
				}
			}
			/// <summary>
			/// Returns the C-th child, counting from zero, whose Tag equals B, or null if there are
			/// fewer matches. For example, C = 2 returns the third match, and a negative C returns
			/// null at once.
			/// </summary>
			internal static ImageGear.Core.ImGearMetadataNode FO(ImageGear.Core.ImGearMetadataTree A, int B, int C)
			{
				ImageGear.Core.ImGearMetadataNode node = null;
				for (int i = 0; (i < A.Children.Count) && (C >= 0); i++)
				{
					if (A.Children[i].Tag == B)
					{
						if (C == 0)
						{
							node = A.Children[i];
							break;
						}
						C--;
					}
				}
				return node;
			}
			/// <summary>
			/// Finds the raw directory and reads the data offset, the 0xc640 triple and the 0x123
			/// array from it. If no directory is found, nothing changes.
			/// </summary>
			private void ReadRawImageInfo(ImageGear.Core.ImGearMetadataTree tiffTree)
			{
				// Looks first for the third child with Tag 20; if that is missing or is not a
				// tree, it uses the second child with Tag 330 instead.
				ImageGear.Core.ImGearMetadataNode node = RawCanon.MQB.FO(tiffTree, 20, 2);
				if ((node == null) || !(node is ImageGear.Core.ImGearMetadataTree))
				{
					node = RawCanon.MQB.FO(tiffTree, 330, 1);
				}
				if (node != null)
				{
					if (node is ImageGear.Core.ImGearMetadataTree)
					{
						ImageGear.Core.ImGearMetadataTree rawTree = (ImageGear.Core.ImGearMetadataTree)node;
						ImageGear.Core.ImGearMetadataLeaf leaf = CameraRawCodec.CX(rawTree, 0x111);
						if (leaf != null)
						{
							// Standard TIFF tag 0x111 (StripOffsets) gives the raw data offset
							// that HO seeks to, overriding the maker-note value.
							this.LE = GTB.FAB(leaf.Data);
						}
						leaf = CameraRawCodec.CX(rawTree, 0xc640);
						if (leaf != null)
						{
							int[] values = GTB.HAB(leaf.Data);
							if ((values != null) && (values.Length == 3))
							{
								this.OG = new RawCanon.LQB(values[0], values[1], values[2]);
							}
						}
						leaf = CameraRawCodec.CX(rawTree, 0x123);
						if (leaf != null)
						{
							if (leaf.Data is short[])
							{
								this.BG = leaf.Data as short[];
								// Element 200 is copied into TE.L only when the array is long
								// enough to have it.
								if (this.BG.Length > 200)
								{
									this.TE.L = (double)(this.BG[200]);
								}
							}
						}
					}
				}
			}
			/// <summary>
			/// Sets RE from IE, HE and DE for every model except the three TIFF-path models, which
			/// keep the RE they already had.
			/// </summary>
			public void TN()
			{
				if (this.TE.C != CameraRawCodec.CameraModelIDs.CANON_EOS_1D)
				{
					if (this.TE.C != CameraRawCodec.CameraModelIDs.CANON_EOS_1DS)
					{
						if (this.TE.C != CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C)
						{
							this.RE = new ImGearRectangle(
								new ImGearPoint(
									0, 
									this.HE), 
								new ImGearPoint(
									this.IE, 
									this.DE));
						}
					}
				}
			}
			/// <summary>
			/// The order matters: ReadMakerNotes needs TE, which ReadCameraInfo's caller set. For
			/// EOS-1D and EOS-1Ds, PE from the maker notes is replaced by the table-derived value
			/// from XM, and no raw directory is read.
			/// </summary>
			public void CN(ImageGear.Core.ImGearMetadataTree A)
			{
				this.ReadCameraInfo(A);
				this.ReadMakerNotes(A);
				if ((this.TE.C == CameraRawCodec.CameraModelIDs.CANON_EOS_1D) || (this.TE.C == CameraRawCodec.CameraModelIDs.CANON_EOS_1DS))
				{
					this.PE = CameraRawCodec.VMB.XM(this.TE);
					this.PE = (double[])global::A.BN.K(this.PE, 3);
				}
				else
				{
					this.ReadRawImageInfo(A);
				}
			}
			/// <summary>
			/// Builds the CAMERA_RAW metadata tree. Its children are the BN summary, the given TIFF
			/// tree and, when VM returns one, an extra tree.
			/// </summary>
			public void DN(ImageGear.Core.ImGearMetadataTree A)
			{
				this.B = new ImageGear.Core.ImGearMetadataTree(ImGearMetadataFormats.CAMERA_RAW, 0x514);
				this.B.Children.Add(this.BN(false));
				int index = this.B.Children.Add(A);
				ImageGear.Core.ImGearMetadataTree extraTree = this.VM(ref this.QE);
				if (extraTree != null)
				{
					this.B.Children.Add(extraTree);
				}
			}
			/// <summary>
			/// Parses the frame header at LE and restores the stream position afterwards, so the
			/// caller's position is kept.
			/// </summary>
			public void HO(FH A)
			{
				long savedPosition = A.PB;
				long position = A.SB(this.LE, 0);
				PZB decoder = new PZB();
				PZB.HZB frame = decoder.V(A, new PZB.BYB());
				this.QG = (frame.A.H.Length == 3) && (frame.A.H[0].F == 2);
				if (this.QG)
				{
					this.GE = frame.A.F;
					this.EE = this.GE;
					this.FE = frame.A.E;
					this.DE = this.FE;
					// Two known frame widths are trimmed: 0xd10 (3344) becomes 3272 and 0xf20
					// (3872) becomes 3866; GE keeps the untrimmed value.
					switch (this.EE)
					{
						case 0xd10:
							this.EE -= 0x48;
							break;

						case 0xf20:
							this.EE -= 6;
							break;
					}
					this.IE = 0;
					this.HE = 0;
					this.KE = frame.A.H.Length;
					this.JE = frame.A.D;
					this.RG = frame.A.H[0].F;
					this.SG = frame.A.H[0].G;
				}
				A.PB = savedPosition;
			}
			public override ImGearCompressions VL
			{
				get
				{
					return (ImGearCompressions)7;
				}
			}
		}
		/// <summary>
		/// Load context built by WO, which keeps the delegate filter and image info used by YO and
		/// XO.
		/// </summary>
		internal class NQB : IY
		{
			#region Inicialización de campos

			/// <summary>
			/// ZE and AF are set for the TIFF-path models; CF, DF and VG are set for the others.
			/// </summary>
			public HY ZE;
			public KY AF;
			public CameraRawCodec.CameraModelIDs UG;
			public KY DF;
			public HY CF;
			public long VG;
			#endregion

			public NQB(FH A) : base()
			{
				RawCanon filter = new RawCanon();
				long position = A.SB(0L, 0);
				// A fresh RawCanon reads the info again from offset 0; only the model ID is kept
				// from it.
				RawCanon.MQB info = (RawCanon.MQB)filter.OO(A, 0, true, filter.MO(), new DY(), new ImGearLoadOptions());
				this.UG = info.TE.C;
				if (this.UG != CameraRawCodec.CameraModelIDs.CANON_EOS_1D)
				{
					if (this.UG != CameraRawCodec.CameraModelIDs.CANON_EOS_1DS)
					{
						if (this.UG != CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C)
						{
							this.ReadRawImage(A);
							return;
						}
					}
				}
				position = A.SB(0L, 0);
				this.AF = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
				this.ZE = this.AF.OO(A, 0, true, this.AF.MO(), new DY(), new ImGearLoadOptions());
			}
			/// <summary>
			/// Collects the chained directories, takes the first child with Tag 20, and prepares
			/// the JPEG filter at the offset in its tag 0x201. If that tag is missing, DF and CF
			/// stay null.
			/// </summary>
			private void ReadRawImage(FH stream)
			{
				ImageGear.Core.ImGearMetadataTree tiffTree = new ImageGear.Core.ImGearMetadataTree(ImGearMetadataFormats.TIFF, 0x44c);
				RawCanon.EZ(stream, ref tiffTree);
				ImageGear.Core.ImGearMetadataNode node = RawCanon.MQB.FO(tiffTree, 20, 0);
				if (node != null)
				{
					ImageGear.Core.ImGearMetadataTree directoryTree = (ImageGear.Core.ImGearMetadataTree)node;
					ImageGear.Core.ImGearMetadataLeaf leaf = CameraRawCodec.CX(directoryTree, 0x201);
					if (leaf != null)
					{
						// TIFF tag 0x201 is the JPEGInterchangeFormat offset; XO seeks to this
						// value again before loading pixels.
						this.VG = GTB.FAB(leaf.Data);
						this.DF = (KY)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
						long position = stream.SB(this.VG, 0);
						this.CF = this.DF.OO(stream, 0, false, this.DF.MO());
					}
				}
			}
			public override ImGearCompressions VL
			{
				get
				{
				return (ImGearCompressions)7;
				}
			}
		}
		#endregion
	}
}
