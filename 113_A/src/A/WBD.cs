using System;

namespace A
{
    /// <summary>
    /// The options of a slide table (a:tblPr) that choose which table style parts apply: the
    /// column bands B, the row bands C, the first column D, the first row E, the last column F and
    /// the last row G (none is A). Written from its caller TableStyleResolver.
    /// </summary>
    [Flags]
    internal enum WBD
    {
        A = 0,
        B = 1,
        C = 2,
        D = 4,
        E = 8,
        F = 16,
        G = 32,
    }
}
