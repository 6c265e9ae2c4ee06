namespace A
{
    using System;

    /// <summary>
    /// The layout flags of a table cell (KWC.Flags). Its callers name it IKD, which another map gives
    /// to the rendering flags: A, none, as a cell starts; B once the cell holds a nested table,
    /// which KWC.HE lays out again.
    /// </summary>
    [Flags]
    internal enum CellFlags
    {
        A = 0,
        B = 1,
    }
}
