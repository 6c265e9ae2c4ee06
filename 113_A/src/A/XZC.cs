namespace A
{
    /// <summary>
    /// How text wraps around a floating element (YZC.Style), written from its callers: B is the
    /// wrapping of a frame, around its sides; D and E are the elements behind and in front of the
    /// text, which the z-order fixup (HQC) sorts; A is no wrapping (inline) and C top and bottom, as
    /// the VML shape base ObjectRenderer sets them.
    /// </summary>
    internal enum XZC
    {
        A,
        B,
        C,
        D,
        E,
    }
}
