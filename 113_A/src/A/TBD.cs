namespace A
{
    using DocumentFormat.OpenXml.Drawing.Charts;

    /// <summary>
    /// Stand-in for a chart's text defaults, read by the chart engine that no file holds (see AZC):
    /// B keeps the chart's style number (c:style), which nothing reads.
    /// </summary>
    internal class TBD
    {
        public byte? Style { get; private set; }

        /// <summary>
        /// Takes the chart's style number.
        /// </summary>
        public void B(Style style)
        {
            if (style != null && style.Val != null && style.Val.HasValue)
            {
                Style = style.Val.Value;
            }
        }
    }
}
