using System;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.Common;
using ImageGear.Processing;

namespace A
{
	/// <summary>
	/// The filter part of the camera raw base: the raw image VMB that the camera filters fill from
	/// the file's metadata, the processing options WMB, and the decode pipeline that the filters
	/// hand their raw image to (the loader WOB unpacks the sensor data; black level, white level,
	/// demosaic, white balance and tone follow, as in the DNG filter UQB).
	/// </summary>
	internal abstract partial class CameraRawCodec : KY
	{
		/// <summary>The processing options: raw processing (J), white balance (K) and tone (L).</summary>
		internal class WMB : CY
		{
			public bool J = true;
			public bool K = true;
			public bool L = true;
		}

		/// <summary>
		/// A camera raw image: the camera (TE), the raw height and width (FE, GE), the height and
		/// width of the image inside the margins (DE, EE), the top and left margins (HE, IE), bits
		/// and samples (JE, KE), where the raw data starts (LE), the camera's name (OE), the white
		/// balance multipliers (PE), the black levels (QE), the area kept (RE), the white level (SE), the processing
		/// options (UE, VE, WE) and the camera raw metadata tree (B).
		/// </summary>
		internal abstract class VMB : HY
		{
			public TMB TE = UMB.B;
			public int DE;
			public int EE;
			public int FE;
			public int GE;
			public int HE;
			public int IE;
			public int JE;
			public int KE;
			public int LE;
			public string OE = String.Empty;
			public int SE;
			public double[] PE;
			public int[] QE;
			public ImGearRectangle RE;
			public bool UE = true;
			public bool VE = true;
			public bool WE = true;
			public ImGearMetadataTree B;

			/// <summary>
			/// Completes from the camera's table entry what the file gave none of: the size inside
			/// the margins (F, G), the raw size (H, I), the margins (J, K), bits (D), the white
			/// level (L) and the black level (M).
			/// </summary>
			public void YM()
			{
				if (DE == 0)
					DE = TE.F;
				if (EE == 0)
					EE = TE.G;
				if (FE == 0)
					FE = TE.H;
				if (GE == 0)
					GE = TE.I;
				if (HE == 0)
					HE = TE.J;
				if (IE == 0)
					IE = TE.K;
				if (JE == 0)
					JE = TE.D;
				if (KE == 0)
					KE = 1;
				if (SE == 0)
					SE = (int)TE.L;
				if (QE == null)
					QE = new int[] { TE.M };
			}

