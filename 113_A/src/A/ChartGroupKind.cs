namespace A
{
    /// <summary>
    /// The kind of a chart group (ChartGroup.ChartKind), written from its callers; the Excel map
    /// calls it LID, a name the build gives the line point flags: A draws the points only, B joins
    /// them by a line, C draws bars.
    /// </summary>
    internal enum ChartGroupKind
    {
        A,
        B,
        C,
    }
}
