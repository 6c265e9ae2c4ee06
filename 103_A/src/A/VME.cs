/*
 * Turns a stream of two-letter plotter commands and escape sequences into vector entities inside
 * the document handle P, using calls on UUD. XC is a static probe that looks at the first 256
 * bytes and decides whether the data has this shape. YC is the entry point: it resets state, runs
 * ParseCommands for one requested page, and then derives U and a background color from the
 * drawing's extents. ParseCommands maps each mnemonic through LookupMnemonic to a handler, and the
 * handlers read their parameters with ReadNumber. All handlers share the instance fields: the
 * current point IC/JC, the pen-down flag CC, the skip flag XB, the palette CB, the per-pen widths
 * HC, and the line, fill, label and window settings.
 */
using System;
using System.Globalization;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Vector;


namespace A
{
	/// <summary>
	/// Holds the parser state for one document. ResetState puts most fields back before each parse,
	/// but DB is not among them.
	/// </summary>
	internal class VME
	{
		/// <summary>
		/// Decodes the variable-length numbers of the encoded polyline command. Bytes below
		/// terminatorBase are continuation digits (byte - 63). The first byte at or above
		/// terminatorBase ends the number, with digit byte - terminatorBase. The first digit read
		/// is the least significant and the final one the most significant. The low bit of the
		/// assembled value is the sign: odd values become -(v-1)/2 and even ones v/2.
		/// </summary>
		private class EncodedNumberReader
		{
			/// <summary>
			/// Scratch digits for one number; Read fills it from index 0 on each call.
			/// </summary>
			private byte[] digits = new byte[1024];
			private int leadMultiplier;
			private byte terminatorBase;
			private byte maxByte;
			private int bitsPerDigit;

			public EncodedNumberReader()
			{
				SetBits(8);
			}

			public byte GetMaxByte()
			{
				return maxByte;
			}

			/// <summary>
			/// Eight selects 6-bit digits with terminators from 191 to 254; any other value selects
			/// 5-bit digits with terminators from 95 to 126. PolylineEncoded switches to the second
			/// set when it meets control byte 55, and GetMaxByte reports the upper bound that
			/// PolylineEncoded then checks against.
			/// </summary>
			public void SetBits(int bits)
			{
				if (bits == 8)
				{
					leadMultiplier = 64;
					terminatorBase = 191;
					maxByte = 254;
					bitsPerDigit = 6;
				}
				else
				{
					leadMultiplier = 32;
					terminatorBase = 95;
					maxByte = 126;
					bitsPerDigit = 5;
				}
			}

			/// <summary>
			/// The first byte arrives as current because the caller has already read it to test its
			/// range. Trace in 8-bit mode: bytes 70 then 200 give digits[0] = 7 and digits[1] = 9,
			/// so value = 9*64 + 7 = 583. Since 583 is odd, the result is -(582)/2 = -291. A lone
			/// terminator 201 gives 10, which is even, so the result is 5.
			/// </summary>
			public int Read(FH stream, byte current)
			{
				int value = 0;
				int i;

				for (i = 0; current < terminatorBase; current = stream.UB())
				{
					digits[i++] = (byte)(current - 63);
				}

				digits[i] = (byte)(current - terminatorBase);

				value = 0;

				// Multiplication binds tighter than the shift, so the start weight is
				// leadMultiplier << (bitsPerDigit*i). Each pass shifts right once before use, so
				// digits[i] gets weight 64^i in 8-bit mode (32^i in 5-bit mode) and digits[0] gets
				// 1.
				for (int weight = leadMultiplier << bitsPerDigit * i; i >= 0; i--)
				{
					weight >>= bitsPerDigit;
					value += digits[i] * weight;
				}

				if ((value & 1) != 0)
				{
					return -(value - 1) / 2;
				}

				return value / 2;
			}
		}

		/// <summary>
		/// Outcome of ReadNumber; callers cast it to int. 0 means a number followed by a comma or
		/// space, so more may follow. 1 means a number ended by any other stop. 2 means no number
		/// at all, and the target value is then left unchanged.
		/// </summary>
		private enum NumberResult
		{
			Separated,
			Terminated,
			None
		}

		public enum TME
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
			S,
			T,
			U,
			V,
			W,
			X,
			Y,
			Z,
			AB,
			BB,
			CB,
			DB,
			EB,
			FB,
			GB,
			HB,
			IB,
			JB,
			KB,
			LB,
			MB,
			NB,
			OB,
			PB,
			QB,
			RB,
			SB,
			TB,
			UB,
			VB,
			WB,
			XB,
			YB,
			ZB,
			AC,
			BC,
			CC,
			DC,
			EC,
			FC,
			GC,
			HC,
			IC,
			JC,
			KC,
			LC,
			MC,
			NC,
			OC,
			PC,
			QC,
			RC,
			SC,
			TC,
			UC
		}

		private const char EscapeChar = '\u001B';

		private const char CommandTerminator = ';';

		private const char ModeTerminator = ':';

		private const int MaxTokenLength = 1024;

		/// <summary>
		/// The same values appear as literals for the default corner bounds in ResetState,
		/// InitializePlotter and InputP1P2.
		/// </summary>
		private const int DefaultPlotWidth = 8128;

		private const int DefaultPlotHeight = 10160;

		/// <summary>
		/// Matches the 0.35 literal that ResetLineDefaults, SelectPen, PenThickness and PenWidth
		/// use for default widths.
		/// </summary>
		private const float DefaultPenWidth = 0.35f;

		/// <summary>
		/// CreateLineStyle uses these same values as literals: line types 0 and 1 map to
		/// LinePattern1, and types 2 through 8 map to LinePattern2 through LinePattern8.
		/// </summary>
		private const UInt16 LinePattern1 = 32768;

		private const UInt16 LinePattern3 = 65532;

		private const UInt16 LinePattern2 = 65520;

		private const UInt16 LinePattern5 = 65304;

		private const UInt16 LinePattern4 = 65416;

		private const UInt16 LinePattern6 = 65462;

		private const UInt16 LinePattern7 = 65316;

		private const UInt16 LinePattern8 = 65370;

		/// <summary>
		/// XC and SkipHeader compare this against the first bytes of the stream; SkipHeader then
		/// scans ahead for the first five characters of HeaderTrailer.
		/// </summary>
		private static string HeaderSignature = YOE.B(30207);

		private static string HeaderTrailer = YOE.B(30218);

		/// <summary>
		/// 72 entries whose first two characters LookupMnemonic compares against. The index of the
		/// match is the command number that ParseCommands switches on, and XC relies on the same
		/// numbering for commands 16 and 27.
		/// </summary>
		private static string[] Mnemonics = new string[]
		{

			YOE.B(30229),

			YOE.B(30234),

			YOE.B(30239),

			YOE.B(30244),

			YOE.B(30249),

			YOE.B(30254),

			YOE.B(30259),

			YOE.B(30264),

			YOE.B(30269),

			YOE.B(30274),

			YOE.B(30279),

			YOE.B(30284),

			YOE.B(30289),

			YOE.B(30294),

			YOE.B(30299),

			YOE.B(30304),

			YOE.B(30309),

			YOE.B(30314),

			YOE.B(30319),

			YOE.B(30324),

			YOE.B(30329),

			YOE.B(30334),

			YOE.B(30339),

			YOE.B(30344),

			YOE.B(30349),

			YOE.B(30354),

			YOE.B(30359),

			YOE.B(30364),

			YOE.B(30369),

			YOE.B(30374),

			YOE.B(30379),

			YOE.B(30384),

			YOE.B(30389),

			YOE.B(30394),

			YOE.B(30399),

			YOE.B(30404),

			YOE.B(30409),

			YOE.B(30414),

			YOE.B(30419),

			YOE.B(30424),

			YOE.B(30429),

			YOE.B(30434),

			YOE.B(30439),

			YOE.B(30444),

			YOE.B(30449),

			YOE.B(30454),

			YOE.B(30459),

			YOE.B(30464),

			YOE.B(30469),

			YOE.B(30474),

			YOE.B(30479),

			YOE.B(30484),

			YOE.B(30489),

			YOE.B(30494),

			YOE.B(30499),

			YOE.B(30504),

			YOE.B(30509),

			YOE.B(30514),

			YOE.B(30519),

			YOE.B(30524),

			YOE.B(30529),

			YOE.B(30534),

			YOE.B(30539),

			YOE.B(30544),

			YOE.B(30549),

			YOE.B(30554),

			YOE.B(30559),

			YOE.B(30564),

			YOE.B(30569),

			YOE.B(30574),

			YOE.B(30579),

			YOE.B(30584)
		};

		/// <summary>
		/// ResetState reads this three bytes per pen, in blue, green, red order, to fill the 256
		/// entries of CB.
		/// </summary>
		private static byte[] DefaultPalette = new byte[]
		{0, 0, 0, 255, 255, 255, 0, 0, 255, 0, 
			255, 0, 0, 255, 255, 255, 0, 0, 255, 0, 
			255, 255, 255, 0, 255, 255, 255, 0, 0, 255, 
			0, 255, 0, 0, 255, 255, 255, 0, 0, 255, 
			0, 255, 255, 255, 0, 255, 255, 255, 255, 0, 
			102, 204, 0, 102, 153, 51, 102, 102, 0, 102, 
			51, 0, 102, 0, 0, 102, 255, 255, 51, 204, 
			255, 102, 153, 255, 51, 102, 255, 51, 51, 255, 
			51, 255, 204, 102, 204, 204, 51, 153, 204, 51, 
			102, 204, 51, 51, 204, 51, 0, 204, 51, 255, 
			153, 51, 204, 153, 51, 153, 153, 102, 102, 153, 
			51, 51, 153, 51, 0, 153, 102, 255, 102, 51, 
			204, 102, 51, 153, 102, 51, 102, 102, 51, 51, 
			102, 51, 0, 102, 51, 255, 51, 51, 204, 51, 
			51, 153, 51, 51, 102, 51, 51, 51, 51, 51, 
			0, 51, 51, 255, 0, 51, 204, 0, 51, 153, 
			0, 102, 102, 0, 51, 51, 0, 51, 0, 0, 
			51, 204, 255, 51, 153, 255, 0, 102, 255, 0, 
			255, 204, 51, 204, 204, 0, 153, 204, 0, 102, 
			204, 0, 51, 204, 0, 0, 204, 0, 255, 153, 
			0, 204, 153, 0, 153, 153, 51, 102, 153, 0, 
			51, 153, 0, 0, 153, 51, 255, 102, 0, 204, 
			102, 0, 153, 102, 0, 102, 102, 0, 51, 102, 
			0, 0, 102, 0, 255, 51, 0, 204, 51, 0, 
			153, 51, 0, 102, 51, 0, 51, 51, 0, 0, 
			51, 0, 204, 0, 0, 153, 0, 51, 102, 0, 
			0, 51, 0, 0, 0, 153, 153, 153, 0, 153, 
			0, 0, 153, 153, 153, 0, 0, 153, 0, 153, 
			0, 0, 90, 255, 222, 160, 160, 160, 136, 136, 
			136, 121, 121, 121, 105, 105, 105, 52, 52, 52, 
			77, 77, 77, 40, 40, 40, 34, 34, 34, 28, 
			28, 28, 21, 21, 21, 14, 14, 14, 89, 53, 
			15, 255, 255, 204, 204, 255, 255, 204, 255, 204, 
			255, 204, 204, 233, 233, 233, 227, 227, 227, 221, 
			221, 221, 214, 214, 214, 170, 170, 170, 178, 178, 
			178, 189, 189, 189, 198, 198, 198, 0, 131, 127, 
			0, 175, 175, 41, 255, 108, 51, 19, 0, 16, 
			41, 57, 24, 24, 41, 82, 86, 111, 204, 0, 
			255, 153, 255, 255, 102, 255, 255, 51, 255, 255, 
			255, 204, 255, 204, 204, 255, 153, 204, 255, 102, 
			204, 255, 51, 204, 255, 0, 204, 255, 255, 153, 
			255, 204, 153, 255, 153, 153, 255, 102, 153, 255, 
			51, 153, 255, 0, 153, 255, 255, 102, 255, 204, 
			102, 255, 153, 102, 255, 102, 102, 255, 51, 102, 
			255, 0, 102, 255, 255, 51, 255, 204, 51, 255, 
			153, 51, 255, 102, 51, 255, 51, 51, 255, 0, 
			51, 255, 153, 0, 255, 102, 0, 255, 51, 0, 
			255, 255, 0, 204, 204, 255, 0, 153, 255, 204, 
			102, 255, 204, 51, 255, 204, 0, 255, 204, 255, 
			204, 0, 204, 204, 204, 153, 204, 204, 102, 204, 
			204, 51, 204, 204, 0, 204, 204, 255, 153, 204, 
			204, 153, 204, 153, 153, 204, 102, 153, 204, 51, 
			153, 204, 0, 153, 204, 255, 102, 204, 204, 102, 
			204, 153, 102, 204, 102, 102, 204, 51, 102, 204, 
			0, 102, 204, 255, 51, 204, 204, 51, 204, 153, 
			51, 204, 102, 51, 204, 51, 51, 204, 0, 51, 
			204, 204, 0, 204, 153, 0, 204, 102, 0, 204, 
			51, 0, 204, 0, 0, 204, 255, 255, 153, 204, 
			255, 153, 153, 255, 153, 102, 255, 153, 51, 255, 
			153, 0, 255, 153, 255, 204, 153, 204, 204, 153, 
			153, 204, 153, 102, 204, 153, 51, 204, 153, 0, 
			204, 153, 255, 153, 153, 204, 153, 153, 153, 153, 
			153, 102, 153, 153, 51, 153, 153, 255, 102, 153, 
			204, 102, 153, 153, 102, 153, 102, 102, 153, 51, 
			102, 153, 0, 102, 153, 255, 51, 153, 204, 51, 
			153, 102, 51, 153, 51, 51, 153, 0, 51, 153, 
			255, 0, 153, 204, 0, 153, 102, 0, 153, 51, 
			0, 153, 0, 255, 51, 51, 255, 0, 255, 102, 
			102, 102, 204, 102, 102, 255, 102, 51, 255, 102, 
			255, 255, 102, 204, 204, 102, 153, 255, 102, 51, 
			204, 102, 0, 255, 102, 255, 153, 102, 204, 153, 
			102, 153, 204, 102, 102, 153, 102, 51, 153, 102, 
			0, 204, 102, 204, 102, 102, 153, 102, 102, 102, 
			102, 102, 51, 102, 102, 0, 102, 102, 0, 4, 
			15, 197, 145, 90, 127, 127, 127, 0, 255, 255, 
			128, 128, 0, 0, 0, 255, 255, 255, 0, 0, 
			255, 0, 255, 0, 0, 255, 255, 255 };

