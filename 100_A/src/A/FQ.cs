using ImageGear.Formats.Common;

namespace A
{
	/// <summary>
	/// A factory of the CCITT strip coders (OTB): the minimum-is-white (A) and minimum-is-black (B)
	/// coders, the unpacked coder (C) and the chunked coder (D).
	/// </summary>
	internal interface FQ
	{
		GQ A(FH sinkStream, bool isSwapped, bool dirWritten, int x);

		GQ B(FH sinkStream, bool isSwapped, bool dirWritten, int x);

		GQ C(FH sinkStream, HQ image, bool isSwapped, bool dirWritten, int x, int newBlockX);

		GQ D(FH sinkStream, bool isSwapped, bool dirWritten, int x, HQ image, bool isLumChromPhoto, bool altChunkMethod);
	}
}
