using System;
using Drarivan.ImageGearOfficeSdk;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Collections.Generic;
using LineSpacingRuleValues = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues;
using VerticalTextAlignmentValues = DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues;

namespace ImageGear.Formats.Office
{
    // Lays out text blocks using WPF text formatting
    internal class ORC : IDisposable
    {
        /// <summary>
        /// The ExcelCore passed to the constructor; layout reads its Defaults (justification, flow
        /// direction, vertical alignment, page size) and calls its AB method to get the flow
        /// direction for a style.
        /// </summary>
        ExcelCore file;
        /// <summary>
        /// Text source shared by H, FormatMemo and I, each of which sets its C to the element being
        /// laid out before the first FormatLine call, so this object carries state from one call to
        /// the next.
        /// </summary>
        ABD documentSource;
        /// <summary>
        /// Text source used only by J, whose Content is replaced with the run being measured on
        /// every call.
        /// </summary>
        CellTextSource emptyInlineSource;
        /// <summary>
        /// Formatter for block layout; it is null until InitializeTextFormatters runs and null
        /// again after Dispose.
        /// </summary>
        TextFormatter _textFormatter;
        /// <summary>
        /// Second formatter, used only by J when it measures a single string or run.
        /// </summary>
        TextFormatter _dateFormatter;

        /// <summary>
        /// Constructor
        /// </summary>
        public ORC(ExcelCore file)
        {
            this.file = file;
            this.documentSource = new ABD(file);
            this.emptyInlineSource = new CellTextSource(file);
        }

        public void InitializeTextFormatters()
        {
            // Creates one formatter for block layout and one for the single-run measuring done in
            // J.
            _textFormatter = TextFormatter.Create();
            _dateFormatter = TextFormatter.Create();
        }

