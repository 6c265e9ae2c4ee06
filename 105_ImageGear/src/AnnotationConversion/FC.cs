using System;
using System.Runtime.InteropServices;

namespace AnnotationConversion
{
	/// <summary>
	/// A LOGFONT as GDI+ reads and writes it (Font.ToLogFont, Font.FromLogFont): height A and
	/// face name N.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal class FC
	{
		public int A;

		public int Width;

		public int Escapement;

		public int Orientation;

		public int Weight;

		public byte Italic;

		public byte Underline;

		public byte StrikeOut;

		public byte CharSet;

		public byte OutPrecision;

		public byte ClipPrecision;

		public byte Quality;

		public byte PitchAndFamily;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string N;
	}
}
