using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;

using ImageGear.Core;
using ImageGear.Formats.PDF;

namespace ImageGear.Formats.PDF.Preflight
{
    #region *** class ImGearPDEText extract

    /// <summary>
    ///  Representation of a PDF text extract, that has all glyphs collected into runs of WordText.
    /// </summary>
    internal class WordTextContext
    {
        #region Private Members

        private ImGearPDEText m_text;
        private PDFTransformMatrix m_transform;
        private PDFPreFlightContext m_pdfPreFlight;
        private ImGearPDFFixedMatrix m_oldTextMatrix = null;
        private WordText m_currentWordDef = null;
        /// <summary>
        /// Runs in the order they were started; a new entry is added only when ToSVG decides a new
        /// run is needed.
        /// </summary>
        private List<WordText> m_listOfStuff = new List<WordText>();
        private IVectorPath m_representingPath;

        #endregion

        #region public API

        /// <param name="parentMetaDef">The parent preflight context.</param>
        /// <param name="imGearPDEText">The text element to extract.</param>
        /// <param name="currentTransform">The transform that maps PDF space to output space.</param>
        public WordTextContext(PDFPreFlightContext parentMetaDef, ImGearPDEText imGearPDEText, PDFTransformMatrix currentTransform)
        {
            m_pdfPreFlight = parentMetaDef;
            m_text = imGearPDEText;
            m_transform = currentTransform;
        }

        public List<WordText> ListOfStuff
        {
            get
            {
                return m_listOfStuff;
            }

        }

        public IVectorPath RepresentingPath
        {
            get { return m_representingPath; }
            set { m_representingPath = value; }
        }


        #endregion

        #region implementation

        /// <summary>
        /// Builds a WordText for the glyph and starts a new run when its style XML differs from the
        /// current run, or when both the horizontal and vertical text positions moved. Otherwise
        /// the new WordText is dropped and the caller appends the glyph to the current run.
        /// </summary>
        internal void ToSVG(ImGearPDEGraphicState graphicState,
                            ImGearPDEFont font,
                            ImGearPDETextState textState,
                            ImGearPDFFixedMatrix textMatrix,
                            ImGearPDFFixedMatrix CTM)
        {
            WordText wordInfo = new WordText(m_pdfPreFlight.SvgContext, graphicState, font, textState, textMatrix, CTM,
                                             m_pdfPreFlight.CurrentPage, m_pdfPreFlight.MatrixStack.ToArray());
            bool lineBreak = false;

            // compare this text def to the last text def and see if we need to write a new tspan element
            if (m_currentWordDef != null)
            {
                if (m_oldTextMatrix != null)
                {
                    // If both the horizontal and the vertical position changed we need to start a new word.
                    lineBreak = textMatrix.H != m_oldTextMatrix.H && textMatrix.V != m_oldTextMatrix.V;
                }
            }

            // Stored even when no new run starts, so the next glyph is always compared against the
            // glyph just before it.
            m_oldTextMatrix = textMatrix;

            if (WorkForNewWord(wordInfo) || lineBreak)
            {
                m_pdfPreFlight.CurrentFontFunction.GetCodePageFor(font);
                m_currentWordDef = wordInfo;
                m_listOfStuff.Add(m_currentWordDef);
            }

        }

