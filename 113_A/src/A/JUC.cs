namespace A
{
    /// <summary>
    /// The indents of a PowerPoint paragraph (the style value of XHD.BC): left, right and first
    /// line, each null when not set (the twin of ZAD, which serves the spreadsheet paragraphs).
    /// </summary>
    internal class JUC
    {
        public QAD Left { get; set; }

        public QAD Right { get; set; }

        public QAD FirstLine { get; set; }

        /// <summary>
        /// If either side has no value, a copy of the other is returned. Otherwise Left, Right and
        /// FirstLine are merged pairwise as HDD.ComputeResult merges the spreadsheet indents.
        /// </summary>
        public static FormattingSetter D(FormattingSetter first, FormattingSetter second)
        {
            if (first.Value == null)
                return second.Copy();
            if (second.Value == null)
                return first.Copy();

            JUC firstIndents = first.Value as JUC;
            JUC secondIndents = second.Value as JUC;
            JUC merged = new JUC();
            merged.Left = Merge(firstIndents.Left, secondIndents.Left);
            merged.Right = Merge(firstIndents.Right, secondIndents.Right);
            merged.FirstLine = Merge(firstIndents.FirstLine, secondIndents.FirstLine);
            return FormattingSetter.Create(XHD.BC, merged);
        }

        /// <summary>
        /// The first value survives only when it is direct formatting and the second is not.
        /// </summary>
        private static QAD Merge(QAD first, QAD second)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;
            if (first.IsDirectFormatting && !second.IsDirectFormatting)
                return first;
            return second;
        }
    }
}
