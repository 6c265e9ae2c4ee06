/*
 * Combines thirteen interfaces and adds four TYD and two DIE read-only properties.
 */
using ImageGear.Vector;

namespace A;

internal interface ZGE : KSD, JSD, ISD, CSD, PSD, BSD, XSD, OSD, DSD, RSD, MSD, SSD, TSD
{
	TYD FG { get; }

	TYD GG { get; }

	TYD HG { get; }

	TYD IG { get; }

	DIE DO { get; }

	DIE EO { get; }
}
