namespace A
{
    /// <summary>
    /// One merged range of a worksheet (a mergeCell reference such as "B2:D4"). The first cell of
    /// the range met on a page becomes its master (PUC), which draws the range's content and
    /// borders; I forgets the master so that the next page starts again.
    /// </summary>
    internal class FPC
    {
        private NTC beginCell;
        private NTC endCell;
        private PUC master;

        internal FPC(string reference)
        {
            string[] cells = reference.Split(':');
            BeginCell = new NTC(cells[0]);
            EndCell = new NTC(cells.Length > 1 ? cells[1] : cells[0]);
        }

        internal NTC BeginCell
        {
            get { return beginCell; }
            private set { beginCell = value; }
        }

        internal NTC EndCell
        {
            get { return endCell; }
            private set { endCell = value; }
        }

        /// <summary>
        /// Whether the cell of the reference lies in the range.
        /// </summary>
        internal bool H(string reference)
        {
            NTC cell = new NTC(reference);
            return cell.G >= BeginCell.G && cell.G <= EndCell.G && cell.H >= BeginCell.H && cell.H <= EndCell.H;
        }

        internal void I()
        {
            master = null;
        }

        /// <summary>
        /// The range's master on this page, made from the first of its cells that reaches it;
        /// every cell of the range is then recorded by the master. True when the cell made the
        /// master.
        /// </summary>
        internal bool J(NRC cell, OIE document, GXC sheet, out PUC rangeMaster)
        {
            bool created = false;
            if (master == null)
            {
                master = new PUC(cell, document, this);
                created = true;
            }

            master.FH(cell, sheet);
            rangeMaster = master;
            return created;
        }
    }
}
