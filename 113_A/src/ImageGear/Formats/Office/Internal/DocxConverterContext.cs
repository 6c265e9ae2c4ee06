/*
 * Holds the changing state used while converting a Word document: the current run and paragraph
 * element lists, style ids, and layout defaults. Each getter of the two element lists returns a
 * fresh Copy, so callers can change what they get without touching the stored list. The setters
 * store the reference they are given. Layout values are set in the constructor and have private
 * setters, and ResetStyleIds clears only the style state.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office.Internal
{
    internal class DocxConverterContext
    {
        private RunElementList runElements;
        private RunElementList paragraphElements;

        public RunElementList RunElements
        {
            // Every read makes a new copy. A stored null is returned as null, with no copy made.
            get { return runElements == null ? null : runElements.Copy(); }
            set { runElements = value; }
        }
        public string RunStyleId { get; set; }
        public RunElementList ParagraphElements
        {
            get { return paragraphElements == null ? null : paragraphElements.Copy(); }
            set { paragraphElements = value; }
        }
        public string ParagraphStyleId { get; set; }
        public string NumberingStyleId { get; set; }
        public string TableStyleId { get; set; }
        public System.Windows.TextAlignment Justification { get; private set; }
        public System.Windows.FlowDirection FlowDirection { get; private set; }
        public System.Windows.BaselineAlignment BaselineAlignment { get; private set; }
        public LineSpacingRuleValues LineSpacingRule { get; private set; }
        public System.Windows.Size PageSize { get; private set; }
        public double TabStopSize { get; private set; }
        public EnumValue<TableVerticalAlignmentValues> TableCellAlignment { get; private set; }
        public double HeaderOpacity { get; private set; }
        public double FooterOpacity { get; private set; }

        public DocxConverterContext()
        {
            // All style ids start as null, meaning no style has been applied yet.
            this.RunStyleId = null;
            this.ParagraphStyleId = null;
            this.NumberingStyleId = null;
            this.TableStyleId = null;
            this.Justification = System.Windows.TextAlignment.Left;
            this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            this.BaselineAlignment = System.Windows.BaselineAlignment.Baseline;
            this.LineSpacingRule = LineSpacingRuleValues.Auto;
            this.PageSize = new System.Windows.Size(816, 1056);
            // The tab stop default is 36 scaled by DocxConverter.PPY.
            this.TabStopSize = 36 * DocxConverter.PPY;
            this.TableCellAlignment = TableVerticalAlignmentValues.Top;
            // Headers and footers both default to half opacity.
            this.HeaderOpacity = 0.5;
            this.FooterOpacity = 0.5;
        }

        /// <summary>
        /// Only run, paragraph, numbering and table style state is cleared. Layout values such as
        /// PageSize and Justification are kept.
        /// </summary>
        public void ResetStyleIds()
        {
            RunElements = null;
            RunStyleId = null;
            ParagraphElements = null;
            ParagraphStyleId = null;
            NumberingStyleId = null;
            TableStyleId = null;
        }
    }
}
