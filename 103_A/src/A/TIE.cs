/*
 * Extends EZD and DZD, adding two longs, a bool, and void methods taking fifteen and seventeen
 * arguments; members marked new hide same-named inherited ones, so calls through a TIE reference
 * bind to these declarations.
 */
using System;

namespace A;

internal interface TIE : EZD, DZD
{
	new long PC { get; }

	new long QC { get; }

	long RC { get; }

	long SC { get; }

	new bool CC { get; }

	new bool DC { get; }

	new bool EC { get; }

	new bool FC { get; }

	new ushort TC { get; }

	new DSD UC { get; }

	bool GC { get; }

	void VC(string A, bool B, bool C, HOE D, long E, long F, long G, long H, long I, bool J, bool K, bool L, bool M, ushort N, DSD O);

	void WC(string A, string B, bool C, bool D, HOE E, long F, long G, long H, long I, long J, bool K, bool L, bool M, bool N, ushort O, DSD P, bool Q);
}
