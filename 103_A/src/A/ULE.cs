/*
 * Enum with A = 1 and B = 2; its default value, zero, matches neither.
 */
using ImageGear.Vector;

namespace A;

internal enum ULE
{
	A = 1,
	B = 2
}
