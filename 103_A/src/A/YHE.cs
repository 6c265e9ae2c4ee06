/*
 * Combines twelve interfaces and adds four read-only TYD properties.
 */
using ImageGear.Vector;

namespace A;

internal interface YHE : KSD, JSD, ISD, CSD, PSD, BSD, OSD, DSD, RSD, SSD, TSD, MSD
{
	TYD ZF { get; }

	TYD AG { get; }

	TYD IJ { get; }

	TYD JJ { get; }
}
