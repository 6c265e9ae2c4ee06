namespace A
{
    using System;

    /// <summary>
    /// The layout flags of a table row (LYC.Flags). Its callers name it JKD, which another map gives
    /// to the line spacing options: A while the row is being laid out (cleared once LYC.UG has
    /// settled it), B once a cell's top border has grown the row, C once a bottom border has, D when
    /// the row holds a cell that starts a vertical merge, whose height is settled in later rows.
    /// </summary>
    [Flags]
    internal enum RowFlags
    {
        A = 1,
        B = 2,
        C = 4,
        D = 8,
    }
}
