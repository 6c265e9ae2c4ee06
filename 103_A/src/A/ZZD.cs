/*
 * Combines eleven interfaces and adds four GVD and one BUD read-only properties.
 */
using ImageGear.Vector;
using SharpVectors.Dom.Svg;

namespace A;

internal interface ZZD : PVD, KSD, JSD, ISD, CSD, BSD, RSD, SSD, TSD, MSD, DSD
{
	GVD FG { get; }

	GVD GG { get; }

	GVD YH { get; }

	GVD ZH { get; }

	BUD HJ { get; }
}
