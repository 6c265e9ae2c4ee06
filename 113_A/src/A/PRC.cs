namespace A
{
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// The conditional formats a table part takes part in (w:cnfStyle), as TableView.AI matches them
    /// against the table look LKD. (TableView, this engine's table under another version's names,
    /// calls it TableConditionalFormatting.) Each flag is read from its attribute; a Val string, the
    /// twelve flags as digits in the order of the schema, gives those the attributes leave unset.
    /// </summary>
    internal class PRC
    {
        public PRC(ConditionalFormatStyle style)
        {
            string val = style.Val != null && style.Val.HasValue ? style.Val.Value : null;
            FirstRow = Read(style.FirstRow, val, 0);
            LastRow = Read(style.LastRow, val, 1);
            FirstColumn = Read(style.FirstColumn, val, 2);
            LastColumn = Read(style.LastColumn, val, 3);
            OddVerticalBand = Read(style.OddVerticalBand, val, 4);
            EvenVerticalBand = Read(style.EvenVerticalBand, val, 5);
            OddHorizontalBand = Read(style.OddHorizontalBand, val, 6);
            EvenHorizontalBand = Read(style.EvenHorizontalBand, val, 7);
            NorthWestCell = Read(style.FirstRowFirstColumn, val, 8);
            NorthEastCell = Read(style.FirstRowLastColumn, val, 9);
            SouthWestCell = Read(style.LastRowFirstColumn, val, 10);
            SouthEastCell = Read(style.LastRowLastColumn, val, 11);
        }

        public bool FirstRow { get; private set; }

        public bool LastRow { get; private set; }

        public bool FirstColumn { get; private set; }

        public bool LastColumn { get; private set; }

        public bool OddVerticalBand { get; private set; }

        public bool EvenVerticalBand { get; private set; }

        public bool OddHorizontalBand { get; private set; }

        public bool EvenHorizontalBand { get; private set; }

        public bool NorthWestCell { get; private set; }

        public bool NorthEastCell { get; private set; }

        public bool SouthWestCell { get; private set; }

        public bool SouthEastCell { get; private set; }

        private static bool Read(OnOffValue flag, string val, int index)
        {
            if (flag != null && flag.HasValue)
            {
                return flag.Value;
            }

            return val != null && index < val.Length && val[index] == '1';
        }
    }
}
