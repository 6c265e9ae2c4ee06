using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Lookup tables built on first use and shared: WB maps the theme font names to the slots of
    /// the theme's major and minor fonts (EED); R maps the codes of a sheet's header and footer
    /// text to their kinds (DXC).
    /// </summary>
    internal static class ULD
    {
        internal static Dictionary<string, int> WB;

        internal static Dictionary<string, int> R;
    }
}
