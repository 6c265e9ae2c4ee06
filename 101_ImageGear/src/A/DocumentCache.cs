/*
 * Holds two static string-to-integer tables shared across the process.
 */
using System.Collections.Generic;

namespace A {
	internal class DocumentCache {
		internal static Dictionary<string, int> pileTable;

		internal static Dictionary<string, int> last_markedToUpdate;
	} // DocumentCache
} // A
