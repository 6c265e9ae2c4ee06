/*
 * Combines seven interfaces, including WTD, and adds a PJE and two CUD properties.
 */
namespace A;

internal interface XTD : KSD, JSD, ISD, CSD, BSD, WTD, MSD
{
	PJE XH { get; }

	CUD YH { get; }

	CUD ZH { get; }
}
