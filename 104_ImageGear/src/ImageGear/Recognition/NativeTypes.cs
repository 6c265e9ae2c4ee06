/*
 * Interop definitions shared with the native recognition engine: enums passed as plain integers,
 * structs with a fixed sequential or explicit layout that the marshaler copies to and from native
 * memory, and the two delegate types the engine calls back through. The field order, types and
 * packing define the bytes the native side reads, so reordering or retyping a field changes what
 * the engine sees.
 */
namespace ImageGear.Recognition
{
	using System;
	using System.Runtime.InteropServices;

	internal enum ImageRotation
	{
		Rotate0 = 0,
		Rotate90 = 1,
		Rotate180 = 2,
		Rotate270 = 3
	}

	internal enum NativeSetting
	{
		Setting0 = 0,
		Setting1 = 1,
		Setting2 = 2,
		Setting3 = 3,
		Setting4 = 4,
		Setting5 = 5,
		Setting6 = 6,
		Setting7 = 7,
		Setting8 = 8,
		Setting9 = 9,
		Setting10 = 10,
		Setting11 = 11,
		Setting12 = 12,
		Setting13 = 13,
		Setting14 = 14,
		Setting15 = 15,
		Setting16 = 16,
		Setting17 = 17,
		Setting18 = 18,
		Setting19 = 19,
		Setting20 = 20,
		Setting21 = 21,
		Setting22 = 22,
		Setting23 = 23,
		Setting24 = 24
	}

	/// <summary>
	/// Pack = 2 caps field alignment at two bytes, so no padding beyond that is inserted; every
	/// sequential struct in this file uses the same packing.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeSize
	{
		public uint Width;
		public uint Height;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeVersion
	{
		public uint Major;
		public uint Minor;
	}

	/// <summary>
	/// With Pack = 2 the fields sit at offsets 0, 8, 16, 20 and 24, and the pointer follows Flags
	/// at offset 26 with no padding, which gives 34 bytes in a 64-bit process and 30 in a 32-bit
	/// one.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeImageInfo
	{
		public NativeSize Size;
		public NativeSize Resolution;
		public uint BitsPerPixel;
		public int IsPalette;
		public ushort Flags;
		private IntPtr m_pReserved;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeLanguageInfo
	{
		/// <summary>
		/// ByValTStr embeds a fixed inline buffer of SizeConst characters that includes the
		/// terminating null, so at most 63, 15 and 7 characters fit in these three fields.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string Name;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string Code;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public string Abbreviation;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeRect
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeZone
	{
		public NativeRect Rect;
		public ImGearRecZoneType Type;
		public uint Reserved;
		public uint Checking;
		public ImGearRecFillingMethod FillingMethod;
		public ImGearRecRecognitionModule RecognitionModule;
		public ImGearRecFilter Filter;
		/// <summary>
		/// This delegate is marshaled as a native function pointer, so the managed delegate must
		/// stay reachable for as long as the engine may call it.
		/// </summary>
		public CheckWordCallback CheckWord;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string UserDictionarySection;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeColor
	{
		public int Red;
		public int Green;
		public int Blue;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct NativeStatistics
	{
		public int Value0;
		public int Value1;
		public int Value2;
		public int Value3;
		public int Value4;
		public int Value5;
		public int Value6;
		public int Value7;
		public int Value8;
	}

	/// <summary>
	/// Value overlays the other three fields. On a little-endian machine Code is its low 16 bits,
	/// Info is bits 16 to 23 and Confidence is bits 24 to 31, so Code 65, Info 0 and Confidence 100
	/// read back as Value 100 * 2^24 + 65.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 1)]
	internal struct NativeCharacterCode
	{
		[FieldOffset(0)]
		public ushort Code;
		[FieldOffset(2)]
		public byte Info;
		[FieldOffset(3)]
		public byte Confidence;
		[FieldOffset(0)]
		public uint Value;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct ProgressMonitor
	{
		public int Percent;
		public int Stage;
	}

	internal delegate int ProgressCallback(ref ProgressMonitor pm, IntPtr context);

	/// <summary>
	/// The word arrives as a null-terminated UTF-16 string, and the callee must assign the opinion
	/// before it returns.
	/// </summary>
	internal delegate int CheckWordCallback(int nZone, [MarshalAs(UnmanagedType.LPWStr)] string pTobechecked, out ImGearRecCheckWordOpinion pOpinion, IntPtr reserved);

	/// <summary>
	/// Flags lets the modules combine, so 1 | 2 = 3 means both Ocr and AsianOcr.
	/// </summary>
	[Flags]
	internal enum RecognitionModule
	{
		Nothing = 0,
		Ocr = 1,
		AsianOcr = 2
	}

	internal enum SwitchState
	{
		Off = 0,
		On = 1
	}

	internal enum OutputParts
	{
		Text = 1,
		Image = 2,
		Layout = 4
	}

	internal enum YesNo
	{
		No = 0,
		Yes = 1
	}

	internal enum ImageIndex
	{
		Undefined = -1,
		Current = 0,
		BlackWhite = 1,
		Original = 2,
		Thumbnail = 3,
		Ocr = 4,
		Gray = 5,
		Color = 6,
		Last = 7
	}

	internal enum NativeLevel
	{
		Level0 = 0,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4
	}
}