		/// <summary>
		/// XC checks these after a leading escape byte followed by byte 37. A match on the first
		/// entry triggers an extra line test; a match on any other entry accepts the stream at
		/// once.
		/// </summary>
		private static string[] EscapeSignatures = new string[6]
		{

			YOE.B(30589),

			YOE.B(30616),

			YOE.B(30627),

			YOE.B(30636),

			YOE.B(30645),

			YOE.B(30654)
		};


		/// <summary>
		/// Document handle from the constructor; every entity handle FN returns is requested
		/// against it. When it is zero, ResetState sets XB so nothing is drawn.
		/// </summary>
		public nint P;


		/// <summary>
		/// Block whose group, obtained through GF, receives new entities; ParseCommands points it
		/// at R and Rotate swaps it to a child block.
		/// </summary>
		public nint Q;


		/// <summary>
		/// Root block handle obtained through FN in ParseCommands.
		/// </summary>
		public nint R;


		/// <summary>
		/// Copied from settings.QC. When nonzero, PenColor sets pen 0 to white and YC picks the
		/// first white pen as background. When zero, PenColor turns black pens other than pen 0
		/// into white.
		/// </summary>
		public int S;


		/// <summary>
		/// Width given to the constructor; U starts equal to it and YC replaces U with T divided by
		/// the drawing's aspect ratio.
		/// </summary>
		public int T;


		public int U;


		public ImGearColorSpaceIDs V;


		/// <summary>
		/// W is the requested page and X the page counter that AdvancePage increments; a W of 65535
		/// draws every page.
		/// </summary>
		public int W;


		public int X;


		/// <summary>
		/// Byte that ends label text. Command 16 sets it, and ResetState defaults it to 3, the same
		/// default XC uses.
		/// </summary>
		public byte Y;


		/// <summary>
		/// When false, ParseCommands drops letters outside escapes; EscapeSequence sets it from a 0
		/// or 1 digit followed by A or B.
		/// </summary>
		public bool Z;


		/// <summary>
		/// Label settings: B and C are character height and width, F is the direction angle in
		/// radians, and G is the slant angle used by Label.
		/// </summary>
		public WME AB = default(WME);


		/// <summary>
		/// Font fields; only StandardFont writes them.
		/// </summary>
		public WME BB = default(WME);


		/// <summary>
		/// Current pen index into CB and HC. SelectPen and PolylineEncoded change it;
		/// InitializePlotter sets it to 1.
		/// </summary>
		public int DB;


		/// <summary>
		/// EB, FB, GB and HB form the corner pair set by InputP1P2, with defaults 0, 0, 8128,
		/// 10160. Scale, PenWidth and AbsoluteCharacterSize compare their spans with the window in
		/// IB..LB.
		/// </summary>
		public float EB;


		public float FB;


		public float GB;


		public float HB;


		/// <summary>
		/// IB/JB and KB/LB are the minimum and maximum corners of the user window. Scale sets them
		/// and InputP1P2 copies the corner pair into them. LineType and the tick, direction and
		/// character-size handlers measure against them.
		/// </summary>
		public float IB;


		public float JB;


		public float KB;


		public float LB;


		/// <summary>
		/// Tick lengths as a percent of the window: MB on the positive side, NB on the negative
		/// side.
		/// </summary>
		public float MB;


		public float NB;


		/// <summary>
		/// OB is the active line type and PB the one saved before the last change; LineType value
		/// 99 swaps back.
		/// </summary>
		public int OB;


		public int PB;


		/// <summary>
		/// QB is the pattern length passed to CreateLineStyle; RB is its saved value for line type
		/// 99.
		/// </summary>
		public float QB;


		public float RB;


		/// <summary>
		/// True after absolute plotting and false after relative plotting. While it is false,
		/// PenDown and PenUp add the current point to their coordinates.
		/// </summary>
		public bool SB;


		/// <summary>
		/// Pen thickness; SelectPen, PenThickness and ResetLineDefaults put it back to 0.35.
		/// </summary>
		public float TB;


		/// <summary>
		/// Fill type that CreateFillPattern switches on; the filled rectangles and FillPolygon set
		/// it back to 0 after use.
		/// </summary>
		public int UB;


		/// <summary>
		/// VB is the fill angle in degrees and WB the fill spacing; FillType reads both.
		/// </summary>
		public float VB;


		public float WB;


		/// <summary>
		/// When true, handlers move the current point but emit nothing. It is set for pages other
		/// than W and whenever P is zero.
		/// </summary>
		public bool XB;


		/// <summary>
		/// YB/ZB is where the next label starts; MoveTo sets it and Label advances it by the text
		/// width. AC/BC keep the start of the last label for CharacterPlot.
		/// </summary>
		public float YB;


		public float ZB;


		public float AC;


		public float BC;


		/// <summary>
		/// Pen-down flag. The plot, arc, curve, rectangle, wedge and tick handlers emit only while
		/// it is true. PolylineEncoded changes it per point and restores it at the end.
		/// </summary>
		public bool CC;


		/// <summary>
		/// DC is the polygon-buffer entity created by PolygonMode 0, and EC is 1 while points go
		/// into it. DC stays set after mode 2 clears EC, so EdgePolygon and FillPolygon can still
		/// reach it.
		/// </summary>
		public nint DC;


		public int EC;


		/// <summary>
		/// Current point at the moment polygon mode began.
		/// </summary>
		public float FC;


		public float GC;


		/// <summary>
		/// Current point; MoveTo keeps it equal to YB/ZB.
		/// </summary>
		public float IC;


		public float JC;


		/// <summary>
		/// Pen width unit: with 0, PenWidth divides the scaled width by 0.025; with 1, it stores
		/// the scaled width as is.
		/// </summary>
		public int KC;


		/// <summary>
		/// Becomes false once a command has drawn on the current page; command 70 advances the page
		/// only then.
		/// </summary>
		private bool pageEmpty;


		/// <summary>
		/// Palette of 256 pens, filled from DefaultPalette by ResetState and changed by PenColor.
		/// </summary>
		public ImGearRGBQuad[] CB = new ImGearRGBQuad[256];


		/// <summary>
		/// Width per pen index. It has 1024 entries, so PenWidth accepts pen numbers beyond the 256
		/// palette entries.
		/// </summary>
		public float[] HC = new float[1024];


		private char[] separators = new char[3] { ',', ' ', '\0' };


		private string modeSwitchTag = YOE.B(30192);


		/// <summary>
		/// Shared scratch for ReadNumber and StandardFont; both end their token with '\0' and read
		/// it back through TerminatedString.
		/// </summary>
		private char[] tokenBuffer = new char[1024];

		/// <summary>
		/// Only the handles and widths are set here; everything else waits for ResetState, which YC
		/// runs before each parse.
		/// </summary>
		public VME(nint document, int width)
		{
			P = document;
			T = width;
			U = width;
			V = ImGearColorSpaceIDs.RGB;
			Q = IntPtr.Zero;
			R = IntPtr.Zero;
			pageEmpty = true;
		}

		/// <summary>
		/// Shared by ResetState, InitializePlotter and DefaultValues, so all three restore the same
		/// tick lengths, line type 100, pattern lengths, absolute mode and thickness.
		/// </summary>
		private void ResetLineDefaults()
		{
			MB = 1f;
			NB = 0f;
			OB = 100;
			PB = 100;
			QB = 0.04f;
			RB = 0.04f;
			SB = true;
			TB = 0.35f;
		}


