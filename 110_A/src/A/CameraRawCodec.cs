using System;
using System.Collections.Generic;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	/// <summary>
	/// The camera raw base: the camera tables and the metadata look-ups that the camera filters
	/// (RawCanon, RawHasselblad, RawPentax, RawSony, ImGearPhaseOneFilter) share. The filter part of the class (the decode
	/// pipeline and the raw image VMB) is in CameraRawCodec.Filter.cs.
	/// </summary>
	internal abstract partial class CameraRawCodec
	{
		/// <summary>The cameras the filters know. UNKNOWN (0) is the entry of no camera.</summary>
		internal enum CameraModelIDs
		{
			UNKNOWN,
			CANON_EOS_DIGITAL_REBEL_XTi,
			CANON_EOS_DIGITAL_REBEL_XT,
			CANON_EOS_350D_DIGITAL,
			CANON_EOS_5DMarkII,
			CANON_EOS_50D,
			CANON_EOS_550D,
			CANON_EOS_5D,
			CANON_EOS_7D,
			CANON_EOS_1DMarkIII,
			CANON_EOS_1DMarkIV,
			CANON_EOS_1DsMarkIII,
			CANON_EOS_1DsMarkII,
			CANON_EOS_1DS,
			CANON_EOS_1DMarkIIN,
			CANON_EOS_1DMarkII,
			CANON_EOS_40D,
			CANON_EOS_30D,
			CANON_EOS_20D,
			CANON_POWERSHOT_G9,
			CANON_EOS_1DX,
			CANON_EOS_1D,
			CANON_EOS_450D,
			CANON_EOS_500D,
			CANON_EOS_1000D,
			CANON_EOS_D2000C,
			CANON_EOS_K215,
			CANON_EOS_K236,
			CANON_POWERSHOT_G10,
			CANON_POWERSHOT_G11,
			CANON_POWERSHOT_S90,
			CANON_POWERSHOT_SX1_IS,
			PENTAX_ISTDS,
			PENTAX_ISTDS2,
			PENTAX_ISTDL,
			PENTAX_ISTDL2,
			SAMSUNG_GX1S,
			PENTAX_ISTD,
			PENTAX_K100D,
			PENTAX_K110D,
			PENTAX_K10D,
			HASSELBLAD_CFV,
			HASSELBLAD_H3D,
			HASSELBLAD_H4D,
			NIKON_D100,
			FUJI_FINEPIX_S2PRO,
			OLYMPUS_C5050Z,
			OLYMPUS_C740UZ,
			OLYMPUS_C770UZ,
			OLYMPUS_C5060WZ,
			OLYMPUS_C8080WZ,
			OLYMPUS_C7070WZ,
			OLYMPUS_C70Z_C7000Z,
			OLYMPUS_SP350,
			OLYMPUS_SP500UZ,
			OLYMPUS_SP510UZ,
			OLYMPUS_SP550UZ,
			OLYMPUS_SP560UZ,
			OLYMPUS_E1,
			OLYMPUS_E10,
			OLYMPUS_E20,
			OLYMPUS_E400,
			OLYMPUS_E500,
			OLYMPUS_E300,
			OLYMPUS_E330,
			OLYMPUS_E420,
			OLYMPUS_E450,
			OLYMPUS_E520,
			OLYMPUS_EP1,
			OLYMPUS_EPL1,
			OLYMPUS_E3,
			OLYMPUS_E410,
			OLYMPUS_E510,
			KODAK_DCS760M,
			KODAK_P850,
			KODAK_P880,
			KODAK_DCS760C,
			KODAK_DCS_Pro_14n,
			KODAK_DCS_Pro_14nx,
			KODAK_DCS_Pro_SLRc,
			KODAK_DCS_Pro_SLRn,
			KODAK_DCS720X,
			NIKON_D1,
			NIKON_D1H,
			NIKON_D1X,
			NIKON_D2H,
			NIKON_D200,
			NIKON_E5000,
			NIKON_E5400,
			NIKON_E5700,
			NIKON_E8700,
			NIKON_E8800,
			NIKON_D40,
			NIKON_D40X,
			NIKON_D50,
			NIKON_D70,
			NIKON_D80,
			NIKON_D3,
			NIKON_D300,
			NIKON_D2X,
			NIKON_E8400,
			NIKON_D60,
			NIKON_D3X,
			NIKON_D300S,
			NIKON_D90,
			NIKON_D700,
			NIKON_D3000,
			NIKON_D5000,
			MINOLTA_DIMAGE_A1,
			MINOLTA_DIMAGE_A2,
			MINOLTA_DIMAGE_5D,
			MINOLTA_DIMAGE_7D_or_ALPHA,
			MINOLTA_DIMAGE_5,
			MINOLTA_DIMAGE_7,
			MINOLTA_DIMAGE_7Hi,
			SONY_DSC_F828,
			SONY_DSC_V3,
			SONY_DSC_R1,
			SONY_DSLR_A100,
			SONY_DSLR_A200,
			SONY_DSLR_A230,
			SONY_DSLR_A300,
			SONY_DSLR_A330,
			SONY_DSLR_A350,
			SONY_DSLR_A550,
			SONY_DSLR_A900,
			SONY_NEX_3,
			SONY_NEX_5,
			SONY_DSLR_A700,
			FUJI_FINEPIX_F700,
			FUJI_FINEPIX_F710,
			FUJI_FINEPIX_E550,
			FUJI_FINEPIX_E900,
			FUJI_FINEPIX_S20PRO,
			FUJI_FINEPIX_S3PRO,
			FUJI_FINEPIX_S5PRO,
			FUJI_FINEPIX_S5000,
			FUJI_FINEPIX_S5200,
			FUJI_FINEPIX_S5600,
			FUJI_FINEPIX_S6000fd,
			FUJI_FINEPIX_S6500fd,
			FUJI_FINEPIX_S7000,
			FUJI_FINEPIX_S9000,
			FUJI_FINEPIX_S9100,
			FUJI_FINEPIX_S9500,
			FUJI_FINEPIX_S9600,
			FUJI_FINEPIX_S100FS,
			FUJI_FINEPIX_S200EXR,
			FUJI_FINEPIX_S5100,
			FUJI_FINEPIX_S5500,
			FUJI_FINEPIX_HS10HS11,
			CANON_EOS_KISS_DIGITAL_N,
			CANON_EOS_10D,
			CANON_EOS_D30,
			CANON_EOS_D60,
			CANON_POWERSHOT_G1,
			CANON_POWERSHOT_G2,
			CANON_POWERSHOT_G3,
			CANON_POWERSHOT_G5,
			CANON_POWERSHOT_G6,
			CANON_POWERSHOT_PRO1,
			CANON_POWERSHOT_PRO90IS,
			CANON_POWERSHOT_S30,
			CANON_POWERSHOT_S40,
			CANON_POWERSHOT_S45,
			CANON_POWERSHOT_S50,
			CANON_POWERSHOT_S60,
			CANON_POWERSHOT_S70,
			CANON_EOS_300D_DIGITAL,
			CANON_POWERSHOT_600,
			CANON_POWERSHOT_A5,
			CANON_POWERSHOT_PRO70,
			CANON_POWERSHOT_A50,
			CANON_POWERSHOT_A5Zoom,
			CANON_POWERSHOT_A460,
			CANON_POWERSHOT_A610,
			CANON_POWERSHOT_A620,
			CANON_POWERSHOT_A630,
			CANON_POWERSHOT_A640,
			CANON_POWERSHOT_A720,
			CANON_POWERSHOT_S2_IS,
			CANON_POWERSHOT_S3_IS,
			CANON_POWERSHOT_A470,
			CANON_POWERSHOT_A530,
			CANON_POWERSHOT_A650,
			CANON_POWERSHOT_SD300,
			CANON_POWERSHOT_SX110IS,
			LEICA_DIGILUX2,
			PANASONIC_DMC_FZ30,
			PANASONIC_DMC_FZ50,
			PANASONIC_DMC_L1,
			PANASONIC_DMC_LX1,
			PANASONIC_DMC_LX2,
			PANASONIC_DMC_FZ18,
			PANASONIC_DMC_FZ8,
			PANASONIC_DMC_L10,
			PANASONIC_DMC_FX150,
			PANASONIC_DMC_FZ28,
			PANASONIC_DMC_FZ35,
			PANASONIC_DMC_FZ38,
			PANASONIC_DMC_G1,
			PANASONIC_DMC_GH1,
			PANASONIC_DMC_G2,
			PANASONIC_DMC_LX3,
			LEAF_DCB2,
			LEAF_3024x1944,
			LEAF_VOLARE,
			LEAF_CANTARE,
			LEAF_CATCHLIGHT,
			LEAF_VALEO6,
			LEAF_VALEO11,
			LEAF_VALEO22,
			LEAF_VALEO17,
			LEAF_CMOST,
			LEAF_APTUS_17,
			LEAF_APTUS_22,
			LEAF_APTUS_54S,
			LEAF_APTUS_65,
			LEAF_APTUS_65S,
			LEAF_APTUS_75,
			LEAF_APTUS_75S,
			LEAF_AFI_7,
			MAMIYA_ZD,
			AVT_F_080C,
			AVT_F_145C,
			AVT_F_510C,
			AVT_F_510C_unpacked,
			AVT_F_810C,
			CASIO_EX_P505,
			CASIO_EX_P600,
			CASIO_EX_P700,
			CASIO_EX_S100,
			CASIO_EX_Z50,
			CASIO_EX_Z55,
			CASIO_QV_R41,
			CASIO_QV_R51,
			CASIO_QV_4000,
			IMACON,
			PHASEONE_H10,
			PHASEONE_H20,
			PHASEONE_H25,
			PHASEONE_LIGHTPHASE,
			PHASEONE_P20,
			PHASEONE_P25,
			PHASEONE_P30,
			PHASEONE_P40PLUS,
			PHASEONE_P45PLUS,
			PHASEONE_P65PLUS,
		}

		/// <summary>How the raw data of a camera is laid out and loaded.</summary>
		internal enum MMB
		{
			A, B, C, D, E, F, G
		}

		/// <summary>The byte order or packing variant of a raw image (VMB.GF).</summary>
		internal enum LMB
		{
			A, B, C, D
		}

		/// <summary>
		/// One camera: its model name as the file names it (A), the full name that replaces the
		/// make prefix (B, empty when there is none), its ID (C), bits per sample (D), the load
		/// method (E), the size inside the margins (F, G), the raw size (H, I), the top and left
		/// margins (J, K), the black level (M), N, the white level (L, which a filter may replace
		/// by the value the file holds) and the exposure shift (O).
		/// </summary>
		internal class TMB
		{
			public string A;
			public string B;
			public CameraModelIDs C;
			public int D;
			public MMB E;
			public int F;
			public int G;
			public int H;
			public int I;
			public int J;
			public int K;
			public double L;
			public int M;
			public int N;
			public double O;

			public TMB(string A, string B, CameraModelIDs C, int D, MMB E, int F, int G, int H, int I,
				int J, int K, int M, int N, int L, double O)
			{
				this.A = A;
				this.B = B;
				this.C = C;
				this.D = D;
				this.E = E;
				this.F = F;
				this.G = G;
				this.H = H;
				this.I = I;
				this.J = J;
				this.K = K;
				this.M = M;
				this.N = N;
				this.L = L;
				this.O = O;
			}
		}

		/// <summary>A table of cameras, looked up by model name; B is the unknown camera.</summary>
		internal class UMB
		{
			public static readonly TMB B = new TMB(String.Empty, String.Empty, CameraModelIDs.UNKNOWN, 0,
				MMB.A, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0.0);

			private readonly TMB[] models;

			public UMB(TMB[] A)
			{
				models = A;
			}

			/// <summary>The camera whose model name is A, or B.</summary>
			public TMB C(string A)
			{
				foreach (TMB model in models)
				{
					if (model.A == A)
						return model;
				}
				return B;
			}
		}

		/// <summary>The leaf with tag B among the children of A, or null when A is null or has none.</summary>
		internal static ImGearMetadataLeaf CX(ImGearMetadataTree A, int B)
		{
			if (A == null)
				return null;
			return A.Children.L(B);
		}

		/// <summary>
		/// Reads the EXIF directories of the TIFF tree that detection put in B into that tree, when
		/// it still holds their pointer (tag 34665); C is where the TIFF starts in stream A. The
		/// stream's position and byte order are kept.
		/// </summary>
		internal static void EX(FH A, DY B, long C)
		{
			ImGearMetadataTree tree = B.A == null ? null : B.A.Child as ImGearMetadataTree;
			if (tree != null && tree.Children.LookUp(34665) is ImGearMetadataLeaf)
			{
				long position = A.PB;
				XY byteOrder = A.FC;
				XVB exif = new XVB((int)C);
				exif.A = tree;
				exif.G(A);
				A.SB(position, EZ.A);
				A.FC = byteOrder;
			}
		}

		/// <summary>
		/// Clips the highlights of the demosaiced page A: a pixel with a channel at the top of its
		/// range has all its channels set there, so that a burnt-out area stays white instead of
		/// taking the colour of the channels that did not saturate.
		/// </summary>
		internal static void JX(ImGearRasterPage A)
		{
			ImGearDIB dib = A.DIB;
			int channels = dib.ChannelCount;
			if (channels < 3)
				return;
			for (int y = 0; y < dib.Height; y++)
			{
				ImGearArrayRef raster = dib.GetRaster(y);
				for (int x = 0; x < dib.Width; x++)
				{
					int index = raster.Offset + x * channels;
					bool saturated = false;
					for (int c = 0; c < channels; c++)
					{
						if (ImageGear.Processing.ImGearRasterProcessing.Sample(raster, index + c, dib.Signed) >= (1L << dib.ChannelDepths[c]) - 1)
							saturated = true;
					}
					if (saturated)
					{
						for (int c = 0; c < channels; c++)
							SK.R(raster.Content, index + c, (int)((1L << dib.ChannelDepths[c]) - 1));
					}
				}
			}
		}

		/// <summary>The maker notes tree (tag 37500) under the EXIF directory of A, or null.</summary>
		internal static ImGearMetadataTree DX(ImGearMetadataTree A)
		{
			if (A == null)
				return null;
			ImGearMetadataTree exif = A.Children.M(ImGearEXIFTagIDs.EXIF_IFD);
			return exif == null ? null : exif.Children.M(37500);
		}
	}
}
