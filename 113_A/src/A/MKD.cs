#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Markup = System.Windows.Markup;

namespace A
{
    /// <summary>
    /// Implements a text run: text that is fully contained in a single element.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class MKD : FQC
    {
        /// <summary>
        /// The XML name of this element.
        /// </summary>
        private const string TagName = "hlt";

        /// <summary>
        /// Text within the text run.
        /// </summary>
        private string text;

        /// <summary>
        /// Text elements within the text run.
        /// </summary>
        private List<SZC> content;

        /// <summary>
        /// Extension decorations owned by this run.
        /// </summary>
        private List<CQC> ownContent;

        /// <summary>
        /// Flag that is set when this run is disintegrated.
        /// </summary>
        private bool isDisintegrated;
 
        /// <summary>
        /// Initializes a new instance of the MKD class.
        /// </summary>
        /// <param name="element">Specifies the XML element to bind with.</param>
        private MKD(JSD element) : base(element)
        {
            this.text = null;
            this.content = new List<SZC>();
            this.ownContent = new List<CQC>();
            this.IsDisintegrated = false;
        }

        /// <summary>
        /// Gets or sets all the text within this run.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Gets a list of the text content within this run.
        /// </summary>
        public List<SZC> Content
        {
            get
            {
                return this.content;
            }

            private set
            {
                this.content = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this run contains only white spaces.
        /// </summary>
        public bool IsWhite
        {
            get
            {
                #region Input validation

                // A run without text or content is never reported as white space. Checking each
                // content's inner text covers disintegrated runs whose text is spread over several
                // contents.
                if ((this.Text == null) || (this.Content.Count == 0))
                {
                    return false;
                }

                #endregion

                foreach (SZC item in this.Content)
                {
                    string text = item.BindingElement.InnerText;
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (!char.IsWhiteSpace(text[i]))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of this object.
        /// </summary>
        public override double EE
        {
            get
            {
                #region Input validation

                // Coordinates are stored on the first content when one exists, and on the run's
                // own attributes otherwise. The setter follows the same rule so that a read
                // returns what was written.
                if ((this.Text == null) || (this.Content.Count == 0))
                {
                    return this.AG<double>(WLD.B(674));
                }

                #endregion

                return this.Content[0].EE;
            }

            set
            {
                #region Input validation

                if ((this.Text == null) || (this.Content.Count == 0))
                {
                    this.BG<double>(WLD.B(674), value);
                    return;
                }

                #endregion

                this.Content[0].EE = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of this object.
        /// </summary>
        public override double FE
        {
            get
            {
                #region Input validation

                // Same rule as for X: the first content holds the position once content exists.
                if ((this.Text == null) || (this.Content.Count == 0))
                {
                    return this.AG<double>(WLD.B(677));
                }

                #endregion

                return this.Content[0].FE;
            }

            set
            {
                #region Input validation

                if ((this.Text == null) || (this.Content.Count == 0))
                {
                    this.BG<double>(WLD.B(677), value);
                    return;
                }

                #endregion

                this.Content[0].FE = value;
            }
        }

        /// <summary>
        /// Gets the bounding box of the text, without leading and training white spaces.
        /// </summary>
        public override RZC CE
        {
            get
            {
                // This bounding box has to include ascent/descent ratio typical of the font.
                RZC box = new RZC(this.BoundingBox.X, this.BoundingBox.Y, this.BoundingBox.Width, this.BoundingBox.Height);

                #region Input validation

                // Without metrics, the box is moved up by its own height, which treats its Y as
                // the baseline.
                if (this.Metrics == null)
                { 
                    box.Y -= box.Height;
                    return box;
                }

                #endregion

                // If text clip cannot be evaluated, align its bottom line with the baseline.
                if (this.Metrics.TextTop == 0)
                {
                    // For example, with a baseline of 10, a text height of 14 and a box height of
                    // 12, the box moves up by 10 - (14 - 12) = 8.
                    box.Y -= this.Metrics.TextBaseline - (this.Metrics.TextHeight - this.BoundingBox.Height);
                    return box;
                }

                // Otherwise, shift the box by the distance between the text top and the baseline.
                box.Y += this.Metrics.TextTop - this.Metrics.ActualBaseline;
                return box;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this object is fully formatted.
        /// </summary>
        public override bool IsFormatted
        {
            get
            {
                return base.IsFormatted;
            }

            set
            {
                base.IsFormatted = value;
                // Clearing the format drops the layout and detaches every owned decoration from
                // its parent, so the next Format call rebuilds them from scratch through
                // HE.
                if (!value)
                {
                    this.TG();

                    // Remove all the content that has been created previously.
                    if (this.OwnContent.Count > 0)
                    {
                        foreach (CQC item in this.OwnContent)
                        {
                            if (item.BindingElement.ParentNode != null)
                            {
                                item.BindingElement.ParentNode.RemoveChild(item.BindingElement);
                            }
                        }

                        // The list is emptied after the nodes are detached so decorations are not
                        // duplicated when HE adds new ones.
                        this.OwnContent.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the length of this element in UTF-16 code units.
        /// This value is one for runs without text.
        /// </summary>
        public override int UE
        {
            get
            {
                #region Input validation

                // A run without text still takes one position, which matches the one-character
                // hidden run that VE returns for a run with no content.
                if (this.Text == null)
                {
                    return 1;
                }

                #endregion

                return this.Text.Length;
            }
        }

        /// <summary>
        /// Gets decorations that are owned by this text run.
        /// </summary>
        private List<CQC> OwnContent
        {
            get
            {
                return this.ownContent;
            }

            set
            {
                this.ownContent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this run is disintegrated.
        /// </summary>
        private bool IsDisintegrated
        {
            get
            {
                return this.isDisintegrated;
            }

            set
            {
                this.isDisintegrated = value;
            }
        }

        /// <summary>
        /// Creates a new text run with the specified text and style.
        /// </summary>
        /// <param name="table">The parent paragraph.</param>
        /// <param name="text">The text of the run.</param>
        /// <param name="style">The run style.</param>
        /// <returns>The initialized MKD.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Return value is not necessary.")]
        public static MKD GH(LXC table, string text, DGD style)
        {
            MKD run = null;
            #region Input validation

            // Without a paragraph, the run has no binding element and no content. Position and
            // size then fall back to attributes on a null element, so such runs only carry text
            // and style.
            if (table == null)
            {
                run = new MKD(null);
                run.Text = text;
                run.Style = style;
                return run;
            }

            #endregion

             // Create an element to bind the output run.
            OIE document = table.BindingElement.SP;
            // Each run is bound to an element of the paragraph's document, which is why a
            // paragraph is required for a bound run.
            JSD element = document.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;

            // Create the output run.
            run = new MKD(element);
            run.Style = style;
            // Null or empty text produces a run with no content, so Length returns the length of
            // the text (0 for empty, 1 for null) and VE yields a one-character hidden
            // run.
            if (!string.IsNullOrEmpty(text))
            {
                run.Text = text;

                // Create an element to bind the output run content.
                JSD content = document.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;

                // Create the run content.
                new SZC(content, run);
            }

            return run;
        }

        /// <summary>
        /// Creates a new text run from a run element of the source document.
        /// </summary>
        /// <param name="run">Specifies the element to copy.</param>
        /// <param name="table">Specifies the parent paragraph.</param>
        /// <param name="previousStyle">Previous run properties.</param>
        /// <param name="styleCollection">Specifies the source style collection.</param>
        /// <returns>The initialized MKD.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static MKD UG(DocumentFormat.OpenXml.Wordprocessing.Run run, LXC table, DGD previousStyle, WordCore styleCollection)
        {
            #region Input validation

            // Get the first run property tag.
            int count = 0;
            bool containsText = false;
            RunProperties properties = null;
            // Scanning stops after two counted elements. Properties are taken from the last rPr
            // seen, and containsText reflects the last text element counted before the scan stops.
            foreach (OpenXmlElement item in run.Elements())
            {
                RunProperties p = item as RunProperties;
                if (p != null)
                {
                    properties = p;
                    count++;
                    continue;
                }

                Text textElement = item as Text;
                if (textElement != null)
                {
                    count++;
                    containsText = MKD.ContainsComplexScriptText(textElement.Text);
                }

                if (count == 2)
                {
                    break;
                }
            }

            #endregion

            // Build the style of the new word character, on a copy of the document's run
            // defaults, which the steps below change.
            DGD style = (styleCollection.Defaults.P != null) ? styleCollection.Defaults.P.S() : null;

            // Check for the builtin style.
            if (styleCollection.Defaults.RunStyleId != null)
            {
                style = DGD.Q(style, styleCollection.BB(styleCollection.Defaults.RunStyleId), styleCollection);
            }

            // Check for the style.
            style = DGD.Q(style, previousStyle != null ? previousStyle.S() : previousStyle, styleCollection);

            // Check for the direct formatting.
            if (properties != null)
            {
                style = DGD.Q(style, MKD.AI(properties, styleCollection, containsText), styleCollection);
            }

            if (style != null)
            {
                // Register the style to be used within the parent paragraph.
                style.T(previousStyle);

                // Register and decoration registration run only for runs with complex-script text.
                if (containsText)
                {
                    // Add any vector decoration that could affect the size of the paragraph.
                    style.BB();
                    RunFontsHelper.ApplyComplexAndEastAsiaFonts(style, styleCollection);
                }
            }

            // Create an element to bind the output run.
            OIE document = table.BindingElement.SP;
            JSD element = document.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;

            // Create the output run.
            MKD text = new MKD(element);

            // Create the run content.
            if (MKD.Compose(run.Elements(), text, table, style, document, styleCollection))
            {
                if (style != null)
                {
                    bool isHidden = false;
                    // A hidden run marks the paragraph and is returned without being added to it,
                    // and without caps, cleanup or a style. Its text stays in the returned object
                    // only.
                    if (style.Y<bool>(DQC.Q, ref isHidden))
                    {
                        if (isHidden)
                        {
                            table.TextFlags |= OWC.H;
                            return text;
                        }
                    }

                    bool isCaps = false;
                    if (style.Y<bool>(CFD.IsCapsProperty, ref isCaps))
                    {
                        if (isCaps)
                        {
                            // Caps are applied by rewriting the text itself before Cleanup runs,
                            // so the output never relies on a caps attribute for this.
                            text.MakeCaps();
                        }
                    }

                    style.T(null);

                    // Replace super/sub script with built-in decoration.
                    BaselineAlignment verticalAlign = styleCollection.Defaults.BaselineAlignment;
                    bool isExplicitVerticalAlign = style.Y<BaselineAlignment>(FQC.S, ref verticalAlign);
                    if ((verticalAlign == BaselineAlignment.Subscript) || (verticalAlign == BaselineAlignment.Superscript))
                    {
                        BHD fontSize = style.X(DQC.K);
                        if (fontSize != null)
                        {
                            // Font size with super/sub script is reduced to 2/3.
                            fontSize.Value = ((double)fontSize.Value) * 2.0 / 3.0;
                        }
                    }

                    text.Style = style;
                }

                // Add contents to the document.
                table.QJ(text);
            }
            else
            {
                if (style != null)
                {
                    text.Style = style;
                }
            }

            return text;
        }

        /// <summary>
        /// Computes style from a run properties element.
        /// </summary>
        /// <param name="styleProperties">Specifies the properties to be converted.</param>
        /// <param name="styleCollection">Specifies style collection.</param>
        /// <returns>The computed run style.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(RunPropertiesBaseStyle styleProperties, WordCore styleCollection)
        {
            #region Input Validation

            System.Windows.Media.Brush brush = null;

            #endregion

            // Assign the properties corresponding to the text style.
            DGD style = new DGD(styleProperties);

            // Check for the style options.
            if (styleProperties.Bold != null)
            {
                style.Setters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (styleProperties.Bold.Val != null) && !styleProperties.Bold.Val.Value, true));
            }

            // Check for the style options.
            if (styleProperties.BoldComplexScript != null)
            {
                style.ComplexScriptSetters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (styleProperties.BoldComplexScript.Val != null) && !styleProperties.BoldComplexScript.Val.Value, true));
            }

            // Check for the style options.
            if (styleProperties.Color != null)
            {
                brush = style.FB(styleProperties.Color, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.FontSize != null)
            {
                if (styleProperties.FontSize.Val != null)
                {
                    if (styleProperties.FontSize.Val.HasValue)
                    {
                        double size = JDD.C(styleProperties.FontSize.Val.Value);
                        if (size > 0)
                        {
                            style.Setters.Add(BHD.F(DQC.K, size));
                        }
                    }
                }
            }

            // Check for the style options.
            if (styleProperties.FontSizeComplexScript != null)
            {
                if (styleProperties.FontSizeComplexScript.Val != null)
                {
                    if (styleProperties.FontSizeComplexScript.Val.HasValue)
                    {
                        double size = JDD.C(styleProperties.FontSizeComplexScript.Val.Value);
                        if (size > 0)
                        {
                            style.ComplexScriptSetters.Add(BHD.F(DQC.K, size));
                        }
                    }
                }
            }

            if (styleProperties.Italic != null)
            {
                style.Setters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (styleProperties.Italic.Val != null) && !styleProperties.Italic.Val.Value, true));
            }

            if (styleProperties.ItalicComplexScript != null)
            {
                style.ComplexScriptSetters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (styleProperties.ItalicComplexScript.Val != null) && !styleProperties.ItalicComplexScript.Val.Value, true));
            }

            // Check for the style options.
            if (styleProperties.Kern != null)
            {
                if (styleProperties.Kern.Val != null)
                {
                    if (styleProperties.Kern.Val.HasValue)
                    {
                        style.Setters.Add(BHD.F(CFD.KerningProperty, styleProperties.Kern.Val.Value));
                    }
                }
            }

            // Check for the style options.
            if (styleProperties.Languages != null)
            {
                MKD.SetLanguages(style, styleProperties.Languages, false);
            }

            // Check for the style options.
            if (styleProperties.RunFonts != null)
            {
                style.DB(styleProperties.RunFonts, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Shading != null)
            {
                style.GB<LXC>(styleProperties.Shading, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Caps != null)
            {
                style.Setters.Add(BHD.F(true, CFD.IsCapsProperty, (styleProperties.Caps.Val == null) || styleProperties.Caps.Val.Value, (styleProperties.Caps.Val != null) && !styleProperties.Caps.Val.Value, true));
            }
            else if (styleProperties.SmallCaps != null)
            {
                if ((styleProperties.SmallCaps.Val == null) || styleProperties.SmallCaps.Val.Value)
                {
                    style.Setters.Add(BHD.F(true, CFD.CapitalsProperty, FontCapitals.SmallCaps, false, true));
                }
            }

            // Check for the style options.
            if (styleProperties.Strike != null)
            {
                style.AB<TextDecorationCollection>(BHD.F(true, FQC.T, TextDecorations.Strikethrough.Clone(), (styleProperties.Strike.Val != null) && !styleProperties.Strike.Val.Value, true));
            }

            // Check for the style options.
            if (styleProperties.TextEffect != null)
            {
                MKD.SetTextEffect(style, styleProperties.TextEffect);
            }

            // Check for the style options.
            if (styleProperties.Underline != null)
            {
                FCD.C(style, styleProperties.Underline, brush, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Vanish != null)
            {
                style.Setters.Add(BHD.F(true, DQC.Q, (styleProperties.Vanish.Val == null) || styleProperties.Vanish.Val.Value, (styleProperties.Vanish.Val != null) && !styleProperties.Vanish.Val.Value, true));
            }

            // Check for the style options.
            if (styleProperties.VerticalTextAlignment != null)
            {
                MKD.SetVerticalAlignment(style, styleProperties.VerticalTextAlignment);
            }
            else if (styleProperties.Position != null)
            {
                MKD.SetPosition(style, styleProperties.Position);
            }

            // Check for the style options.
            if (styleProperties.CharacterScale != null)
            {
                MKD.SetCharacterScale(style, styleProperties.CharacterScale);
            }

            return style;
        }

        /// <summary>
        /// Computes style from a style run properties element.
        /// </summary>
        /// <param name="styleProperties">Specifies the properties to be converted.</param>
        /// <param name="styleCollection">Specifies style collection.</param>
        /// <returns>The computed run style.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static DGD AI(StyleRunProperties styleProperties, WordCore styleCollection)
        {
            #region Input Validation

            System.Windows.Media.Brush brush = null;

            #endregion

            // Assign the properties corresponding to the text style.
            DGD style = new DGD(styleProperties);

            // Check for the style options.
            if (styleProperties.Bold != null)
            {
                style.Setters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (styleProperties.Bold.Val != null) && !styleProperties.Bold.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.BoldComplexScript != null)
            {
                style.ComplexScriptSetters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (styleProperties.BoldComplexScript.Val != null) && !styleProperties.BoldComplexScript.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.Color != null)
            {
                brush = style.FB(styleProperties.Color, styleCollection);
            }

            // Check for the style options.
            if ((styleProperties.FontSize != null) && (styleProperties.FontSize.Val != null) && styleProperties.FontSize.Val.HasValue)
            {
                double size = JDD.C(styleProperties.FontSize.Val.Value);
                if (size > 0)
                {
                    style.Setters.Add(BHD.F(DQC.K, size));
                }
            }

            // Check for the style options.
            if (styleProperties.FontSizeComplexScript != null)
            {
                if (styleProperties.FontSizeComplexScript.Val != null)
                {
                    if (styleProperties.FontSizeComplexScript.Val.HasValue)
                    {
                        double size = JDD.C(styleProperties.FontSizeComplexScript.Val.Value);
                        if (size > 0)
                        {
                            style.ComplexScriptSetters.Add(BHD.F(DQC.K, size));
                        }
                    }
                }
            }

            if (styleProperties.Italic != null)
            {
                style.Setters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (styleProperties.Italic.Val != null) && !styleProperties.Italic.Val.Value));
            }

            if (styleProperties.ItalicComplexScript != null)
            {
                style.ComplexScriptSetters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (styleProperties.ItalicComplexScript.Val != null) && !styleProperties.ItalicComplexScript.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.Kern != null)
            {
                if (styleProperties.Kern.Val != null)
                {
                    if (styleProperties.Kern.Val.HasValue)
                    {
                        style.Setters.Add(BHD.F(CFD.KerningProperty, styleProperties.Kern.Val.Value));
                    }
                }
            }

            // Check for the style options.
            if (styleProperties.Languages != null)
            {
                MKD.SetLanguages(style, styleProperties.Languages, false);
            }

            // Check for the style options.
            if (styleProperties.RunFonts != null)
            {
                bool isRooted = style.DB(styleProperties.RunFonts, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Shading != null)
            {
                style.GB<MKD>(styleProperties.Shading, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Caps != null)
            {
                style.Setters.Add(BHD.F(true, CFD.IsCapsProperty, (styleProperties.Caps.Val == null) || styleProperties.Caps.Val.Value, (styleProperties.Caps.Val != null) && !styleProperties.Caps.Val.Value));
            }
            else if (styleProperties.SmallCaps != null)
            {
                if ((styleProperties.SmallCaps.Val == null) || styleProperties.SmallCaps.Val.Value)
                {
                    style.Setters.Add(BHD.F(true, CFD.CapitalsProperty, FontCapitals.SmallCaps, false));
                }
            }

            // Check for the style options.
            if (styleProperties.Strike != null)
            {
                style.AB<TextDecorationCollection>(BHD.F(true, FQC.T, TextDecorations.Strikethrough.Clone(), (styleProperties.Strike.Val != null) && !styleProperties.Strike.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.TextEffect != null)
            {
                MKD.SetTextEffect(style, styleProperties.TextEffect);
            }

            // Check for the style options.
            if (styleProperties.Underline != null)
            {
                FCD.C(style, styleProperties.Underline, brush, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Vanish != null)
            {
                style.Setters.Add(BHD.F(true, DQC.Q, (styleProperties.Vanish.Val == null) || styleProperties.Vanish.Val.Value, (styleProperties.Vanish.Val != null) && !styleProperties.Vanish.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.VerticalTextAlignment != null)
            {
                MKD.SetVerticalAlignment(style, styleProperties.VerticalTextAlignment);
            }
            else if (styleProperties.Position != null)
            {
                MKD.SetPosition(style, styleProperties.Position);
            }

            // Check for the style options.
            if (styleProperties.CharacterScale != null)
            {
                MKD.SetCharacterScale(style, styleProperties.CharacterScale);
            }

            return style;
        }

        /// <summary>
        /// Computes style from a run properties element.
        /// </summary>
        /// <param name="styleProperties">Specifies the properties to be converted.</param>
        /// <param name="styleCollection">Specifies style collection.</param>
        /// <param name="containsText">Specifies a value indicating whether the complex script setters are enabled.</param>
        /// <returns>The computed run style.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(RunProperties styleProperties, WordCore styleCollection, bool containsText)
        {
            #region Input Validation

            System.Windows.Media.Brush brush = null;
            bool containsCaps = false;
            bool containsSmallCaps = false;

            #endregion

            // Assign the properties corresponding to the text style.
            DGD style = new DGD(styleProperties);

            // Traverse the builtin markers and extension decorations
            foreach (OpenXmlElement item in styleProperties.Elements())
            {
                ComplexScript complexScript = item as ComplexScript;
                if (complexScript != null)
                {
                    if (complexScript.Val != null)
                    {
                        if (complexScript.Val.HasValue)
                        {
                            // A cs element changes containsText only for the elements that follow
                            // it, because the loop reads elements in document order. A bCs, iCs or
                            // szCs placed before cs is judged by the incoming flag.
                            containsText = complexScript.Val.Value;
                        }
                    }

                    continue;
                }

                Bold bold = item as Bold;
                if (bold != null)
                {
                    style.Setters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (bold.Val != null) && !bold.Val.Value, true));
                    continue;
                }

                BoldComplexScript boldComplexScript = item as BoldComplexScript;
                if (boldComplexScript != null)
                {
                    // Complex-script bold is applied to the ordinary setters here, not to
                    // ComplexScriptSetters, and only when the run holds complex-script text or a
                    // cs element has enabled it.
                    if (containsText)
                    {
                        style.Setters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (boldComplexScript.Val != null) && !boldComplexScript.Val.Value, true));
                    }

                    continue;
                }

                DocumentFormat.OpenXml.Wordprocessing.Color color = item as DocumentFormat.OpenXml.Wordprocessing.Color;
                if (color != null)
                {
                    brush = style.FB(color, styleCollection);
                    continue;
                }

                FontSize fontSize = item as FontSize;
                if (fontSize != null)
                {
                    if (fontSize.Val != null)
                    {
                        if (fontSize.Val.HasValue)
                        {
                            // Font sizes are stored in half-points. For example, a value of 24
                            // becomes 12. Zero or negative results are dropped so the inherited
                            // size stays in force.
                            double size = JDD.C(fontSize.Val.Value);
                            if (size > 0)
                            {
                                style.Setters.Add(BHD.F(DQC.K, size, false, true));
                            }
                        }
                    }

                    continue;
                }

                FontSizeComplexScript fontSizeComplexScript = item as FontSizeComplexScript;
                if (fontSizeComplexScript != null)
                {
                    // Complex-script size goes into the ordinary setters, so a szCs that comes
                    // later replaces the effect of an earlier sz whenever the complex-script flag
                    // is on.
                    if (containsText)
                    {
                        if (fontSizeComplexScript.Val != null)
                        {
                            if (fontSizeComplexScript.Val.HasValue)
                            {
                                double size = JDD.C(fontSizeComplexScript.Val.Value);
                                if (size > 0)
                                {
                                    style.Setters.Add(BHD.F(DQC.K, size, false, true));
                                }
                            }
                        }
                    }

                    continue;
                }

                Highlight highlight = item as Highlight;
                if (highlight != null)
                {
                    style.HB(highlight);
                    continue;
                }

                Italic italic = item as Italic;
                if (italic != null)
                {
                    style.Setters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (italic.Val != null) && !italic.Val.Value, true));
                    continue;
                }

                ItalicComplexScript italicComplexScript = item as ItalicComplexScript;
                if (italicComplexScript != null)
                {
                    if (containsText)
                    {
                        style.Setters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (italicComplexScript.Val != null) && !italicComplexScript.Val.Value, true));
                    }

                    continue;
                }

                Kern kern = item as Kern;
                if (kern != null)
                {
                    if (kern.Val != null)
                    {
                        if (kern.Val.HasValue)
                        {
                            style.Setters.Add(BHD.F(CFD.KerningProperty, kern.Val.Value));
                        }
                    }

                    continue;
                }

                Languages languages = item as Languages;
                if (languages != null)
                {
                    MKD.SetLanguages(style, languages, true);
                    continue;
                }

                RightToLeftText rightToLeftText = item as RightToLeftText;
                if (rightToLeftText != null)
                {
                    if ((rightToLeftText.Val == null) || rightToLeftText.Val.Value)
                    {
                        style.Setters.Add(BHD.F(LXC.QC, FlowDirection.RightToLeft));
                    }

                    continue;
                }

                RunFonts runFonts = item as RunFonts;
                if (runFonts != null)
                {
                    bool isRooted = style.DB(runFonts, styleCollection);
                    continue;
                }

                RunStyle builtin = item as RunStyle;
                if (builtin != null)
                {
                    if (builtin.Val != null)
                    {
                        if (builtin.Val.HasValue)
                        {
                            // An rStyle inside direct formatting makes the referenced style the
                            // base of this style. The lookup result is assigned as is, even when
                            // it is null.
                            style.BasedOn = styleCollection.BB(builtin.Val.Value);
                        }
                    }

                    continue;
                }

                Shading shading = item as Shading;
                if (shading != null)
                {
                    style.GB<MKD>(shading, styleCollection);
                    continue;
                }

                // Caps and SmallCaps exclude each other, and whichever appears first in document
                // order wins. Once one of them is seen, the other is no longer matched and falls
                // through to the remaining checks.
                if (!containsSmallCaps)
                {
                    Caps caps = item as Caps;
                    if (caps != null)
                    {
                        style.Setters.Add(BHD.F(true, CFD.IsCapsProperty, (caps.Val == null) || caps.Val.Value, (caps.Val != null) && !caps.Val.Value, true));
                        containsCaps = true;
                        continue;
                    }
                }

                if (!containsCaps)
                {
                    SmallCaps smallCaps = item as SmallCaps;
                    if (smallCaps != null)
                    {
                        style.Setters.Add(BHD.F(true, CFD.CapitalsProperty, FontCapitals.SmallCaps, (smallCaps.Val != null) && !smallCaps.Val.Value, true));
                        containsSmallCaps = true;
                        continue;
                    }
                }

                Strike strike = item as Strike;
                if (strike != null)
                {
                    style.AB<TextDecorationCollection>(BHD.F(true, FQC.T, TextDecorations.Strikethrough.Clone(), (strike.Val != null) && !strike.Val.Value, true));
                    continue;
                }

                DocumentFormat.OpenXml.Wordprocessing.TextEffect textEffect = item as DocumentFormat.OpenXml.Wordprocessing.TextEffect;
                if (textEffect != null)
                {
                    MKD.SetTextEffect(style, textEffect);
                    continue;
                }

                Underline underline = item as Underline;
                if (underline != null)
                {
                    FCD.C(style, underline, brush, styleCollection);
                    continue;
                }

                Vanish vanish = item as Vanish;
                if (vanish != null)
                {
                    style.Setters.Add(BHD.F(true, DQC.Q, (vanish.Val == null) || vanish.Val.Value, (vanish.Val != null) && !vanish.Val.Value, true));
                    continue;
                }

                VerticalTextAlignment verticalTextAlignment = item as VerticalTextAlignment;
                if (verticalTextAlignment != null)
                {
                    MKD.SetVerticalAlignment(style, verticalTextAlignment);
                    continue;
                }

                Position position = item as Position;
                if (position != null)
                {
                    MKD.SetPosition(style, position);
                    continue;
                }

                CharacterScale characterScale = item as CharacterScale;
                if (characterScale != null)
                {
                    MKD.SetCharacterScale(style, characterScale);
                    continue;
                }
            }

            return style;
        }

        /// <summary>
        /// Computes style from a numbering symbol run properties element.
        /// </summary>
        /// <param name="styleProperties">Specifies the properties to be converted.</param>
        /// <param name="styleCollection">Specifies style collection.</param>
        /// <returns>The computed run style.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static DGD AI(NumberingSymbolRunProperties styleProperties, WordCore styleCollection)
        {
            #region Input Validation

            System.Windows.Media.Brush brush = null;

            #endregion

            // Assign the properties corresponding to the text style.
            DGD style = new DGD(styleProperties);

            // Check for the style options.
            if (styleProperties.Bold != null)
            {
                style.Setters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (styleProperties.Bold.Val != null) && !styleProperties.Bold.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.BoldComplexScript != null)
            {
                style.ComplexScriptSetters.Add(BHD.F(true, DQC.N, FontWeights.Bold, (styleProperties.BoldComplexScript.Val != null) && !styleProperties.BoldComplexScript.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.Color != null)
            {
                brush = style.FB(styleProperties.Color, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.FontSize != null)
            {
                if (styleProperties.FontSize.Val != null)
                {
                    if (styleProperties.FontSize.Val.HasValue)
                    {
                        double size = JDD.C(styleProperties.FontSize.Val.Value);
                        if (size > 0)
                        {
                            style.Setters.Add(BHD.F(DQC.K, size));
                        }
                    }
                }
            }

            // Check for the style options.
            if ((styleProperties.FontSizeComplexScript != null) && (styleProperties.FontSizeComplexScript.Val != null) && styleProperties.FontSizeComplexScript.Val.HasValue)
            {
                double size = JDD.C(styleProperties.FontSizeComplexScript.Val.Value);
                if (size > 0)
                {
                    style.ComplexScriptSetters.Add(BHD.F(DQC.K, size));
                }
            }

            if (styleProperties.Italic != null)
            {
                style.Setters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (styleProperties.Italic.Val != null) && !styleProperties.Italic.Val.Value));
            }

            if (styleProperties.ItalicComplexScript != null)
            {
                style.ComplexScriptSetters.Add(BHD.F(true, DQC.M, FontStyles.Italic, (styleProperties.ItalicComplexScript.Val != null) && !styleProperties.ItalicComplexScript.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.Kern != null)
            {
                if (styleProperties.Kern.Val != null)
                {
                    if (styleProperties.Kern.Val.HasValue)
                    {
                        style.Setters.Add(BHD.F(CFD.KerningProperty, styleProperties.Kern.Val.Value));
                    }
                }
            }

            // Check for the style options.
            if (styleProperties.Languages != null)
            {
                MKD.SetLanguages(style, styleProperties.Languages, false);
            }

            // Check for the style options.
            if (styleProperties.RightToLeftText != null)
            {
                if ((styleProperties.RightToLeftText.Val == null) || styleProperties.RightToLeftText.Val.Value)
                {
                    style.Setters.Add(BHD.F(LXC.QC, FlowDirection.RightToLeft));
                }
            }

            // Check for the style options.
            if (styleProperties.RunFonts != null)
            {
                bool isRooted = style.DB(styleProperties.RunFonts, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Shading != null)
            {
                style.GB<LXC>(styleProperties.Shading, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Caps != null)
            {
                style.Setters.Add(BHD.F(true, CFD.IsCapsProperty, (styleProperties.Caps.Val == null) || styleProperties.Caps.Val.Value, (styleProperties.Caps.Val != null) && !styleProperties.Caps.Val.Value));
            }
            else if (styleProperties.SmallCaps != null)
            {
                if ((styleProperties.SmallCaps.Val == null) || styleProperties.SmallCaps.Val.Value)
                {
                    style.Setters.Add(BHD.F(true, CFD.CapitalsProperty, FontCapitals.SmallCaps, false));
                }
            }

            // Check for the style options.
            if (styleProperties.Strike != null)
            {
                style.AB<TextDecorationCollection>(BHD.F(true, FQC.T, TextDecorations.Strikethrough.Clone(), (styleProperties.Strike.Val != null) && !styleProperties.Strike.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.TextEffect != null)
            {
                MKD.SetTextEffect(style, styleProperties.TextEffect);
            }

            // Check for the style options.
            if (styleProperties.Underline != null)
            {
                FCD.C(style, styleProperties.Underline, brush, styleCollection);
            }

            // Check for the style options.
            if (styleProperties.Vanish != null)
            {
                style.Setters.Add(BHD.F(true, DQC.Q, (styleProperties.Vanish.Val == null) || styleProperties.Vanish.Val.Value, (styleProperties.Vanish.Val != null) && !styleProperties.Vanish.Val.Value));
            }

            // Check for the style options.
            if (styleProperties.VerticalTextAlignment != null)
            {
                MKD.SetVerticalAlignment(style, styleProperties.VerticalTextAlignment);
            }
            else if (styleProperties.Position != null)
            {
                MKD.SetPosition(style, styleProperties.Position);
            }

            // Check for the style options.
            if (styleProperties.CharacterScale != null)
            {
                MKD.SetCharacterScale(style, styleProperties.CharacterScale);
            }

            return style;
        }

        /// <summary>
        /// Creates page content that corresponds to the current object.
        /// </summary>
        /// <param name="parent">The object that will contain the object being created.</param>
        /// <returns>The corresponding page content.</returns>
        public override CQC GE(OIE parent)
        {
            // Create a duplicate of the binding element.
            JSD element = parent.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;

            // Create a duplicate of this object.
            MKD text = new MKD(element);

            // Initialize the duplicate of this object.
            text.Position = this.Position;
            text.Metrics = this.Metrics;
            text.IsFormatted = this.IsFormatted;
            text.Text = this.Text;
            text.IsDisintegrated = this.IsDisintegrated;
            text.CG(this);

            // Traverse the inlines.
            foreach (SZC item in this.Content)
            {
                // Create a duplicate of the binding element.
                JSD content = parent.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;

                // Create a duplicate of this inline object.
                SZC logicalText = new SZC(content, text);

                // Initialize the duplicate of this inline object.
                logicalText.CG(item);

                // Undo disintegration in the sense of text contents.
                if (this.IsDisintegrated)
                {
                    logicalText.BindingElement.InnerText = item.BindingElement.InnerText;
                }
            }

            foreach (CQC item in this.OwnContent)
            {
                // Owned decorations are duplicated into the new document so the copy never shares
                // nodes with the original.
                text.OwnContent.Add(item.GE(parent));
            }

            #region Input Validation

            if (this.Decorations != null)
            {
                // Traverse the extension decorations.
                foreach (CQC item in this.Decorations)
                {
                    // Create a duplicate of the decoration and add it to the mark.
                    text.QG(item.GE(parent));
                }
            }

            #endregion

            return text;
        }

        /// <summary>
        /// Applies the style specified by layout to this element.
        /// </summary>
        public override void HE()
        {
            #region Input Validation

            if (this.Style == null)
            {
                return;
            }

            #endregion

            base.HE();

            // Get the markings for individual run.
            Brush highlight = null;
            if (this.Style.Y<Brush, MKD>(DQC.H, ref highlight))
            {
                // The highlight region is sized from CE, so metrics must already be
                // set for it to line up with the glyphs.
                FJD mark = FJD.GH(this.BindingElement.SP, this.BindingElement, this.CE, highlight);
                mark.OF = WLD.B(32526);
                // The highlight is kept in OwnContent so that clearing the format, Release and
                // Transform all handle it together with the run.
                this.OwnContent.Add(mark);
            }

            // Get the decorations for individual run.
            CachedColorsShading decoration = null;
            if (this.Style.Y<CachedColorsShading, MKD>(DQC.I, ref decoration))
            {
                // Create the box that draws the decoration.
                JQC box = Background.Create(this.BindingElement.SP, decoration, true);
                // The border mark is handed to the paragraph, not kept in OwnContent, so it is
                // released and moved by the paragraph.
                if (box != null)
                {
                    LXC paragraph = this.Container;
                    if (paragraph != null)
                    {
                        FJD mark = FJD.GH(this.BindingElement.SP, this.BindingElement, this.CE, null);
                        mark.OF = WLD.B(32526);
                        box.EF(paragraph, mark);
                    }
                }
            }

            // Check for the text styles.
            string styles = this.TE();
            // Direction and capitals are added to the existing style attribute. The attribute is
            // rewritten only when one of the three sources contributes something.
            bool hasStyle = styles.Length > 0;
            FlowDirection flags = FlowDirection.LeftToRight;
            if (this.Style.Y<FlowDirection>(LXC.QC, ref flags))
            {
                hasStyle = true;
            }

            FontCapitals caps = FontCapitals.Normal;
            if (this.Style.Y<FontCapitals>(CFD.CapitalsProperty, ref caps))
            {
                hasStyle = true;
            }

            // Check for the text styles.
            if (hasStyle)
            {
                string style = string.Empty;

                // Check for the text flow direction.
                if (flags != FlowDirection.LeftToRight)
                {
                    style = WLD.B(24354) + ':' + JDD.J(flags);

                    // Add the style separator.
                    if (styles.Length > 0)
                    {
                        // A separator is inserted only between entries, so the result never starts
                        // with one.
                        styles = styles + ';';
                    }

                    // Update the current styles.
                    styles += style;
                }

                // Check for the text caps settings.
                if (caps != FontCapitals.Normal)
                {
                    style = WLD.B(24373) + ':' + JDD.J(caps);

                    // Add the style separator.
                    if (styles.Length > 0)
                    {
                        styles = styles + ';';
                    }

                    // Update the current styles.
                    styles += style;
                }

                // Set the styles.
                this.BG<string>(WLD.B(3363), styles);
            }

            // Check if the text is shifted regarding its contining line.
            BaselineAlignment verticalAlign = BaselineAlignment.Baseline;
            if (this.Style.Y<BaselineAlignment>(FQC.S, ref verticalAlign))
            {
                if (verticalAlign != BaselineAlignment.Baseline)
                {
                    // Any alignment other than baseline and subscript is written as the
                    // superscript value.
                    this.SetStyle<string>(WLD.B(24398), verticalAlign == BaselineAlignment.Subscript ? WLD.B(24438) : WLD.B(24427));
                }
            }

            // Check for the markings.
            TextDecorationCollection markings = null;
            if (this.Style.Y<TextDecorationCollection>(FQC.T, ref markings))
            {
                // Traverse the markings.
                foreach (TextDecoration marking in markings)
                {
                    // Check for the marking location.
                    if (marking.Location == TextDecorationLocation.Strikethrough)
                    {
                        this.SetStyle<string>(WLD.B(24445), WLD.B(24476));
                    }
                    else
                    {
                        // Only strikethrough and underline are output. Overline and baseline
                        // decorations are ignored.
                        if (marking.Location == TextDecorationLocation.Underline)
                        {
                            // Set the format as underlined.
                            FCD.D(this, marking);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Associates this element with its corresponding binding at the specified document.
        /// </summary>
        /// <param name="element">The element to restore from.</param>
        /// <param name="owner">The new owner of this element.</param>
        public override void JE(XmlNode element, XmlNode owner)
        {
            // Restore the content.
            foreach (SZC item in this.Content)
            {
                // Children are restored against this run's binding element, not the owner passed
                // in, so they stay attached to the run.
                item.JE(element, this.BindingElement);
            }

            // Restore decorations that are owned by this text run.
            foreach (CQC item in this.OwnContent)
            {
                item.JE(element, this.BindingElement);
            }

            // Restore decorations that are apart from this text run.

            #region Input Validation

            if (this.Decorations == null)
            {
                return;
            }

            #endregion

            foreach (CQC item in this.Decorations)
            {
                item.JE(element, this.BindingElement);
            }
        }

        /// <summary>
        /// Removes the associated secondary binding elements from the document.
        /// </summary>
        public override void KE()
        {
            // Owned decorations are detached but left in the list, so a later GE or
            // Transform still sees them.
            base.KE();

            #region Input Validation

            if (this.OwnContent.Count == 0)
            {
                return;
            }

            #endregion

            foreach (CQC item in this.OwnContent)
            {
                if (item.BindingElement.ParentNode != null)
                {
                    item.BindingElement.ParentNode.RemoveChild(item.BindingElement);
                }
            }
        }

        /// <summary>
        /// Repositions binding to the connecting markup element with the specified coordinates.
        /// </summary>
        /// <param name="dx">The relative offset on X.</param>
        /// <param name="dy">The relative offset on Y.</param>
        public override void LE(double dx, double dy)
        {
            base.LE(dx, dy);

            // Traverse contents of this inline to transform it.
            foreach (SZC item in this.Content)
            {
                // Contents are moved by changing their coordinates directly. Extension decorations
                // are moved through their own Transform so that their children follow.
                item.EE += dx;
                item.FE += dy;
            }

            // Traverse extension decorations to transform it.
            foreach (CQC item in this.OwnContent)
            {
                item.EE += dx;
                item.FE += dy;
            }

            #region Input Validation

            if (this.Decorations == null)
            {
                return;
            }

            #endregion

            // Traverse extension decorations to transform it.
            foreach (CQC item in this.Decorations)
            {
                item.LE(dx, dy);
            }
        }

        /// <summary>
        /// Formats this element.
        /// </summary>
        /// <param name="left">The left coordinate of the output run.</param>
        /// <param name="top">Suggested top coordinate of the output line.</param>
        /// <param name="below">The offset of the pen position below the current position.</param>
        /// <param name="width">Ignored for a single line.</param>
        /// <param name="lineHeight">Ignored for a single line.</param>
        /// <param name="flow">Specifies the designated flow direction to use w/o the line formatter.</param>
        /// <param name="formatter">The formatter to use with this item.</param>
        public override void ME(double left, double top, double below, double width, double lineHeight, FlowDirection flow, WordCore formatter)
        {
            // Restore formatting if necessary.
            if (!this.IsFormatted)
            {
                // Create the decorations to localize the content.
                formatter.Formatter.J(this, null, this.Style);
                this.IsFormatted = true;
            }

            // Evaluate the right coordinate of the output run.
            if (flow == FlowDirection.RightToLeft)
            {
                // Correct left coordinate to contain the full right box.
                left -= this.BoundingBox.Width;
                flow = FlowDirection.LeftToRight;
            }

            // Evaluate the difference between the target of the output run.
            double dx = left - this.EE;
            double dy = (top - this.FE) + below;

            // Transform the reference contents.
            foreach (SZC item in this.Content)
            {
                item.EE += dx;
                item.FE += dy;
            }

            // Transform the owned decorations.
            foreach (CQC item in this.OwnContent)
            {
                // Owned decorations are formatted again at their shifted position rather than just
                // moved, so their layout matches the new place.
                item.ME(item.BoundingBox.X + dx, item.BoundingBox.Y + dy, 0, width, lineHeight, flow, formatter);
            }

            #region Input Validation

            if (this.Decorations != null)
            {
                // Transform the extended decorations.
                foreach (CQC item in this.Decorations)
                {
                    item.ME(item.BoundingBox.X + dx, item.BoundingBox.Y + dy, 0, width, lineHeight, flow, formatter);
                }
            }

            #endregion

            // Retarget the output run.
            this.BoundingBox.X = left;
            this.BoundingBox.Y = top + below;
        }

        /// <summary>
        /// Creates the text formatting run that represents the content of this run.
        /// </summary>
        /// <returns>A text formatting run representing the content.</returns>
        public override System.Windows.Media.TextFormatting.TextRun VE()
        {
            #region Input validation

            // If this run contains no content.
            if (this.Content.Count == 0)
            {
                // A run with no content still occupies one hidden character for the text
                // formatter, which keeps offsets in line with Length.
                return new TextHidden(1);
            }

            #endregion

            // Retrieve the content and create its representation.
            SZC logicalText = this.Content[0];
            if (logicalText == null)
            {
                return null;
            }

            // Only the first content is turned into a formatter run, so the formatter sees a
            // disintegrated run as a single piece.
            return logicalText.VE();
        }
        #region Auxiliary methods

        /// <summary>
        /// Splits this run on specified offset with regard to rendering engine back-up.
        /// </summary>
        /// <param name="where">Offset in UTF-16  characters where the split occurs.</param>
        /// <returns>The right part of this run, which is removed from the line.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Return value is not necessary.")]
        public MKD JI(int where)
        {
            // Get the binding element and create the new markup element.
            OIE document = this.BindingElement.SP;
            JSD element = document.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;

            // Create the new run as a copy of the current content.
            MKD run = new MKD(element);
            // Where is a UTF-16 offset into Text, ranging from 0 to Text.Length. The new run
            // always gets exactly one content, and its style is cloned so later changes do not
            // leak between the two halves.
            run.Text = this.Text.Substring(where);

            // Create an element to bind the output run content.
            JSD content = document.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;

            // Create the run content.
            new SZC(content, run);

            // Copy the styling settings.
            if (this.Style != null)
            {
                run.Style = this.Style.S();
            }

            // Remove the right part of the run.
            this.Text = this.Text.Substring(0, where);

            // Check for a single content.
            if (this.Content.Count == 1)
            {
                this.Content[0].BindingElement.InnerText = this.Text;
            }
            else
            {
                // Update the content.
                this.SplitOnContent(where);
            }

            return run;
        }

        /// <summary>
        /// Disintegrates this text run into contents.
        /// </summary>
        /// <returns>A value indicating the success of this method.</returns>
        public bool Disintegrate()
        {
            #region Input validation

            // If the run is empty or it contains a single character.
            if ((this.Text == null) || (this.Text.Length < 2))
            {
                return false;
            }

            #endregion

            // Check if this run has beed disintegrated.
            if (this.IsDisintegrated)
            {
                return true;
            }

            // Get the binding element.
            OIE document = this.BindingElement.SP;

            // Move to the break end.
            int pos = this.Text.IndexOf(' ');
            // Without a space, or with only trailing spaces after the first one, the run stays
            // whole and false is returned.
            if (pos == -1)
            {
                return false;
            }

            int start = pos + 1;
            // Consecutive spaces stay with the preceding word. For example, "ab  cd ef" becomes
            // "ab  ", "cd " and "ef".
            while ((start < this.Text.Length) && (this.Text[start] == ' '))
            {
                pos = start++;
            }

            // Check whether no subsequnt word is specified.
            if (start == this.Text.Length)
            {
                return false;
            }

            // Break after space.
            this.Content[0].BindingElement.InnerText = this.Text.Substring(0, (pos = pos + 1));

            // Create the disintegrated character content.
            for (int i = pos; i < this.Text.Length; )
            {
                // Create an element to bind the output run content.
                JSD content = document.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;

                // Create the run content.
                SZC run = new SZC(content, this);

                // Locate space of individual word.
                pos = this.Text.IndexOf(' ', i);
                // The last word has no trailing space and takes the rest of the text.
                if (pos == -1)
                {
                    run.BindingElement.InnerText = this.Text.Substring(i);
                    break;
                }

                // Copy a single content and contig subsequent space.
                start = pos + 1;
                while ((start < this.Text.Length) && (this.Text[start] == ' '))
                {
                    pos = start++;
                }

                // Create the content.
                run.BindingElement.InnerText = this.Text.Substring(i, pos - i + 1);

                // Advance the current pointer.
                i = pos + 1;
            }

            // Make elementary content.
            this.IsDisintegrated = true;

            // Update the content.
            return true;
        }

        /// <summary>
        /// Forces to recompose text run which is already split on keeping relative placement.
        /// </summary>
        /// <param name="where">Offset in UTF-16  characters where the split occurs.</param>
        public void SplitOnContent(int where)
        {
            // Check for the content backup.
            int remainder = 0;
            int i = 0;
            for (; i < this.Content.Count; i++)
            {
                // Split on the existing character.
                if (remainder == where)
                {
                    // Remove the subsequent content.
                    where = i;
                    while (i < this.Content.Count)
                    {
                        this.BindingElement.RemoveChild(this.Content[i++].BindingElement);
                    }

                    // Both the XML children and the list entries are removed, so the list and the
                    // tree stay in step.
                    this.Content.RemoveRange(where, this.Content.Count - where);
                    return;
                }

                // Take the backup.
                remainder += this.Content[i].JK;

                // Check for the split where it is about to split
                if (remainder > where)
                {
                    // Split the current character.
                    this.Content[i].BindingElement.InnerText = this.Content[i].BindingElement.InnerText.Substring(0, this.Content[i].JK - remainder + where);

                    // Remove the subsequent content.
                    where = (i = i + 1);
                    while (i < this.Content.Count)
                    {
                        XmlNode n = this.BindingElement.RemoveChild(this.Content[i++].BindingElement);
                    }

                    this.Content.RemoveRange(where, this.Content.Count - where);
                    return;
                }
            }
        }

        /// <summary>
        /// Forces to make caps.
        /// </summary>
        public void MakeCaps()
        {
            // Update the master text.
            this.Text = this.Text.ToUpper(CultureInfo.InvariantCulture);

            // Update the text content.
            foreach (SZC item in this.Content)
            {
                item.BindingElement.InnerText = item.BindingElement.InnerText.ToUpper(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Forcibly changes the content of this run.
        /// </summary>
        /// <param name="text">The new content of this run.</param>
        /// <returns>The number of character difference between the new text and the old one.</returns>
        public int ChangeContent(string text)
        {
            #region Input validation

            // Check for the text with loose checking.
            if ((this.Text == null) || (this.Content.Count == 0) || (text == null))
            {
                return 0;
            }

            #endregion

            // Compute the difference between the old and new text.
            int difference = text.Length - this.Text.Length;

            // Set the new text.
            this.Text = text;

            // Check whether the content should be reverted to normal.
            if (this.Content.Count > 1)
            {
                // Remove all the contents.
                int i = 1;
                while (i < this.Content.Count)
                {
                    XmlNode n = this.BindingElement.RemoveChild(this.Content[i++].BindingElement);
                }

                this.Content.RemoveRange(1, this.Content.Count - 1);
                // The flag is reset so that a later Disintegrate splits the new text again.
                this.IsDisintegrated = false;
            }

            // Replace the content.
            this.Content[0].BindingElement.InnerText = text;

            // Return the difference.
            return difference;
        }

        #endregion
        #region Auxiliary methods

        /// <summary>
        /// Initializes a new run from a text using run properties.
        /// </summary>
        /// <param name="content">Specifies the source collection of markup elements.</param>
        /// <param name="text">The text element to initialize.</param>
        /// <param name="table">Specifies the source paragraph.</param>
        /// <param name="style">Specifies the initial style of this run.</param>
        /// <param name="binding">Specifies the binding document of this run.</param>
        /// <param name="styleCollection">Specifies the style factory.</param>
        /// <returns>A value indicating whether a text element has been initialized.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Return value is not necessary.")]
        private static bool Compose(IEnumerable<OpenXmlElement> content, MKD text, LXC table, DGD style, OIE binding, WordCore styleCollection)
        {
            // Initialize the run content.
            bool isFormatted = false;
            foreach (OpenXmlElement item in content)
            {
                // Run properties were already read by the caller, so they are skipped here.
                if (item is RunProperties)
                {
                    continue;
                }
                
                if (item is TabChar)
                {
                    // Tabs, breaks, pictures, drawings and fields are added to the paragraph
                    // directly, not to this run, so they appear before the run, which the caller
                    // adds only after composition.
                    table.Inlines.Add(new TZC(style));
                    continue;
                }
                
                // No-break and soft hyphens produce no output at all.
                if ((item is NoBreakHyphen) || (item is SoftHyphen))
                {
                    continue;
                }

                Text txt = item as Text;
                if (txt != null)
                {
                    // Initialize the text run with the specified content.
                    text.Text = txt.Text;
                    JSD element = binding.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
                    new SZC(element, text);
                    isFormatted = true;
                    continue;
                }

                Break br = item as Break;
                if (br != null)
                {
                    // A break without a type is treated as a line break within the paragraph.
                    // Column breaks match neither branch and are dropped.
                    if ((br.Type == null) || !br.Type.HasValue || (br.Type.Value == BreakValues.TextWrapping))
                    {
                        // Begin a new line within the paragraph.
                        table.Inlines.Add(new AJD());
                    }
                    else if (br.Type.Value == BreakValues.Page)
                    {
                        table.Inlines.Add(new LDD());
                        // The paragraph is flagged so that page breaking can find it without
                        // scanning the inlines.
                        table.TextFlags |= OWC.C;
                    }

                    continue;
                }

                Picture picture = item as Picture;
                if (picture != null)
                {
                    // The inline count is taken beforehand so the paragraph is flagged only when
                    // the picture actually produced an inline.
                    int before = table.Inlines.Count;

                    // Create the inline content of the picture.
                    MKD.ComposePicture(picture, table, style, styleCollection);

                    // Notify that this paragraph contains inline run
                    if (table.Inlines.Count > before)
                    {
                        table.TextFlags |= OWC.G;
                    }

                    continue;
                }

                DocumentFormat.OpenXml.Wordprocessing.Drawing drawing = item as DocumentFormat.OpenXml.Wordprocessing.Drawing;
                if (drawing != null)
                {
                    // Create an image from inline drawing.
                    MKD.ComposeDrawing(drawing, table, style, styleCollection);
                    continue;
                }

                SymbolChar symbol = item as SymbolChar;
                if (symbol != null)
                {
                    // Compose the symbol character.
                    isFormatted = MKD.ComposeSymbol(symbol, text, binding, ref style);
                    continue;
                }

                // Deal with content that is set within the alternate content area of the markup compatibility namespace.
                AlternateContent alternate = item as AlternateContent;
                if (alternate != null)
                {
                    // Get a manipulable reference to the alternate content.
                    OpenXmlCompositeElement manipulable = CQC.ZF(alternate);
                    if (manipulable != null)
                    { 
                        // Recompose now the altered content.
                        isFormatted = MKD.Compose(manipulable.Elements(), text, table, style, binding, styleCollection);
                    }
                }
            }

            return isFormatted;
        }

        /// <summary>
        /// Creates the inline content of a VML picture: its shapetypes are stored for the shapes
        /// that name them, and each shape is built into the paragraph by its own class. Other
        /// children are skipped.
        /// </summary>
        /// <param name="picture">The picture to parse.</param>
        /// <param name="table">Specifies the source paragraph.</param>
        /// <param name="style">Specifies the style of the run.</param>
        /// <param name="styleCollection">Specifies the style factory.</param>
        private static void ComposePicture(Picture picture, LXC table, DGD style, WordCore styleCollection)
        {
            styleCollection.ShapeTypeStorage.B(picture);
            foreach (OpenXmlElement item in picture.Elements())
            {
                if (item is DocumentFormat.OpenXml.Vml.Shape)
                {
                    DFD.Z((DocumentFormat.OpenXml.Vml.Shape)item, table, style, styleCollection);
                }
                else if (item is DocumentFormat.OpenXml.Vml.RoundRectangle)
                {
                    EVC.Z((DocumentFormat.OpenXml.Vml.RoundRectangle)item, table, style, styleCollection);
                }
                else if (item is DocumentFormat.OpenXml.Vml.Group)
                {
                    NDD.Z((DocumentFormat.OpenXml.Vml.Group)item, table, style, styleCollection);
                }
                else if (item is DocumentFormat.OpenXml.Vml.Oval)
                {
                    HCD.Z((DocumentFormat.OpenXml.Vml.Oval)item, table, style, styleCollection);
                }
                else if (item is DocumentFormat.OpenXml.Vml.Line)
                {
                    QYC.Z((DocumentFormat.OpenXml.Vml.Line)item, table, style, styleCollection);
                }
            }
        }

        /// <summary>
        /// Creates the image of an inline DrawingML picture, sized by the drawing's extent unless
        /// the picture gives its own; anchored (floating) drawings and other graphics give nothing.
        /// </summary>
        /// <param name="drawing">The drawing to parse.</param>
        /// <param name="table">Specifies the source paragraph.</param>
        /// <param name="style">Specifies the style of the run.</param>
        /// <param name="styleCollection">Specifies the style factory.</param>
        private static void ComposeDrawing(DocumentFormat.OpenXml.Wordprocessing.Drawing drawing, LXC table, DGD style, WordCore styleCollection)
        {
            DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline inline = drawing.Inline;
            if ((inline == null) || (inline.Graphic == null) || (inline.Graphic.GraphicData == null))
            {
                return;
            }

            DocumentFormat.OpenXml.Drawing.Pictures.Picture picture = inline.Graphic.GraphicData.GetFirstChild<DocumentFormat.OpenXml.Drawing.Pictures.Picture>();
            if (picture == null)
            {
                return;
            }

            // The extent is in EMU, 9525 to a pixel at 96 DPI.
            int width = 0;
            int height = 0;
            if ((inline.Extent != null) && (inline.Extent.Cx != null) && (inline.Extent.Cy != null))
            {
                width = (int)(inline.Extent.Cx.Value / JDD.A);
                height = (int)(inline.Extent.Cy.Value / JDD.A);
            }

            FQC image = KCD.A(picture, width, height, table.BindingElement.SP, style, styleCollection);
            if (image != null)
            {
                table.QJ(image);
            }
        }

        /// <summary>
        /// Computes the style that corresponds to the specified vertical alignment.
        /// </summary>
        /// <param name="style">The style to initialize.</param>
        /// <param name="vertical">The vertical alignment to parse.</param>
        private static void SetVerticalAlignment(DGD style, VerticalTextAlignment vertical)
        {
            // Change the alignment character.
            switch (vertical.Val.Value)
            {
                case VerticalPositionValues.Subscript:
                    // Lower the text below the baseline.
                    style.Setters.Add(BHD.F(FQC.S, BaselineAlignment.Subscript));
                    break;

                case VerticalPositionValues.Superscript:
                    // Raise the text above the baseline.
                    style.Setters.Add(BHD.F(FQC.S, BaselineAlignment.Superscript));
                    break;

                case VerticalPositionValues.Baseline:
                // Baseline and any unlisted value both reset the alignment explicitly, so a direct
                // vtAlign of baseline overrides an inherited sub/superscript.
                default:
                    // Keep the text on the baseline.
                    style.Setters.Add(BHD.F(FQC.S, BaselineAlignment.Baseline));
                    break;
            }
        }

        /// <summary>
        /// Computes text format concerning language options.
        /// </summary>
        /// <param name="styles">Specifies a list of character format to change.</param>
        /// <param name="language">A language element to process.</param>
        /// <param name="suppress">Suppression value if true.</param>
        private static void SetLanguages(DGD styles, Languages language, bool suppress)
        {
            if (language.Val != null)
            {
                if (language.Val.HasValue)
                {
                    // A language code that cannot be converted yields null and is skipped, leaving
                    // the inherited language in place.
                    XmlLanguage XmlLanguage = JDD.D(language.Val.Value);
                    if (XmlLanguage != null)
                    {
                        // Change the general language tag.
                        styles.Setters.Add(BHD.F(CQC.LanguageProperty, XmlLanguage, false, suppress));
                    }
                }
            }

            if (language.Bidi != null)
            {
                if (language.Bidi.HasValue)
                {
                    XmlLanguage XmlLanguage = JDD.D(language.Bidi.Value);
                    if (XmlLanguage != null)
                    {
                        // Change the bidirectional language tag.
                        styles.ComplexScriptSetters.Add(BHD.F(CQC.LanguageProperty, XmlLanguage));
                    }
                }
            }

            if ((language.EastAsia != null) && ((language.Bidi == null) || !language.Bidi.HasValue))
            {
                if (language.EastAsia.HasValue)
                {
                    XmlLanguage XmlLanguage = JDD.D(language.EastAsia.Value);
                    if (XmlLanguage != null)
                    {
                        // Change the East Asian language tag.
                        styles.ComplexScriptSetters.Add(BHD.F(CQC.LanguageProperty, XmlLanguage));
                    }
                }
            }
        }

        /// <summary>
        /// Computes the style that corresponds to the specified caracter position parameter.
        /// </summary>
        /// <param name="style">The style to initialize.</param>
        /// <param name="position">Position to parse.</param>
        private static void SetPosition(DGD style, Position position)
        {
            #region Input Validation

            // Input validation
            if (position.Val == null)
            {
                return;
            }

            if (!position.Val.HasValue)
            {
                return;
            }

            #endregion

            // Convert to integer 
            int level = JDD.F(position.Val.Value) / 2;
            if (level != 0)
            {
                // Check the level for the format.
                style.Setters.Add(BHD.F(FQC.S, (level < 0) ? BaselineAlignment.Subscript : BaselineAlignment.Superscript));
            }
        }

        /// <summary>
        /// Computes text format concerning a text effect.
        /// </summary>
        /// <param name="styles">Specifies a list of character format to change.</param>
        /// <param name="text">A text effect element to process.</param>
        private static void SetTextEffect(DGD styles, DocumentFormat.OpenXml.Wordprocessing.TextEffect text)
        {
            #region Input Validation

            // Check for the text format basin.
            if (styles == null)
            {
                return;
            }

            if ((text.Val == null) || !text.Val.HasValue)
            {
                return;
            }

            #endregion

            // Every text effect is recognized but produces no setter, so animated effects leave
            // the style unchanged.
            switch (text.Val.Value)
            {
                // Blinking background.
                case TextEffectValues.BlinkBackground:
                    break;

                // Colored lights around the text.
                case TextEffectValues.Lights:
                    break;

                // Black marching ants around the text.
                case TextEffectValues.AntsBlack:
                    break;

                // Red marching ants around the text.
                case TextEffectValues.AntsRed:
                    break;

                // Shimmering text.
                case TextEffectValues.Shimmer:
                    break;

                // Sparkling text.
                case TextEffectValues.Sparkle:
                    break;

                // No text effect.
                case TextEffectValues.None:
                    break;
            }
        }

        /// <summary>
        /// Computes the style that corresponds to the specified character scale.
        /// </summary>
        /// <param name="styles">The style to initialize.</param>
        /// <param name="spacing">The horizontal scale of the characters, in percent.</param>
        private static void SetCharacterScale(DGD styles, CharacterScale spacing)
        {
            #region Input validation

            if ((spacing.Val == null) || !spacing.Val.HasValue)
            {
                return;
            }

            #endregion

            // Convert the percentage of the original size to a ratio.
            double ratio = JDD.L(1.0, Convert.ToDouble(spacing.Val.Value), 600.0) / 100.0;

            // Check these boundary values
            FontStretch stretch = FontStretches.Normal;
            // Ratios between 0.9 and 1.1 (exclusive of 0.9, inclusive below 1.1) match no band and
            // stay Normal, so a scale near 100% adds no setter.
            if ((ratio >= 1.1) && (ratio < 1.5))
            {
                stretch = FontStretches.SemiExpanded;
            }
            else if ((ratio >= 1.5) && (ratio < 2.5))
            {
                stretch = FontStretches.Expanded;
            }
            else if ((ratio >= 2.5) && (ratio < 4.0))
            {
                stretch = FontStretches.ExtraExpanded;
            }
            else if ((ratio >= 4.0) && (ratio <= 6.0))
            {
                stretch = FontStretches.UltraExpanded;
            }
            else if ((ratio <= 0.9) && (ratio > 0.5))
            {
                stretch = FontStretches.SemiCondensed;
            }
            else if ((ratio <= 0.5) && (ratio > 0.2))
            {
                stretch = FontStretches.Condensed;
            }
            else if ((ratio <= 0.2) && (ratio > 0.1))
            {
                stretch = FontStretches.ExtraCondensed;
            }
            else if (ratio <= 0.1)
            {
                stretch = FontStretches.UltraCondensed;
            }

            // A FontStretch setter is added only when the ratio falls into one of the bands above.
            if (stretch != FontStretches.Normal)
            {
                // Set the stretch.
                styles.Setters.Add(BHD.F(DQC.L, stretch));
            }
        }
        /// <summary>
        /// Composes either a normal or a symbol character.
        /// </summary>
        /// <param name="symbol">The object to parse.</param>
        /// <param name="text">The text to compose.</param>
        /// <param name="binding">XML document.</param>
        /// <param name="style">Style of text element.</param>
        /// <returns>A value indicating whether the symbol has been successfully parsed.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported character.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Return value is not necessary.")]
        private static bool ComposeSymbol(SymbolChar symbol, MKD text, OIE binding, ref DGD style)
        {
            #region Input Validation

            // Input validation
            if ((symbol.Char == null) || !symbol.Char.HasValue)
            {
                return false;
            }

            #endregion

            // Change the font of the symbol.
            if (symbol.Font != null)
            {
                if (symbol.Font.HasValue)
                {
                    // A style is created on demand so the symbol font has somewhere to go. Because
                    // style is passed by reference, the caller then continues with this new style.
                    if (style == null)
                    {
                        style = new DGD(null);
                    }

                    // If the symbol font cannot be applied, the method returns before any text or
                    // content is created, so the run stays without text.
                    if (!RunFontsHelper.SetFontFamily(style, symbol.Font.Value))
                    {
                        return false;
                    }
                }
            }

            // Convert hexadecimal character.
            char character;
            try
            {
                // The symbol code is parsed as hexadecimal. A malformed value or one outside the
                // UTF-16 code unit range throws, and the method then reports failure.
                character = Convert.ToChar(Convert.ToInt32(symbol.Char.Value, 16));
            }
            catch (Exception)
            {
                return false;
            }

            // Mass parsing of the run.
            text.Text = string.Empty;
            text.Text += character;

            // Create an element to bind the output run content.
            JSD element = binding.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;

            // Create the run content.
            new SZC(element, text);
            return true;
        }
        /// <summary>
        /// Determines whether this text contains characters outside the Latin-1 range that are not punctuation.
        /// </summary>
        /// <param name="text">Specifies a text to be analyzed.</param>
        /// <returns>A value indicating whether such a character has been found.</returns>
        private static bool ContainsComplexScriptText(string text)
        {
            // Null or empty text never counts as complex script, so a run without text never
            // enables the complex-script setters.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // Check for non-Latin-1 glyph
            for (int i = 0; i < text.Length; i++)
            {
                // Characters above 0xFF count only when they are not punctuation, so typographic
                // quotes and dashes outside Latin-1 do not mark a run as complex script.
                if (text[i] > 0xFF)
                {
                    if (!char.IsPunctuation(text[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Sets the value with the specified name.
        /// </summary>
        /// <typeparam name="T">The type of the style.</typeparam>
        /// <param name="name">The name of the style.</param>
        /// <param name="value">The value to set.</param>
        private void SetStyle<T>(string name, T value)
        {
            // Set an attribute for each content.
            foreach (SZC item in this.Content)
            {
                item.BG<T>(name, value);
            }
        }
        #endregion
    }
}
