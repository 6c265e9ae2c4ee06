/*
 * Combines five interfaces and adds LGE, BUD and five CUD read-only properties.
 */
namespace A;

internal interface YTD : KSD, JSD, ISD, CSD, BSD
{
	LGE AI { get; }

	BUD BI { get; }

	CUD CI { get; }

	CUD DI { get; }

	CUD EI { get; }

	CUD FI { get; }

	CUD GI { get; }
}