			/// <summary>The camera's node: its name and, when B is set, that its data are compressed.</summary>
			public ImGearMetadataNode BN(bool A)
			{
				ImGearMetadataTree camera = new ImGearMetadataTree(ImGearMetadataFormats.CAMERA_RAW, 1301);
				camera.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.CAMERA_RAW, 1302, OE,
					ImGearNativeDataTypes.ASCII, true));
				camera.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.CAMERA_RAW, 1303, A ? 1 : 0,
					ImGearNativeDataTypes.LONG, true));
				return camera;
			}

			/// <summary>
			/// The white balance node: the multipliers PE and the black levels A; null when the file
			/// gave neither.
			/// </summary>
			public ImGearMetadataTree VM(ref int[] A)
			{
				if (PE == null && A == null)
					return null;
				ImGearMetadataTree balance = new ImGearMetadataTree(ImGearMetadataFormats.CAMERA_RAW, 1304);
				if (PE != null)
					balance.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.CAMERA_RAW, 1305,
						PE.Clone(), ImGearNativeDataTypes.DOUBLE, true));
				if (A != null)
					balance.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.CAMERA_RAW, 1306,
						A.Clone(), ImGearNativeDataTypes.LONG, true));
				return balance;
			}

			/// <summary>
			/// The camera's own white balance multipliers. No file holds a table of them, so there
			/// is none for any camera: the multipliers the file holds are used, or none.
			/// </summary>
			public static double[] XM(TMB A)
			{
				return null;
			}
		}

		private static readonly string ProcessRawParameterName = XRB.B(153);
		private static readonly string WhiteBalanceParameterName = XRB.B(200);
		private static readonly string ToneParameterName = XRB.B(251);

		protected CameraRawCodec()
		{
			this.G.B(new ImGearControlParameter(CameraRawCodec.ProcessRawParameterName, true));
			this.G.B(new ImGearControlParameter(CameraRawCodec.WhiteBalanceParameterName, true));
			this.G.B(new ImGearControlParameter(CameraRawCodec.ToneParameterName, true));
		}

		/// <summary>Reads the metadata the cameras share into A: bits and samples of the first directory.</summary>
		internal static void GX(VMB A, ImGearMetadataTree B)
		{
			ImGearMetadataLeaf leaf = CX(B, 258);
			if (leaf != null)
				A.JE = GTB.FAB(leaf.Data);
			leaf = CX(B, 277);
			if (leaf != null)
				A.KE = GTB.FAB(leaf.Data);
		}

		/// <summary>The TIFF metadata of source A, as the DNG filter reads it.</summary>
		internal static ImGearMetadataTree FX(FH A, ref DY B)
		{
			return UQB.FX(A, ref B);
		}

		public override bool GO(FH A)
		{
			ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG, XRB.B(1));
			return false;
		}

		public override int TN(FH A, CY B)
		{
			return 1;
		}

		public override CY MO()
		{
			WMB options = new WMB();
			options.J = (bool)this.G.GetByName(CameraRawCodec.ProcessRawParameterName).Value;
			options.K = (bool)this.G.GetByName(CameraRawCodec.WhiteBalanceParameterName).Value;
			options.L = (bool)this.G.GetByName(CameraRawCodec.ToneParameterName).Value;
			return options;
		}

		public override HY OO(FH A, int B, bool C, CY D)
		{
			return OO(A, B, C, D, new DY(), new ImGearLoadOptions());
		}

		/// <summary>The raw page: one 16-bit grey channel of the raw size.</summary>
		public override ImGearRasterPage RO(HY A)
		{
			VMB info = (VMB)A;
			ImGearRasterPage page = new ImGearRasterPage(info.GE, info.FE,
				new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { 16 }, false);
			if (info.B != null)
				page.Metadata.Child = info.B;
			return page;
		}

		/// <summary>
		/// Decodes the raw image C into A: the camera's loader unpacks the sensor data, then, when
		/// raw processing is on, the black levels come off, the samples are stretched to the white
		/// level, the CFA pattern is demosaiced, and the white balance and tone are applied.
		/// </summary>
		public override void QO(ImGearRasterPage A, FH B, HY C)
		{
			VMB info = (VMB)C;
			WOB loader = new WOB(B, info, A);
			if (loader.D == null)
				ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, XRB.B(9533));
			loader.D();
			ImGearRectangle area = info.RE ?? new ImGearRectangle(info.IE, info.HE,
				info.EE > 0 ? info.EE : info.GE - info.IE, info.DE > 0 ? info.DE : info.FE - info.HE);
			if (!info.UE)
				return;
			UQB.GQ levels = new UQB.GQ();
			if (info.QE != null && info.QE.Length >= 4)
				levels.A = new int[,] { { info.QE[0], info.QE[1] }, { info.QE[2], info.QE[3] } };
			else if (info.QE != null && info.QE.Length > 0)
				levels.A = new int[,] { { info.QE[0] } };
			ImGearCameraRawProcessing.C(A, levels, area);
			double white = info.SE > 0 ? info.SE : (1 << (info.JE > 0 ? info.JE : 16)) - 1;
			int black = levels.A == null ? 0 : levels.A[0, 0];
			ImGearRasterProcessing.AdjustContrast(A, 65535.0 / (white - black), 0.0, 1.0);
			// The Bayer pattern from the area's corner: red, green / green, blue.
			ImGearCFAColor[,] pattern = new ImGearCFAColor[,]
				{ { ImGearCFAColor.RED, ImGearCFAColor.GREEN }, { ImGearCFAColor.GREEN, ImGearCFAColor.BLUE } };
			KCB.A(A, area, pattern, 0, new GCB());
			if (info.VE)
			{
				double[] multipliers = info.PE ?? VMB.XM(info.TE);
				if (multipliers != null && multipliers.Length >= 3 && multipliers[1] > 0)
					ApplyWhiteBalance(A, multipliers);
			}
			if (info.WE)
				ImGearCameraRawProcessing.ApplyToneCurve(A, 1.0, info.TE.O);
			CameraRawCodec.JX(A);
		}

		/// <summary>Scales each colour channel of A by its multiplier against green's.</summary>
		private static void ApplyWhiteBalance(ImGearRasterPage A, double[] B)
		{
			ImGearDIB dib = A.DIB;
			int channels = dib.ChannelCount;
			for (int y = 0; y < dib.Height; y++)
			{
				ImGearArrayRef raster = dib.GetRaster(y);
				for (int x = 0; x < dib.Width; x++)
				{
					for (int c = 0; c < channels && c < 3; c++)
					{
						int index = raster.Offset + x * channels + c;
						double value = ImGearRasterProcessing.Sample(raster, index, dib.Signed) * B[c] / B[1];
						SK.R(raster.Content, index, (int)Math.Min(value, (1L << dib.ChannelDepths[c]) - 1));
					}
				}
			}
		}

		public override void BP(ImGearRasterPage A, FH B, int C, ImGearCompressions D,
			ImGearSavingModes E, ImGearSaveOptions F, CY G)
		{
			ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, XRB.B(9533));
		}
	}
}
