/*
 * Fixed-point constants with 16 fractional bits, so ONE is 65536, HALF is 0.5 × 65536 = 32768 and
 * TEN is 10 × 65536 = 655360. Fractions are truncated, so THIRD is 21845, and ONE1 is one unit
 * below ONE.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFFixedValues
	{
		ZERO = 0,
		HUNDREDTH = 655,
		SIXTEENTH = 4096,
		TWELFTH = 5461,
		TENTH = 6553,
		EIGHTH = 8192,
		QUARTER = 16384,
		THIRD = 21845,
		HALF = 32768,
		TWOTHIRDS = 43690,
		THREEQUARTERS = 49152,
		PI4 = 51472,
		SEVENEIGHTS = 57344,
		ONE1 = 65535,
		ONE = 65536,
		PI2 = 102944,
		GOLDEN = 106039,
		TEN = 655360,
		MAX = int.MaxValue,
		MIN = int.MinValue,
		/// <summary>
		/// NEGATIVE_INFINITY equals MIN, and POSITIVE_INFINITY equals MAX.
		/// </summary>
		NEGATIVE_INFINITY = int.MinValue,
		POSITIVE_INFINITY = 2147483647
	}
}
