/*
 * Holds per-sheet output data and shared-string content. UED parses a print area into begin and
 * end cells and stores column and row breaks. It keeps at most one KDD: the first AddSheet creates
 * it, and later calls merge into it until ClearSheet releases it. IsInPage tests references
 * against the inclusive print area. VED captures a shared string item as either plain text or a
 * list of runs. AddTextToCell then writes that content into a cell, one BAD per text piece.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;

namespace Drarivan.ImagXpressSdk
{
    #region class UED - page layout information for one worksheet

    /// <summary>
    /// Sheet output information - print range and etc.
    /// </summary>
    internal class UED
    {
        KDD _sheet;
        ERC _beginCell;
        ERC _endCell;
        List<uint> _columnBreaks;
        List<uint> _rowBreaks;

        /// <summary>
        /// Initializes Print Properties for sheet by given ReferenceString for print Area.
        /// </summary>
        /// <param name="rSArea">Print area describing columns beginning and ending. It has to follow next pattern: Begin:End</param>
        internal UED(string rSArea)
        {
            // The area must contain a colon. For example, "A1:D20" passes "A1" and "D20" to ERC.
            // Without a colon, Split returns one element and reading tmp[1] throws.
            string[] tmp = rSArea.Split(':');
            if (tmp != null)
            {
                BeginCell = new ERC(tmp[0]);
                EndCell = new ERC(tmp[1]);
            }

            ColumnBreaks = new List<uint>();
            RowBreaks = new List<uint>();
        }

        /// <summary>
        /// Dereferences _sheet, so it may only be read after AddSheet and before ClearSheet.
        /// </summary>
        internal bool SheetLoaded
        {
            get
            {
                return _sheet.MF;
            }
        }
        internal ERC BeginCell
        {
            get
            {
                return this._beginCell;
            }
            private set { _beginCell = value; }
        }

        internal ERC EndCell
        {
            get { return _endCell; }
            private set { _endCell = value; }
        }
        internal List<uint> ColumnBreaks
        {
            get { return _columnBreaks; }
            set { _columnBreaks = value; }
        }
        internal List<uint> RowBreaks
        {
            get { return _rowBreaks; }
            set { _rowBreaks = value; }
        }

        /// <summary>
        /// The first call builds a KDD from hres and this range, then calls PF. Later calls combine
        /// the existing content style with hres's style through CYC.M before calling PF again. The
        /// same sheet object is returned each time.
        /// </summary>
        internal KDD AddSheet(GRC hres, CCE series, MQC dFont)
        {

            if (_sheet == null)// first sheet for the given range.
            {
                var sheet = new KDD(hres, series, this);
                sheet.PF(hres, dFont);
                _sheet = sheet;
            }
            else
            {
                // The stored KDD is used through GRC to reach its Content.
                GRC sheetCell = _sheet;
                sheetCell.Content.Style = CYC.M(sheetCell.Content.Style, hres.Content.Style);
                _sheet.PF(hres, dFont);
            }

            return _sheet;
        }
        /// <summary>
        /// Checks if cell entry is in current printing area range.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        internal bool IsInPage(string reference)
        {
            // Bounds are inclusive on both G and H. With begin G=1, H=1 and end G=20, H=4, a
            // reference with G=20, H=4 is inside, while one with G=21 is outside.
            ERC test = new ERC(reference);
            if (test.G >= BeginCell.G && test.G <= EndCell.G)
            {
                if (test.H >= BeginCell.H && test.H <= EndCell.H)
                    return true;
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// After this, the next AddSheet starts a fresh KDD instead of merging into the old one.
        /// </summary>
        internal void ClearSheet()
        {
            _sheet = null;
        }
    }
    #endregion

    #region class VED - Shared string item from SharedStringTablePart for Excel file.
    /// <summary>
    /// A shared string item is either one text element or a sequence of formatted runs; Create
    /// records whichever the item contains.
    /// </summary>
    internal class VED
    {
        List<DocumentFormat.OpenXml.Spreadsheet.Run> _runs;
        string _text;
        internal VED()
        {
            _runs = new List<DocumentFormat.OpenXml.Spreadsheet.Run>();
        }

        internal List<DocumentFormat.OpenXml.Spreadsheet.Run> Runs
        {
            get
            {
                return this._runs;
            }
        }

        internal bool PlainText
        {
            // True only when there are no runs and the text is non-empty. An item with neither
            // runs nor text is treated as not plain and adds nothing to a cell.
            get { return _runs.Count == 0 && !string.IsNullOrEmpty(_text); }
        }
        internal string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Every Text child overwrites the previous one, so the last wins. Run children are
        /// appended in document order.
        /// </summary>
        internal static VED Create(DocumentFormat.OpenXml.Spreadsheet.SharedStringItem sharedItem, FPC dFontTable)
        {
            VED sedResult = new VED();
            foreach (var item in sharedItem.Elements())
            {
                var text = item as DocumentFormat.OpenXml.Spreadsheet.Text;
                if (text != null)
                {
                    sedResult._text = text.Text;
                }
                var run = item as DocumentFormat.OpenXml.Spreadsheet.Run;
                if (run != null)
                {
                    sedResult.Runs.Add(run);
                }
            }
            return sedResult;
        }

        /// <summary>
        /// Does nothing when dFontTable is null. Plain text is written with the cell's own style.
        /// </summary>
        internal void AddTextToCell(BZC cell, FPC dFontTable)
        {
            if (dFontTable != null)
            {
                if (this.PlainText)
                {
                    if (Text != null)
                    {
                        BAD hres = BAD.EE(cell, Text, cell.Style);
                        cell.XE(hres);
                    }
                }
                else
                {
                    foreach (var item in Runs)
                    {
                        // A run starts with the cell style and switches to the style built by
                        // BAD.DF only when it has run properties. Runs without text are skipped.
                        CYC runStyle = cell.Style;
                        if (item.RunProperties != null)
                        {
                            runStyle = BAD.DF(item, dFontTable);
                        }
                        if (item.Text != null && item.Text.Text != null)
                        {
                            if (item.Text.Text != null)
                            {
                                BAD hres = BAD.EE(cell, item.Text.Text, runStyle);
                                cell.XE(hres);
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion
}