        public void Dispose()
        {
            // Only _textFormatter is tested because InitializeTextFormatters sets both together;
            // nulling both makes a second Dispose call do nothing.
            if (_textFormatter != null)
            {
                _textFormatter.Dispose();
                _dateFormatter.Dispose();

                _textFormatter = null;
                _dateFormatter = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Scans the spans of a formatted line for underline data and for the run bounds of the
        /// first plain-baseline run. The run whose em size times the absolute underline position is
        /// largest decides both underline outputs. textBounds is filled only from an
        /// ExcelCharacters run with BaselineAlignment.Baseline that reports TextRunBounds, and
        /// stays null otherwise; H, FormatMemo and J use it to place super- and subscript runs.
        /// </summary>
        private static void GetBaseline(IList<TextSpan<TextRun>> runSpans, TextLine line, out double underlinePosition, out double underlineThickness, out TextRunBounds textBounds)
        {
            // Default thickness when no run has a nonzero underline position.
            underlineThickness = 1;
            textBounds = null;
            // Starts below any real value, so the first nonzero candidate always wins.
            double _mostSignificantUnderline = double.NegativeInfinity;
            foreach (TextSpan<TextRun> runSpan in runSpans)
            {
                // A span without text properties adds neither underline data nor bounds.
                if (runSpan.Value.Properties == null) continue;

                // Example: a 12 unit font with underline position -0.1 gives 1.2, and a 20 unit
                // font with the same position gives 2.0. The second wins, and the thickness
                // becomes 20 times that typeface's UnderlineThickness.
                double u = runSpan.Value.Properties.FontRenderingEmSize * Math.Abs(runSpan.Value.Properties.Typeface.UnderlinePosition);

                if (u != 0)
                {
                    if (u > _mostSignificantUnderline)
                    {
                        _mostSignificantUnderline = u;
                        underlineThickness = runSpan.Value.Properties.FontRenderingEmSize * runSpan.Value.Properties.Typeface.UnderlineThickness;
                    }
                }

                // Once bounds are found, later spans still update the underline values but are not
                // searched for bounds again.
                if (textBounds != null) continue;
                ExcelCharacters subspan = runSpan.Value as ExcelCharacters;
                if (subspan == null) continue;
                if (subspan.Properties.BaselineAlignment != BaselineAlignment.Baseline) continue;

                // find baselinebounds from line
                IList<TextBounds> boundsX = line.GetTextBounds(subspan.Run.Position, runSpan.Length);
                // When the first bounds entry has no run-level bounds, textBounds stays null and
                // the next qualifying span is tried.
                if (boundsX[0].TextRunBounds != null)
                    textBounds = boundsX[0].TextRunBounds[0];
            }


            // Zero when every span had a zero underline position or no properties.
            underlinePosition = _mostSignificantUnderline != double.NegativeInfinity ? _mostSignificantUnderline : 0;
        }

        /// <summary>
        /// Lays out a GWC block: it measures all lines first, shifts the vertical pen by the
        /// block's vertical alignment, and then gives each run and inline shape its position. Lines
        /// are kept in a list until the second loop, where each one is disposed after its spans are
        /// placed. When a shape is positioned for the first time, that same line is walked again.
        /// </summary>
        public void H(OPC block)
        {
            // The cast throws InvalidCastException for any OPC that is not a GWC.
            GWC element = (GWC)block;
            LPC style = element.Style;
            FlowDirection flow = this.file.AB(style);

            // The usable width loses NRC.AB on each side. With H at 100 and NRC.AB at 2 it is 96,
            // and the pen start below is moved in by NRC.AB to match.
            double width = element.BoundingBox.H - NRC.AB * 2;
            double height = element.BoundingBox.I;

            bool isLeftToRight = flow == FlowDirection.LeftToRight;

            // RH is the end index for the formatting loop; zero sends the block down the
            // empty-text path.
            int count = element.RH;

            ZAD indents = null;

            // Empty block: no line is formatted. The first line's metrics come from measuring
            // WLD.B(8257) with the block's style, and only the bounding box is adjusted for
            // indents before returning.
            if (count == 0)
            {
                if (style != null)
                {
                    // indents stays null unless V assigns it through the ref parameter.
                    bool hasIndentation = style.V<ZAD>(GWC.KB, ref indents);

                    XFD stickJustify = style.U(PPC.K);

                    // S is called only when the GWC.WC entry is direct formatting and the PPC.K
                    // entry is not.
                    if (stickJustify != null)
                    {
                        XFD indicator = style.U(GWC.WC) as XFD;

                        if (indicator != null && indicator.IsDirectFormatting)
                        {
                            if (!(stickJustify as XFD).IsDirectFormatting)
                            {
                                //overwrite conflicting text alignement for better sticking
                                style.S(stickJustify, false);
                            }
                        }
                    }
                }

                // J's result gives the empty block a first-line height; its Start is set further
                // down, once the indents have moved the box.
                element.FirstLineMetrics = J(null, WLD.B(8257), style);

                // Indentation: flow direction, margin mode does not matter

                if (indents != null)
                {
                    // Example, left to right: with F at 50, H at 200, a left indent of 20 and a
                    // right indent of 10, the width becomes 170 and F becomes 70, so Start below
                    // is 70. Right to left, the left indent only narrows the box, the right indent
                    // moves F to 40, and Start becomes 40 + 170 = 210.
                    if (indents.Left != null)
                    {
                        // assume extra space

                        width -= indents.Left.Value;
                        element.BoundingBox.H = width;

                        // step next position

                        if (isLeftToRight)
                            element.BoundingBox.F += indents.Left.Value;
                    }

                    if (indents.Right != null)
                    {
                        // assume extra space

                        width -= indents.Right.Value;
                        element.BoundingBox.H = width;

                        // step next position

                        if (! isLeftToRight)
                            element.BoundingBox.F -= indents.Right.Value;
                    }
                }

                // Start is the leading edge of the line: the left side for left-to-right text and
                // the right side otherwise.
                element.FirstLineMetrics.Start = isLeftToRight ? element.BoundingBox.F : element.BoundingBox.F + width;
                // An empty block has a single line, so its last line is as tall as its first.
                element.LastLineHeight = element.FirstLineMetrics.Height;

                return;
            }

            // Document defaults are used unless the style supplies its own values below.
            TextAlignment justification = this.file.Defaults.Justification;
            // The default is cast to the spreadsheet vertical alignment enum, which is the type
            // the style lookup and the switch further down use.
            DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues verticalAlignment = (DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues)this.file.Defaults.VerticalAlignment;
            TextWrapping wrapping = TextWrapping.NoWrap;
            uint padding = 0;
            double lineSpacingMultiplier = 0;

            // The horizontal pen starts on the leading side: NRC.AB in from the left edge, or
            // NRC.AB plus the usable width for right-to-left text.
            double currentPenInPage = isLeftToRight ? element.BoundingBox.F + NRC.AB : element.BoundingBox.F + NRC.AB + width;
            // The vertical pen starts at the top of the block and moves down by each line height.
            double currentPenInBlock = element.BoundingBox.G;

            if (style != null)
            {
                bool hasJustification = style.V<TextAlignment>(GWC.QC, ref justification);
                bool hasVerticalAlignment = style.V<DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues>(GWC.PC, ref verticalAlignment);
                bool hasIndentation = style.V<ZAD>(GWC.KB, ref indents);
                bool hasLineSpacing = style.V<double>(GWC.TC, ref lineSpacingMultiplier);

                bool hasWrapping = style.V<TextWrapping>(GWC.XC, ref wrapping);
                bool hasPadding = style.V<uint>(NRC.KB, ref padding);
            }

            if (justification == TextAlignment.Justify)
            {
                // Workaround WPF stops formatting text line at the first space
                // preceding the longest one but does not if wrapping is explicitly set.

                if (wrapping == TextWrapping.NoWrap)
                    wrapping = TextWrapping.Wrap;
            }

            // First-line indent; it is handed to the paragraph properties, which reset it to zero
            // after the first line.
            double idx = 0;

            if (indents != null)
            {
                // A left indent narrows the block. In left-to-right text it also moves the pen and
                // the box's F, so that runs and the clip test below start at the indented edge.
                if (indents.Left != null)
                {
                    // assume extra space

                    width -= indents.Left.Value;
                    element.BoundingBox.H = width;

                    // step next position

                    if (isLeftToRight)
                    {
                        currentPenInPage += indents.Left.Value;
                        element.BoundingBox.F = currentPenInPage;
                    }
                }

                // In right-to-left text the right indent is the leading side, so only the pen
                // moves; the box's F is left as it is.
                if (indents.Right != null)
                {
                    // assume extra space

                    width -= indents.Right.Value;
                    element.BoundingBox.H = width;

                    // step next position

                    if (!isLeftToRight)
                        currentPenInPage -= indents.Right.Value;
                }

                if (indents.FirstLine != null)
                {
                    idx = indents.FirstLine.Value;

                    // A negative first-line indent (a hanging indent) widens the box and, in
                    // left-to-right text, moves F left by the same amount. Example: with idx at
                    // -15, H grows by 15 and F falls by 15. The local width used for formatting is
                    // not changed.
                    if (idx < 0)
                    {
                        // can extend

                        element.BoundingBox.H -= idx;

                        // step next position

                        if (isLeftToRight)
                            element.BoundingBox.F += idx;
                    }
                }
            }

            // The padding count is turned into a run of that many WLD.B(1303) strings, measured
            // with the block style. Its width shifts the pen for left or right alignment and is
            // taken off the width available for wrapping.
            if (padding > 0)
            {
                // Compensating padding of space characters

                string spacer = string.Empty;

                for (int t = 0; t < padding; t++)
                    spacer += WLD.B(1303);

                LineMetrics fmt = this.J(null, spacer, style);

                // Centered and justified text keep the pen where it is; only the width shrinks.
                if (justification == TextAlignment.Left)
                    currentPenInPage += fmt.WidthIncludingTrailingWhitespace;
                else if (justification == TextAlignment.Right)
                    currentPenInPage -= fmt.WidthIncludingTrailingWhitespace;

                // Example: with the spacer measuring 18 and a width of 100, the width becomes 82
                // and left-aligned text starts 18 further right. With a width of 15 the width is
                // set to 1 instead of going to zero or below.
                if (width <= fmt.WidthIncludingTrailingWhitespace)
                    width = 1; // 1 pixel will be enough in most cases
                else
                    width -= fmt.WidthIncludingTrailingWhitespace;
            }

            List<TextLine> lines = new List<TextLine>();

            // A fixed multiplier of 1.1 replaces any value read from the style above, so every
            // line goes through the measuring pass below.
            lineSpacingMultiplier = 1.1;

            bool isFirstLine = true, hasLinesPlotted = false;

            int i = 0;
            TextLineBreak prevLineBreak = null;
            // The source must point at this element before the first FormatLine call, because the
            // formatter pulls its runs from it.
            this.documentSource.C = element;

            // One properties object is reused and changed for every line: its line height is reset
            // each time, and its first-line flag and indent are cleared once.
            SimpleTextParagraphProperties properties = new SimpleTextParagraphProperties(
                flow, justification, isFirstLine, false,
                new QUC(null, this.file),
                wrapping,
                lineSpacingMultiplier, idx, 0
            );

            // Each pass formats one line starting at character index i and advances i by the
            // line's Length. The previous line's break is passed on so that WPF continues the
            // paragraph correctly.
            while (i < count)
            {
                // Resetting to 0 lets the measuring pass report the line's natural height instead
                // of the height set for the previous line.
                properties.SetLineHeight(0);

                //
                // pre-process line before formatting
                //
                if (lineSpacingMultiplier != 1)
                {
                    // Example: a line that measures 20 high is formatted again with its height
                    // fixed at 20 × 1.1 = 22. The measuring line is disposed at once.
                    using (TextLine adjustment = _textFormatter.FormatLine(this.documentSource, i, width, properties, prevLineBreak))
                        properties.SetLineHeight(adjustment.Height * lineSpacingMultiplier);
                }

                // Only the first line of the paragraph uses the first-line indent, so from the
                // second line on the flag is cleared and the indent set to 0.
                if (!isFirstLine)
                {
                    if (properties.FirstLineInParagraph)
                    {
                        properties.SetFirstLineInParagraph(false);

                        // Indentation: flow direction, margin mode

                        properties.SetIndent(0);
                    }
                }

                //
                // format line
                //
                TextLine line = _textFormatter.FormatLine(this.documentSource, i, width, properties, prevLineBreak);
                // Lines are kept undisposed until the positioning loop below has read their
                // bounds.
                lines.Add(line);
                i += line.Length;
                prevLineBreak = line.GetTextLineBreak();
                isFirstLine = false;
            }

            // The total height of all lines decides the vertical alignment offset and whether GB
            // is called on the style.
            if (lines.Count > 0)
            {
                double totalLinesHeight = 0;

                foreach (TextLine line in lines)
                    totalLinesHeight += line.Height;

                // Example: a block 60 high holding 40 of lines moves the pen down 10 for Center
                // and 20 for Bottom. Top and any other value leave it at the block's top.
                switch (verticalAlignment)
                {
                    case DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Center: currentPenInBlock += (height / 2) - (totalLinesHeight / 2); break;
                    case DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Bottom: currentPenInBlock += height - totalLinesHeight; break;
                }

                // GB is called on the element's style when the lines are taller than the block.
                if (totalLinesHeight > height)
                    element.Style.GB();
            }

            // Places the spans of every line. t is decremented when a shape is positioned, so the
            // same TextLine is walked a second time.
            for (int t = 0; t < lines.Count; t++)
            {
                TextLine line = lines[t];

                double _lineHt = line.Height;

                isFirstLine = t == 0;

                // Cleared on every walk; only the shape-positioning branch sets it.
                hasLinesPlotted = false;

                #region Metrics
                double baseline = line.Baseline;
                double underlinePosition, underlineThickness;
                TextRunBounds fontBaselineProperties;

                IList<TextSpan<TextRun>> runSpans = line.GetTextRunSpans();

                // Underline data and plain-baseline run bounds are found once per line and shared
                // by all of its spans.
                GetBaseline(runSpans, line, out underlinePosition, out underlineThickness, out fontBaselineProperties);

                #endregion

                foreach (System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.TextRun> span in runSpans)
                {
                    // Text runs: position, bounding box and metrics are computed once, and the
                    // IsFormatted flag makes later walks skip the run.
                    if (span.Value is ExcelCharacters)
                    {
                        ExcelCharacters subspan = span.Value as ExcelCharacters;

                        if (subspan.Run.IsFormatted == false)
                        {
                            // leftIndent is the distance from the line start to the run's first
                            // character, measured from the leading side.
                            double leftIndent = line.GetDistanceFromCharacterHit(new CharacterHit(subspan.Run.Position, 0));

                            // With right alignment, trailing padding spaces are outside Width but
                            // inside WidthIncludingTrailingWhitespace. Example: at 80 and 70 the
                            // run moves 10 to the left.
                            if (justification == TextAlignment.Right)
                            {
                                // Include padding spaces for calculus

                                if (line.WidthIncludingTrailingWhitespace > line.Width)
                                    leftIndent -= line.WidthIncludingTrailingWhitespace - line.Width;
                            }

                            // A span can give more than one bounds entry; the text rectangles and
                            // the run rectangles are each united into one.
                            IList<TextBounds> boundsX = line.GetTextBounds(subspan.Run.Position, span.Length);

                            Rect boundsX2;
                            UnionTextBounds(boundsX, out boundsX2);

                            Rect brB;
                            UnionTextRunBounds(boundsX, boundsX2, out brB);

                            if (justification == TextAlignment.Justify)
                            {
                                // When MI is true, each character of the run gets its own
                                // position, so justified spacing inside the run is kept.
                                if (subspan.Run.MI())
                                {
                                    // Example: a run with 10 Content items covering a 6-character
                                    // span calls NI(6, 4) before the positions are assigned.
                                    if (subspan.Run.Content.Count > span.Length)
                                        subspan.Run.NI(span.Length, subspan.Run.Content.Count - span.Length);

                                    // Right to left, the box starts at the pen minus the distance
                                    // minus the run width. With the pen at 200, a distance of 30
                                    // and a width of 50, the run covers 120 to 170.
                                    subspan.Run.BoundingBox.F = isLeftToRight ? currentPenInPage + leftIndent : currentPenInPage - leftIndent - boundsX2.Width;

                                    for (int b = 0; b < subspan.Run.Content.Count; b++)
                                    {
                                        // Left to right, each character's VD is the pen plus its
                                        // own character-hit distance. Right to left, that
                                        // character's width is also taken off, so VD is its left
                                        // edge.
                                        if (isLeftToRight)
                                            subspan.Run.Content[b].VD = currentPenInPage +
                                            line.GetDistanceFromCharacterHit(new CharacterHit(subspan.Run.Position + b, 0));
                                        else
                                        {
                                            IList<TextBounds> unitBounds = line.GetTextBounds(subspan.Run.Position + b, 1);
                                            subspan.Run.Content[b].VD = currentPenInPage - line.GetDistanceFromCharacterHit(new CharacterHit(subspan.Run.Position + b, 0))
                                             - unitBounds[0].Rectangle.Width;
                                        }

                                        // Every character sits on the same baseline: the line's
                                        // top in the block plus the line's Baseline.
                                        subspan.Run.Content[b].WD = currentPenInBlock + baseline;
                                    }
                                }
                                else
                                {
                                    subspan.Run.VD = subspan.Run.BoundingBox.F = isLeftToRight ? currentPenInPage + leftIndent : currentPenInPage - leftIndent - boundsX2.Width;
                                }
                            }
                            else
                                subspan.Run.VD = subspan.Run.BoundingBox.F = isLeftToRight ? currentPenInPage + leftIndent : currentPenInPage - leftIndent - boundsX2.Width;

                            // Y is the top of the line in the block plus the line's baseline, so
                            // runs in one line share a baseline.
                            subspan.Run.WD = subspan.Run.BoundingBox.G = currentPenInBlock + baseline;
                            subspan.Run.BoundingBox.H = boundsX2.Width;

                            // For super/subscript layouts, adjust the height because the text does not fill the whole line height
                            if (subspan.Properties.BaselineAlignment != BaselineAlignment.Baseline)
                            {
                                // When the line has no plain-baseline run bounds, a negative Y on
                                // a superscript is made positive. Otherwise the shifted run takes
                                // the Y and Height of the plain run's rectangle.
                                if (fontBaselineProperties == null)
                                {
                                    // Tweak: minus value would prevent correct vertical placement using Metrics.Baseline and Metrics.Ascent.

                                    if (subspan.Properties.BaselineAlignment == BaselineAlignment.Superscript)
                                        brB.Y = Math.Abs(brB.Y);
                                }
                                else
                                {
                                    Rect brbX = fontBaselineProperties.Rectangle;
                                    brB.Y = brbX.Y;
                                    brB.Height = fontBaselineProperties.Rectangle.Height;
                                }
                            }

                            // FirstLineMetrics is only filled while it is still null; its start is
                            // the leading edge of the first run placed on the first line.
                            if (isFirstLine && element.FirstLineMetrics == null)
                            {
                                element.FirstLineMetrics = new LineMetrics(line, _lineHt, isLeftToRight ? currentPenInPage + leftIndent : currentPenInPage - leftIndent);
                            }

                            subspan.Run.BoundingBox.I = brB.Height;

                            // YID receives the line baseline and the top of the run rectangle,
                            // after any super- or subscript adjustment above.
                            subspan.Run.Metrics = new YID(baseline, brB.Top, underlinePosition, underlineThickness, line, subspan.Properties);

                            subspan.Run.YD();
                            subspan.Run.IsFormatted = true;

                            // Edges are rounded before comparing. Example: a block from F 10 with
                            // width 100 ends at 110; a run at 105 that is 10 wide ends at 115, so
                            // GB is called.
                            if (Math.Round(subspan.Run.BoundingBox.F) < Math.Round(element.BoundingBox.F) || Math.Round(subspan.Run.BoundingBox.F + subspan.Run.BoundingBox.H) > Math.Round(element.BoundingBox.F + element.BoundingBox.H))
                            {
                                element.Style.GB();
                            }
                        }
                    }
                    else
                        if ((span.Value as XID) is XID)
                        {
                            // Inline shapes: on the first walk the shape is positioned and the
                            // line is walked again; on the next walk its metrics are set.
                            XID custom = span.Value as XID;

                            if (custom.Inline.IsFormatted == false)
                            {
                                if (!custom.IsPositioned)
                                {
                                    double indent = line.GetDistanceFromCharacterHit(new CharacterHit(custom.Inline.Position, 0));
                                    hasLinesPlotted = false;
                                    // realX is the shape's page X; right to left it lies at the
                                    // character distance back from the pen.
                                    double realX = isLeftToRight ? currentPenInPage + indent : currentPenInPage - indent;

                                    // The margin edge is taken from the bound element's SP.TN.O
                                    // box: its left edge for left-to-right text, its right edge
                                    // otherwise.
                                    double endOfMargin = isLeftToRight ? element.BindingElement.SP.TN.O.F : element.BindingElement.SP.TN.O.F + element.BindingElement.SP.TN.O.H;
                                    // width1 is the room left on the line after the shape's start.
                                    // Example: with the pen at 10, a width of 200 and realX at 60,
                                    // it is 150; right to left, with the pen at 210 and realX at
                                    // 160, it is 200 - 50 = 150.
                                    double width1 = isLeftToRight ? currentPenInPage + width - realX : width - (currentPenInPage - realX);

                                    custom.Inline.CE(realX, currentPenInBlock, baseline, endOfMargin, width1, flow, this.file);

                                    custom.IsPositioned = true;

                                    // Repeat current line to wrap text behind the dynamically positioned shape if necessary
                                    hasLinesPlotted = true;
                                    // Leaving the span loop here skips the rest of this walk.
                                    // Spans before the shape are already flagged as formatted, so
                                    // the repeated walk passes over them.
                                    break;
                                }

                                // When IE is set, the line advance is capped at the line's
                                // TextHeight.
                                if (custom.Inline.IE)
                                {
                                    if (_lineHt > line.TextHeight)
                                        _lineHt = line.TextHeight;
                                }

                                if (isFirstLine && element.FirstLineMetrics == null)
                                {
                                    element.FirstLineMetrics = new LineMetrics(line, _lineHt, isLeftToRight ? custom.Inline.BoundingBox.F : custom.Inline.BoundingBox.F + custom.Inline.BoundingBox.H);
                                }

                                // Shape metrics use a baseline of 0 and the current top of the
                                // line in the block, not a text baseline.
                                custom.Inline.Metrics = new YID(0, currentPenInBlock, underlinePosition, underlineThickness, line, custom.Properties);
                                custom.Inline.YD();
                                custom.Inline.IsFormatted = true;
                            }
                        }
                }

                // The same TextLine object is reused, not formatted again, and the line is not
                // disposed until the walk finishes without repeating.
                if (hasLinesPlotted)
                {
                    t--; // plot the same line again
                    continue;
                }

                // The pen moves down by the line height, which may have been capped to TextHeight
                // for a shape.
                currentPenInBlock += _lineHt;

                element.LastLineHeight = _lineHt;

                line.Dispose();
            }
        }

        /// <summary>
        /// Lays out a GWC block like H, but wraps within the full box width. It follows a line
        /// spacing rule (AtLeast or Auto), sets the baseline from the vertical text alignment, and
        /// grows the box height line by line. Lines are formatted and placed in a single loop.
        /// After a shape is positioned, the same start index is formatted again, and any runs
        /// inserted for shapes are passed to VH once the loop ends.
        /// </summary>
        public void FormatMemo(GWC element)
        {
            LPC style = element.Style;
            FlowDirection flow = this.file.AB(style);

            double width = element.BoundingBox.H;
            bool isLeftToRight = flow == FlowDirection.LeftToRight;

            int count = element.RH;

            ZAD indents = null;

            // Empty block: same handling as in H, but the box height is set as well.
            if (count == 0)
            {
                if (style != null)
                {
                    bool hasIndentation = style.V<ZAD>(GWC.KB, ref indents);

                    //For some files there direct style is replacing style (for empty text)
                    XFD stickJustify = style.U(PPC.K);

                    if (stickJustify != null)
                    {
                        XFD indicator = style.U(GWC.WC) as XFD;

                        // S is called only when the GWC.WC entry is direct formatting and the
                        // PPC.K entry is not.
                        if (indicator != null)
                        {
                            if (indicator.IsDirectFormatting)
                            {
                                if (!(stickJustify as XFD).IsDirectFormatting)
                                {
                                    //overwrite conflicting text alignement for better sticking
                                    style.S(stickJustify, false);
                                }
                            }
                        }
                    }
                }

                element.FirstLineMetrics = J(null, WLD.B(8257), style);

                // Indentation: flow direction, margin mode does not matter

                if (indents != null)
                {
                    if (indents.Left != null)
                    {
                        // assume extra space

                        width -= indents.Left.Value;
                        element.BoundingBox.H = width;

                        // step next position

                        if (isLeftToRight)
                            element.BoundingBox.F += indents.Left.Value;
                    }

                    if (indents.Right != null)
                    {
                        // assume extra space

                        width -= indents.Right.Value;
                        element.BoundingBox.H = width;

                        // step next position

                        if (!isLeftToRight)
                            element.BoundingBox.F -= indents.Right.Value;
                    }
                }

                element.FirstLineMetrics.Start = isLeftToRight ? element.BoundingBox.F : element.BoundingBox.F + width;
                // For an empty block the box height and the last line height both equal the
                // measured first-line height.
                element.LastLineHeight = element.BoundingBox.I = element.FirstLineMetrics.Height;

                return;
            }

            TextAlignment justification = this.file.Defaults.Justification;
            // Auto with a value of 0 leaves line heights untouched in the loop below.
            LineSpacingRuleValues lineSpacingRule = LineSpacingRuleValues.Auto;
            // Baseline selects the default case of the baseline switch, which uses the line's own
            // Baseline.
            VerticalTextAlignmentValues verticalAlignment = VerticalTextAlignmentValues.Baseline;
            double lineSpacingMultiplier = 0;

            // No NRC.AB inset here: the pen starts right at the box edge.
            double currentPenInPage = isLeftToRight ? element.BoundingBox.F : element.BoundingBox.F + width;
            double currentPenInBlock = element.BoundingBox.G;

            if (style != null)
            {
                bool hasJustification = style.V<TextAlignment>(GWC.QC, ref justification);

                bool hasLineSpacingRule = style.V<LineSpacingRuleValues>(GWC.UC, ref lineSpacingRule);
                bool hasVerticalAlignment = style.V<VerticalTextAlignmentValues>(GWC.PC, ref verticalAlignment);

                bool hasIndentation = style.V<ZAD>(GWC.KB, ref indents);


                // For the Auto rule the value read here is a multiple; for AtLeast it is a minimum
                // height.
                bool hasLineSpacing = style.V<double>(GWC.TC, ref lineSpacingMultiplier);
            }

            double idx = 0;

            if (indents != null)
            {
                if (indents.Left != null)
                {
                    // assume extra space

                    width -= indents.Left.Value;
                    element.BoundingBox.H = width;

                    // step next position

                    if (isLeftToRight)
                    {
                        currentPenInPage += indents.Left.Value;
                        element.BoundingBox.F = currentPenInPage;
                    }
                }

                if (indents.Right != null)
                {
                    // assume extra space

                    width -= indents.Right.Value;
                    element.BoundingBox.H = width;

                    // step next position

                    if (!isLeftToRight)
                        currentPenInPage -= indents.Right.Value;
                }

                if (indents.FirstLine != null)
                {
                    idx = indents.FirstLine.Value;

                    // Unlike H, a hanging indent also widens the local formatting width. Example:
                    // with a width of 170 and idx at -15, lines are formatted 185 wide and F moves
                    // 15 left in left-to-right text.
                    if (idx < 0)
                    {
                        // can extend

                        // assume extra space

                        width -= idx;
                        element.BoundingBox.H = width;

                        // step next position

                        if (isLeftToRight)
                            element.BoundingBox.F += idx;
                    }
                }
            }


            bool isFirstLine = true, hasLinesPlotted = false;

            int i = 0;
            System.Windows.Media.TextFormatting.TextLineBreak prevLineBreak = null;

            // Declared outside the loop and overwritten for every run by UnionTextRunBounds.
            System.Windows.Rect brB;


            // Runs inserted before shapes during layout are collected here and passed to VH after
            // the loop.
            OZC marker = null;
            List<OZC> markers = null;

            this.documentSource.C = element;

            SimpleTextParagraphProperties properties = new SimpleTextParagraphProperties(
                flow, justification, isFirstLine, false,
                new QUC(null, this.file),
                TextWrapping.Wrap,
                lineSpacingMultiplier, idx, 0
            );

            while (i < count)
            {
                // When the spacing value is 0, neither the line height nor the measuring pass is
                // touched.
                if (lineSpacingMultiplier != 0)
                {
                    switch (lineSpacingRule)
                    {
                        // Example: a line measuring 12 under a minimum of 14 is fixed at 14; a
                        // line measuring 16 keeps its height 0 and so its natural height.
                        case LineSpacingRuleValues.AtLeast:
                            {
                                // assume point measurements

                                properties.SetLineHeight(0);

                                using (TextLine formatLine = _textFormatter.FormatLine(this.documentSource, i, width, properties, prevLineBreak))
                                {
                                    if (formatLine.Height < lineSpacingMultiplier)
                                        properties.SetLineHeight(lineSpacingMultiplier);
                                }

                                break;
                            }

                        // Example: a value of 1.5 turns a line measuring 12 into 18. A value of
                        // exactly 1 skips the measuring pass.
                        case LineSpacingRuleValues.Auto:
                            {
                                // line spacing multiple

                                properties.SetLineHeight(0);

                                if (lineSpacingMultiplier != 1)
                                {
                                    using (TextLine formatLine = _textFormatter.FormatLine(this.documentSource, i, width, properties, prevLineBreak))
                                    {
                                        properties.SetLineHeight(formatLine.Height * lineSpacingMultiplier);
                                    }
                                }
                            }

                            // Rules other than AtLeast and Auto change nothing here.
                            break;
                    }
                }

                // The first-line flag and indent are cleared once, after the first line has been
                // fully placed.
                if (!isFirstLine)
                {
                    if (properties.FirstLineInParagraph)
                    {
                        properties.SetFirstLineInParagraph(false);

                        // Indentation: flow direction, margin mode

                        properties.SetIndent(0);
                    }
                }

                // A negative width left by the indents is clamped to 0 for the real format only;
                // the measuring passes above use the unclamped width.
                using (TextLine line = _textFormatter.FormatLine(this.documentSource, i, Math.Max(0, width), properties, prevLineBreak))
                {
                    double baseline;

                    switch (verticalAlignment)
                    {
                        case VerticalTextAlignmentValues.Top:
                            baseline = line.TextHeight; break;

                        case VerticalTextAlignmentValues.Center:
                            baseline = line.Height / 2; break;

                        case VerticalTextAlignmentValues.Bottom:
                            baseline = line.Height; break;

                        default:
                            baseline = line.Baseline; break;
                    }

                    hasLinesPlotted = false;

                    // Line advance, possibly capped below for a shape.
                    double _lineHt = line.Height;

                    #region Metrics
                    double underlinePosition, underlineThickness;
                    TextRunBounds fontBaselineProperties;

                    IList<TextSpan<TextRun>> runSpans = line.GetTextRunSpans();

                    GetBaseline(runSpans, line, out underlinePosition, out underlineThickness, out fontBaselineProperties);
                    #endregion

                    foreach (System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.TextRun> span in runSpans)
                    {
                        if (span.Value is ExcelCharacters)
                        {
                            ExcelCharacters subspan = span.Value as ExcelCharacters;

                            if (subspan.Run.IsFormatted == false)
                            {
                                // Same placement as in H, but without the right-alignment padding
                                // correction.
                                var indent = line.GetDistanceFromCharacterHit(new CharacterHit(subspan.Run.Position, 0));

                                IList<TextBounds> boundsX = line.GetTextBounds(subspan.Run.Position, span.Length);

                                Rect boundsX2;
                                UnionTextBounds(boundsX, out boundsX2);
                                UnionTextRunBounds(boundsX, boundsX2, out brB);

                                if (justification == TextAlignment.Justify)
                                {
                                    if (subspan.Run.MI())
                                    {
                                        if (subspan.Run.Content.Count > span.Length)
                                            subspan.Run.NI(span.Length, subspan.Run.Content.Count - span.Length);

                                        subspan.Run.BoundingBox.F = isLeftToRight ? currentPenInPage + indent : currentPenInPage - indent - boundsX2.Width;

                                        for (int b = 0; b < subspan.Run.Content.Count; b++)
                                        {
                                            if (isLeftToRight)
                                                subspan.Run.Content[b].VD = currentPenInPage +
                                                line.GetDistanceFromCharacterHit(new CharacterHit(subspan.Run.Position + b, 0));
                                            else
                                            {
                                                IList<TextBounds> unitBounds = line.GetTextBounds(subspan.Run.Position + b, 1);
                                                subspan.Run.Content[b].VD = currentPenInPage - line.GetDistanceFromCharacterHit(new CharacterHit(subspan.Run.Position + b, 0))
                                                 - unitBounds[0].Rectangle.Width;
                                            }

                                            subspan.Run.Content[b].WD = currentPenInBlock + baseline;
                                        }
                                    }
                                    else
                                    {
                                        subspan.Run.VD = subspan.Run.BoundingBox.F = isLeftToRight ? currentPenInPage + indent : currentPenInPage - indent - boundsX2.Width;
                                    }
                                }
                                else
                                    subspan.Run.VD = subspan.Run.BoundingBox.F = isLeftToRight ? currentPenInPage + indent : currentPenInPage - indent - boundsX2.Width;

                                // Runs hang from the line top plus the baseline chosen by the
                                // vertical alignment switch.
                                subspan.Run.WD = subspan.Run.BoundingBox.G = currentPenInBlock + baseline;

                                subspan.Run.BoundingBox.H = boundsX2.Width;

                                // For super/subscript layouts, adjust the height because the text does not fill the whole line height
                                if (subspan.Properties.BaselineAlignment != BaselineAlignment.Baseline)
                                {
                                    // Same super- and subscript correction as in H, using this
                                    // line's plain-baseline bounds.
                                    if (fontBaselineProperties == null)
                                    {
                                        // minus value would prevent correct vertical placement using Metrics.Baseline and Metrics.Ascent.

                                        if (subspan.Properties.BaselineAlignment == BaselineAlignment.Superscript)
                                            brB.Y = Math.Abs(brB.Y);
                                    }
                                    else
                                    {
                                        Rect brbX = fontBaselineProperties.Rectangle;
                                        brB.Y = brbX.Y;
                                        brB.Height = fontBaselineProperties.Rectangle.Height;
                                    }
                                }

                                // The first run placed on the first line sets the start of
                                // FirstLineMetrics, unless it was already set.
                                if (isFirstLine && element.FirstLineMetrics == null)
                                    element.FirstLineMetrics = new LineMetrics(line, _lineHt, isLeftToRight ? currentPenInPage + indent : currentPenInPage - indent);

                                subspan.Run.BoundingBox.I = brB.Height;

                                subspan.Run.Metrics = new YID(baseline, brB.Top, underlinePosition, underlineThickness, line, subspan.Properties);

                                subspan.Run.YD();
                                subspan.Run.IsFormatted = true;
                            }
                        }
                        else
                            if ((span.Value as XID) is XID)
                            {
                                XID custom = span.Value as XID;

                                if (custom.Inline.IsFormatted == false)
                                {
                                    // A shape not yet positioned is placed with F, and the line is
                                    // then formatted again from the same index.
                                    if (!custom.IsPositioned)
                                    {
                                        bool hasFixedPosition = custom.Inline.HasFixedPosition;

                                        // A shape with a fixed position ignores its place in the
                                        // text: its X offset is 0 and its Y is the top of the
                                        // block, not the current line.
                                        double indent = hasFixedPosition ? 0 : line.GetDistanceFromCharacterHit(new CharacterHit(custom.Inline.Position, 0));

                                        double realX = isLeftToRight ? currentPenInPage + indent : currentPenInPage - indent;
                                        // Unlike H, the margin edge is the pen itself, or the pen
                                        // plus the width for right-to-left text.
                                        double endOfMargin = isLeftToRight ? currentPenInPage : currentPenInPage + width;
                                        double width1 = (isLeftToRight ? currentPenInPage + width - realX : width - (currentPenInPage - realX));
                                        custom.F(
                                            realX,
                                            hasFixedPosition ? element.BoundingBox.G : currentPenInBlock,
                                            baseline,
                                            endOfMargin, width1, flow, this.file);

                                        // Repeat current line to wrap text behind the dynamically positioned shape if necessary
                                        hasLinesPlotted = true;

                                        // When TextElementFlags.C is set on the shape, it is cleared, and a
                                        // space run is inserted before the last inline. count
                                        // grows by the run's length so that the new text gets
                                        // formatted. The run is handed to VH after formatting
                                        // (929).
                                        if (custom.Inline.TF(TextElementFlags.C))
                                        {
                                            custom.Inline.UF(TextElementFlags.C, false);

                                            element.XH(element.Inlines.Count - 1, marker = OZC.AG(element, WLD.B(1303), custom.Inline.Style));
                                            if (markers == null)
                                            {
                                                markers = new List<OZC>();
                                            }

                                            markers.Add(marker);

                                            count += marker.GE;

                                            // IsPositioned is not set on this path, so the next
                                            // formatting of the line calls F again with the flag
                                            // already cleared and then marks the shape as
                                            // positioned.
                                            break;
                                        }

                                        // Once positioned, the shape's metrics are set on the next
                                        // formatting of the line.
                                        custom.IsPositioned = true;
                                        break;
                                    }

                                    // When IE is set, the line advance is capped at TextHeight, as
                                    // in H.
                                    if (custom.Inline.IE)
                                    {
                                        if (_lineHt > line.TextHeight)
                                            _lineHt = line.TextHeight;
                                    }

                                    if (isFirstLine && element.FirstLineMetrics == null)
                                    {
                                        element.FirstLineMetrics = new LineMetrics(line, _lineHt, isLeftToRight ? custom.Inline.BoundingBox.F : custom.Inline.BoundingBox.F + custom.Inline.BoundingBox.H);
                                    }

                                    // Baseline 0 and the current top of the line in the block, as
                                    // in H.
                                    custom.Inline.Metrics = new YID(0, currentPenInBlock, underlinePosition, underlineThickness, line, custom.Properties);

                                    custom.Inline.YD();
                                    custom.Inline.IsFormatted = true;
                                }
                            }
                    }

                    // Skips the advance: i and prevLineBreak are kept, so the next pass formats
                    // the same text again after the shape has been placed. The using block still
                    // disposes this line.
                    if (hasLinesPlotted)
                        continue;

                    // For line wrapping, set the block height according to the used range
                    currentPenInBlock += _lineHt;
                    // The height is added to whatever value the box held before the call, so the
                    // box grows by each placed line.
                    element.BoundingBox.I += _lineHt;

                    element.LastLineHeight = _lineHt;

                    // i and the line break move forward only after a line has been placed without
                    // repeating.
                    i += line.Length;
                    prevLineBreak = line.GetTextLineBreak();

                    isFirstLine = false;
                }
            }

            // The inserted runs are passed to VH only after every line has been formatted.
            if (markers != null)
            {
                foreach (OZC item in markers)
                {
                    bool insertResult = element.VH(item);
                }
            }
        }


        /// <summary>
        /// Measures a block without placing anything and writes results only into the UPC fields
        /// that are not null, so callers ask for a value by giving it any non-null starting value.
        /// Minimum and maximum widths come from one call to FormatMinMaxParagraphWidth, and line
        /// heights come from formatting each line at the box width.
        /// </summary>
        public void I(GWC element, UPC metadata)
        {
            double fontSize = 0;
            int count = element.RH;

            // Empty block: both widths become 0, and every height asked for is the height J
            // measures for WLD.B(8257) in the block style.
            if (count == 0)
            {
                fontSize = this.J(null, WLD.B(8257), element.Style).Height;

                if (metadata.MinWidth != null)
                    metadata.MinWidth = 0;

                if (metadata.MaxWidth != null)
                    metadata.MaxWidth = 0;

                if (metadata.MaxLineHeight != null)
                    metadata.MaxLineHeight = fontSize;

                if (metadata.FirstLineHeight != null)
                    metadata.FirstLineHeight = fontSize;

                if (metadata.LastLineHeight != null)
                    metadata.LastLineHeight = fontSize;

               return;
            }

            var flowDirection = this.file.Defaults.FlowDirection;
            var justification = this.file.Defaults.Justification;
            var style = element.Style;

            if (style != null)
            {
                bool gotFlow = style.V<FlowDirection>(GWC.OC, ref flowDirection);
                bool gotAlignment = style.V<TextAlignment>(GWC.QC, ref justification);

                // Despite its name, fontSize holds the GWC.TC value and is used below as a line
                // spacing multiple, as in H and FormatMemo.
                bool custom = style.V<double>(GWC.TC, ref fontSize);
            }

            bool isFirstLine = true, hasMaxWidthCalculated = false;
            // The full box width is used, without the NRC.AB inset applied in H.
            double width = element.BoundingBox.H;

            int i = 0;
            TextLineBreak prevLineBreak = null;

            // The shared source must point at this element before formatting.
            this.documentSource.C = element; 

            SimpleTextParagraphProperties properties = new SimpleTextParagraphProperties(
                flowDirection, justification, isFirstLine, false,
                new QUC(null, this.file),
                TextWrapping.Wrap,
                fontSize, 0, 0
            );

            while (i < count)
            {
                properties.SetLineHeight(0);

                // Example: a value of 1.5 turns a line measuring 12 into 18. With no style value
                // it is 0, and the line height is set to 0 after the measuring pass.
                if (fontSize != 1)
                {
                    using (TextLine adjustment = _textFormatter.FormatLine(this.documentSource, i, width, properties, prevLineBreak))
                        properties.SetLineHeight(adjustment.Height * fontSize);
                }

                // Widths are computed at most once, on the first pass, and cover the whole
                // paragraph from index 0 whatever line is current.
                if (hasMaxWidthCalculated == false)
                {
                    if (metadata.MinWidth != null || metadata.MaxWidth != null)
                    {
                        hasMaxWidthCalculated = true;

                        MinMaxParagraphWidth minmaxwidth = _textFormatter.FormatMinMaxParagraphWidth(this.documentSource, 0, properties);

                        if (metadata.MinWidth != null)
                            metadata.MinWidth = minmaxwidth.MinWidth;

                        if (metadata.MaxWidth != null)
                            metadata.MaxWidth = minmaxwidth.MaxWidth;
                    }
                }

                // MaxLineHeight is only ever raised, so the caller's starting value works as a
                // floor. Example: starting at 10 with lines of 12, 15 and 13, it ends at 15.
                using (TextLine line = _textFormatter.FormatLine(this.documentSource, i, width, properties, prevLineBreak))
                {
                    // Line height
                    if(metadata.MaxLineHeight != null && line.Height > (double)metadata.MaxLineHeight && metadata.MaxLineHeight != null)
                          metadata.MaxLineHeight = line.Height;

                    // Overwritten on every line, so it ends up holding the height of the last line
                    // formatted.
                    if(metadata.LastLineHeight != null)
                        metadata.LastLineHeight = line.Height;

                    i += line.Length;
                    prevLineBreak = line.GetTextLineBreak();

                    if (isFirstLine)
                    {
                        if (metadata.FirstLineHeight != null)
                        {
                            metadata.FirstLineHeight = line.Height;

                            // When only the first-line height (and the widths, already done on
                            // this pass) was asked for, formatting stops after the first line.
                            if (metadata.LastLineHeight == null && metadata.MaxLineHeight == null)
                                break;
                        }

                        isFirstLine = false;
                    }
                }
            }
        }

        /// <summary>
        /// Measures text on one unwrapped line, page-wide, using _dateFormatter and
        /// emptyInlineSource, and returns the metrics of the last line formatted with Start at 0.
        /// Given an existing run, it also writes that run's width, height and metrics, taken from
        /// the first span that belongs to it. It returns null when the text is empty, because no
        /// line is formatted.
        /// </summary>
        public LineMetrics J(OZC text, string value, LPC style)
        {
            bool singleTextRun = true;

            // With no run, one is built from the string through OZC.AG with a null owner, and
            // singleTextRun is cleared so that only the returned metrics are produced.
            if (text == null)
            {
                text = OZC.AG((OIE)null, value, style);
                singleTextRun = false;
            }

            FlowDirection flow = this.file.Defaults.FlowDirection;
            TextAlignment align = this.file.Defaults.Justification;
            double metrics = 0;
            // The page width of the document defaults is the available width; together with
            // NoWrap, each pass usually measures the whole text.
            double width = this.file.Defaults.PageSize.Width;

            if (text.Style != null)
            {
                bool gotFlow = text.Style.V<FlowDirection>(GWC.OC, ref flow);
                bool hasAlign = text.Style.V<TextAlignment>(GWC.QC, ref align);

                bool hasMetrics = text.Style.V<double>(GWC.TC, ref metrics);
            }

            LineMetrics changedMetrics = null;

            int j = 0;
            TextLineBreak prevLine = null;

            // The source is pointed at the run to measure on each call, replacing the previous
            // one.
            this.emptyInlineSource.Content = text; // reset text

            SimpleTextParagraphProperties properties = new SimpleTextParagraphProperties(
                    flow, align, false, false,
                    new QUC(null, this.file),
                    TextWrapping.NoWrap,
                    metrics, 0, 0
                    );

            while (j < text.Text.Length)
            {
                using (TextLine line = _dateFormatter.FormatLine(this.emptyInlineSource, j, width, properties, prevLine))
                {
                    // Start is 0 here; callers such as H set it to the leading edge themselves.
                    changedMetrics = new LineMetrics(line, line.Height, 0);
                    j += line.Length;

                    if (singleTextRun)
                    {
                        // The run is measured as if it started at index 0 of this source.
                        text.Position = 0;

                        #region Metrics
                        double underlinePosition, underlineThickness;
                        TextRunBounds fontBaselineProperties;

                        IList<TextSpan<TextRun>> runSpans = line.GetTextRunSpans();

                        GetBaseline(runSpans, line, out underlinePosition, out underlineThickness, out fontBaselineProperties);
                        #endregion

                        foreach (System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.TextRun> span in runSpans)
                        {
                            if (span.Value is ExcelCharacters)
                            {
                                    ExcelCharacters subspan = span.Value as ExcelCharacters;

                                    // Spans are matched by reference, so only spans of the run
                                    // passed in are measured.
                                    if (subspan.Run == text)
                                    {
                                        IList<TextBounds> boundsX = line.GetTextBounds(subspan.Run.Position, span.Length);
                                        // This uses TextRunBounds[0], falling back to the
                                        // text-level rectangle when no run-level bounds exist.
                                        Rect boundsX2 = boundsX[0].TextRunBounds != null && boundsX[0].TextRunBounds.Count > 0 ? boundsX[0].TextRunBounds[0].Rectangle : boundsX[0].Rectangle;

                                        // The width comes from the text-level rectangle and the
                                        // height from the run-level rectangle when one exists.
                                        subspan.Run.BoundingBox.H = boundsX[0].Rectangle.Width;
                                        subspan.Run.BoundingBox.I = boundsX2.Height;
                                        subspan.Run.Metrics = new YID(0, boundsX2.Top, underlinePosition, underlineThickness, line, subspan.Properties);

                                        subspan.Run.YD();
                                        // Only the first matching span is used.
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            return changedMetrics;
        }

        /// <summary>
        /// Unites the rectangles of all text bounds
        /// </summary>
        private static void UnionTextBounds(
            System.Collections.Generic.IList<System.Windows.Media.TextFormatting.TextBounds> bounds,
            out System.Windows.Rect union)
        {
            // Needs at least one entry. Rect is a struct, so Union widens this local copy in
            // place. Example: (0,0,10,5) and (8,0,10,6) give (0,0,18,6).
            union = bounds[0].Rectangle;

            if (bounds.Count == 1)
                return;

            for (int index = 1; index < bounds.Count; index++)
                union.Union(bounds[index].Rectangle);
        }

        /// <summary>
        /// Unites every run-level rectangle of all bounds entries. When the first entry has no
        /// run-level bounds, the fallback (usually the united text rectangle) is returned without
        /// looking at later entries.
        /// </summary>
        private static void UnionTextRunBounds(
            System.Collections.Generic.IList<System.Windows.Media.TextFormatting.TextBounds> bounds,
            System.Windows.Rect fallback,
            out System.Windows.Rect union)
        {
            // Needs at least one entry, as in UnionTextBounds.
            var current = bounds[0];

            if (current.TextRunBounds == null || current.TextRunBounds.Count == 0)
            {
                union = fallback;
                return;
            }

            // The first entry's run rectangles seed the union; later entries can only widen it.
            union = current.TextRunBounds[0].Rectangle;

            if (current.TextRunBounds.Count > 1)
            {
                for (int i = 1; i < current.TextRunBounds.Count; i++)
                    union.Union(current.TextRunBounds[i].Rectangle);
            }

            if (bounds.Count == 1)
                return;

            for (int index = 1; index < bounds.Count; index++)
            {
                current = bounds[index];

                // A later entry without run-level bounds adds nothing.
                if (current.TextRunBounds == null)
                    continue;
                for (int i = 0; i < current.TextRunBounds.Count; i++)
                    union.Union(current.TextRunBounds[i].Rectangle);
            }
        }
    }
}
