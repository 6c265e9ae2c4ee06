using System;
using System.Globalization;
using ImageGear.Formats;

namespace A
{
	/// <summary>
	/// Header text helpers of the advanced formats: K gives a name's bytes, J a header's text. The Scitex CT header keeps
	/// its file type as two letters (JGB), its channel mask high byte first (L), its physical sizes as 14 characters
	/// (M reads, N writes) and its lengths and pixel counts as 12 characters (O reads, P writes).
	/// </summary>
	internal static class KGB
	{
		public enum JGB : short
		{
			// "CT" as read little-endian.
			A = 0x5443,
		}

		public static byte[] K(string name)
		{
			return NQ.A(name);
		}

		public static string J(byte[] bytes)
		{
			return NQ.E(bytes);
		}

		public static ushort L(ushort value)
		{
			return (ushort)((value >> 8) | (value << 8));
		}

		public static double M(FH stream)
		{
			double value;
			double.TryParse(NQ.E(stream.PC(14)).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static void N(FH stream, double value)
		{
			Write(stream, value.ToString("E6", CultureInfo.InvariantCulture), 14);
		}

		public static int O(FH stream)
		{
			int value;
			int.TryParse(NQ.E(stream.PC(12)).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static void P(FH stream, int value)
		{
			Write(stream, value.ToString(CultureInfo.InvariantCulture), 12);
		}

		private static void Write(FH stream, string text, int length)
		{
			stream.XB(NQ.A(text.PadLeft(length).Substring(0, length)));
		}
	}
}
