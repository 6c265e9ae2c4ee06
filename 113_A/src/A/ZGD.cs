namespace A
{
    /// <summary>
    /// The kind of a paragraph spacing value (AHD.SpacingType): A none, B points, D a percent of a
    /// line.
    /// </summary>
    internal enum ZGD
    {
        A,
        B,
        D
    }
}