        /// <summary>
        /// Runs are compared by their serialized style element. AddStateXml always sets attributes
        /// in the same order, so equal styles give equal strings. Any difference, such as font-size
        /// 12 against 13, starts a new run. Glyph positions are not part of the element.
        /// </summary>
        private bool WorkForNewWord(WordText wordInfo)
        {
            if (m_currentWordDef == null)
            {
                return true;
            }

            string currentXml = m_currentWordDef.StateXml.OuterXml;
            string newXml = wordInfo.StateXml.OuterXml;

            if (currentXml != newXml)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Walks every glyph of the text element and appends its Unicode text and transformed start
        /// point to the current run. It inserts a synthetic space where glyphs on one baseline are
        /// far apart or where the baseline changes.
        /// </summary>
        internal void ApplyTextDef()
        {
            int glyphCount = m_text.CharCount;
            string glyphText = string.Empty;
            ImGearPDFFixedQuad lastGlyphDim = null;

            for (int i = 0; i < glyphCount; i++)
            {
                byte[] glyph = m_text.GetCharCodes(ImGearPDETextFlags.CHAR, i);
                ImGearPDEFont font = m_text.GetFont(ImGearPDETextFlags.CHAR, i);

                string unicodeCharStr = string.Empty;

                // convert the glyph code to a unicode charcter string
                if (glyph.Length > 0)
                {
                    // we need to know the font the glyph came from to convert it to a unicode string
                    unicodeCharStr = ConvertGlyphToUnicode(font, glyph);
                }


                // Drops a space glyph when nothing has been appended yet or the previous glyph was
                // already a space. This removes leading spaces and collapses repeated spaces into
                // one.
                if (!(unicodeCharStr == " " && (glyphText == " " || glyphText == string.Empty)))
                {

                    ImGearPDFFixedQuad glyphDim = m_text.GetQuad(ImGearPDETextFlags.CHAR, i); // the glyph dimensions
                    ImGearPDEGraphicState gState = null;
                    if (m_text.HasGState)
                    {
                        gState = m_text.GetGState(ImGearPDETextFlags.CHAR, i);
                    }
                    ImGearPDETextState txtState = m_text.GetState(ImGearPDETextFlags.CHAR, i);

                    // get the font matrix
                    ImGearPDFFixedMatrix textMatrix = m_text.GetMatrix(ImGearPDETextFlags.CHAR, i); // the glyph fixed matrix
                    ImGearPDFFixedPoint fixedPt = new ImGearPDFFixedPoint(textMatrix.H, textMatrix.V);
                    ImGearDoublePoint startPt = m_transform.Transform(fixedPt, false);

                    ImGearPDFFixedMatrix strokeMatrix = m_text.GetStrokeMatrix(ImGearPDETextFlags.CHAR, i);

                    // Must run before the text is appended so that m_currentWordDef is the run
                    // this glyph belongs to. The first call always creates a run, so
                    // m_currentWordDef is never null below.
                    ToSVG(gState, // the glyph graphic state
                                    font, // the glyph font
                                    txtState, // the glyph font state
                                    textMatrix,
                                    strokeMatrix // the glyph CTM
                        );

                    if (gState != null)
                    {
                        gState.Dispose();
                    }

                    // get word spacing
                    // need to check for line wrapping & for excessive spaces between a char or group of chars.
                    if (m_currentWordDef.Text.Length == 0)
                    {
                        // At the start of a fresh run there is no previous glyph to measure a gap
                        // from, and a leading space is dropped.
                        lastGlyphDim = null;
                        if (unicodeCharStr == " ")
                        {
                            unicodeCharStr = string.Empty;
                        }
                    }
                    // if the glyph is vertically aligned with the the one that came before it,
                    // but awfully faar away horizontally the we need to insert a space
                    if (lastGlyphDim != null)
                    {
                        bool checkForSpace = false;

                        // Exact fixed-point equality of the bottom edges, so any baseline shift,
                        // however small, counts as a new line.
                        if (glyphDim.BottomLeft.V == lastGlyphDim.BottomLeft.V)
                        {
                            // Example: previous width 10 and current width 6 give an average of 8
                            // and a threshold of 1.6. A gap of 2 between the glyphs then inserts a
                            // space.
                            double avgGlyphWidth = ImGearPDF.FixedToDouble(lastGlyphDim.BottomRight.H - lastGlyphDim.BottomLeft.H);
                            avgGlyphWidth += ImGearPDF.FixedToDouble(glyphDim.BottomRight.H - glyphDim.BottomLeft.H); ;
                            avgGlyphWidth /= 2.0;
                            // the distance between the end of last glyph and the start of this glyph points
                            double glyphDist = ImGearPDF.FixedToDouble(glyphDim.BottomLeft.H - lastGlyphDim.BottomRight.H);
                            if (glyphDist > avgGlyphWidth / 5)
                            {
                                checkForSpace = true;
                            }
                        }
                        else
                        {
                            // if a glyph has a different y value then its most likley a new line of text
                            checkForSpace = true;
                        }


                        if (checkForSpace)
                        {
                            if (glyphText != " ")
                            {
                                // last glyph did not have a space after it and this glyph is normal text
                                if (unicodeCharStr != " ")
                                {

                                    // The synthetic space is placed at the previous glyph's
                                    // bottom-right corner, mapped through the same transform as
                                    // the real glyphs.
                                    ImGearDoublePoint endPt = m_transform.Transform(lastGlyphDim.BottomRight, false);
                                    m_currentWordDef.X.Append(" " + endPt.X.ToString("F4", CultureInfo.InvariantCulture));
                                    m_currentWordDef.Y.Append(" " + endPt.Y.ToString("F4", CultureInfo.InvariantCulture));

                                    m_currentWordDef.Text.Append(" ");

                                    // Recorded so that a space glyph which follows is not appended
                                    // as a second space.
                                    glyphText = " ";
                                }
                            }
                        }
                    }

                    lastGlyphDim = glyphDim;

                    // append a chracter
                    if (unicodeCharStr != string.Empty)
                    {
                        // X, Y and Text must grow together. Coordinates are space-separated, carry
                        // a leading space, and use four decimals with the invariant culture so a
                        // comma never becomes the decimal separator.
                        m_currentWordDef.X.Append(" " + startPt.X.ToString("F4", CultureInfo.InvariantCulture));
                        m_currentWordDef.Y.Append(" " + startPt.Y.ToString("F4", CultureInfo.InvariantCulture));

                        m_currentWordDef.Text.Append(unicodeCharStr);
                    }
                    // Tracks the last glyph's string even when it is empty, so the space checks
                    // above use the most recent glyph.
                    glyphText = unicodeCharStr;
                }
            }

        }

        /// <summary>
        /// CID-encoded fonts need the CID lookup and simple fonts need the character-code lookup.
        /// The font's code page decides which one is used.
        /// </summary>
        private string ConvertGlyphToUnicode(ImGearPDEFont font, byte[] glyph)
        {
            PDFFontCodepage fontCP = m_pdfPreFlight.CurrentFontFunction.GetCodePageFor(font);
            string res = string.Empty;
            if (fontCP.IsCidEncoding)
            {
                res = font.CidCodeToUnicode(glyph);
            }
            else
            {
                res = font.CharCodeToUnicode(glyph);
            }
            return res;
        }

        /// <summary>
        /// Maps the glyph bytes to a code through the encoding, then to Unicode through the
        /// ToUnicode map. It returns an empty string when either map is missing.
        /// </summary>
        private string ConvertGlyphToUnicodeViaCMap(PDFFontCodepage codePage, byte[] glyph)
        {
            string result = string.Empty;
            if (codePage.Encoding != null)
            {
                if (codePage.ToUnicodeMap != null)
                {
                    // Convert glyph code to cid
                    int cid = codePage.Encoding.GetCode(glyph, 0, glyph.Length);


                    // Convert cid to unicode
                    result = codePage.ToUnicodeMap.GetStringForCode(cid, 2);
                }

            }
            return result;
        }

        #endregion

        #region *** class WordText represents a line of PDF text

        /// <summary>
        /// This class represents the standard dimensions of an open xml text element
        /// a line of text with common features per all characters in the line
        /// such as same font and continguous positioning.
        /// </summary>
        internal class WordText
        {
            #region Private members

            private System.Text.StringBuilder m_TextValue;
            private System.Text.StringBuilder m_xValue;
            private System.Text.StringBuilder m_yValue;
            private XmlElement m_stateXml;
            private bool m_isItalic = false;
            private bool m_isScript = false;
            private bool m_isBold = false;
            private bool m_isMonospaced = false;
            private bool m_isSerif = false;
            private bool m_isSansSerif = false;
            private bool m_isSymbolic = false;
            private string m_fontName;
            private ImGearPDEGraphicState m_gState;
            private ImGearPDEFont m_fontInfo;
            private ImGearPDETextState m_textState;
            private ImGearPDFFixedMatrix m_textMatrix;
            private ImGearPDFFixedMatrix m_strokeMatrix;
            private ImGearPDFPage m_page;

            #endregion

            #region public API

            /// <summary>
            /// Saves the glyph x and y position for a line of text.
            /// </summary>
            /// <param name="svgContext">The svg document context for this page.</param>
            /// <param name="graphicState">Graphic state for the current glyph (when parsing PDF it could change between glyphs)</param>
            /// <param name="font">the glyph font information to get the correct font mapping for glyph extractiojn</param>
            /// <param name="textState">the glyph text state for any spacing and clipping</param>
            /// <param name="textMatrix">the font matrix to map to pdf space</param>
            /// <param name="strokeMatrix">the glyph CTM to map to pdf space</param>
            /// <param name="page">the page the glyphs are drawn on</param>
            /// <param name="matrices">the current stack of transformation matrices</param>
            public WordText(PDFSvgContext svgContext, ImGearPDEGraphicState graphicState, ImGearPDEFont font, ImGearPDETextState textState, ImGearPDFFixedMatrix textMatrix,
                              ImGearPDFFixedMatrix strokeMatrix, ImGearPDFPage page, ImGearPDFFixedMatrix[] matrices
                                )
            {
                GraphicState = graphicState;
                TextState = textState;
                Font = font;
                Text = new StringBuilder();
                X = new StringBuilder();
                Y = new StringBuilder();
                TextMatrix = textMatrix;
                StrokeMatrix = strokeMatrix;
                Page = page;

                //if we need to fake bold or italic then store style
                SetFontValues(); // see if we need to fake, italic, bold, etc.
                AddStateXml(svgContext, matrices); // set State, italic, font-name (caculated from font style).
            }


            /// <summary>
            /// Gets or sets the text value for all glyphs in this line.
            /// </summary>
            public StringBuilder Text
            {
                get { return m_TextValue; }
                set { m_TextValue = value; }
            }


            /// <summary>
            /// Gets or sets the string builder of X values for each character in this line.
            /// </summary>
            public StringBuilder X
            {
                get { return m_xValue; }
                set { m_xValue = value; }
            }


            /// <summary>
            /// Gets or sets the string builder of Y values for each character in this line.
            /// </summary>
            public StringBuilder Y
            {
                get { return m_yValue; }
                set { m_yValue = value; }
            }


            /// <summary>
            /// Gets or sets the state xml element for this text lin e(open xml text element).
            /// </summary>
            public XmlElement StateXml
            {
                get { return m_stateXml; }
                set { m_stateXml = value; }
            }

            /// <summary>
            /// Gets or sets a Boolean value that indicates if this run should be drawn with itwa italic style applied.
            /// </summary>
            public bool IsItalic
            {
                get { return m_isItalic; }
                set { m_isItalic = value; }
            }

            /// <summary>
            /// Gets or sets a Boolean value that indicates if this run should be drawn with a writing script font.
            /// </summary>
            public bool IsScript
            {
                get { return m_isScript; }
                set { m_isScript = value; }
            }

            /// <summary>
            ///  Gets or sets a Boolean value that indicates if this run should be drawn with its bold style applied.
            /// </summary>
            public bool IsBold
            {
                get { return m_isBold; }
                set { m_isBold = value; }
            }

            /// <summary>
            /// Gets or sets a Boolean value that indicates if this run should be drawn with its monospaced style applied.
            /// Monospaced fonts has a specific linespacing and indentation of letters
            /// Also known as fixed-width or non-proportional fonts
            /// </summary>
            public bool IsMonospaced
            {
                get { return m_isMonospaced; }
                set { m_isMonospaced = value; }
            }

            /// <summary>
            /// Gets or sets a Boolean value that indicates if this run should be drawn with its serif style applied.
            /// The serif font is a small tapering stroke at the ends of characters in a serif typeface.
            /// </summary>
            public bool IsSerif
            {
                get { return m_isSerif; }
                set { m_isSerif = value; }
            }

            /// <summary>
            /// Gets or sets a Boolean value that indicates if this run should be drawn with its sans serif style applied.
            /// Sans serif means “without serif font".
            /// These characters have plain and straight stroke endings.
            /// Consequently, sans serif fonts are better for user interface designing as they are easier to display on low resolution digital screens.
            /// </summary>
            public bool IsSansSerif
            {
                get { return m_isSansSerif; }
                set { m_isSansSerif = value; }
            }

            /// <summary>
            /// Gets or sets a Boolean value that indicates if this run should be drawn with its symbolic style applied.
            /// </summary>
            public bool IsSymbolic
            {
                get { return m_isSymbolic; }
                set { m_isSymbolic = value; }
            }

            /// <summary>
            /// Gets or sets a string value that indicates the font name PostScript name for this run.
            /// </summary>
            public string FontNameWithFallbacks
            {
                get { return m_fontName; }
                set { m_fontName = value; }
            }

            /// <summary>
            /// Gets the font name without fallbacks
            /// </summary>
            public string FontName
            {
                get
                {
                    ImGearPDEFontAttrs attrs = Font.GetAttributes();
                    string fontName = attrs.Name.String;
                    if (fontName != string.Empty)
                    {
                        return fontName;
                    }
                    else
                    {
                        // A font with an empty name falls back to Courier, which
                        // AdjustGenericFontName then maps to monospace.
                        return "Courier";
                    }
                }
            }

            /// <summary>
            /// Gets or sets the graphic state used to draw this run.
            /// </summary>
            public ImGearPDEGraphicState GraphicState
            {
                get { return m_gState; }
                set { m_gState = value; }
            }


            /// <summary>
            /// Gets or sets the font information for this run.
            /// </summary>
            public ImGearPDEFont Font
            {
                get { return m_fontInfo; }
                set { m_fontInfo = value; }
            }


            /// <summary>
            /// Gets or sets the text state for glyphs in this run.
            /// </summary>
            public ImGearPDETextState TextState
            {
                get { return m_textState; }
                set { m_textState = value; }
            }

            /// <summary>
            /// Gets or sets the matrix of the glyph in form space.
            /// </summary>
            public ImGearPDFFixedMatrix TextMatrix
            {
                get { return m_textMatrix; }
                set { m_textMatrix = value; }
            }

            /// <summary>
            /// Gets or sets the matrix of the glyph in desired space.
            /// </summary>
            public ImGearPDFFixedMatrix StrokeMatrix
            {
                get { return m_strokeMatrix; }
                set { m_strokeMatrix = value; }
            }

            /// <summary>
            /// Gets or sets the page this run is drawn on.
            /// </summary>
            public ImGearPDFPage Page
            {
                get { return m_page; }
                set { m_page = value; }
            }

            /// <summary>
            /// Calculate the size of the font by taking into account the glpy 
            /// direction and scale.
            /// </summary>
            public int FinalFontSize
            {
                get
                {
                    // The size is truncated to an integer, so a size of 11.7 becomes 11.
                    int fontSize = (int)ImGearPDF.FixedToDouble(TextState.FontSize);
                    if (fontSize == 1)
                    {
                        // possible that the font size is scaled see if we can calculate the
                        // real scale and get an average full size
                        double scaleA = ImGearPDF.FixedToDouble(TextMatrix.A);
                        scaleA *= scaleA;
                        double scaleB = ImGearPDF.FixedToDouble(TextMatrix.B);
                        scaleB *= scaleB;
                        fontSize = (int)Math.Round(Math.Sqrt(scaleB + scaleA));

                    }
                    if (fontSize <= 0)
                    {
                        // Sizes that truncate to zero, or are negative, are clamped to 1.
                        fontSize = 1;
                    }
                    return fontSize;
                }
            }


            #endregion

            #region implementation

            /// <summary>
            /// Examine the pdf font attributes to see if we need to fake semantic attributes on the font.
            /// </summary>
            private void SetFontValues()
            {
                ImGearPDEFontAttrs attrs = Font.GetAttributes();
                ImGearPDEFontFlags flags = attrs.Flags;
                // Flags of 0 mean no flag is set. IsSansSerif is true whenever SERIF is clear,
                // including when the flags are 0.
                IsMonospaced = flags != 0 && (flags & ImGearPDEFontFlags.FIXED_WIDTH) != 0;
                IsSerif = flags != 0 && (flags & ImGearPDEFontFlags.SERIF) != 0;
                IsSansSerif = (flags & ImGearPDEFontFlags.SERIF) == 0;
                IsItalic = flags != 0 && (flags & ImGearPDEFontFlags.ITALIC) != 0;
                IsScript = flags != 0 && (flags & ImGearPDEFontFlags.SCRIPT) != 0;
                string fontName = this.FontName;
                // GetPostScriptFontNameFor can set IsBold and IsItalic, so it must run before
                // AddStateXml reads IsBold.
                FontNameWithFallbacks = GetPostScriptFontNameFor(fontName);
            }

            /// <summary>
            /// Creates the font state for this XML run.
            /// </summary>
            /// <param name="svgContext">the svg document context</param>
            /// <param name="matrices">the current stack of transformation matrices</param>
            private void AddStateXml(PDFSvgContext svgContext, ImGearPDFFixedMatrix[] matrices)
            {
                PDFAction actionInfo = svgContext.CurrentAction;
                // Created in the SVG root namespace but not attached to the document. Its
                // serialized form is also the key that decides run breaks.
                XmlElement state = svgContext.SvgDocument.CreateElement("text", svgContext.SvgDocument.DocumentElement.NamespaceURI);

                // Add Angle
                double angle = GetAngle(matrices);
                // The angle is written only when it is nonzero, so unrotated runs do not differ
                // just by an angle attribute.
                if (angle != 0.0)
                {
                    state.SetAttribute("angle", angle.ToString("F4", CultureInfo.InvariantCulture));
                }
                state.SetAttribute("font-family", FontNameWithFallbacks);
 
                if (IsBold)
                {
                    state.SetAttribute("font-weight", "bold");
                }
                // Italic is already included in the font name so no forced italic style is added.

                state.SetAttribute("font-size", FinalFontSize.ToString(CultureInfo.InvariantCulture));

                // Add Fill and Stroke
                bool strokeText = false;
                bool fillText = false;
                // Determine DrawText Modes
                if (TextState != null)
                {
                    if ((TextState.RenderMode == ImGearPDETextRenderMode.FILL) || (TextState.RenderMode == ImGearPDETextRenderMode.FILL_STROKE))
                    {
                        strokeText = true;
                    }
                    if ((TextState.RenderMode == ImGearPDETextRenderMode.STROKE) || (TextState.RenderMode == ImGearPDETextRenderMode.FILL_STROKE))
                    {
                        fillText = true;
                    }
                }

                // Apply Fill (also called Non-Stroke operator)
                if (!strokeText)
                {
                    state.SetAttribute("fill", "none");
                }
                else if (GraphicState != null)
                {
                    if (GraphicState.FillColorSpec != null)
                    {
                        state.SetAttribute("fill", actionInfo.GetColorValue(GraphicState.FillColorSpec));
                    }
                }

                // Apply Stroke
                if (!fillText)
                {
                    state.SetAttribute("stroke", "none");
                }
                else if (GraphicState != null)
                {
                    if (GraphicState.StrokeColorSpec != null)
                    {
                        if (GraphicState != null && StrokeMatrix != null)
                        {
                            // The line width is written with the invariant culture and only when a
                            // stroke colour is present.
                            state.SetAttribute("stroke-width", ImGearPDF.FixedToDouble(GraphicState.LineWidth).ToString(CultureInfo.InvariantCulture));
                        }
                        state.SetAttribute("stroke", actionInfo.GetColorValue(GraphicState.StrokeColorSpec));
                    }
                }

                StateXml = state;
            }

            /// <summary>
            /// Retrieves the font name with generic fallbacks for this glyph.
            /// The instance font attributes were previously loaded in the constructor so we can determine the best match.
            /// </summary>
            /// <param name="pdfFontName">the pdf font name for the glyph</param>
            /// <returns></returns>
            private string GetPostScriptFontNameFor(string pdfFontName)
            {
                // This version quotes the current font name then checks for a generic name
                // and if it finds a match adjusts italic and bold to match.
                string psFontName = pdfFontName;

                // The quoted PDF name comes first, followed by one generic family chosen below.
                string toReturn = "'" + psFontName + "', ";

                // See if this font is a branded named we mapped to some other name
                string newGenericName = AdjustGenericFontName(psFontName);
                if (newGenericName != string.Empty)
                {
                    // The early return skips the Black, Bold, Italic and Oblique checks below. In
                    // that case bold and italic come only from AdjustGenericFontName.
                    return toReturn = toReturn + newGenericName;
                }

                if (IsMonospaced)
                {
                    // PDF says it's monospaced
                    if (IsSansSerif)
                    {
                        toReturn = toReturn + PDFFontAttributesExtensions.MONOSPACED_SANS_SERIF_FONT;
                    }
                    else
                    {
                        toReturn = toReturn + "monospace";
                    }
                }
                else
                {
                    if (IsSymbolic)
                    {
                        toReturn = toReturn + "sans-serif";
                    }
                    else
                    {
                        // PDF says it's not monospaced and it's sans serif,
                        // or it has a name of Helvetica
                        if (IsSansSerif || FontName.Contains("Helv"))
                        {
                            toReturn = toReturn + "sans-serif";
                        }
                        else
                        {
                            toReturn = toReturn + "serif";
                        }
                    }
                }


                // If all these words are in a name we will just use bold and not italic.
                if (psFontName.Contains("Black") || psFontName.Contains("Bold"))
                {
                    IsBold = true;
                }

                if (psFontName.Contains("Italic") || psFontName.Contains("Oblique"))
                {
                    IsItalic = true;
                }

                return toReturn;
            }

            /// <summary>
            /// See if this font is a brand named font and map it to a similar metric genric name
            /// </summary>
            /// <returns></returns>
            private string AdjustGenericFontName(string psFontName)
            {
                string fontNameToReturn = string.Empty;

                // The checks run in order and a later match overrides an earlier one. A name
                // containing both Times and Courier ends as monospace. Each match resets bold and
                // italic and then sets them again from the name: Times looks for Italic, while
                // Arial and Courier look for Oblique.
                if (psFontName.Contains("Times"))
                {
                    fontNameToReturn = "serif";

                    // See if it has italic or bold in the name already and just use bold and italic.
                    // until we have a component that detects italic or bold.
                    IsBold = false;
                    IsItalic = false;
                    if (psFontName.Contains("Bold"))
                    {
                        IsBold = true;
                    }
                    if (psFontName.Contains("Italic"))
                    {
                        IsItalic = true;
                    }
                }

                if (psFontName.Contains("Arial"))
                {
                    fontNameToReturn = "sans-serif";

                    // See if it has italic or bold in the name already and just use bold and oblique.
                    // until we have a component that detects italic or bold.
                    IsBold = false;
                    IsItalic = false;
                    if (psFontName.Contains("Bold"))
                    {
                        IsBold = true;
                    }
                    if (psFontName.Contains("Oblique"))
                    {
                        IsItalic = true;
                    }
                }

                if (psFontName.Contains("Courier"))
                {
                    fontNameToReturn = "monospace";

                    IsBold = false;
                    IsItalic = false;
                    if (psFontName.Contains("Bold"))
                    {
                        IsBold = true;
                    }
                    if (psFontName.Contains("Oblique"))
                    {
                        IsItalic = true;
                    }
                }

                return fontNameToReturn;
            }


            /// <summary>
            /// Calculate the angle of the glyphs drawn in from PDF text matrix math.
            /// </summary>
            /// <param name="matrices">the current stack of transformation matrices</param>
            /// <returns></returns>
            private double GetAngle(ImGearPDFFixedMatrix[] matrices)
            {
                // x y matrix of the glyph in PDF space
                PDFTransformMatrix tm = new PDFTransformMatrix(Page, matrices, TextMatrix);

                // testing pdf points for plain bottom left corner
                int x = ImGearPDF.DoubleToFixed(0.0);
                int y = ImGearPDF.DoubleToFixed(1.0);
                ImGearPDFFixedPoint glyphScaleXY = new ImGearPDFFixedPoint(x, x);
                ImGearPDFFixedPoint glyphScaleY = new ImGearPDFFixedPoint(y, x);

                // map the test points to device space
                ImGearDoublePoint xyPoint = tm.Transform(glyphScaleXY, false);
                ImGearDoublePoint yPoint = tm.Transform(glyphScaleY, false);

                // now make a vector starting at the x y for plain and ending at test point
                double a = yPoint.X - xyPoint.X;
                double b = yPoint.Y - xyPoint.Y;

                // the vector must not be empty to have a direction
                if (!(a == 0.0 && b == 0.0))
                {

                    // Atan2 returns a value in (-180, 180] degrees after conversion. Adding 360
                    // and then removing one full turn keeps the result in [0, 360). Example: -90
                    // becomes 270, and a vertical baseline (0,1) gives 90.
                    double angle = Math.Atan2(b, a);

                    // Now we have the angle in radians but we need degrees
                    angle = (angle / System.Math.PI) * 180.0;

                    // since now we desire positve rotation, need to default to + 360 degrees and keep subtracting
                    angle = angle + 360.0; // default to positive
                    if (angle >= 360.0)
                    {
                        angle = angle - 360.0; // keep the angle wtihin one total roration around the glyph orgin
                    }

                    return angle;
                }
                else
                {
                    // A degenerate matrix maps both points to the same place. It gets 0, so no
                    // angle attribute is written.
                    return 0.0;
                }
            }

            #endregion
        }
        #endregion
    }
    #endregion
}