		/// <summary>
		/// Compares each character of text, cast to a byte, with the buffer from offset on. Running
		/// off the end of the buffer counts as a mismatch, so a buffer shorter than the text
		/// returns false, while an empty text always returns true.
		/// </summary>
		private static bool MatchesAt(byte[] buffer, int offset, string text)
		{
			int i = 0;

			while (i < text.Length)
			{
				if (offset + i >= buffer.Length || buffer[offset + i] != (byte)text[i])
				{
					break;
				}

				i++;
			}

			if (i == text.Length)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Puts the shared fields back to their start values before a parse, including the palette
		/// and all 1024 pen widths.
		/// </summary>
		private void ResetState(QME settings)
		{
			Z = true;
			S = settings.QC;
			Y = 3;

			AB.B = 140f;
			AB.C = 116.666664f;
			ResetLineDefaults();
			EB = 0f;
			FB = 0f;
			GB = 8128f;
			HB = 10160f;
			IB = 0f;
			JB = 0f;
			KB = 8128f;
			LB = 10160f;
			UB = 0;
			VB = 0f;
			WB = 0f;
			// With no document handle every handler runs in skip mode, so parsing still counts
			// pages.
			XB = P == IntPtr.Zero;
			YB = 0f;
			ZB = 0f;
			AC = 0f;
			BC = 0f;
			CC = false;
			DC = IntPtr.Zero;
			EC = 0;
			FC = 0f;
			GC = 0f;

			HC[DB] = 0f;
			IC = 0f;
			JC = 0f;
			KC = 0;

			// j advances three bytes per pen, so the 256 pens take 768 palette bytes in blue,
			// green, red order.
			for (int i = 0, j = 0; i < 256; i++)
			{
				CB[i].Blue = DefaultPalette[j++];
				CB[i].Green = DefaultPalette[j++];
				CB[i].Red = DefaultPalette[j++];
				CB[i].Reserved = 0;
			}

			pageEmpty = true;

			for (int k = 0; k < HC.Length; k++)
			{
				HC[k] = 0.35f;
			}
		}

		/// <summary>
		/// Reads up to 256 bytes with VB and tests them without ParseCommands. The stream is
		/// accepted on any of these, in order: the header signature, an escape-led signature, a
		/// fixed four-byte prefix, or at least four known mnemonics in a row after leading
		/// semicolons.
		/// </summary>
		public static bool XC(FH stream)
		{
			int command;
			int commandCount = 0;

			int pos = 0;

			// Caps the sample at 256 bytes. A shorter stream gives a shorter buffer, and with
			// fewer than two bytes left after the spaces the test fails below.
			int length = (stream.QB < 256L) ? ((int)stream.QB) : 256;

			byte[] buffer = new byte[length];
			stream.VB(buffer, 0, length);
			stream.SB(0L, EZ.A);

			byte terminator = 3;

			// Leading spaces (byte 32) are skipped before any test.
			for (; pos < length && buffer[pos] == 32; pos++)
			{
			}

			if (pos + 1 >= length)
			{
				return false;
			}

			if (MatchesAt(buffer, pos, HeaderSignature))
			{
				return true;
			}

			if (buffer[pos] == 27)
			{
				if (buffer[pos + 1] == 37)
				{
					for (int i = 0; i < EscapeSignatures.Length; i++)
					{
						if (MatchesAt(buffer, pos, EscapeSignatures[i]))
						{
							if (i == 0)
							{
								// Copies the rest of the line up to a LF or CR, leaving spaces as
								// '\0', and blanks the first character, which is the escape byte.
								// The stream is accepted only if the uppercased text lacks the
								// YOE.B(29863) string.
								char[] line = new char[length - pos];

								for (int j = 0; j < length - pos && buffer[pos + j] != 10 && buffer[pos + j] != 13; j++)
								{
									if (buffer[pos + j] != 32)
									{
										line[j] = (char)buffer[pos + j];
									}
								}

								line[0] = '\0';

								return !new string(line).ToUpper().Contains(YOE.B(29863));
							}

							return true;
						}
					}
				}
				else if (buffer[pos + 1] == 46 || buffer[pos + 1] == 69)
				{
					// An escape followed by byte 46 or 69 is accepted at once; any other escape
					// pair is rejected.
					return true;
				}

				return false;
			}

			// A fixed four-byte prefix also identifies the format; the pos + 3 < length test keeps
			// the four reads inside the buffer.
			if (pos + 3 < length && buffer[pos] == 63 && buffer[pos + 1] == 73 && buffer[pos + 2] == 37 && buffer[pos + 3] == 4)
			{
				return true;
			}

			// Trimming two bytes keeps buffer[pos + 1] in range for the two-byte mnemonic read and
			// for the terminator read after command 16.
			length -= 2;

			for (; pos < length && buffer[pos] == 59; pos++)
			{
			}

			while (pos < length)
			{
				byte[] mnemonic = new byte[2]
				{
					buffer[pos],
					buffer[pos + 1]
				};

				command = LookupMnemonic(mnemonic);

				if (command == -1)
				{
					break;
				}

				commandCount++;
				pos += 2;

				// Command 16 carries the label terminator as its next byte, and command 27 is
				// label text running up to that terminator. Both are stepped over before the
				// letter scan, so letters inside a label are not read as mnemonics.
				if (command == 16)
				{
					terminator = buffer[pos];
					pos++;
				}
				else if (command == 27)
				{
					for (; pos < length && buffer[pos] != terminator; pos++)
					{
					}

					pos++;
				}

				// Parameters are skipped by moving to the next ASCII letter, and the two bytes
				// there are taken as the next mnemonic. For example, "10,20;" after a mnemonic is
				// passed over and the scan stops on the following letter.
				while (pos < length && ((buffer[pos] < 65 || buffer[pos] > 90) && (buffer[pos] < 97 || buffer[pos] > 122)))
				{
					pos++;
				}

				if (pos >= length)
				{
					break;
				}
			}

			// At least four recognized commands must come before an unknown pair or the end of the
			// sample.
			if (commandCount >= 4)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// page is the page to draw, with 65535 meaning all pages. Exceptions inside the parse are
		/// swallowed, so whatever was built so far stays. If the counted page X matches, U is
		/// derived from the extents and a background color is passed to GM. If no page matched and
		/// a single page was asked for, BAD_PARAMETER is thrown.
		/// </summary>
		public void YC(FH stream, int page, QME settings)
		{
			W = page;
			X = 0;

			try
			{
				ResetState(settings);
				ParseCommands(stream);
			}
			catch
			{
			}

			if (X == page)
			{

				IntPtr intPtr = IntPtr.Zero;
				int status = UUD.VO(P);
				status = UUD.DN(P, ref intPtr);

				if (intPtr != IntPtr.Zero)
				{
					float ratio = 0f;
					ImGearVectorMinMax imGearVectorMinMax = default(ImGearVectorMinMax);
					status = UUD.XL(intPtr, ref imGearVectorMinMax);
					// Aspect ratio of the extents filled in by XL, width over height. For example,
					// extents 0..2000 by 0..1000 give ratio 2, so with T = 800 the rounded U is
					// 400.
					ratio = (imGearVectorMinMax.m_xmax - imGearVectorMinMax.m_xmin) / (imGearVectorMinMax.m_ymax - imGearVectorMinMax.m_ymin);
					U = (int)(T / ratio + 0.5);

					// A very wide drawing can round U down to 0, so it is kept at least 1.
					if (U <= 0)
					{
						U = 1;
					}

					int index;

					// With S nonzero the background is the first pure white pen, or pen 255 when
					// none is white; with S zero it is pen 0.
					if (S != 0)
					{
						for (index = 0; index < 256 && (CB[index].Red != 255 || CB[index].Green != 255 || CB[index].Blue != 255); index++)
						{
						}

						if (index >= 256)
						{
							index = 255;
						}
					}
					else
					{
						index = 0;
					}

					ImGearVectorColor color = default(ImGearVectorColor);
					color.m_r = CB[index].Red;
					color.m_g = CB[index].Green;
					color.m_b = CB[index].Blue;
					color.m_a = (byte)255;
					status = UUD.GM(intPtr, color);
					return;
				}

				// Reached when DN leaves intPtr zero on a matched page; this throw sits outside
				// the try, so it reaches YC's caller.
				throw new Exception();
			}

			// When every page was requested, a count mismatch is not an error.
			if (page != 65535)
			{
				ImGearException.ThrowError(ImGearErrorCodes.BAD_PARAMETER, YOE.B(29902));
			}
		}

		/// <summary>
		/// When the first five bytes equal HeaderSignature, keeps reading until five consecutive
		/// bytes equal the start of HeaderTrailer, then returns true. A mismatching byte restarts
		/// matching at the trailer's first character and is not itself compared again. Otherwise SB
		/// gets the position saved from PB and the result is false.
		/// </summary>
		private bool SkipHeader(FH stream)
		{
			byte[] header = new byte[6];
			int i;

			long position = stream.PB;
			stream.VB(header, 0, 5);
			header[5] = 0;

			if (MatchesAt(header, 0, HeaderSignature))
			{
				do
				{
					for (i = 0; i < 5; i++)
					{
						byte b = stream.UB();

						if (b != HeaderTrailer[i])
						{
							break;
						}
					}
				} while (i != 5);

				if (i == 5)
				{
					return true;
				}
			}

			stream.SB(position, EZ.A);

			return false;
		}

		/// <summary>
		/// True when A*A &lt; 1e-12, that is, when |A| is below 1e-6; the arc handlers use it to
		/// reject a zero radius or zero sweep.
		/// </summary>
		internal bool AD(float A)
		{
			return (double)(A * A) < 1E-12;
		}


		/// <summary>
		/// Same test on the difference: 2.0000005f and 2f differ by about 5e-7, which squares to
		/// about 2.5e-13, below 1e-12, so they count as equal.
		/// </summary>
		internal bool BD(float A, float B)
		{
			return (double)((A - B) * (A - B)) < 1E-12;
		}

		/// <summary>
		/// Main loop. SkipHeader runs first and its result is not checked. When drawing, the root
		/// block R is obtained and Q points at it. The loop ends when a page advance passes W, or
		/// when any exception leaves it.
		/// </summary>
		private void ParseCommands(FH stream)
		{
			byte[] mnemonic = new byte[2];
			bool reading = true;
			int command;
			int commandCount = 0;

			SkipHeader(stream);
			if (!XB)
			{
				IntPtr root = IntPtr.Zero;

				int status = UUD.ZM(P, ref root);
				status = UUD.FN(P, ImGearVectEntities.BLOCK, YOE.B(29868), ref R);
				status = UUD.WL(root, R);
				Q = R;

				// Page 0 is the part before the first advance, so any other requested page starts
				// in skip mode; AdvancePage clears XB when X reaches W.
				if (W != 0)
				{
					XB = true;
				}
			}
			try
			{
				while (reading)
				{
					mnemonic[0] = stream.UB();
					// Command letters are case-insensitive; the escape byte 27 goes straight to
					// LookupMnemonic, which maps it to 69.
					mnemonic[0] = (byte)char.ToUpper((char)mnemonic[0]);

					if (mnemonic[0] != 27)
					{
						// Byte 64 starts a line that is read through to the next LF byte; that LF
						// then reaches LookupMnemonic as the first byte.
						if (mnemonic[0] == 64)
						{
							do
							{
								mnemonic[0] = stream.UB();
							}
							while (mnemonic[0] != 10);
						}
						else if (!Z || mnemonic[0] < 65 || mnemonic[0] > 90)
						{
							continue;
						}
						else
						{
							mnemonic[1] = stream.UB();
						}
					}

					command = LookupMnemonic(mnemonic);
					// Counts commands on the current page. Initialization, escapes and unknown
					// pairs undo their increment, so they alone never make a page count as
					// non-empty.
					commandCount++;

					switch (command)
					{
						case 4:
							{
								SkipQuotedText(stream);
								continue;
							}
						case 5:
							{
								BezierRelative(stream);
								pageEmpty = false;
								continue;
							}
						case 6:
							{
								pageEmpty = false;
								BezierAbsolute(stream);
								continue;
							}
						case 13:
							{
								DefaultValues(stream);
								continue;
							}
						case 14:
							{
								AbsoluteDirection(stream);
								continue;
							}
						case 15:
							{
								RelativeDirection(stream);
								continue;
							}
						case 16:
							{
								Y = stream.UB();
								continue;
							}
						case 17:
							{
								EdgeRectangleAbsolute(stream);
								pageEmpty = false;
								continue;
							}
						case 18:
							{
								EdgePolygon(stream);
								continue;
							}
						case 19:
							{
								EdgeRectangleRelative(stream);
								pageEmpty = false;
								continue;
							}
						case 22:
							{
								FillType(stream);
								continue;
							}
						case 21:
							{
								FillPolygon(stream);
								continue;
							}
						case 24:
							{
								InitializePlotter(stream);
								commandCount--;
								continue;
							}
						case 25:
							{
								InputP1P2(stream);
								continue;
							}
						case 53:
							{
								Scale(stream);
								continue;
							}
						case 54:
							{
								StandardFont(stream);
								continue;
							}
						case 55:
							{
								AbsoluteCharacterSize(stream);
								continue;
							}
						case 59:
							{
								RelativeCharacterSize(stream);
								continue;
							}
						case 56:
							{
								CharacterSlant(stream);
								continue;
							}
						case 27:
							{
								Label(stream);
								pageEmpty = false;
								continue;
							}
						case 69:
							{
								EscapeSequence(stream);
								commandCount--;
								continue;
							}
						case 39:
							{
								PlotAbsolute(stream);
								pageEmpty = false;
								continue;
							}
						case 40:
							{
								PenColor(stream);
								continue;
							}
						case 44:
							{
								PlotRelative(stream);
								pageEmpty = false;
								continue;
							}

						case 45:
							{
								PlotSize(stream);
								continue;
							}
						case 49:
							{
								FillRectangleAbsolute(stream);
								pageEmpty = false;
								continue;
							}
						case 51:
							{
								FillRectangleRelative(stream);
								pageEmpty = false;
								continue;
							}
						case 0:
							{
								ArcAbsolute(stream);
								pageEmpty = false;
								continue;
							}
						case 70:
							{
								// Command 70 advances only when something was drawn since the last
								// advance, so repeated advances do not add blank pages; command 1
								// advances unconditionally.
								if (!pageEmpty)
								{
									AdvancePage(stream);

									// Once X passes the requested page, X is stepped back to W and
									// reading stops; otherwise the new page starts its count at 0.
									if (W < X)
									{
										X--;
										reading = false;
									}
									else
									{
										commandCount = 0;
									}
									pageEmpty = true;
								}

								continue;
							}
						case 1:
							{
								AdvancePage(stream);

								if (W < X)
								{
									X--;
									reading = false;
								}
								else
								{
									commandCount = 0;
								}
								pageEmpty = true;

								continue;
							}
						case 2:
							{
								ArcRelative(stream);
								pageEmpty = false;
								continue;
							}
						case 3:
							{
								ArcThreePoint(stream);
								pageEmpty = false;
								continue;
							}
						case 8:
							{
								Circle(stream);
								pageEmpty = false;
								continue;
							}
						case 9:
							{
								CharacterPlot(stream);
								continue;
							}
						case 20:
							{
								EdgeWedge(stream);
								pageEmpty = false;
								continue;
							}
						case 28:
							{
								LineType(stream);
								continue;
							}
						case 41:
							{
								PenDown(stream);
								continue;
							}
						case 42:
							{
								PolylineEncoded(stream);
								pageEmpty = false;
								continue;
							}
						case 43:
							{
								PolygonMode(stream);
								continue;
							}
						case 46:
							{
								PenThickness(stream);
								continue;
							}
						case 47:
							{
								PenUp(stream);
								continue;
							}
						case 48:
							{
								PenWidth(stream);
								continue;
							}
						case 50:
							{
								Rotate(stream);
								continue;
							}
						case 58:
							{
								SelectPen(stream);
								continue;
							}
						case 61:
							{
								TickLength(stream);
								continue;
							}
						case 63:
							{
								UserLineType(stream);
								continue;
							}
						case 65:
							{
								FillWedge(stream);
								pageEmpty = false;
								continue;
							}
						case 66:
							{
								PenWidthUnit(stream);
								continue;
							}
						case 67:
							{
								XTick(stream);
								pageEmpty = false;
								continue;
							}
						case 68:
							{
								YTick(stream);
								pageEmpty = false;
								continue;
							}
						case 71:
							{
								SkipComment(stream);
								continue;
							}
						default: commandCount--;
							continue;
					}
				}
			}
			catch
			{
			}


			// When no counted command was seen since the last page start, X is stepped back so
			// that empty page is not counted.
			if (commandCount == 0)
			{
				X--;
			}
		}

		/// <summary>
		/// Builds a string from chars up to the first '\0', or from the whole array if there is
		/// none.
		/// </summary>
		private static string TerminatedString(char[] chars)
		{
			int i;

			for (i = 0; i < chars.Length && chars[i] != 0; i++)
			{
			}

			string result = new string(chars, 0, i);

			return result;
		}

		/// <summary>
		/// An escape as the first byte always gives 69, whatever the second byte is. Otherwise both
		/// bytes are uppercased and compared with the first two characters of each of the 72
		/// entries. The first match's index is returned, and -1 means unknown.
		/// </summary>
		private static int LookupMnemonic(byte[] mnemonic)
		{
			int i;
			byte first = (byte)char.ToUpper((char)mnemonic[0]);

			if (first == 27)
			{
				return 69;
			}

			byte second = (byte)char.ToUpper((char)mnemonic[1]);

			for (i = 0; i < 72; i++)
			{
				if (first == (byte)Mnemonics[i][0] && second == (byte)Mnemonics[i][1])
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Opaque color of pen DB taken from CB, with m_flags set to -1.
		/// </summary>
		private ImGearVectorColorEx CurrentColor()
		{
			ImGearVectorColorEx result = default(ImGearVectorColorEx);
			result.m_color.m_r = CB[DB].Red;
			result.m_color.m_g = CB[DB].Green;
			result.m_color.m_b = CB[DB].Blue;
			result.m_color.m_a = 255;
			result.m_flags = -1;
			return result;
		}

		/// <summary>
		/// Takes the absolute line type, so a negative type picks the same pattern as its positive.
		/// Types 0 to 8 pick a pattern value; 100 and all others use 0. The pattern and the length
		/// QB go to LN, and the handle LN fills in is returned. Example: OB = -2 selects 65520.
		/// </summary>
		private int CreateLineStyle()
		{
			int pattern = 0;
			int lineType = OB;
			int handle = 0;

			if (lineType < 0)
			{
				lineType = -lineType;
			}

			switch (lineType)
			{
				default:
					{
						if (lineType == 100)
						{
							pattern = 0;
						}

						break;
					}
				case 0:

					{
						pattern = 32768;
						break;
					}
				case 1:

					{
						pattern = 32768;
						break;
					}
				case 2:

					{
						pattern = 65520;
						break;
					}
				case 3:

					{
						pattern = 65532;
						break;
					}
				case 4:

					{
						pattern = 65416;
						break;
					}
				case 5:

					{
						pattern = 65304;
						break;
					}
				case 6:

					{
						pattern = 65462;
						break;
					}
				case 7:

					{
						pattern = 65316;
						break;
					}
				case 8:

					{
						pattern = 65370;
						break;
					}
			}

			UUD.LN(P, pattern, QB, ref handle);

			return handle;
		}





		/// <summary>
		/// Picks a pattern number from the fill type UB: type 3 chooses among four values by the
		/// angle VB, type 4 between two, type 10 uses WB times 16, and any other type gives 0. The
		/// number is cast to ImGearVectFillPattern for NN, and the handle NN fills in is returned.
		/// </summary>
		private int CreateFillPattern()
		{
			int pattern = 0;
			int handle = 0;

			switch (UB)
			{
				// Angle bands in degrees: below 22 or above 338 gives 6, below 67 gives 1, below
				// 112 gives 7, and anything else gives 4. For example, VB = 45 gives 1 and VB =
				// 200 gives 4.
				case 3:
					{
						if (VB < 22f || VB > 338f)
						{
							pattern = 6;
						}
						else if (VB < 67f)
						{
							pattern = 1;
						}
						else if (VB < 112f)
						{
							pattern = 7;
						}
						else
						{
							pattern = 4;
						}

						break;
					}
				case 4:
					{
						// Angles below 22, above 338, or between 67 and 112 give 2; the rest give
						// 3. For example, VB = 90 gives 2 and VB = 45 gives 3.
						if (VB < 22f || VB > 338f || (VB > 67f && VB < 112f))
						{
							pattern = 2;
						}
						else
						{
							pattern = 3;
						}

						break;
					}
				case 10:

					{
						// The cast applies to WB before the multiplication, so WB = 3.7 gives 3 *
						// 16 = 48.
						pattern = (int)WB * 16;
						break;
					}
				case 1:
					break;
				case 2:
					break;
			}

			int status = UUD.NN(P, (ImGearVectFillPattern)pattern, 0, ref handle);
			return handle;
		}

		/// <summary>
		/// Skips tabs, newlines, spaces and commas, then collects up to 1024 uppercased characters.
		/// It stops at a comma, space, semicolon or line break, or before a letter, and parses the
		/// token with the invariant culture. Example: "12.5,7;" gives 12.5 with Separated on the
		/// first call and 7 with Terminated on the second. With no characters or a failed parse the
		/// result is None and value keeps its old content, so callers preset their defaults in the
		/// variable.
		/// </summary>
		private NumberResult ReadNumber(FH stream, ref float value)
		{
			char c = '\0';
			NumberResult result = NumberResult.None;

			do
			{
				c = (char)stream.UB();
			}
			while (c == '\t' || c == '\n' || c == '\r' || c == ' ' || c == ',');

			stream.SB(-1L, EZ.B);
			int i;

			for (i = 0; i < MaxTokenLength; i++)
			{
				c = (char)stream.UB();
				c = char.ToUpper(c);

				if (c == ' ' && i == 0)
				{
					i--;
					continue;
				}

				if (c == ';' || c == ',' || c == ' ' || c == '\n' || c == '\r')
				{
					break;
				}

				// A letter ends the token, so in "5PD" the number stops at 5 and the letters stay
				// for the command loop.
				if (c >= 'A' && c <= 'Z')
				{
					stream.SB(-1L, EZ.B);
					break;
				}

				tokenBuffer[i] = c;
			}

			if (i != 0)
			{
				tokenBuffer[i] = '\0';

				try
				{
					value = (float)Convert.ToDouble(TerminatedString(tokenBuffer), CultureInfo.InvariantCulture);

					// Only a comma or space stop reports Separated; a semicolon, line break,
					// letter or the 1024-character limit reports Terminated.
					if (c == ',' || c == ' ')
					{
						result = NumberResult.Separated;
					}
					else
					{
						result = NumberResult.Terminated;
					}
				}
				catch
				{
				}
			}

			return result;
		}

		/// <summary>
		/// The label position YB/ZB follows every move, so a label starts where the last move
		/// ended.
		/// </summary>
		private void MoveTo(float x, float y)
		{
			IC = x;
			JC = y;
			YB = x;
			ZB = y;
		}

		/// <summary>
		/// Returns in offsetX/Y/Z the vector from the point at startAngle to the point at endAngle
		/// on an origin-centered ellipse with radii radiusX and radiusY. Callers' current point
		/// sits at the arc start, so adding the offset gives the arc end. Example: radii 10, start
		/// 0 and end π give points near (10, 0) and (-10, 0), an offset of about (-20, 0).
		/// </summary>
		private void ArcEndOffset(float radiusX, float radiusY, float startAngle, float endAngle, ref float offsetX, ref float offsetY, ref float offsetZ)
		{
			// Angles are brought into [0, 2π) first so the quadrant tests below see a single turn.
			while (startAngle < 0f)
			{
				startAngle += 6.2831855f;
			}

			while (endAngle < 0f)
			{
				endAngle += 6.2831855f;
			}

			startAngle = startAngle % 6.2831855f;
			endAngle = endAngle % 6.2831855f;

			// With m = |tan θ|, the point has x = a·b / sqrt(a²m² + b²) and y = x·m. The quadrant
			// then sets the signs: x is negated in quadrants 2 and 3 and the slope in quadrants 2
			// and 4, so y ends up positive only in quadrants 1 and 2.
			float slope = (float)Math.Tan(startAngle);

			if (slope < 0f)
			{
				slope = -slope;
			}

			float startX;
			float startY;
			float startZ;
			float endX;
			float endY;
			float endZ;
			int quadrant;

			if (startAngle >= 0f && startAngle < 1.5707963267948966)
			{
				quadrant = 1;
			}
			else if (startAngle >= 1.5707963267948966 && startAngle < 3.141592653589793)
			{
				quadrant = 2;
				slope = -slope;
			}
			else if (startAngle >= 3.141592653589793 && startAngle < 4.71238898038469)
			{
				quadrant = 3;
			}
			else
			{
				quadrant = 4;
				slope = -slope;
			}

			// Near 90 or 270 degrees the tangent grows without bound, so a squared slope above
			// 1e16 places the point straight up or down at ±radiusY.
			if (slope * slope > 1e+16f)
			{
				startX = 0f;
				startY = (quadrant == 1 || quadrant == 2) ? radiusY : -radiusY;
				startZ = 0f;
			}
			else
			{
				startX = radiusX * radiusY / (float)Math.Sqrt(radiusX * radiusX * slope * slope + radiusY * radiusY);

				if (quadrant == 2 || quadrant == 3)
				{
					startX = -startX;
				}

				startY = startX * slope;
				startZ = 0f;
			}

			// Same steps for the end angle.
			slope = (float)Math.Tan(endAngle);

			if (slope < 0f)
			{
				slope = -slope;
			}

			if (endAngle >= 0f && endAngle < 1.5707963267948966)
			{
				quadrant = 1;
			}
			else if (endAngle >= 1.5707963267948966 && endAngle < 3.141592653589793)
			{
				quadrant = 2;
				slope = -slope;
			}
			else if (endAngle >= 3.141592653589793 && endAngle < 4.71238898038469)
			{
				quadrant = 3;
			}
			else
			{
				quadrant = 4;
				slope = -slope;
			}

			if (slope * slope > 1e+16f)
			{
				endX = 0f;
				endY = (quadrant == 1 || quadrant == 2) ? radiusY : -radiusY;
				endZ = 0f;
			}
			else
			{
				endX = radiusX * radiusY / (float)Math.Sqrt(radiusX * radiusX * slope * slope + radiusY * radiusY);

				if (quadrant == 2 || quadrant == 3)
				{
					endX = -endX;
				}

				endY = endX * slope;
				endZ = 0f;
			}

			offsetX = endX - startX;
			offsetY = endY - startY;
			offsetZ = endZ - startZ;
		}


		/// <summary>
		/// Called after the escape byte and reads uppercased characters. Another escape leads to SB
		/// with -1 and a return, and 'E' returns. After '%', the next characters are compared with
		/// modeSwitchTag; a full match followed by '@' reads through the next LF and stops, and
		/// anything else after the tag returns. Otherwise reading continues until a ':' or a
		/// completed mode switch.
		/// </summary>
		private void EscapeSequence(FH stream)
		{
			char c;
			int i;
			int tagLength = modeSwitchTag.Length;
			int position;
			bool done = false;

			do
			{
				c = (char)stream.UB();
				c = char.ToUpper(c);

				if (c == 27)
				{
					stream.SB(-1L, EZ.B);
					return;
				}

				if (c == 'E')
				{
					return;
				}

				if (c == '%')
				{
					position = (int)stream.PB;

					for (i = 0; i < tagLength; i++)
					{
						c = (char)stream.UB();
						c = char.ToUpper(c);

						if (c != modeSwitchTag[i])
						{
							break;
						}
					}

					if (i >= tagLength)
					{
						c = (char)stream.UB();
						c = char.ToUpper(c);

						if (c == '@')
						{
							do
							{
								c = (char)stream.UB();
							}
							while (c != '\n');

							done = true;
						}
						else
						{
							return;
						}
					}
					else
					{
						// On a tag mismatch, SB gets the position saved just after '%'. Then an
						// optional '-', a '0' or '1', and 'A' or 'B' set Z to false or true. For
						// example, when the characters after '%' do not spell the tag, "1B"
						// re-enables mnemonics and "1A" makes ParseCommands ignore letters.
						stream.SB((long)position, EZ.A);
						c = (char)stream.UB();
						c = char.ToUpper(c);

						if (c == '-')
						{
							c = (char)stream.UB();
							c = char.ToUpper(c);
						}

						if (c == '1' || c == '0')
						{
							c = (char)stream.UB();
							c = char.ToUpper(c);

							if (c == 'A')
							{
								Z = false;
								done = true;
							}
							else if (c == 'B')
							{
								Z = true;
								done = true;
							}
						}
					}
				}
			}
			while (!done && c != ':');
		}


		private void StandardFont(FH stream)
		{
			char c = '\0';
			tokenBuffer[0] = '\0';
			int length = 0;
			bool readingKind = true;
			int value = 0;
			int kind = 0;
			string typeface = null;

			while (c != ';')
			{
				c = (char)stream.UB();
				tokenBuffer[length++] = c;

				if (c != ',' && c != ' ' && c != ';')
				{
					continue;
				}

				tokenBuffer[length - 1] = '\0';
				length = 0;

				string text = TerminatedString(tokenBuffer);
				if (text.Trim().Length == 0)
				{
					continue;
				}

				if (readingKind)
				{
					kind = (int)Convert.ToDouble(text, CultureInfo.InvariantCulture);
					readingKind = false;
					continue;
				}

				value = (int)Convert.ToDouble(text, CultureInfo.InvariantCulture);
				readingKind = true;

				switch (kind)
				{
					case 1:

						{
							BB.A = value;
							break;
						}
					case 2:
						{
							// Kind 2 is read and dropped; continue here resumes the outer while
							// loop, the same as break.
							continue;
						}
					case 3:

						{
							BB.C = (float)(2.54 / (double)value);
							break;
						}
					case 4:

						{
							BB.B = value;
							break;
						}
					case 5:

						{
							BB.D = value;
							break;
						}
					case 6:

						{
							BB.E = value;
							break;
						}
					// Kind 7 maps a set of typeface codes to names from YOE.B. typeface is not
					// cleared between pairs, so an unknown code after a known one in the same
					// command re-applies the earlier name; BB.H is left as is while nothing has
					// matched.
					case 7:
						switch (value)
						{
							case 4362:
								{
									typeface = YOE.B(29941);
									break;
								}
							case 4168:
								{
									typeface = YOE.B(29958);
									break;
								}
							case 4140:
								{
									typeface = YOE.B(29985);
									break;
								}
							case 4116:
								{
									typeface = YOE.B(30004);
									break;
								}
							case 4099:
								{
									typeface = YOE.B(30019);
									break;
								}
							case 4197:
								{
									typeface = YOE.B(30034);
									break;
								}
							case 4102:
								{
									typeface = YOE.B(30067);
									break;
								}
							case 4297:
								{
									typeface = YOE.B(30094);
									break;
								}
							case 4113:
								{
									typeface = YOE.B(30111);
									break;
								}
							case 4101:
								{
									typeface = YOE.B(30128);
									break;
								}
							case 4148:
								{
									typeface = YOE.B(30145);
									break;
								}
							case 16602:
								{
									typeface = YOE.B(9424);
									break;
								}
							case 16686:
								{
									typeface = YOE.B(30160);
									break;
								}
							case 31402:
								{
									typeface = YOE.B(30173);
									break;
								}
						}

						if (typeface != null)
						{
							BB.H = typeface.ToCharArray(0, typeface.Length);
						}

						break;
				}
			}
		}


		/// <summary>
		/// Reads x,y pairs while the y value is followed by a separator; in relative mode (SB
		/// false) each pair is added to the current point. The first pair starts a polyline, or
		/// reuses the polygon buffer DC when polygon mode is on. Every pair appends a vertex and
		/// moves the current point. CC is set at the end even when no pair was read.
		/// </summary>
		private void PenDown(FH stream)
		{
			int result;
			float x = 0f;
			float y = 0f;
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			int index = 0;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;

			do
			{
				result = (int)ReadNumber(stream, ref x);

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref y);

					if (!SB)
					{
						x += IC;
						y += JC;
					}

					if (!XB)
					{
						int status = UUD.GF(Q, ref group);

						if (polyline == IntPtr.Zero)
						{
							if (DC != IntPtr.Zero && EC != 0)
							{
								polyline = DC;
								status = UUD.QF(polyline, ref vertices);
							}
							else
							{
								status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29868), ref polyline);
								status = UUD.CF(group, polyline);
								status = UUD.YO(polyline, CreateLineStyle());
								status = UUD.AP(polyline, HC[DB]);
								color = CurrentColor();
								status = UUD.WO(polyline, ref color);
								status = UUD.PF(polyline, ref vertices);
							}

							// The current point becomes the first vertex when the pen was already
							// down or polygon mode is off; in polygon mode after a pen-up it is
							// not added.
							if (CC || EC == 0)
							{
								status = UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = IC;
								vertex.m_point.m_y = JC;
								status = UUD.ZP(vertices, index, ref vertex);
							}
						}

						status = UUD.AQ(vertices, ref index);
						vertex.m_point.m_x = x;
						vertex.m_point.m_y = y;
						status = UUD.ZP(vertices, index, ref vertex);
					}

					MoveTo(x, y);
				}
			}
			while (result == 0);

			CC = true;
		}

