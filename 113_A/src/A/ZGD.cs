namespace A
{
    /// <summary>
    /// The kind of a paragraph spacing value (AHD.SpacingType): A none, B points, C a number of lines
    /// (the Word map's before and after lines), D a percent of a line (Word's auto spacing).
    /// </summary>
    internal enum ZGD
    {
        A,
        B,
        C,
        D
    }
}
