/*
 * Interface with three read-only GZD properties: D, E and F.
 */
using ImageGear.Vector;

namespace A;

internal interface XWD
{
	GZD D { get; }

	GZD E { get; }

	GZD F { get; }
}
