namespace A
{
    using DocumentFormat.OpenXml.Drawing.Charts;

    /// <summary>
    /// Stand-in for the chart body of a sheet's chart frame (UXC). The chart engine it leads to
    /// stands in this map only in part: the axis base VVC, the chart group base ChartGroup, the
    /// bar, line and scatter groups WVC, LJD and WYC (moved out of Shape_Private.cs), the legend ChartLegend and the marker YKD are
    /// given, but the plot area CED, the series SVC, the axis kinds, the axis titles YYC and the
    /// labels XYC are in no file under this map; their twins (ChartArea, ChartAreaManager,
    /// OfficeDataSeries, OfcCategoryAxis, ValueAxisLoader) are another version's, on other bases.
    /// So G draws nothing: a chart shows its frame's fill and border only.
    /// </summary>
    internal class AZC
    {
        private AZC()
        {
        }

        /// <summary>
        /// The chart's body inside its frame: nothing (see the class).
        /// </summary>
        public static void G(Chart chart, UXC frame)
        {
        }
    }
}
