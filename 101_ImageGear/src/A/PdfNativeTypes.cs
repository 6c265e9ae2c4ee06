/*
 * Declares three int-backed enums and a sequential, ANSI-charset struct holding two pointers, an
 * int and a private short.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
	internal enum EMD: int
	{
		A,
		B,
		C,
		D,
		E
	}

	internal enum BMD : int
	{
		A,
		B
	}

	internal enum CMD : int
	{
		A,
		B,
		C,
		D,
		E
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct DOD
	{
		public IntPtr A,
			B;
		public int C;
		private short reserved;
	}
}
