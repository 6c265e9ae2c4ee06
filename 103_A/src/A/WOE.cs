/*
 * Holds twenty-one static string-to-int dictionaries shared across all instances; none has an
 * initializer, so each stays null until assigned, and reading through one before that throws
 * NullReferenceException.
 */
using System.Collections.Generic;

namespace A;

internal class WOE
{
	/// <summary>
	/// With the default comparer, string keys match by exact case, and the indexer throws
	/// KeyNotFoundException on a missing key.
	/// </summary>
	internal static Dictionary<string, int> A;

	internal static Dictionary<string, int> B;

	internal static Dictionary<string, int> C;

	internal static Dictionary<string, int> D;

	internal static Dictionary<string, int> E;

	internal static Dictionary<string, int> F;

	internal static Dictionary<string, int> N;

	internal static Dictionary<string, int> O;

	internal static Dictionary<string, int> P;

	internal static Dictionary<string, int> Q;

	internal static Dictionary<string, int> S;

	internal static Dictionary<string, int> T;

	internal static Dictionary<string, int> U;

	internal static Dictionary<string, int> V;

	internal static Dictionary<string, int> W;

	internal static Dictionary<string, int> Y;

	internal static Dictionary<string, int> Z;

	internal static Dictionary<string, int> AB;

	internal static Dictionary<string, int> BB;

	internal static Dictionary<string, int> CDB;

	internal static Dictionary<string, int> DDB;
}
