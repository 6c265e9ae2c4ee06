/*
 * Interface exposing a single read-only VYD through the property YF.
 */
using ImageGear.Vector;

namespace A;

internal interface TSD
{
	VYD YF { get; }
}
