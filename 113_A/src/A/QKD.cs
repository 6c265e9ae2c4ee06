namespace A
{
    /// <summary>
    /// The order in which a sheet's pages are numbered: A runs down the page columns first, B
    /// across the page rows first (ImGearExcelPageOrder's DownThenOver and OverThenDown).
    /// </summary>
    internal enum QKD
    {
        A,
        B
    }
}
