/*
 * Interface with two read-only properties, B and C, both of type MDE.
 */
using ImageGear.Vector;

namespace A;

internal interface TYD
{
	MDE B { get; }

	MDE C { get; }
}
