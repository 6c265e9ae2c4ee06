/*
 * Holds one shared static map from strings to integers, null until assigned.
 */
using System.Collections.Generic;

namespace A
{
    internal class HMB
    {
        internal static Dictionary<string, int> S;
    }
}
