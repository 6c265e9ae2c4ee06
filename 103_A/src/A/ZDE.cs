/*
 * Combines seven interfaces and adds a PJE, two CUD properties and a two-float method.
 */
namespace A;

internal interface ZDE : KSD, JSD, ISD, CSD, BSD, WTD, MSD
{
	PJE XH { get; }

	CUD BM { get; }

	CUD CM { get; }

	void DM(float A, float B);
}
