/*
 * Interface exposing one read-only PJE property named CG.
 */
using ImageGear.Vector;

namespace A;

internal interface XSD
{
	PJE CG { get; }
}
