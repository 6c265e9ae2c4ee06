namespace A
{
    /// <summary>
    /// The indents of a PowerPoint paragraph (the style value of XHD.BC): left, right and first
    /// line, each null when not set (the twin of ZAD, which serves the spreadsheet paragraphs).
    /// </summary>
    internal class JUC
    {
        public HDD Left { get; set; }

        public HDD Right { get; set; }

        public HDD FirstLine { get; set; }

        /// <summary>
        /// If either side has no value, a copy of the other is returned. Otherwise Left, Right and
        /// FirstLine are merged pairwise through HDD.ComputeResult.
        /// </summary>
        public static TWC D(TWC first, TWC second)
        {
            if (first.Value == null)
                return second.G();
            if (second.Value == null)
                return first.G();

            JUC firstIndents = first.Value as JUC;
            JUC secondIndents = second.Value as JUC;
            JUC merged = new JUC();
            merged.Left = HDD.ComputeResult(firstIndents.Left, secondIndents.Left);
            merged.Right = HDD.ComputeResult(firstIndents.Right, secondIndents.Right);
            merged.FirstLine = HDD.ComputeResult(firstIndents.FirstLine, secondIndents.FirstLine);
            return TWC.F(XHD.BC, merged);
        }
    }
}
