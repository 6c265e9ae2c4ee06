/*
 * Combines thirteen interfaces and adds one read-only PJE property, VI.
 */
using ImageGear.Vector;

namespace A;

internal interface YVD : KSD, JSD, ISD, CSD, PSD, BSD, OSD, DSD, RSD, XSD, SSD, TSD, MSD
{
	PJE VI { get; }
}
