using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using ImageGear.Core;
using ImageGear.Vector;

namespace A
{
	internal class NCE
	{
		/// <summary>
		/// J and K both take B, so the extent is square until other code changes them.
		/// printableCharacters is static and is rebuilt by every instance with the same 96
		/// characters, codes 32 through 127.
		/// </summary>
		public NCE(IntPtr A, int B)
		{
			this.H = A;
			this.J = B;
			this.K = B;
			this.L = ImGearColorSpaceIDs.Indexed;
			char[] array = new char[96];
			for (int i = 0; i < 96; i++)
			{
				array[i] = (char)(i + 32);
			}
			NCE.printableCharacters = new string(array);
		}

		public virtual void IC()
		{
			IntPtr aWmfHdrPtr = IntPtr.Zero;
			// The header pointer from UUD.DN is what UUD.FM reads to fill I.
			int headerResult = UUD.DN(this.H, ref aWmfHdrPtr);
			int colorResult = UUD.FM(aWmfHdrPtr, ref this.I);
			// Red, green and blue are cleared and alpha is set to 255. A flags value of -1 sets
			// every bit.
			this.NB.m_color.m_r = (this.NB.m_color.m_g = (this.NB.m_color.m_b = 0));
			this.NB.m_color.m_a = byte.MaxValue;
			this.NB.m_flags = -1;
			// BC is read three bytes per entry in blue, green, red order, so the loop consumes 768
			// bytes: entry 1 takes BC[3], BC[4] and BC[5]. Reserved is always 0.
			int paletteOffset = 0;
			for (int i = 0; i < 256; i++)
			{
				this.IB[i].Blue = NCE.BC[paletteOffset++];
				this.IB[i].Green = NCE.BC[paletteOffset++];
				this.IB[i].Red = NCE.BC[paletteOffset++];
				this.IB[i].Reserved = 0;
			}
		}

		/// <summary>
		/// Returns a width-to-height ratio, divided by 40, of text set in font A at 48 pixels. A
		/// weight of 400 or below selects Regular, and 401 or above selects Bold. If the named font
		/// cannot be created, a fallback font name is used with the same settings. For example, a
		/// measured size of 960 by 48 gives 20 / 40 = 0.5.
		/// </summary>
		internal float JC(string A, int B)
		{
			System.Drawing.Font font;
			try
			{
				font = new System.Drawing.Font(A, 48f, (B <= 400) ? System.Drawing.FontStyle.Regular : System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, 1);
			}
			catch
			{
				font = new System.Drawing.Font(YOE.B(9307), 48f, (B <= 400) ? System.Drawing.FontStyle.Regular : System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, 1);
			}
			using (font)
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
			{
				graphics.MeasureString(YOE.B(1232), font);
				System.Drawing.SizeF sizeF = graphics.MeasureString(YOE.B(15061), font);
				return sizeF.Width / sizeF.Height / 40f;
			}
		}

		/// <summary>
		/// When Y is nonzero, AB picks the size: 0 or 2 give 4, 1 or 3 give 8, and any other value
		/// gives 0. When Y is zero, Z is treated as a bit count and floored to bytes: Z = 24 gives
		/// 3, and Z = 12 gives 1.
		/// </summary>
		internal int KC()
		{
			int z = this.Y;
			int result;
			if (z != 0)
			{
				switch (this.AB)
				{
				case 0:
				case 2:
					result = 4;
					return result;
				case 1:
				case 3:
					result = 8;
					return result;
				default:
					result = 0;
					return result;
				}
			}
			else
			{
				result = this.Z >> 3;
			}
			return result;
		}

		/// <summary>
		/// Appends one record to PB and grows the array in steps of 16 whenever OB is a multiple of
		/// 16. With OB = 0 a 16-slot array is made; with OB = 16 a 32-slot array replaces it after
		/// the first 16 entries are copied. OB must equal the number of filled entries.
		/// </summary>
		internal void LC(int A, float B, ushort C)
		{
			if ((this.OB & 15) == 0)
			{
				NCE.BCE[] array = new NCE.BCE[this.OB + 16];
				if (this.PB != null)
				{
					Array.Copy(this.PB, 0, array, 0, this.OB);
				}
				this.PB = array;
			}
			this.PB[this.OB].A = A;
			this.PB[this.OB].B = B;
			this.PB[this.OB].C = C;
			this.OB++;
		}