		/// <summary>
		/// Lifts the pen and moves without drawing, using the same pairing and relative rule as
		/// PenDown. In polygon mode, CQ first receives the index of the last buffered vertex and
		/// -1, the same call PolylineEncoded makes before a point reached with the pen up.
		/// </summary>
		private void PenUp(FH stream)
		{
			int result;
			float x = 0f;
			float y = 0f;
			IntPtr polyline = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			CC = false;
			int vertexCount = 0;

			if (DC != IntPtr.Zero && EC != 0)
			{
				polyline = DC;
				int status = UUD.QF(polyline, ref vertices);
				status = UUD.LC(vertices, ref vertexCount);

				if (vertexCount > 0)
				{
					status = UUD.CQ(vertices, vertexCount - 1, -1);
				}
			}

			do
			{
				result = (int)ReadNumber(stream, ref x);

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref y);

					if (!SB)
					{
						x += IC;
						y += JC;
					}

					MoveTo(x, y);
				}
			}
			while (result == 0);
		}

		/// <summary>
		/// With no number, pen stays 0, so the command alone selects pen 0. Numbers outside 0..255
		/// leave DB unchanged, and TB returns to 0.35 in every case.
		/// </summary>
		private void SelectPen(FH stream)
		{
			float pen = 0f;

			ReadNumber(stream, ref pen);
			int index = (int)pen;

			if (index >= 0 && index < CB.Length)
			{
				DB = index;
			}

			TB = 0.35f;
		}

		/// <summary>
		/// The first loop counts bytes up to the terminator Y, a LF or a CR. SB with -(count+1) and
		/// the VB read of count bytes then give the label bytes. When drawing, WE receives YB/ZB,
		/// and QG/OG receive AB.B and AB.C divided by 1.24. UG, SG and MH receive AB.F and AB.G.
		/// Afterwards AC/BC keep the start, and YB/ZB move along direction AB.F by the text width.
		/// </summary>
		private void Label(FH stream)
		{
			byte terminator = Y;
			byte[] text = null;
			float width = 0f;
			int count = 0;

			while (true)
			{
				byte b = stream.UB();

				if (b == terminator || b == 10 || b == 13)
				{
					break;
				}

				count++;
			}

			stream.SB((long)(-(count + 1)), EZ.B);
			text = new byte[count + 1];
			stream.VB(text, 0, count);
			text[count] = 0;
			char[] chars = new char[count];

			for (count = 0; count < chars.Length; count++)
			{
				chars[count] = (char)text[count];
			}

			string label = new string(chars);

			if (!XB)
			{
				IntPtr textEntity = IntPtr.Zero;
				IntPtr block = Q;
				IntPtr group = IntPtr.Zero;
				IntPtr textObject = IntPtr.Zero;
				ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
				int status = UUD.GF(block, ref group);

				status = UUD.FN(P, ImGearVectEntities.TEXT, YOE.B(29885), ref textEntity);
				status = UUD.CF(group, textEntity);
				point.m_x = YB;
				point.m_y = ZB;
				point.m_z = 0f;
				status = UUD.WE(textEntity, point.m_x, point.m_y, point.m_z, 0);
				status = UUD.DH(textEntity, 0, ref textObject);
				status = UUD.QG(textObject, (float)((double)AB.B / 1.24));
				status = UUD.OG(textObject, (float)((double)AB.C / 1.24));
				status = UUD.KG(textObject, text);
				status = UUD.UG(textObject, 0f - AB.F + AB.G);
				ImGearVectorColorEx color = CurrentColor();
				status = UUD.YG(textObject, color);
				status = UUD.SG(textObject, AB.F);
				status = UUD.MH(textEntity, AB.F);
				status = UUD.AH(textObject, text, ref width);
			}
			else
			{
				// In skip mode there is no text object for AH to measure, so the width is taken as
				// character width times length; AB.C = 116.67 and 6 characters give 700.
				width = AB.C * (float)label.Length;
			}

			AC = YB;
			BC = ZB;
			// Example: width 500 with AB.F = 0 moves YB right by 500; with AB.F = π/2, ZB goes up
			// by 500.
			YB += width * (float)Math.Cos(AB.F);
			ZB += width * (float)Math.Sin(AB.F);
		}

		/// <summary>
		/// Sets absolute mode and reads x,y pairs until the y value ends without a separator; a
		/// pair whose y is missing is dropped. While the pen is down and drawing is on, the first
		/// pair starts a polyline (or reuses DC in polygon mode) and each pair adds a vertex. Every
		/// complete pair moves the current point, whether drawn or not.
		/// </summary>
		private void PlotAbsolute(FH stream)
		{
			float x = 0f;
			float y = 0f;
			int result = 0;
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			int index = 0;
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			SB = true;

			do
			{
				result = (int)ReadNumber(stream, ref x);

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref y);

					if (result != 2)
					{
						if (CC && !XB)
						{
							int status = UUD.GF(Q, ref group);

							if (polyline == IntPtr.Zero)
							{
								if (DC != IntPtr.Zero && EC != 0)
								{
									polyline = DC;
									status = UUD.QF(polyline, ref vertices);
								}
								else
								{
									status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29868), ref polyline);
									status = UUD.CF(group, polyline);
									status = UUD.YO(polyline, CreateLineStyle());
									status = UUD.AP(polyline, HC[DB]);
									color = CurrentColor();
									status = UUD.WO(polyline, ref color);
									status = UUD.PF(polyline, ref vertices);
								}

								// Unlike PenDown, this always adds the current point as the first
								// vertex, even when DC is reused.
								status = UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = IC;
								vertex.m_point.m_y = JC;
								status = UUD.ZP(vertices, index, ref vertex);
							}

							status = UUD.AQ(vertices, ref index);
							vertex.m_point.m_x = x;
							vertex.m_point.m_y = y;
							status = UUD.ZP(vertices, index, ref vertex);
						}

						MoveTo(x, y);
					}
				}
			}
			while (result == 0);
		}

		/// <summary>
		/// Relative counterpart of PlotAbsolute: clears SB and treats each pair as an offset from
		/// the current point, which moves after every pair, so "10,0,0,10;" ends at (IC+10, JC+10).
		/// </summary>
		private void PlotRelative(FH stream)
		{
			float dx = 0f;
			float dy = 0f;
			int result = 0;
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			int index = 0;
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			SB = false;
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;

			do
			{
				result = (int)ReadNumber(stream, ref dx);

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref dy);

					if (result != 2)
					{
						if (CC && !XB)
						{
							int status = UUD.GF(Q, ref group);

							if (polyline == IntPtr.Zero)
							{
								if (DC != IntPtr.Zero && EC != 0)
								{
									polyline = DC;
									status = UUD.QF(polyline, ref vertices);
								}
								else
								{
									status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29868), ref polyline);
									status = UUD.CF(group, polyline);
									status = UUD.YO(polyline, CreateLineStyle());
									status = UUD.AP(polyline, HC[DB]);
									color = CurrentColor();
									status = UUD.WO(polyline, ref color);
									status = UUD.PF(polyline, ref vertices);
								}

								status = UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = IC;
								vertex.m_point.m_y = JC;
								status = UUD.ZP(vertices, index, ref vertex);
							}

							status = UUD.AQ(vertices, ref index);
							vertex.m_point.m_x = IC + dx;
							vertex.m_point.m_y = JC + dy;
							status = UUD.ZP(vertices, index, ref vertex);
						}

						MoveTo(IC + dx, JC + dy);
					}
				}
			}
			while (result == 0);
		}

		/// <summary>
		/// Reads the center x,y and a sweep in degrees; the radius is the distance from the current
		/// point to the center. A zero radius or zero sweep draws and moves nothing. The start
		/// angle points from the center to the current point, and the end angle adds the sweep in
		/// radians. Example: current (10,0), center (0,0) and sweep 180 give radius 10, start 0 and
		/// end π, and the current point ends near (-10,0).
		/// </summary>
		private void ArcAbsolute(FH stream)
		{
			float centerX = 0f;
			float centerY = 0f;
			float sweep = 0f;
			int result = 0;
			IntPtr arc = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			int index = 0;
			ReadNumber(stream, ref centerX);
			ReadNumber(stream, ref centerY);
			result = (int)ReadNumber(stream, ref sweep);

			float dx = IC - centerX;
			float dy = JC - centerY;
			float radius = (float)Math.Sqrt(dx * dx + dy * dy);

			if (AD(radius) || AD(sweep))
			{
				return;
			}

			float startAngle = (float)Math.Atan2(dy, dx);
			float endAngle = startAngle + (float)(sweep / 180f * 3.141592653589793);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);

				// In polygon mode only the arc end is appended, as one vertex written straight by
				// ArcEndOffset plus the current point. The optional chord value is read only here;
				// elsewhere it stays in the stream and ParseCommands drops it as non-letters.
				if (DC != IntPtr.Zero && EC != 0)
				{
					float chordAngle = 0f;
					IntPtr vertices = IntPtr.Zero;
					ImGearVectorVertex vertex = default(ImGearVectorVertex);
					vertex.m_point.m_z = 0f;
					vertex.m_flags = 0u;
					arc = DC;
					status = UUD.QF(arc, ref vertices);

					if (result == 0)
					{
						ReadNumber(stream, ref chordAngle);
					}

					status = UUD.AQ(vertices, ref index);
					ArcEndOffset(radius, radius, startAngle, endAngle, ref vertex.m_point.m_x, ref vertex.m_point.m_y, ref vertex.m_point.m_z);
					vertex.m_point.m_x += IC;
					vertex.m_point.m_y += JC;
					status = UUD.ZP(vertices, index, ref vertex);
				}
				else
				{
					status = UUD.FN(P, ImGearVectEntities.ARC, YOE.B(29880), ref arc);
					status = UUD.CF(group, arc);
					center.m_x = centerX;
					center.m_y = centerY;
					center.m_z = 0f;
					status = UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
					status = UUD.YF(arc, radius);
					status = UUD.AG(arc, radius);

					// A negative sweep passes -1 to GG; the angles stay in the order start, then
					// start plus sweep.
					if (sweep < 0f)
					{
						status = UUD.GG(arc, -1);
					}

					status = UUD.CG(arc, startAngle);
					status = UUD.EG(arc, endAngle);
					status = UUD.YO(arc, CreateLineStyle());
					status = UUD.AP(arc, HC[DB]);
					color = CurrentColor();
					status = UUD.WO(arc, ref color);
				}
			}

			float offsetX = 0f;
			float offsetY = 0f;
			float offsetZ = 0f;

			// The move happens whether or not anything was drawn, so skipped pages keep the
			// current point in step.
			ArcEndOffset(radius, radius, startAngle, endAngle, ref offsetX, ref offsetY, ref offsetZ);
			MoveTo(IC + offsetX, JC + offsetY);
		}

		/// <summary>
		/// dx,dy is the offset from the current point to the center, so the start angle is the
		/// direction from the center back to the current point, atan2(dy,dx) + π; dx = 10, dy = 0
		/// puts the center 10 to the right and the start at π. In polygon mode only the chord value
		/// is read and no vertex is added. Otherwise an ARC handle gets its center, radius, angles
		/// and style as in ArcAbsolute.
		/// </summary>
		private void ArcRelative(FH stream)
		{
			float sweep = 0f;
			int result = 0;
			float dx = 0f;
			float dy = 0f;
			float radius = 0f;
			float startAngle = 0f;
			float endAngle = 0f;
			IntPtr arc = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);

			ReadNumber(stream, ref dx);
			ReadNumber(stream, ref dy);
			result = (int)ReadNumber(stream, ref sweep);
			radius = (float)Math.Sqrt(dx * dx + dy * dy);

			if (AD(radius) || AD(sweep))
			{
				return;
			}

			startAngle = (float)(Math.Atan2(dy, dx) + 3.141592653589793);
			endAngle = startAngle + (float)(sweep / 180f * 3.141592653589793);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);

				if (DC != IntPtr.Zero && EC != 0)
				{
					float chordAngle = 0f;
					arc = DC;

					if (result == 0)
					{
						ReadNumber(stream, ref chordAngle);
					}
				}
				else
				{
					status = UUD.FN(P, ImGearVectEntities.ARC, YOE.B(29880), ref arc);
					status = UUD.CF(group, arc);
					center.m_x = IC + dx;
					center.m_y = JC + dy;
					center.m_z = 0f;
					status = UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
					status = UUD.YF(arc, radius);
					status = UUD.AG(arc, radius);

					if (sweep < 0f)
					{
						status = UUD.GG(arc, -1);
					}

					status = UUD.CG(arc, startAngle);
					status = UUD.EG(arc, endAngle);
					status = UUD.YO(arc, CreateLineStyle());
					status = UUD.AP(arc, HC[DB]);
					color = CurrentColor();
					status = UUD.WO(arc, ref color);
				}
			}

			float offsetX = 0f;
			float offsetY = 0f;
			float offsetZ = 0f;

			ArcEndOffset(radius, radius, startAngle, endAngle, ref offsetX, ref offsetY, ref offsetZ);
			MoveTo(IC + offsetX, JC + offsetY);
		}

		/// <summary>
		/// Used by PolylineEncoded: gets a POLYLINE handle from FN in Q's group and applies the
		/// line style, width and color. With filled true, it also passes 0 to ZO and the pen color
		/// to XO.
		/// </summary>
		private IntPtr CreatePolyline(bool filled)
		{
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = CurrentColor();

			int status = UUD.GF(Q, ref group);
			status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29868), ref polyline);
			status = UUD.CF(group, polyline);

			if (filled)
			{
				status = UUD.ZO(polyline, 0);
				status = UUD.XO(polyline, ref color);
			}

			status = UUD.YO(polyline, CreateLineStyle());
			status = UUD.AP(polyline, HC[DB]);
			status = UUD.WO(polyline, ref color);

			return polyline;
		}

		/// <summary>
		/// Decodes packed coordinate pairs until a semicolon byte. Bytes whose low seven bits are
		/// 55, 57, 58, 60, 61 or 62 are control codes; bytes from 63 up to the reader's maximum
		/// start a number; any other byte lifts the pen for the next point. Pairs are relative
		/// unless byte 61 came first, and they are scaled when fraction bits are set. An exception
		/// ends the decode quietly, and CC gets its saved value back.
		/// </summary>
		private void PolylineEncoded(FH stream)
		{
			byte b = 0;
			bool absolute = false;
			int fractionBits = 0;
			int value = 0;
			float x = 0f;
			float y = 0f;
			bool savedPenDown = CC;
			IntPtr polyline = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			int lastIndex = -1;
			int vertexCount = 0;
			bool skipDrawing = XB;
			bool connectStart = true;
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			int index = 0;
			EncodedNumberReader reader = new EncodedNumberReader();
			// When polygon mode is on and a buffer exists, points go into the buffer instead of a
			// new polyline.
			if (EC != 0)
			{
				if (DC != IntPtr.Zero)
				{
					polyline = DC;
					int status = UUD.QF(polyline, ref vertices);
				}
			}

			CC = true;
			bool polygonMode = false;
			bool startPolygon = false;

			try
			{
				while (true)
				{
					b = stream.UB();

					if (b == 59)
					{
						break;
					}

					switch (b & 0x7F)
					{
						case 57:
							{
								polygonMode = true;
								startPolygon = true;
								continue;
							}
						case 55:
							{
								reader.SetBits(7);
								continue;
							}
						case 58:
							{
								b = stream.UB();
								value = reader.Read(stream, b);

								// Pen changes are ignored while polygon mode is on; a negative
								// number selects pen 0, and 256 or more is ignored.
								if (EC == 0 && value < CB.Length)
								{
									DB = ((value >= 0) ? value : 0);
								}

								continue;
							}
						case 60:
							{
								// The next point is reached with the pen up and without the
								// start-point link, and rectangle pairing ends.
								CC = false;
								connectStart = false;
								polygonMode = false;
								continue;
							}
						case 62:
							{
								b = stream.UB();
								// The next raw byte, not an encoded number, sets the fraction
								// bits.
								fractionBits = b;
								continue;
							}
						case 61:
							{
								// Only the next pair is absolute, since the flag is cleared after
								// every point.
								absolute = true;
								continue;
							}
					}

					// A byte outside the digit range cannot start a number, so it lifts the pen
					// for the next point and is otherwise ignored.
					if (b > reader.GetMaxByte() || b < 63)
					{
						CC = false;
						connectStart = false;
						continue;
					}

					value = reader.Read(stream, b);

					if (fractionBits == 0)
					{
						x = value;
					}
					else
					{
						// Divides by 2^(fractionBits·3.33): fractionBits 3 gives 2^9.99, about
						// 1017, so a decoded 1017 becomes about 1.0.
						x = (float)((float)value / Math.Pow(2.0, (float)(fractionBits * 3.33)));
					}

					b = stream.UB();

					// A bad y byte drops the x just read and lifts the pen.
					if (b > reader.GetMaxByte() || b < 63)
					{
						CC = false;
						continue;
					}

					value = reader.Read(stream, b);

					if (fractionBits == 0)
					{
						y = value;
					}
					else
					{
						y = (float)((float)value / Math.Pow(2.0, (float)(fractionBits * 3.33)));
					}

					if (!absolute)
					{
						x += IC;
						y += JC;
					}

					if (!skipDrawing)
					{
						// In polygon mode points come in pairs. The first starts a filled polyline
						// at that corner; the second adds (first x, second y), the second point,
						// and (second x, first y). Example: (0,0) then (10,5) give vertices (0,0),
						// (0,5), (10,5), (10,0). After the second point, x,y go back to the first
						// corner, so the current point stays there and the next pair starts a new
						// polyline.
						if (polygonMode)
						{
							if (startPolygon)
							{
								polyline = CreatePolyline(true);

								int status = UUD.PF(polyline, ref vertices);

								status = UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = x;
								vertex.m_point.m_y = y;
								status = UUD.ZP(vertices, index, ref vertex);
								startPolygon = false;
							}
							else
							{
								UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = IC;
								vertex.m_point.m_y = y;
								UUD.ZP(vertices, index, ref vertex);
								UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = x;
								vertex.m_point.m_y = y;
								UUD.ZP(vertices, index, ref vertex);
								UUD.AQ(vertices, ref index);
								vertex.m_point.m_x = x;
								vertex.m_point.m_y = JC;
								UUD.ZP(vertices, index, ref vertex);
								startPolygon = true;
								x = IC;
								y = JC;
								connectStart = true;
								polyline = IntPtr.Zero;
								lastIndex = -1;
							}
						}
						else
						{
							if (polyline == IntPtr.Zero)
							{
								polyline = CreatePolyline(false);

								int status = UUD.PF(polyline, ref vertices);
							}

							int result = UUD.LC(vertices, ref vertexCount);

							// An empty polyline starts at the current point unless a pen-up byte
							// cleared connectStart.
							if (vertexCount == 0 && connectStart)
							{
								result = UUD.AQ(vertices, ref lastIndex);
								vertex.m_point.m_x = IC;
								vertex.m_point.m_y = JC;
								result = UUD.ZP(vertices, lastIndex, ref vertex);
							}

							// After a pen-up point, CQ receives the previous vertex index and -1
							// before the new vertex is added, the same call PenUp makes.
							if (!CC && lastIndex >= 0)
							{
								result = UUD.CQ(vertices, lastIndex, -1);
							}

							result = UUD.AQ(vertices, ref lastIndex);
							vertex.m_point.m_x = x;
							vertex.m_point.m_y = y;
							result = UUD.ZP(vertices, lastIndex, ref vertex);
						}

						// Only reached when drawing, so in skip mode the current point does not
						// move.
						MoveTo(x, y);
					}

					CC = true;
					absolute = false;
				}
			}
			catch
			{
			}

			CC = savedPenDown;
		}

		/// <summary>
		/// Moves to the origin with the pen up and counts the new page. Drawing is on only when W
		/// is 65535 or equals the new count; for example, W = 2 draws only what lies between the
		/// second and third advances.
		/// </summary>
		private void AdvancePage(FH stream)
		{

			IC = (JC = 0f);
			X++;
			CC = false;

			if (W == 65535 || W == X)
			{
				XB = false;
			}
			else
			{
				XB = true;
			}

			MoveTo(0f, 0f);
		}

		/// <summary>
		/// The command's parameters are left unread, and ParseCommands drops them as non-letters.
		/// </summary>
		private void DefaultValues(FH stream)
		{
			ResetLineDefaults();
		}

		/// <summary>
		/// Skips everything up to the next letter or escape, taking quoted sections whole so
		/// letters inside quotes do not end it; SB gets -1 on that letter before returning.
		/// </summary>
		private void SkipQuotedText(FH stream)
		{
			while (true)
			{
				byte b = stream.UB();
				b = (byte)char.ToUpper((char)b);

				if ((b >= 65 && b <= 90) || b == 27)
				{
					stream.SB(-1L, EZ.B);
					return;
				}

				if (b == 34)
				{
					do
					{
						b = stream.UB();
					}
					while (b != 34);
				}
			}
		}

		/// <summary>
		/// Draws the circular arc through the current point, (midX, midY) and (endX, endY),
		/// centered where the perpendicular bisectors of the two chords meet. It returns without
		/// drawing or moving when both chords are vertical or both horizontal, when the radius is
		/// about 0, or when the start and end angles coincide.
		/// </summary>
		private void ArcThreePoint(FH stream)
		{
			float startX = 0f;
			float startY = 0f;
			float midX = 0f;
			float midY = 0f;
			float endX = 0f;
			float endY = 0f;
			float dx1;
			float dx2;
			float dy1;
			float dy2;
			float centerX;
			float centerY;
			float radius;
			float startAngle;
			float endAngle;
			float mid1X;
			float mid1Y;
			float mid2X;
			float mid2Y;
			float slope1;
			float slope2;
			IntPtr arc = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			startX = IC;
			startY = JC;
			ReadNumber(stream, ref midX);
			ReadNumber(stream, ref midY);
			ReadNumber(stream, ref endX);
			ReadNumber(stream, ref endY);

			dx1 = midX - startX;
			dx2 = endX - midX;
			dy1 = midY - startY;
			dy2 = endY - midY;
			mid1X = (startX + midX) / 2f;
			mid1Y = (startY + midY) / 2f;
			mid2X = (midX + endX) / 2f;
			mid2Y = (midY + endY) / 2f;

			if (((double)(dx1 * dx1) < 1E-32 && (double)(dx2 * dx2) < 1E-32) || ((double)(dy1 * dy1) < 1E-32 && (double)(dy2 * dy2) < 1E-32))
			{
				return;
			}

			// A vertical first chord has a horizontal bisector, so centerY reduces to mid1Y +
			// dx1/2, that is, about mid1Y. The next branch does the same for a vertical second
			// chord.
			if ((double)(dx1 * dx1) < 1E-32)
			{
				slope2 = dy2 / dx2;
				centerY = mid1Y + mid1X - startX;
				centerX = slope2 * (mid2Y + mid2X - centerY) + midY - slope2 * midX + mid2X - mid2Y;
			}
			else if ((double)(dx2 * dx2) < 1E-32)
			{
				slope1 = dy1 / dx1;
				centerY = mid2Y + mid2X - midX;
				centerX = slope1 * (mid1Y + mid1X - centerY) + startY - slope1 * startX + mid1X - mid1Y;
			}
			else
			{
				// Each bisector is written as x = -slope·y + intercept, and intercept1 reduces to
				// slope1·mid1Y + mid1X. Example: (0,0), (1,1), (2,0) give slopes 1 and -1 and both
				// intercepts 1, so centerY = 0, centerX = 1 and the radius is 1.
				slope1 = dy1 / dx1;
				slope2 = dy2 / dx2;
				float intercept1 = slope1 * (mid1Y + mid1X) + startY - slope1 * startX + mid1X - mid1Y;
				float intercept2 = slope2 * (mid2Y + mid2X) + midY - slope2 * midX + mid2X - mid2Y;
				centerY = (intercept2 - intercept1) / (slope2 - slope1);
				centerX = (0f - slope1) * centerY + intercept1;
			}

			radius = (float)Math.Sqrt((startX - centerX) * (startX - centerX) + (startY - centerY) * (startY - centerY));

			if (AD(radius))
			{
				return;
			}

			startAngle = (float)Math.Atan2(startY - centerY, startX - centerX);
			endAngle = (float)Math.Atan2(endY - centerY, endX - centerX);

			if (BD(startAngle, endAngle))
			{
				return;
			}

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);

				status = UUD.FN(P, ImGearVectEntities.ARC, YOE.B(29880), ref arc);
				status = UUD.CF(group, arc);
				center.m_x = centerX;
				center.m_y = centerY;
				center.m_z = 0f;
				status = UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
				status = UUD.YF(arc, radius);
				status = UUD.AG(arc, radius);
				status = UUD.CG(arc, startAngle);
				status = UUD.EG(arc, endAngle);
				status = UUD.YO(arc, CreateLineStyle());
				status = UUD.AP(arc, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(arc, ref color);

				// When this expression in the end, mid and center points is negative, GG gets -1,
				// the same call the other arc handlers make for a negative sweep.
				if (endX * endY - centerX * (endY - midY) - centerY * (midX - endX) - endX * midY < 0f)
				{
					status = UUD.GG(arc, -1);
				}
			}

			float offsetX = 0f;
			float offsetY = 0f;
			float offsetZ = 0f;

			// Example: center (1,0), radius 1, start angle π and end angle 0 give an offset of
			// about (2,0), moving the current point from (0,0) to (2,0).
			ArcEndOffset(radius, radius, startAngle, endAngle, ref offsetX, ref offsetY, ref offsetZ);
			MoveTo(IC + offsetX, JC + offsetY);
		}

		/// <summary>
		/// Ellipse centered at the current point with both radii equal to |radius|. It depends only
		/// on XB, not on CC. In polygon mode it reads the optional chord value and adds nothing,
		/// and the current point never moves.
		/// </summary>
		private void Circle(FH stream)
		{
			float radius = 0f;
			int result = 0;
			IntPtr ellipse = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			result = (int)ReadNumber(stream, ref radius);

			if (radius < 0f)
			{
				radius = 0f - radius;
			}

			if (!XB)
			{
				int status = UUD.GF(Q, ref group);

				if (DC != IntPtr.Zero && EC != 0)
				{
					float chordAngle = 0f;

					if (result == 0)
					{
						ReadNumber(stream, ref chordAngle);
					}

					return;
				}

				status = UUD.FN(P, ImGearVectEntities.ELLIPSE, YOE.B(29908), ref ellipse);
				status = UUD.CF(group, ellipse);
				center.m_x = IC;
				center.m_y = JC;
				center.m_z = 0f;
				status = UUD.WE(ellipse, center.m_x, center.m_y, center.m_z, 0);
				status = UUD.UF(ellipse, radius);
				status = UUD.WF(ellipse, radius);
				status = UUD.YO(ellipse, CreateLineStyle());
				status = UUD.AP(ellipse, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(ellipse, ref color);
			}
		}

		/// <summary>
		/// No number resets the type to 100. Type 99 swaps back to the saved type and length; any
		/// other type saves the current pair first. The optional pattern length is a percent of the
		/// window diagonal and defaults to 4. Example: an 8128 by 10160 window has a diagonal of
		/// about 13011, so 4 gives QB of about 520.
		/// </summary>
		private void LineType(FH stream)
		{
			float value = 0f;
			int result = (int)ReadNumber(stream, ref value);

			if (result == 2)
			{
				OB = 100;
				return;
			}

			int lineType = (int)value;

			if (lineType == 99)
			{
				OB = PB;
				QB = RB;
			}
			else
			{
				PB = OB;
				RB = QB;
				OB = lineType;

				if (result == 0)
				{
					float width = KB - IB;
					float height = LB - JB;
					float diagonal = (float)Math.Sqrt(width * width + height * height);
					float patternLength = 4f;
					ReadNumber(stream, ref patternLength);
					QB = patternLength / 100f * diagonal;
				}
			}
		}

		/// <summary>
		/// Reads up to 20 further values into a local array and reads on past that; no shared field
		/// changes.
		/// </summary>
		private void UserLineType(FH stream)
		{
			float[] gaps = new float[20];
			float value = 0f;
			int count = 0;
			int result = (int)ReadNumber(stream, ref value);

			if (result != 2 && result != 1)
			{
				for (count = 0; count < 20; count++)
				{
					result = (int)ReadNumber(stream, ref gaps[count]);

					if (result == 2)
					{
						break;
					}

					if (result == 1)
					{
						count++;
						break;
					}
				}
			}

			if (count >= 20)
			{
				do
				{
					result = (int)ReadNumber(stream, ref value);
				}
				while (result == 0);
			}
		}

		/// <summary>
		/// When drawing, a NURBS curve handle starts at the current point. Offsets are relative to
		/// the start of the current group of three points, and every third point becomes the next
		/// start. Example: from (0,0), offsets (1,1), (2,1), (3,0) add those points, and the next
		/// three offsets count from (3,0).
		/// </summary>
		private void BezierRelative(FH stream)
		{
			IntPtr curve = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr points = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			float dx = 0f;
			float dy = 0f;
			int index = 0;
			int result;

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.NURBS_CURVE, YOE.B(29852), ref curve);
				status = UUD.CF(group, curve);
				status = UUD.YO(curve, CreateLineStyle());
				status = UUD.AP(curve, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(curve, ref color);
				status = UUD.GI(curve, ref points);
				status = UUD.AQ(points, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(points, index, ref vertex);
			}

			int pointsStatus = UUD.GI(curve, ref points);
			float startX = IC;
			float startY = JC;
			int segmentPoint = 0;

			do
			{
				result = (int)ReadNumber(stream, ref dx);

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref dy);
					MoveTo(startX + dx, startY + dy);

					if (++segmentPoint == 3)
					{
						startX = IC;
						startY = JC;
						segmentPoint = 0;
					}

					if (CC && !XB)
					{
						int status = UUD.AQ(points, ref index);
						vertex.m_point.m_x = IC;
						vertex.m_point.m_y = JC;
						status = UUD.ZP(points, index, ref vertex);
					}
				}
			}
			while (result == 0);
		}

		/// <summary>
		/// Absolute form: points go to a BEZIER_CURVE handle through WH, starting with the current
		/// point, and each pair moves the current point. After the loop, the count from VH minus
		/// one goes to FI and 20 goes to BI.
		/// </summary>
		private void BezierAbsolute(FH stream)
		{
			IntPtr curve = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
			point.m_z = 0f;
			float x = 0f;
			float y = 0f;
			int result;
			int status;
			int pointCount = 0;

			if (CC)
			{
				if (!XB)
				{
					status = UUD.GF(Q, ref group);

					status = UUD.FN(P, ImGearVectEntities.BEZIER_CURVE, YOE.B(29833), ref curve);
					status = UUD.CF(group, curve);
					status = UUD.YO(curve, CreateLineStyle());
					status = UUD.AP(curve, HC[DB]);
					color = CurrentColor();
					status = UUD.WO(curve, ref color);
					point.m_x = IC;
					point.m_y = JC;
					status = UUD.WH(curve, ref point);
				}
			}

			do
			{
				result = (int)ReadNumber(stream, ref x);

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref y);
					MoveTo(x, y);

					if (CC && !XB)
					{
						point.m_x = IC;
						point.m_y = JC;
						status = UUD.WH(curve, ref point);
					}
				}
			}
			while (result == 0);

			status = UUD.VH(curve, ref pointCount);
			status = UUD.FI(curve, pointCount - 1);
			status = UUD.BI(curve, 20);
		}

		/// <summary>
		/// Outline from the current point to the opposite corner (x, y), as five vertices that
		/// return to the start; the current point does not move.
		/// </summary>
		private void EdgeRectangleAbsolute(FH stream)
		{
			float x = 0f;
			float y = 0f;
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			int index = 0;
			ReadNumber(stream, ref x);
			ReadNumber(stream, ref y);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29861), ref polyline);
				status = UUD.CF(group, polyline);
				status = UUD.YO(polyline, CreateLineStyle());
				status = UUD.AP(polyline, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(polyline, ref color);
				status = UUD.PF(polyline, ref vertices);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = x;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = x;
				vertex.m_point.m_y = y;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = y;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
			}
		}

		/// <summary>
		/// The same outline, with width and height as offsets from the current point.
		/// </summary>
		private void EdgeRectangleRelative(FH stream)
		{
			float width = 0f;
			float height = 0f;
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			int index = 0;
			ReadNumber(stream, ref width);
			ReadNumber(stream, ref height);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29879), ref polyline);
				status = UUD.CF(group, polyline);
				status = UUD.YO(polyline, CreateLineStyle());
				status = UUD.AP(polyline, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(polyline, ref color);
				status = UUD.PF(polyline, ref vertices);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC + width;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC + width;
				vertex.m_point.m_y = JC + height;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC + height;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
			}
		}

		/// <summary>
		/// Filled rectangle by offsets. The pattern comes from CreateFillPattern, and when drawing,
		/// UB goes back to 0, so a fill type applies to one filled shape.
		/// </summary>
		private void FillRectangleRelative(FH stream)
		{
			float width = 0f;
			float height = 0f;
			ReadNumber(stream, ref width);
			ReadNumber(stream, ref height);
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			int index = 0;

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29879), ref polyline);
				status = UUD.CF(group, polyline);
				status = UUD.ZO(polyline, CreateFillPattern());
				color = CurrentColor();
				status = UUD.XO(polyline, ref color);
				status = UUD.PF(polyline, ref vertices);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC + width;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC + width;
				vertex.m_point.m_y = JC + height;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC + height;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				UB = 0;
			}
		}

		/// <summary>
		/// Absolute form of the filled rectangle, with the same reset of UB.
		/// </summary>
		private void FillRectangleAbsolute(FH stream)
		{
			float x = 0f;
			float y = 0f;
			IntPtr polyline = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_point.m_z = 0f;
			vertex.m_flags = 0u;
			int index = 0;
			ReadNumber(stream, ref x);
			ReadNumber(stream, ref y);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.POLYLINE, YOE.B(29879), ref polyline);
				status = UUD.CF(group, polyline);
				status = UUD.ZO(polyline, CreateFillPattern());
				color = CurrentColor();
				status = UUD.XO(polyline, ref color);
				status = UUD.PF(polyline, ref vertices);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = x;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = x;
				vertex.m_point.m_y = y;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = y;
				status = UUD.ZP(vertices, index, ref vertex);
				status = UUD.AQ(vertices, ref index);
				vertex.m_point.m_x = IC;
				vertex.m_point.m_y = JC;
				status = UUD.ZP(vertices, index, ref vertex);
				UB = 0;
			}
		}

		/// <summary>
		/// Applies the current line style, width and color to the polygon buffer DC. It needs the
		/// pen down and a buffer but not EC, so it works after polygon mode 2.
		/// </summary>
		private void EdgePolygon(FH stream)
		{
			IntPtr polygon = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);

			if (CC && DC != IntPtr.Zero && !XB)
			{
				polygon = DC;
				int status = UUD.YO(polygon, CreateLineStyle());
				status = UUD.AP(polygon, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(polygon, ref color);
			}
		}

		/// <summary>
		/// Q goes back to R first, so rotations do not stack. A nonzero angle gets a new BLOCK
		/// handle, joined to R's group, which becomes Q; YE receives the angle in radians (90 gives
		/// about 1.5708). No number or 0 leaves Q at R.
		/// </summary>
		private void Rotate(FH stream)
		{
			float angle = 0f;
			int result = (int)ReadNumber(stream, ref angle);
			IntPtr block = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;

			if (!XB)
			{
				Q = R;
				int status = UUD.GF(Q, ref group);

				if (result != 2 && angle != 0f)
				{
					status = UUD.FN(P, ImGearVectEntities.BLOCK, YOE.B(29888), ref block);
					status = UUD.CF(group, block);
					Q = block;
					status = UUD.YE(block, (float)((double)angle * 3.141592653589793 / 180.0), 0f, 0f, 1f, -1);
				}
			}
		}

		/// <summary>
		/// Sector outline centered at the current point, from a radius, a start angle and a sweep
		/// in degrees. Example: start 30 and sweep 60 pass about 0.5236 and 1.5708 radians.
		/// </summary>
		private void EdgeWedge(FH stream)
		{
			float radius = 0f;
			float startAngle = 0f;
			float sweep = 0f;
			float chordAngle = 0f;
			int result;
			IntPtr arc = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			ReadNumber(stream, ref radius);
			ReadNumber(stream, ref startAngle);
			result = (int)ReadNumber(stream, ref sweep);

			if (result == 0)
			{
				ReadNumber(stream, ref chordAngle);
			}

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.ARC, YOE.B(29880), ref arc);
				status = UUD.CF(group, arc);
				status = UUD.YO(arc, CreateLineStyle());
				status = UUD.AP(arc, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(arc, ref color);
				center.m_x = IC;
				center.m_y = JC;
				center.m_z = 0f;
				status = UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
				status = UUD.YF(arc, radius);
				status = UUD.AG(arc, radius);
				status = UUD.CG(arc, (float)((double)startAngle * 3.141592653589793 / 180.0));
				status = UUD.EG(arc, (float)((double)(startAngle + sweep) * 3.141592653589793 / 180.0));
				status = UUD.IG(arc, ImGearVectArcCloseType.SECTOR);
			}
		}

		/// <summary>
		/// Filled counterpart of EdgeWedge, with the same angles and SECTOR close but using the
		/// fill pattern and pen color instead of line settings; unlike the filled rectangles, it
		/// leaves UB as is.
		/// </summary>
		private void FillWedge(FH stream)
		{
			float radius = 0f;
			float startAngle = 0f;
			float sweep = 0f;
			float chordAngle = 0f;
			int result;
			IntPtr arc = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			ReadNumber(stream, ref radius);
			ReadNumber(stream, ref startAngle);
			result = (int)ReadNumber(stream, ref sweep);

			if (result == 0)
			{
				ReadNumber(stream, ref chordAngle);
			}

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.ARC, YOE.B(29880), ref arc);
				status = UUD.CF(group, arc);
				status = UUD.ZO(arc, CreateFillPattern());
				color = CurrentColor();
				status = UUD.XO(arc, ref color);
				center.m_x = IC;
				center.m_y = JC;
				center.m_z = 0f;
				status = UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
				status = UUD.YF(arc, radius);
				status = UUD.AG(arc, radius);
				status = UUD.CG(arc, (float)((double)startAngle * 3.141592653589793 / 180.0));
				status = UUD.EG(arc, (float)((double)(startAngle + sweep) * 3.141592653589793 / 180.0));
				status = UUD.IG(arc, ImGearVectArcCloseType.SECTOR);
			}
		}

		/// <summary>
		/// No number restores 1 and 0 percent. Otherwise the first number sets MB and, if a
		/// separator follows, the second sets NB.
		/// </summary>
		private void TickLength(FH stream)
		{
			float positive = 0f;
			float negative = 0f;
			int result = (int)ReadNumber(stream, ref positive);

			if (result == 2)
			{
				MB = 1f;
				NB = 0f;
			}
			else
			{
				MB = positive;

				if (result == 0)
				{
					result = (int)ReadNumber(stream, ref negative);
					NB = negative;
				}
			}
		}

		/// <summary>
		/// Direction angle in radians from run and rise; with no numbers it is atan2(0, 0) = 0.
		/// </summary>
		private void AbsoluteDirection(FH stream)
		{
			float run = 0f;
			float rise = 0f;

			ReadNumber(stream, ref run);
			ReadNumber(stream, ref rise);
			AB.F = (float)Math.Atan2(rise, run);
		}

		/// <summary>
		/// Run and rise are fractions of the window, so each is scaled by the window's width or
		/// height before atan2. Example: an 8128 by 10160 window with run 1 and rise 1 gives
		/// atan2(10160, 8128), about 0.896 radians. Run defaults to 1.
		/// </summary>
		private void RelativeDirection(FH stream)
		{
			float run = 1f;
			float rise = 0f;

			ReadNumber(stream, ref run);
			ReadNumber(stream, ref rise);

			float width = KB - IB;
			float height = LB - JB;

			if (width < 0f)
			{
				width = 0f - width;
			}

			if (height < 0f)
			{
				height = 0f - height;
			}

			AB.F = (float)Math.Atan2(height * rise, width * run);
		}

		/// <summary>
		/// Mode 0 opens a buffer: a POLYLINEEX handle joins Q's group and becomes DC, EC turns on,
		/// and the current point is kept in FC/GC. Mode 1 passes the count from RF to SF when the
		/// buffer has vertices, and lifts the pen. Mode 2 turns EC off and keeps DC. No number
		/// reads as mode 0, and in skip mode nothing changes.
		/// </summary>
		private void PolygonMode(FH stream)
		{
			float mode = 0f;
			IntPtr polygon = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			int vertexCount = 0;
			ReadNumber(stream, ref mode);

			if (!XB)
			{
				int status = UUD.GF(Q, ref group);

				switch ((int)mode)
				{
					case 0:

						{
							status = UUD.FN(P, ImGearVectEntities.POLYLINEEX, YOE.B(29789), ref polygon);
							status = UUD.CF(group, polygon);
							DC = polygon;
							EC = 1;
							FC = IC;
							GC = JC;
							break;
						}
					case 1:

						{
							if (DC != IntPtr.Zero)
							{
								int count = 0;
								polygon = DC;
								status = UUD.RF(polygon, ref count);
								status = UUD.QF(polygon, ref vertices);
								status = UUD.LC(vertices, ref vertexCount);

								if (vertexCount != 0)
								{
									status = UUD.SF(polygon, count);
								}

								CC = false;
							}
							break;
						}
					case 2:
						EC = 0;
						break;
				}
			}
		}

		/// <summary>
		/// Sets the fill type UB. Types 3 and 4 read the spacing into WB and then the angle into
		/// VB; type 10 reads only WB. Both reads for types 3 and 4 depend only on the separator
		/// after the type, and a missing number leaves the field as it was.
		/// </summary>
		private void FillType(FH stream)
		{
			float value = 0f;
			int result = (int)ReadNumber(stream, ref value);
			UB = (int)value;

			switch (UB)
			{
				case 3:

				case 4:

					{
						if (result == 0)
						{
							ReadNumber(stream, ref WB);
						}

						if (result == 0)
						{
							ReadNumber(stream, ref VB);
						}
						break;
					}

				case 10:
					if (result == 0)
					{
						ReadNumber(stream, ref WB);
					}
					break;
			}
		}



		/// <summary>
		/// Fills the polygon buffer with the current pattern and pen color and resets UB, without
		/// testing CC or XB.
		/// </summary>
		private void FillPolygon(FH stream)
		{
			IntPtr polygon = IntPtr.Zero;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);

			if (DC != IntPtr.Zero)
			{
				polygon = DC;
				int status = UUD.ZO(polygon, CreateFillPattern());
				color = CurrentColor();
				status = UUD.XO(polygon, ref color);
				UB = 0;
			}
		}

		/// <summary>
		/// Moves the label position by character cells: spaces times 1.5 character widths across,
		/// and lines times twice the character height; AB.C = 116.67 and 2 spaces add 350. With no
		/// number it goes to the start of the next line: YB returns to AC and ZB becomes BC minus
		/// 2·AB.B (280 at the default height of 140).
		/// </summary>
		private void CharacterPlot(FH stream)
		{
			float spaces = 0f;
			float lines = 0f;
			int result = (int)ReadNumber(stream, ref spaces);

			if (result != 2)
			{
				float spacing = (float)(1.5 * AB.C);
				result = (int)ReadNumber(stream, ref lines);
				AC = (YB += spaces * spacing);
				BC = (ZB += 2f * lines * AB.B);
			}
			else
			{
				YB = AC;
				BC = (ZB = BC - 2f * AB.B);
			}
		}

		/// <summary>
		/// Lifts the pen at the origin and restores pen 1, the default character size, the line
		/// defaults and the window; the palette, Z and page state are left alone. The old pen's
		/// width is reset before DB changes to 1.
		/// </summary>
		private void InitializePlotter(FH stream)
		{
			CC = false;
			IC = (JC = 0f);
			KC = 0;
			HC[DB] = 0.35f;
			DB = 1;
			AB.B = 140f;
			AB.C = 116.666664f;
			ResetLineDefaults();
			EB = 0f;
			FB = 0f;
			GB = 8128f;
			HB = 10160f;
			IB = 0f;
			JB = 0f;
			KB = 8128f;
			LB = 10160f;
		}


		private void PenThickness(FH stream)
		{
			// ReadNumber writes straight into TB, and a missing number resets it to 0.35.
			int result = (int)ReadNumber(stream, ref TB);

			if (result == 2)
			{
				TB = 0.35f;
			}
		}

		/// <summary>
		/// Only when drawing: one pair sets the first corner and two set both, while no number
		/// restores 0, 0, 8128, 10160. The window IB..LB is then set equal to the corners,
		/// replacing an earlier Scale. In skip mode the parameters stay unread and ParseCommands
		/// drops them.
		/// </summary>
		private void InputP1P2(FH stream)
		{
			float x1 = 0f;
			float y1 = 0f;
			float x2 = 0f;
			float y2 = 0f;

			if (!XB)
			{
				int result = (int)ReadNumber(stream, ref x1);
				result = (int)ReadNumber(stream, ref y1);

				if (result == 2)
				{
					EB = 0f;
					FB = 0f;
					GB = 8128f;
					HB = 10160f;
				}
				else
				{
					EB = x1;
					FB = y1;
					result = (int)ReadNumber(stream, ref x2);
					result = (int)ReadNumber(stream, ref y2);

					if (result != 2)
					{
						GB = x2;
						HB = y2;
					}
				}

				IB = EB;
				JB = FB;
				KB = GB;
				LB = HB;
			}
		}

		/// <summary>
		/// Reads xMin, xMax, yMin, yMax and a mode into the window. Unless the mode is 2, the
		/// factors (corner span over window span) go to XE on Q when they differ from 1. Mode 1
		/// sets |scaleX| to |scaleY|, keeping its sign. Example: spans 8128 and 10160 over a 0..100
		/// window give 81.28 and 101.6, and mode 1 turns scaleX into 101.6.
		/// </summary>
		private void Scale(FH stream)
		{
			float xMin = 0f;
			float yMin = 0f;
			float xMax = 0f;
			float yMax = 0f;
			float mode = 0f;

			if (!XB)
			{
				int result = (int)ReadNumber(stream, ref xMin);
				result = (int)ReadNumber(stream, ref xMax);

				if (result != 2)
				{
					IB = xMin;
					KB = xMax;
					result = (int)ReadNumber(stream, ref yMin);
					result = (int)ReadNumber(stream, ref yMax);

					if (result != 2)
					{
						JB = yMin;
						LB = yMax;
						result = (int)ReadNumber(stream, ref mode);
					}
				}

				if (!BD(mode, 2f))
				{
					float scaleX = (GB - EB) / (KB - IB);
					float scaleY = (HB - FB) / (LB - JB);

					if (BD(mode, 1f))
					{
						float absX = (float)Math.Abs(scaleX);
						float absY = (float)Math.Abs(scaleY);

						if (!BD(absX, absY))
						{
							scaleX *= absY / absX;
						}
					}

					if (!BD(scaleX, 1f))
					{
						UUD.XE(Q, scaleX, 1f, 1f, -1);
					}

					if (!BD(scaleY, 1f))
					{
						int status = UUD.XE(Q, 1f, scaleY, 1f, -1);
					}
				}
			}
		}

		/// <summary>
		/// Vertical tick at the current point, reaching NB percent of the window height below and
		/// MB percent above. MB 1, NB 0 and height 10160 give a segment from JC to JC + 101.6.
		/// </summary>
		private void XTick(FH stream)
		{
			IntPtr line = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
			point.m_z = 0f;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.EASYLINE, YOE.B(29897), ref line);
				status = UUD.CF(group, line);
				status = UUD.YO(line, CreateLineStyle());
				status = UUD.AP(line, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(line, ref color);

				float height = LB - JB;

				if (height < 0f)
				{
					height = 0f - height;
				}

				point.m_x = IC;
				point.m_y = JC - NB * height / 100f;
				status = UUD.EQ(line, ref point);
				point.m_x = IC;
				point.m_y = JC + MB * height / 100f;
				status = UUD.GQ(line, ref point);
			}
		}

		/// <summary>
		/// Horizontal tick, using the window width the same way.
		/// </summary>
		private void YTick(FH stream)
		{
			IntPtr line = IntPtr.Zero;
			IntPtr group = IntPtr.Zero;
			ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
			point.m_z = 0f;
			ImGearVectorColorEx color = default(ImGearVectorColorEx);

			if (CC && !XB)
			{
				int status = UUD.GF(Q, ref group);
				status = UUD.FN(P, ImGearVectEntities.EASYLINE, YOE.B(29897), ref line);
				status = UUD.CF(group, line);
				status = UUD.YO(line, CreateLineStyle());
				status = UUD.AP(line, HC[DB]);
				color = CurrentColor();
				status = UUD.WO(line, ref color);

				float width = KB - IB;

				if (width < 0f)
				{
					width = 0f - width;
				}

				point.m_x = IC - NB * width / 100f;
				point.m_y = JC;
				status = UUD.EQ(line, ref point);
				point.m_x = IC + MB * width / 100f;
				point.m_y = JC;
				status = UUD.GQ(line, ref point);
			}
		}

		/// <summary>
		/// Same scan as SkipQuotedText.
		/// </summary>
		private void SkipComment(FH stream)
		{
			while (true)
			{
				byte b = stream.UB();
				b = (byte)char.ToUpper((char)b);

				if ((b >= 65 && b <= 90) || b == 27)
				{
					stream.SB(-1L, EZ.B);
					return;
				}

				if (b == 34)
				{
					do
					{
						b = stream.UB();
					}
					while (b != 34);
				}
			}
		}

		/// <summary>
		/// Reads up to two numbers and keeps neither.
		/// </summary>
		private void PlotSize(FH stream)
		{
			float length = 0f;
			float width = 0f;
			int result = (int)ReadNumber(stream, ref length);

			if (result == 0)
			{
				result = (int)ReadNumber(stream, ref width);
			}
		}

		/// <summary>
		/// Pen 0 becomes white when S is nonzero and black otherwise, and its color values are left
		/// for ParseCommands to drop. Other pens take red, green and blue in turn until a number is
		/// missing, each truncated to a byte; "2,255,0,0" makes pen 2 red.
		/// </summary>
		private void PenColor(FH stream)
		{
			float pen = 0f;
			float red = 0f;
			float green = 0f;
			float blue = 0f;
			int result = (int)ReadNumber(stream, ref pen);

			if (result != 2)
			{
				int index = (int)pen;

				if (index < 0 || index >= CB.Length)
				{
					return;
				}

				if (index == 0)
				{
					byte level = (byte)((S != 0) ? 255 : 0);
					CB[index].Red = level;
					CB[index].Green = level;
					CB[index].Blue = level;
				}
				else
				{
					result = (int)ReadNumber(stream, ref red);

					if (result != 2)
					{
						CB[index].Red = (byte)red;
						result = (int)ReadNumber(stream, ref green);

						if (result != 2)
						{
							CB[index].Green = (byte)green;
							result = (int)ReadNumber(stream, ref blue);

							if (result != 2)
							{
								CB[index].Blue = (byte)blue;
							}
						}

						// With S zero, a pen set to pure black becomes white.
						if (CB[index].Red == 0 && CB[index].Green == 0 && CB[index].Blue == 0 && S == 0)
						{
							CB[index].Red = (byte)255;
							CB[index].Green = (byte)255;
							CB[index].Blue = (byte)255;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the width for pen DB or, when a second number follows, for that pen number rounded
		/// to the nearest integer (pens up to 1023 are accepted). scale is 1 over the length of the
		/// per-axis ratios of corner span to window span. KC 0 stores width·scale/0.025 and KC 1
		/// stores width·scale; with no number, KC 0 gives 0.35 and KC 1 gives scale·0.1. Example:
		/// equal spans give a scale of about 0.7071, so 0.35 with KC 0 stores about 9.9.
		/// </summary>
		private void PenWidth(FH stream)
		{
			float width = 0f;
			float pen = 0f;
			int result = (int)ReadNumber(stream, ref width);
			int index = DB;

			float plotWidth = GB - EB;
			float plotHeight = HB - FB;
			float unitsX = plotWidth / (KB - IB);
			float unitsY = plotHeight / (LB - JB);
			float scale = (float)(1.0 / Math.Sqrt(unitsX * unitsX + unitsY * unitsY));

			if (result != 2)
			{
				if (result == 0)
				{
					ReadNumber(stream, ref pen);
					index = (int)((double)pen + 0.5);

					if (index < 0 || index >= HC.Length)
					{
						return;
					}
				}

				if (KC == 0)
				{
					HC[index] = (float)((double)(width * scale) / 0.025);
				}
				else
				{
					HC[index] = (float)((double)scale * (double)width);
				}
			}
			else if (KC == 0)
			{
				HC[index] = 0.35f;
			}
			else
			{
				HC[index] = (float)((double)scale * 0.1);
			}
		}

		/// <summary>
		/// When a separator follows the width, the height is read, and both sizes scale by the
		/// window-to-corner height ratio times 10 over 0.025. With equal spans, a height of 0.3
		/// gives AB.B = 120.
		/// </summary>
		private void AbsoluteCharacterSize(FH stream)
		{
			float width = 0f;
			float height = 0f;
			int result = (int)ReadNumber(stream, ref width);

			if (result == 0)
			{
				ReadNumber(stream, ref height);

				float unitsY = (LB - JB) / (HB - FB);
				AB.B = (float)((double)(height * unitsY * 10f) / 0.025);
				AB.C = (float)((double)(width * unitsY * 10f) / 0.025);
			}
		}

		/// <summary>
		/// Sizes are percentages of the window: width 1 and height 2 over an 8128 by 10160 window
		/// give AB.C = 81.28 and AB.B = 203.2.
		/// </summary>
		private void RelativeCharacterSize(FH stream)
		{
			float width = 0f;
			float height = 0f;
			int result = (int)ReadNumber(stream, ref width);

			if (result == 0)
			{
				ReadNumber(stream, ref height);
				AB.B = (float)(height * (LB - JB) / 100f);
				AB.C = (float)(width * (KB - IB) / 100f);
			}
		}

		/// <summary>
		/// The slant is a tangent: 1 gives atan(1), about 0.785 radians, and no number gives 0.
		/// </summary>
		private void CharacterSlant(FH stream)
		{
			float slant = 0f;
			int result = (int)ReadNumber(stream, ref slant);

			if (result == 2)
			{
				AB.G = 0f;
			}
			else
			{
				AB.G = (float)Math.Atan(slant);
			}
		}

		/// <summary>
		/// A value of 0.4 or no number selects KC 0; 0.5 or more selects KC 1.
		/// </summary>
		private void PenWidthUnit(FH stream)
		{
			float unit = 0f;
			int result = (int)ReadNumber(stream, ref unit);

			if (result == 2 || (double)unit < 0.5)
			{
				KC = 0;
			}
			else
			{
				KC = 1;
			}
		}
	}
}
