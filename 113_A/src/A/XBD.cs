namespace A
{
    /// <summary>
    /// The parts of a table style (a:tblStyle) a slide table's cells take their style from: the
    /// whole table A, the horizontal bands B and D, the vertical bands C and E, the first and last
    /// column F and H, the first and last row G and I, and the corner cells J (north-east), K
    /// (north-west), L (south-east) and M (south-west). Written from its caller TableStyleResolver
    /// (TableStyleResolver.cs).
    /// </summary>
    internal enum XBD
    {
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
    }
}
