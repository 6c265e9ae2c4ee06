/*
 * Combines twelve interfaces and adds four read-only TYD properties, CJ through FJ.
 */
using ImageGear.Vector;

namespace A;

internal interface ZCE : KSD, JSD, ISD, CSD, PSD, BSD, OSD, DSD, RSD, SSD, TSD, MSD
{
	TYD CJ { get; }

	TYD DJ { get; }

	TYD EJ { get; }

	TYD FJ { get; }
}
