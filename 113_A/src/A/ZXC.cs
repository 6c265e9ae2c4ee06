namespace A
{
    /// <summary>
    /// The borders of a slide table cell: left A, right B, top C, bottom D and the diagonals E (top
    /// left to bottom right) and F (bottom left to top right). Written from its callers
    /// TableCellPresenter and CellStyle (whose version names it CellBorder).
    /// </summary>
    internal enum ZXC
    {
        A,
        B,
        C,
        D,
        E,
        F,
    }
}
