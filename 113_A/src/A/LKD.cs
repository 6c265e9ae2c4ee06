namespace A
{
    /// <summary>
    /// The look of a table (w:tblLook): which of the table style's conditional formats apply. Made
    /// from the bit mask the table's properties give (TableView.AI), with the bits TableView.Process
    /// (TableLook), this engine's table under another version's names, sets for the flags: first
    /// row 0x0020, last row 0x0040, first column 0x0080, last column 0x0100, no horizontal bands
    /// 0x0200, no vertical bands 0x0400. (TableView calls it CellSpacing.)
    /// </summary>
    internal class LKD
    {
        private readonly ushort look;

        public LKD(ushort look)
        {
            this.look = look;
        }

        public bool FirstRow
        {
            get { return (look & 0x0020) != 0; }
        }

        public bool LastRow
        {
            get { return (look & 0x0040) != 0; }
        }

        public bool FirstColumn
        {
            get { return (look & 0x0080) != 0; }
        }

        public bool LastColumn
        {
            get { return (look & 0x0100) != 0; }
        }

        public bool NoHorizontalBand
        {
            get { return (look & 0x0200) != 0; }
        }

        public bool NoVerticalBand
        {
            get { return (look & 0x0400) != 0; }
        }
    }
}
