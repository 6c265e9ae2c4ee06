using System.Collections.Generic;

namespace A
{
    /// <summary>The table of PNG chunk names the filter's chunk reader (MWB) switches on, made once.</summary>
    internal static class IBC
    {
        internal static Dictionary<string, int> U;
    }
}
