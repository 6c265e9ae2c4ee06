using A;

namespace ImageGear.Formats.Common
{
	/// <summary>
	/// A bilevel row encoder: Q starts a page, S codes one row of colour changes, R ends the
	/// page (with the terminator when asked) and flushes the last byte.
	/// </summary>
	internal interface GQ
	{
		void Q();

		void R(bool writeTerminator);

		void R();

		void S(FH output, int[] transitions, int width, bool isLastRow);
	}
}
