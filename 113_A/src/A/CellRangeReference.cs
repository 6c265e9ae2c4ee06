namespace A
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a reference to a range of cells, with its result and page breaks.
    /// </summary>
    /// <can-inherit>
    /// <state name="false"/>
    /// </can-inherit>
    internal class CellRangeReference
    {
        private PUC result;
        private NTC beginCell;
        private NTC endCell;
        private List<uint> columnBreaks;
        private List<uint> rowBreaks;

        /// <summary>
        /// Initializes a new instance of the <see cref="CellRangeReference"/> class.
        /// </summary>
        /// <param name="address">The range address, in the form begin:end.</param>
        internal CellRangeReference(string address)
        {
            // Split never returns null, so the check below always passes; an address without a
            // colon leaves one part and parts[1] throws IndexOutOfRangeException.
            string[] parts = address.Split(':');

            if (parts != null)
            {
                this.BeginCell = new NTC(parts[0]);
                this.EndCell   = new NTC(parts[1]);
            }

            // The break lists start empty and are never null after construction, so callers may
            // add to them without checking.
            this.ColumnBreaks = new List<uint>();
            this.RowBreaks    = new List<uint>();
        }

        /// <summary>
        /// Sets the initial cell of the current range reference.
        /// </summary>
        /// <value>
        /// Type: <b><see cref="T:A.NTC"/></b><para>
        /// The initial cell of the current range reference.</para></value>
        internal NTC BeginCell
        {
            get { return this.beginCell; }
            private set { this.beginCell = value; }
        }

        /// <summary>
        /// Sets the final cell of the current range reference.
        /// </summary>
        /// <value>
        /// Type: <b><see cref="T:A.NTC"/></b><para>
        /// The final cell of the current range reference.</para></value>
        internal NTC EndCell
        {
            get { return this.endCell; }
            private set { this.endCell = value; }
        }

        /// <summary>
        /// Gets or sets the vertical page breaks of the document.
        /// </summary>
        /// <value>
        /// Type: <b><see cref="T:System.Collections.Generic.List"/></b><para>
        /// The column breaks.
        /// </para></value>
        internal List<uint> ColumnBreaks
        {
            get { return this.columnBreaks; }
            set { this.columnBreaks = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal page breaks of the document.
        /// </summary>
        /// <value>
        /// Type: <b><see cref="T:System.Collections.Generic.List"/></b><para>
        /// The row breaks.
        /// </para></value>
        internal List<uint> RowBreaks
        {
            get { return this.rowBreaks; }
            set { this.rowBreaks = value; }
        }

        /// <summary>
        /// Reads a flag of the cached result; throws NullReferenceException before UpdateResult has
        /// run or after ClearResult.
        /// </summary>
        internal bool ResultState
        {
            get { return this.result.CH; }
        }

        /// <summary>
        /// Represents the new work cell result , with the given parameters.
        /// </summary>        
        internal PUC UpdateResult(NRC cell, OIE worksheet, GXC map)
        {
            // The first call builds and caches a result bound to this range; later calls reuse
            // that one object, so every caller shares it.
            if (this.result == null)
            {
                PUC newResult = new PUC(cell, worksheet, this);
                newResult.FH(cell, map);
                this.result = newResult;
            }
            else
            {
                // The cached result is handled through its NRC view so its style can be merged
                // with the incoming cell's style before the cell is applied.
                NRC current = this.result;
                current.Content.Style = LPC.N(current.Content.Style, cell.Content.Style);
                this.result.FH(cell, map);
            }

            return this.result;
        }        

        /// <summary>
        /// Inclusive on both ends: with begin G=2,H=3 and end G=5,H=7, a cell at G=5,H=3 is inside
        /// and G=6 is not. The test assumes begin holds the lower G and H values.
        /// </summary>
        internal bool Contains(string address)
        {
            NTC reference = new NTC(address);

            if (reference.G >= this.BeginCell.G && reference.G <= this.EndCell.G)
            {
                if (reference.H >= this.BeginCell.H && reference.H <= this.EndCell.H)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Discards the cached result, so the next UpdateResult builds a fresh one instead of
        /// merging styles into the old one.
        /// </summary>
        internal void ClearResult()
        {
            this.result = null;
        }
    }
}
