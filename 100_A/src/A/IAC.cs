using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The CCITT T.4/T.6 code tables. Encoder tables: G the horizontal mode code, H the pass mode
	/// code and I the vertical mode codes (row delta + 3), each as {length, code}; J (white) and
	/// K (black) the run-length codes as {length, code, run}, rows 0-63 terminating codes, 64-103
	/// makeup codes (64 to 2560) and 104 the end of line. Decoder tables, all reading a byte from
	/// its highest bit: A the 2-D mode codes by [bit position or pending state, byte] as
	/// (next position &lt;&lt; 8) | mode; D (white) and B (black) the run codes by [bit position or
	/// pending state, byte] as the J/K row, 120 for end of line, 121 for an invalid code and
	/// -state when the code goes on in the next byte; E (white) and C (black) the bit position
	/// after a J/K row by [row, starting bit position]; F the mask of each bit position.
	/// </summary>
	internal static class IAC
	{
		public static readonly short[] G = new short[] { 3, 1 };

		public static readonly short[] H = new short[] { 4, 1 };

		public static readonly short[,] I = new short[,] { { 7, 3 }, { 6, 3 }, { 3, 3 }, { 1, 1 }, { 3, 2 }, { 6, 2 }, { 7, 2 } };

		public static readonly short[,] J;

		public static readonly short[,] K;

		public static readonly short[,] A;

		public static readonly short[,] B;

		public static readonly byte[,] C;

		public static readonly short[,] D;

		public static readonly byte[,] E;

		public static readonly byte[] F = new byte[] { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };

		private const string Eol = "000000000001";

		/// <summary>
		/// The zeros by which the decoders know an end of line (eight after a run, six after a mode,
		/// where no code has as many): XZB reads the rest of it, with any fill, itself.
		/// </summary>
		private const string EolHead = "00000000";

		private static readonly string[] WhiteCodes = new string[]
		{
			"00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111",
			"10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101",
			"101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100",
			"0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010",
			"00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000",
			"00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010",
			"00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000",
			"01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100",
			"11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101",
			"01101000", "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101",
			"011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001",
			"010011010", "011000", "010011011"
		};

		private static readonly string[] BlackCodes = new string[]
		{
			"0000110111", "010", "11", "10", "011", "0011", "0010", "00011",
			"000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000",
			"0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000",
			"00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001",
			"000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111",
			"000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111",
			"000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111",
			"000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111",
			"0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100",
			"0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010", "0000001110011", "0000001110100",
			"0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010",
			"0000001011011", "0000001100100", "0000001100101"
		};

		/// <summary>The makeup codes 1792 to 2560, the same for both colours.</summary>
		private static readonly string[] ExtendedCodes = new string[]
		{
			"00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101",
			"000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111"
		};

		static IAC()
		{
			string[] white = RunCodes(WhiteCodes);
			string[] black = RunCodes(BlackCodes);
			J = EncoderTable(white);
			K = EncoderTable(black);
			D = RunDecoder(white);
			B = RunDecoder(black);
			E = PositionTable(white);
			C = PositionTable(black);
			Dictionary<string, int> modes = new Dictionary<string, int>();
			modes["1"] = 6;
			modes["011"] = 7;
			modes["010"] = 5;
			modes["001"] = 11;
			modes["0001"] = 12;
			modes["000011"] = 8;
			modes["000010"] = 4;
			modes["0000011"] = 9;
			modes["0000010"] = 3;
			modes[EolHead.Substring(2)] = 14;
			A = Decoder(modes, true);
		}

		/// <summary>The 105 codes of one colour by J/K row: terminating, makeup, extended makeup, end of line.</summary>
		private static string[] RunCodes(string[] codes)
		{
			string[] all = new string[105];
			codes.CopyTo(all, 0);
			ExtendedCodes.CopyTo(all, codes.Length);
			all[104] = Eol;
			return all;
		}

		private static short[,] EncoderTable(string[] codes)
		{
			short[,] table = new short[codes.Length, 3];
			for (int i = 0; i < codes.Length; i++)
			{
				table[i, 0] = (short)codes[i].Length;
				table[i, 1] = (short)System.Convert.ToInt32(codes[i], 2);
				table[i, 2] = (short)(i < 64 || i == 104 ? (i == 104 ? 0 : i) : (i - 63) * 64);
			}
			return table;
		}

		private static byte[,] PositionTable(string[] codes)
		{
			byte[,] table = new byte[codes.Length, 8];
			for (int i = 0; i < codes.Length; i++)
			{
				for (int start = 0; start < 8; start++)
				{
					table[i, start] = (byte)((start + (i == 104 ? EolHead.Length : codes[i].Length)) % 8);
				}
			}
			return table;
		}

		private static short[,] RunDecoder(string[] codes)
		{
			Dictionary<string, int> values = new Dictionary<string, int>();
			for (int i = 0; i < 104; i++)
			{
				values[codes[i]] = i;
			}
			values[EolHead] = 120;
			return Decoder(values, false);
		}

		/// <summary>
		/// Builds a byte-wise decoder: rows 0-7 start at that bit of a byte, later rows go on with
		/// a code begun in an earlier byte, from the byte's highest bit.
		/// </summary>
		private static short[,] Decoder(Dictionary<string, int> codes, bool modes)
		{
			HashSet<string> prefixes = new HashSet<string>();
			foreach (string code in codes.Keys)
			{
				for (int length = 1; length < code.Length; length++)
				{
					prefixes.Add(code.Substring(0, length));
				}
			}
			Dictionary<string, int> states = new Dictionary<string, int>();
			List<string> pending = new List<string>();
			List<short[]> rows = new List<short[]>();
			for (int start = 0; start < 9; start++)
			{
				rows.Add(null);
			}
			for (int row = 0; row < rows.Count; row++)
			{
				if (row == 8)
				{
					continue;
				}
				string prefix = row < 8 ? "" : pending[row - 9];
				int start = row < 8 ? row : 0;
				short[] entries = new short[256];
				for (int value = 0; value < 256; value++)
				{
					string bits = prefix;
					short entry = modes ? (short)15 : (short)121;
					for (int bit = start; bit < 8; bit++)
					{
						bits += ((value >> (7 - bit)) & 1) == 1 ? "1" : "0";
						int code;
						if (codes.TryGetValue(bits, out code))
						{
							entry = modes ? (short)((((bit + 1) % 8) << 8) | code) : (short)code;
							break;
						}
						if (!prefixes.Contains(bits))
						{
							break;
						}
						if (bit == 7)
						{
							int state;
							if (!states.TryGetValue(bits, out state))
							{
								pending.Add(bits);
								rows.Add(null);
								state = pending.Count + 8;
								states[bits] = state;
							}
							entry = modes ? (short)((state << 8) | 10) : (short)-state;
						}
					}
					entries[value] = entry;
				}
				rows[row] = entries;
			}
			short[,] table = new short[rows.Count, 256];
			for (int row = 0; row < rows.Count; row++)
			{
				for (int value = 0; value < 256 && rows[row] != null; value++)
				{
					table[row, value] = rows[row][value];
				}
			}
			return table;
		}
	}
}
