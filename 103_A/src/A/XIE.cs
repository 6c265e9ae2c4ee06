/*
 * Combines six interfaces and adds a single read-only CUD property, GI.
 */
namespace A;

internal interface XIE : KSD, JSD, ISD, CSD, BSD, MSD
{
	CUD GI { get; }
}
