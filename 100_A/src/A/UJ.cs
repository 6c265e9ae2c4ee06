using ImageGear.Core;

namespace A
{
	/// <summary>
	/// A bilevel decoder: reads rows from startRow of dib out of source, as Group 3 (L, with the
	/// alignment and end-of-line choices), Group 4 (M) or PackBits (P).
	/// </summary>
	internal interface UJ
	{
		void L(FH source, int byteCount, ImGearDIB dib, int rows, int startRow, bool byteAligned, bool leadingEol, bool noEol);

		void M(FH source, int byteCount, ImGearDIB dib, int rows, int startRow);

		void P(FH source, int byteCount, ImGearDIB dib, int rows, int startRow);
	}
}
