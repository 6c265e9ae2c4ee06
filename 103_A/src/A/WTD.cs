/*
 * Extends MSD with five read-only TYD properties: FG, GG, HG, IG and WH.
 */
using ImageGear.Vector;

namespace A;

internal interface WTD : MSD
{
	TYD FG { get; }

	TYD GG { get; }

	TYD HG { get; }

	TYD IG { get; }

	TYD WH { get; }
}
