/*
 * Sequentially laid-out struct holding two native pointers, an int and a private short, with a
 * declared size of 16 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct HQD
	{
		public IntPtr A;

		public IntPtr B;

		public int C;

		private short D;
	}
}
