using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Lookup tables built on first use and shared: WB maps the theme font names to the slots of
    /// the theme's major and minor fonts (EED).
    /// </summary>
    internal static class ULD
    {
        internal static Dictionary<string, int> WB;
    }
}
