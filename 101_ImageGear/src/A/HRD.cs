/*
 * Ten static string-to-int dictionaries, all initialised to null; being static, any dictionary
 * assigned to them is shared by every user of the class.
 */
using System.Collections.Generic;

namespace A
{
	internal class HRD
	{
		/// <summary>
		/// Until a field is assigned, reading it yields null, and calling a member on it throws
		/// NullReferenceException.
		/// </summary>
		internal static Dictionary<string, int> A = null;

		internal static Dictionary<string, int> F = null;

		internal static Dictionary<string, int> G = null;

		internal static Dictionary<string, int> J = null;

		internal static Dictionary<string, int> Q = null;

		internal static Dictionary<string, int> R = null;

		internal static Dictionary<string, int> T = null;

		internal static Dictionary<string, int> U = null;

		internal static Dictionary<string, int> FG = null;

		internal static Dictionary<string, int> GG = null;
	}
}
