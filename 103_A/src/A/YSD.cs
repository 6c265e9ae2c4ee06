/*
 * Combines nine interfaces, adds LGE, TYD and CZD properties, and a method taking two ulongs.
 */
using ImageGear.Vector;

namespace A;

internal interface YSD : KSD, JSD, ISD, CSD, BSD, XSD, SSD, TSD, MSD
{
	LGE DG { get; }

	LGE EG { get; }

	TYD FG { get; }

	TYD GG { get; }

	TYD HG { get; }

	TYD IG { get; }

	CZD JG { get; }

	CZD KG { get; }

	void LG(ulong A, ulong B);
}