		/// <summary>
		/// Squaring avoids Math.Abs: the test holds when the magnitude of A is below 1e-6.
		/// </summary>
		internal bool MC(float A)
		{
			return A * A < 1E-12;
		}

		/// <summary>
		/// True when A and B differ by less than 1e-6 in either direction.
		/// </summary>
		internal bool NC(float A, float B)
		{
			return (A - B) * (A - B) < 1E-12;
		}

		/// <summary>
		/// Returns the index of the first zero byte, or the array length if there is none. For
		/// example, {65, 66, 0, 67} gives 2.
		/// </summary>
		internal int OC(byte[] A)
		{
			int result;
			for (result = 0; result < A.Length; result++)
			{
				if (A[result] == 0)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Math.Atan2 takes A as the y part and B as the x part, and negative angles get 2π added.
		/// For example, A = -1 and B = 0 give -π/2, which becomes 3π/2.
		/// </summary>
		internal static double PC(double A, double B)
		{
			double num = Math.Atan2(A, B);
			if (num < 0.0)
			{
				num += 6.283185307179586;
			}
			return num;
		}

		/// <summary>
		/// Maps each byte before the first zero directly to a char with the same code. For example,
		/// {72, 105, 0} gives {'H', 'i'}, and an array with no zero is converted in full.
		/// </summary>
		internal static char[] QC(byte[] A)
		{
			int i;
			for (i = 0; i < A.Length; i++)
			{
				if (A[i] == 0)
				{
					break;
				}
			}
			char[] array = new char[i];
			for (int j = 0; j < i; j++)
			{
				array[j] = (char)A[j];
			}
			return array;
		}

		internal const int A = 12;

		internal const int B = 12;

		internal const ushort C = 65535;

		internal const ushort D = 61680;

		internal const ushort E = 52428;

		internal const ushort F = 65416;

		internal const ushort G = 65316;

		/// <summary>
		/// Native buffer pointer passed in by the constructor and read by IC through UUD.DN.
		/// </summary>
		internal IntPtr H;

		internal NCE.ICE M;

		internal NCE.ICE N;

		internal byte[] O = new byte[12];

		/// <summary>
		/// Filled by UUD.FM during IC.
		/// </summary>
		public ImGearVectorColor I;

		public int J;

		public int K;

		public ImGearColorSpaceIDs L;

		/// <summary>
		/// Always 256 entries; IC overwrites every one of them from BC.
		/// </summary>
		public ImGearRGBQuad[] IB = new ImGearRGBQuad[256];

		internal int P;

		internal bool Q;

		internal bool R;

		internal bool S;

		internal int T;

		internal int U;

		internal int V;

		internal int W;

		internal int X;

		internal int Y;

		internal int Z;

		internal int AB;

		internal int BB;

		internal int CB;

		internal int DB;

		internal int EB;

		internal bool FB;

		internal bool GB;

		internal bool HB;

		internal int JB;

		internal int KB;

		internal int LB;

		internal int MB;

		internal ImGearVectorColorEx NB;

		/// <summary>
		/// Number of entries in PB that LC has filled; the array itself may be up to 15 slots
		/// longer.
		/// </summary>
		internal int OB;

		internal NCE.BCE[] PB;

		internal string[] QB;

		internal int RB;

		internal IntPtr UB = IntPtr.Zero;

		internal int TB;

		internal NCE.ACE SB = new NCE.ACE();

		internal NCE.UBE[] XB;

		internal int YB;

		internal ushort[] VB = new ushort[18];

		internal IntPtr WB = IntPtr.Zero;

		/// <summary>
		/// Static, so all instances share it, and every constructor call rewrites it.
		/// </summary>
		private static string printableCharacters;

		internal NCE.TBE AC;

		/// <summary>
		/// Read only by IC, three bytes per palette entry.
		/// </summary>
		internal static byte[] BC = new byte[]
		{
			255, 255, 255, 0, 0, 0, 0, 0, 255, 0, 255, 0,
			0, 255, 255, 0, 255, 0, 255, 0, 255, 255, 255, 0,
			255, 255, 255, 0, 0, 255, 0, 255, 0, 0, 255, 255,
			255, 0, 0, 255, 0, 255, 255, 255, 0, 255, 255, 255,
			255, 0, 102, 204, 0, 102, 153, 51, 102, 102, 0, 102,
			51, 0, 102, 0, 0, 102, 255, 255, 51, 204, 255, 102,
			153, 255, 51, 102, 255, 51, 51, 255, 51, 255, 204, 102,
			204, 204, 51, 153, 204, 51, 102, 204, 51, 51, 204, 51,
			0, 204, 51, 255, 153, 51, 204, 153, 51, 153, 153, 102,
			102, 153, 51, 51, 153, 51, 0, 153, 102, 255, 102, 51,
			204, 102, 51, 153, 102, 51, 102, 102, 51, 51, 102, 51,
			0, 102, 51, 255, 51, 51, 204, 51, 51, 153, 51, 51,
			102, 51, 51, 51, 51, 51, 0, 51, 51, 255, 0, 51,
			204, 0, 51, 153, 0, 102, 102, 0, 51, 51, 0, 51,
			0, 0, 51, 204, 255, 51, 153, 255, 0, 102, 255, 0,
			255, 204, 51, 204, 204, 0, 153, 204, 0, 102, 204, 0,
			51, 204, 0, 0, 204, 0, 255, 153, 0, 204, 153, 0,
			153, 153, 51, 102, 153, 0, 51, 153, 0, 0, 153, 51,
			255, 102, 0, 204, 102, 0, 153, 102, 0, 102, 102, 0,
			51, 102, 0, 0, 102, 0, 255, 51, 0, 204, 51, 0,
			153, 51, 0, 102, 51, 0, 51, 51, 0, 0, 51, 0,
			204, 0, 0, 153, 0, 51, 102, 0, 0, 51, 0, 0,
			0, 153, 153, 153, 0, 153, 0, 0, 153, 153, 153, 0,
			0, 153, 0, 153, 0, 0, 90, 255, 222, 160, 160, 160,
			136, 136, 136, 121, 121, 121, 105, 105, 105, 52, 52, 52,
			77, 77, 77, 40, 40, 40, 34, 34, 34, 28, 28, 28,
			21, 21, 21, 14, 14, 14, 89, 53, 15, 255, 255, 204,
			204, 255, 255, 204, 255, 204, 255, 204, 204, 233, 233, 233,
			227, 227, 227, 221, 221, 221, 214, 214, 214, 170, 170, 170,
			178, 178, 178, 189, 189, 189, 198, 198, 198, 0, 131, 127,
			0, 175, 175, 41, 255, 108, 51, 19, 0, 16, 41, 57,
			24, 24, 41, 82, 86, 111, 204, 0, 255, 153, 255, 255,
			102, 255, 255, 51, 255, 255, 255, 204, 255, 204, 204, 255,
			153, 204, 255, 102, 204, 255, 51, 204, 255, 0, 204, 255,
			255, 153, 255, 204, 153, 255, 153, 153, 255, 102, 153, 255,
			51, 153, 255, 0, 153, 255, 255, 102, 255, 204, 102, 255,
			153, 102, 255, 102, 102, 255, 51, 102, 255, 0, 102, 255,
			255, 51, 255, 204, 51, 255, 153, 51, 255, 102, 51, 255,
			51, 51, 255, 0, 51, 255, 153, 0, 255, 102, 0, 255,
			51, 0, 255, 255, 0, 204, 204, 255, 0, 153, 255, 204,
			102, 255, 204, 51, 255, 204, 0, 255, 204, 255, 204, 0,
			204, 204, 204, 153, 204, 204, 102, 204, 204, 51, 204, 204,
			0, 204, 204, 255, 153, 204, 204, 153, 204, 153, 153, 204,
			102, 153, 204, 51, 153, 204, 0, 153, 204, 255, 102, 204,
			204, 102, 204, 153, 102, 204, 102, 102, 204, 51, 102, 204,
			0, 102, 204, 255, 51, 204, 204, 51, 204, 153, 51, 204,
			102, 51, 204, 51, 51, 204, 0, 51, 204, 204, 0, 204,
			153, 0, 204, 102, 0, 204, 51, 0, 204, 0, 0, 204,
			255, 255, 153, 204, 255, 153, 153, 255, 153, 102, 255, 153,
			51, 255, 153, 0, 255, 153, 255, 204, 153, 204, 204, 153,
			153, 204, 153, 102, 204, 153, 51, 204, 153, 0, 204, 153,
			255, 153, 153, 204, 153, 153, 153, 153, 153, 102, 153, 153,
			51, 153, 153, 255, 102, 153, 204, 102, 153, 153, 102, 153,
			102, 102, 153, 51, 102, 153, 0, 102, 153, 255, 51, 153,
			204, 51, 153, 102, 51, 153, 51, 51, 153, 0, 51, 153,
			255, 0, 153, 204, 0, 153, 102, 0, 153, 51, 0, 153,
			0, 255, 51, 51, 255, 0, 255, 102, 102, 102, 204, 102,
			102, 255, 102, 51, 255, 102, 255, 255, 102, 204, 204, 102,
			153, 255, 102, 51, 204, 102, 0, 255, 102, 255, 153, 102,
			204, 153, 102, 153, 204, 102, 102, 153, 102, 51, 153, 102,
			0, 204, 102, 204, 102, 102, 153, 102, 102, 102, 102, 102,
			51, 102, 102, 0, 102, 102, 0, 4, 15, 197, 145, 90,
			127, 127, 127, 0, 255, 255, 128, 128, 0, 0, 0, 255,
			255, 255, 0, 0, 255, 0, 255, 0, 0, 255, 255, 255
		};

		internal enum QBE
		{
			A,
			B,
			C,
			D,
			E,
			F,
			G,
			H,
			I,
			J,
			K,
			L,
			M,
			N,
			O,
			P,
			Q,
			R,
			S
		}

		internal enum RBE
		{
			A,
			B,
			C,
			D,
			E,
			F,
			G,
			H,
			I,
			J
		}

		internal enum SBE
		{
			A = 0,
			B = 32,
			C = 4128,
			D = 4448,
			E = 4160,
			F = 4512,
			G = 4192,
			H = 4224,
			I = 4256,
			J = 4288,
			K = 4320,
			L = 4352,
			M = 4384,
			N = 4480,
			O = 4704,
			P = 12320,
			Q = 12352,
			R = 12928,
			S = 96,
			T = 8224,
			U = 256,
			V = 288,
			W = 8256,
			X = 8416,
			Y = 8704,
			Z = 8736,
			AB = 8352,
			BB = 8288,
			CB = 8320,
			DB = 8544,
			EB = 8576,
			FB = 8608,
			GB = 8640,
			HB = 8672,
			IB = 8384,
			JB = 128,
			KB = 12448,
			LB = 12608,
			MB = 20768,
			NB = 20928,
			OB = 20960,
			PB = 20800,
			QB = 20864,
			RB = 20896,
			SB = 20992,
			TB = 21024,
			UB = 21056,
			VB = 21824,
			WB = 16512,
			XB = 16544,
			YB = 16576,
			ZB = 21152,
			AC = 21184,
			BC = 21216,
			CC = 21248,
			DC = 21312,
			EC = 21344,
			FC = 21376,
			GC = 21408,
			HC = 21440,
			IC = 21504,
			JC = 20640,
			KC = 20672,
			LC = 20704,
			MC = 20736,
			NC = 16480,
			OC = 16608,
			PC = 16640,
			QC = 16704,
			RC = 16736,
			SC = 16768,
			TC = 16800,
			UC = 16832,
			VC = 16864,
			WC = 16896,
			XC = 16928,
			YC = 16960,
			ZC = 16992,
			AD = 17024,
			BD = 17056,
			CD = 20512,
			DD = 20544,
			ED = 20576,
			FD = 20608,
			GD = 16416,
			HD = 16448,
			ID = 21568,
			JD = 21600,
			KD = 16672,
			LD = 17280,
			MD = 17312,
			ND = 608,
			OD = 640,
			PD = 192,
			QD = 32960,
			RD = 32992,
			SD = 32800,
			TD = 224,
			UD = 17152,
			VD = 17184,
			WD = 17216,
			XD = 160,
			YD = 64
		}

		/// <summary>
		/// Groups five arrays of the nested record types VBE, WBE, XBE, YBE and ZBE, each array
		/// followed by an int field.
		/// </summary>
		internal class ACE
		{
			public NCE.VBE[] A;

			public int B;

			public NCE.WBE[] C;

			public int D;

			public NCE.XBE[] E;

			public int F;

			public NCE.YBE[] G;

			public int H;

			public NCE.ZBE[] I;

			public int J;
		}

		/// <summary>
		/// Element of PB. LC fills its three fields directly from its own three arguments.
		/// </summary>
		internal struct BCE
		{
			public int A;

			public float B;

			public ushort C;
		}

		/// <summary>
		/// Pairs a vector color with an int and is embedded in most of the records below.
		/// </summary>
		internal struct CCE
		{
			public ImGearVectorColor A;

			public int B;
		}

		internal struct ICE
		{
			public NCE.ICE.DCE A;

			public NCE.ICE.ECE B;

			public NCE.ICE.FCE C;

			public NCE.ICE.GCE D;

			public NCE.ICE.HCE E;

			public struct DCE
			{
				public float A;

				public float B;

				public float C;

				public float D;
			}

			public struct ECE
			{
				public int A;

				public float B;

				public int C;

				public NCE.CCE D;
			}

			public struct FCE
			{
				public int A;

				public int B;

				public NCE.CCE C;

				public int D;

				public ushort E;

				public ushort F;

				public float G;

				public int H;

				public NCE.CCE I;
			}

			public struct GCE
			{
				public float A;

				public int B;

				public NCE.CCE C;

				public float D;

				public int E;

				public float F;

				public float G;

				public float H;

				public float I;

				public ushort J;

				public ushort K;

				public float L;

				public float M;

				public short N;

				public float O;

				public ushort P;
			}

			public struct HCE
			{
				public int A;

				public int B;

				public float C;

				public NCE.CCE D;
			}
		}

		/// <summary>
		/// A and B overlay the two bytes of C. On a little-endian machine, C = 0x1234 reads as A =
		/// 0x34 and B = 0x12.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		internal struct JCE
		{
			[FieldOffset(0)]
			public byte A;

			[FieldOffset(1)]
			public byte B;

			[FieldOffset(0)]
			public ushort C;
		}

		/// <summary>
		/// The four bytes A to D overlay the uint E, which lets code split a 32-bit value into
		/// bytes or assemble one from bytes.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		internal struct KCE
		{
			[FieldOffset(0)]
			public byte A;

			[FieldOffset(1)]
			public byte B;

			[FieldOffset(2)]
			public byte C;

			[FieldOffset(3)]
			public byte D;

			[FieldOffset(0)]
			public uint E;
		}

		/// <summary>
		/// A and B share storage, so writing a float into B exposes its IEEE bit pattern in A. For
		/// example, 1.0f reads as 0x3F800000.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		internal struct LCE
		{
			[FieldOffset(0)]
			public uint A;

			[FieldOffset(0)]
			public float B;
		}

		/// <summary>
		/// The two uints overlay the double C. On a little-endian machine, A holds the low 32 bits
		/// and B holds the high 32 bits.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		internal struct MCE
		{
			[FieldOffset(0)]
			public uint A;

			[FieldOffset(4)]
			public uint B;

			[FieldOffset(0)]
			public double C;
		}

		internal struct TBE
		{
			public IntPtr A;

			public ushort B;

			public int C;

			public int D;

			public int E;

			public int F;

			public float G;

			public float H;

			public int I;

			public int J;

			public int K;

			public int L;

			public int M;
		}

		internal struct UBE
		{
			public string A;

			public string B;

			public int C;
		}

		internal struct VBE
		{
			public float A;

			public int B;

			public NCE.CCE C;
		}

		internal struct WBE
		{
			public float A;

			public int B;

			public NCE.CCE C;
		}

		internal struct XBE
		{
			public short A;

			public NCE.CCE B;

			public int C;

			public int D;
		}

		internal struct YBE
		{
			public float A;

			public int B;

			public NCE.CCE C;
		}

		internal struct ZBE
		{
			public int A;

			public short B;

			public float C;

			public float D;

			public NCE.CCE E;
		}
	}
}
