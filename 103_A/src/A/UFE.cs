/*
 * Combines eleven interfaces and adds two LGE, one BEE and four TYD read-only properties.
 */
using ImageGear.Vector;

namespace A;

internal interface UFE : KSD, JSD, ISD, CSD, BSD, XSD, RSD, SSD, TSD, MSD, CTD
{
	LGE UN { get; }

	LGE VN { get; }

	BEE WN { get; }

	TYD FG { get; }

	TYD GG { get; }

	TYD HG { get; }

	TYD IG { get; }
}
