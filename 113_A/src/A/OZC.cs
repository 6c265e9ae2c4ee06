/*
 * Represents a text run in an XML-backed document tree: an element whose text is held by one or
 * more BID child elements, plus optional extra shapes (OwnContent) and decorations. Runs are built
 * from a plain string (AG), or from a DrawingML run (IG), which also registers the run with its
 * paragraph and splits it at tab characters; LI builds only a style, from a spreadsheet rich-text
 * run. Layout then goes through CE for formatting and placement, BE for later shifts, YD for
 * writing style attributes and AE for emitting child elements under a parent. MI, GI and NI split
 * a run into per-character children or into two runs, and XD copies the whole structure into
 * another document.
 */
using A;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace A
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class OZC : RPC
    {
        /// <summary>
        /// Shared by every instance and changed only through PH, QH and RE; PH hands out the result
        /// of O() on it rather than the stored object.
        /// </summary>
        private static LPC sharedStyle;
        private static string sharedName;
        /// <summary>
        /// Null means the run has no text, for example when AG got a null or empty value; several
        /// members then fall back to attributes or report a length of 1.
        /// </summary>
        private string text;
        /// <summary>
        /// Holds the BID children that carry the text: normally one, or one per character after MI.
        /// </summary>
        private List<BID> content;
        /// <summary>
        /// Extra elements owned by the run, such as the background shape YD adds; XD, AE and BE
        /// carry them along with Content.
        /// </summary>
        private List<OPC> ownContent;
        /// <summary>
        /// Set by MI once Content holds one BID per character; XD and GI read it to handle
        /// per-character children.
        /// </summary>
        private bool isDisintegrated;

        #region Properties

        public static LPC PH
        {
            get
            {
                if (sharedStyle == null)
                    return null;
                return sharedStyle.O();
            }
            set
            {
                sharedStyle = value;
            }
        }

        public static string QH
        {
            get
            {
                return sharedName;
            }
            set
            {
                sharedName = value;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public List<BID> Content
        {
            get
            {
                return content;
            }
            private set
            {
                content = value;
            }
        }

        /// <summary>
        /// With text and at least one BID, the x position lives on the first BID; otherwise it is
        /// an attribute on the run's own element, and the getter reads from whichever place the
        /// setter would use.
        /// </summary>
        public override double VD
        {
            get
            {
                if (Text != null && Content.Count > 0)
                    return Content[0].VD;
                return this.GF<double>(WLD.B(674));
            }
            set
            {
                if (Text != null && Content.Count != 0)
                    Content[0].VD = value;
                else
                    HF(WLD.B(674), value);
            }
        }

        /// <summary>
        /// Same rule as VD, for the y position.
        /// </summary>
        public override double WD
        {
            get
            {
                if (Text != null && Content.Count > 0)
                    return Content[0].WD;
                return this.GF<double>(WLD.B(677));
            }
            set
            {
                if (Text != null && Content.Count != 0)
                    Content[0].WD = value;
                else
                    HF(WLD.B(677), value);
            }
        }

        /// <summary>
        /// Builds a new box from the bounding box fields, so the adjustment leaves BoundingBox
        /// untouched, then moves its top by the text metrics.
        /// </summary>
        public override OTD UD
        {
            get
            {
                OTD boundingBox = new OTD(this.BoundingBox.F, this.BoundingBox.G, this.BoundingBox.H, this.BoundingBox.I);
                if (Metrics == null)
                {
                    // Without metrics the top moves up by the full height: G=100 and I=12 give 88.
                    boundingBox.G -= boundingBox.I;
                    return boundingBox;
                }

                if (Metrics.TextTop == 0.0)
                {
                    // Example: TextBaseline 10, TextHeight 14 and I 12 move G up by 10 - (14 - 12)
                    // = 8.
                    boundingBox.G -= Metrics.TextBaseline - (Metrics.TextHeight - this.BoundingBox.I);
                    return boundingBox;
                }

                // Otherwise the top moves by the gap between the metric text top and the actual
                // baseline.
                boundingBox.G += Metrics.TextTop - Metrics.ActualBaseline;
                return boundingBox;
            }
        }

        /// <summary>
        /// Length in characters; a run without text still counts as 1, like the one-character
        /// hidden run HE returns for an empty Content.
        /// </summary>
        public override int GE
        {
            get
            {
                if (Text == null)
                    return 1;
                return Text.Length;
            }
        }

        private List<OPC> OwnContent
        {
            get
            {
                return ownContent;
            }
            set
            {
                ownContent = value;
            }
        }

        private bool IsDisintegrated
        {
            get
            {
                return isDisintegrated;
            }
            set
            {
                isDisintegrated = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts without text and with empty child lists; the factory methods fill these in.
        /// </summary>
        internal OZC(JSD xmlElement)
          : base(xmlElement)
        {
            Text = null;
            Content = new List<BID>();
            OwnContent = new List<OPC>();
            IsDisintegrated = false;
        }

        /// <summary>
        /// Clears the shared style and name for all instances at once.
        /// </summary>
        public static void RE()
        {
            PH = null;
            QH = null;
        }

        /// <summary>
        /// A null paragraph passes a null document, which gives a run with no element.
        /// </summary>
        public static OZC AG(GWC paragraph, string value, LPC style)
        {
            return AG(paragraph != null ? paragraph.BindingElement.SP : null, value, style);
        }

        /// <summary>
        /// Without a document the run gets no element and the given style object itself; with one
        /// it gets a new element, the result of O() on the style, and a BID only for non-empty
        /// text. Subscript and superscript shrink the PPC.K value to two thirds, so 12 becomes 8.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Return value is not necessary.")]
        public static OZC AG(OIE document, string value, LPC style)
        {
            if (document == null)
            {
                OZC ozc = new OZC(null);
                ozc.Text = value;
                ozc.Style = style;
                return ozc;
            }

            JSD element1 = document.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;
            OZC ozc1 = new OZC(element1);
            if (style != null)
            {
                ozc1.Style = style.O();
                BaselineAlignment alignment = BaselineAlignment.Baseline;
                ozc1.Style.V<BaselineAlignment>(RPC.R, ref alignment);
                if (alignment == BaselineAlignment.Subscript || alignment == BaselineAlignment.Superscript)
                {
                    XFD xfd = ozc1.Style.U(PPC.K);
                    if (xfd != null)
                        xfd.Value = (double)xfd.Value * 2.0 / 3.0;
                }
            }

            if (!string.IsNullOrEmpty(value))
            {
                ozc1.Text = value;
                JSD element2 = document.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
                // The BID is created for its effect on ozc1; no reference to it is kept here.
                new BID(element2, ozc1);
            }

            return ozc1;
        }

        /// <summary>
        /// Copies each recognised run property into a new Font, turns RunFont into a FontName with
        /// the same Val, and hands the Font to CB. Properties of other types are skipped, and a run
        /// without RunProperties yields an empty Font.
        /// </summary>
        public static LPC LI(Run run, ExcelCore context)
        {
            Font font = new Font();
            LPC lpc = new LPC(run);
            if (run.RunProperties != null)
            foreach (OpenXmlElement runProperty in run.RunProperties)
            {
                Bold bold = runProperty as Bold;
                if (bold != null)
                    font.Append(bold.CloneNode(true));
                Italic italic = runProperty as Italic;
                if (italic != null)
                    font.Append(italic.CloneNode(true));

                Underline underline = runProperty as Underline;
                if (underline != null)
                    font.Append(underline.CloneNode(true));
                FontSize fontSize = runProperty as FontSize;
                if (fontSize != null)
                    font.Append(fontSize.CloneNode(true));
                RunFont runFont = runProperty as RunFont;
                if (runFont != null)
                {
                    FontName fontName = new FontName();
                    fontName.Val = runFont.Val;
                    font.Append(fontName);
                }

                DocumentFormat.OpenXml.Spreadsheet.Color color = runProperty as DocumentFormat.OpenXml.Spreadsheet.Color;
                if (color != null)
                    font.Append(color.CloneNode(true));
                Strike strike = runProperty as Strike;
                if (strike != null)
                    font.Append(strike.CloneNode(true));
            }

            lpc.CB(font, context);
            return lpc;
        }

        /// <summary>
        /// W merges the DrawingML run's properties onto baseProperties, the text is cased per Cap,
        /// and the style is built from the merged properties and defaults. Only a run with a text
        /// element is added to the paragraph and split at tabs; otherwise the run just gets its
        /// style and is returned unattached.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Return value is not necessary.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static OZC IG(DocumentFormat.OpenXml.Drawing.Run run, GWC paragraph, EED baseProperties, NLD defaults, ExcelCore context)
        {
            DocumentFormat.OpenXml.Drawing.RunProperties runProperties = run.RunProperties;
            EED qdd = baseProperties.W(runProperties);
            bool flag = false;
            OIE sp = paragraph.BindingElement.SP;
            JSD element1 = sp.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;
            OZC ozc1 = new OZC(element1);
            DocumentFormat.OpenXml.Drawing.Text textElement = run.Text;
            if (textElement != null)
            {
                // An empty text string is replaced by a fixed string so the run still gets
                // content.
                ozc1.Text = !string.IsNullOrEmpty(textElement.Text) ? textElement.Text : WLD.B(8327);
                // Characters from U+F000 to U+F0FF switch the merged properties to the symbol
                // font.
                if (OZC.ContainsSymbolCharacters((IEnumerable<char>)ozc1.Text))
                    qdd.UseSymbolFont = true;
                switch (qdd.Cap)
                {
                    case DocumentFormat.OpenXml.Drawing.TextCapsValues.All:
                        ozc1.Text = ozc1.Text.ToUpperInvariant();
                        break;
                    // Small caps only lower-case the text here.
                    case DocumentFormat.OpenXml.Drawing.TextCapsValues.Small:
                        ozc1.Text = ozc1.Text.ToLowerInvariant();
                        break;
                }

                JSD element2 = sp.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
                new BID(element2, ozc1);
                flag = true;
            }

            LPC lpc = new LPC();
            if (defaults != null)
                lpc.P(qdd, defaults);
            if (flag)
            {
                // The context's default alignment is the starting value handed to V.
                BaselineAlignment alignment = context.Defaults.BaselineAlignment;
                lpc.V<BaselineAlignment>(RPC.R, ref alignment);
                if (alignment == BaselineAlignment.Subscript || alignment == BaselineAlignment.Superscript)
                {
                    XFD xfd = lpc.U(PPC.K);
                    // Same two-thirds size reduction as in AG.
                    if (xfd != null)
                        xfd.Value = (double)xfd.Value * 2.0 / 3.0;
                }

                ozc1.Style = lpc;
                // QG must run before SplitAtTabs: leading tabs are inserted just before the
                // paragraph's last inline, which is this run, and later pieces are appended after
                // it.
                paragraph.QG(ozc1);
                ozc1.SplitAtTabs(paragraph, context);
            }
            else
                ozc1.Style = lpc;

            return ozc1;
        }

        /// <summary>
        /// New elements are created in the target document, scalar state is copied, IF copies from
        /// this run, and OwnContent and Decorations are cloned through their own XD.
        /// </summary>
        public override OPC XD(OIE document)
        {
            JSD element1 = document.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;
            OZC clone1 = new OZC(element1);
            clone1.Metrics = Metrics;
            clone1.Position = Position;
            clone1.Text = Text;
            clone1.IsDisintegrated = IsDisintegrated;
            clone1.IF(this);
            foreach (BID byteContent in Content)
            {
                JSD element2 = document.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
                BID clone2 = new BID(element2, clone1);
                clone2.IF(byteContent);
                // Per-character text is copied onto the new BIDs only for a disintegrated run.
                if (IsDisintegrated)
                    clone2.BindingElement.InnerText = byteContent.BindingElement.InnerText;
            }

            foreach (OPC opc in OwnContent)
                clone1.OwnContent.Add(opc.XD(document));
            if (Decorations != null)
            {
                foreach (OPC decoration in Decorations)
                    clone1.VF(decoration.XD(document));
            }

            return clone1;
        }

        /// <summary>
        /// Writes the style out as attributes; does nothing without a style, and calls base.YD
        /// first.
        /// </summary>
        public override void YD()
        {
            if (Style == null)
                return;

            base.YD();
            Brush output1 = null;
            // A brush under PPC.I adds a background shape covering UD to OwnContent.
            if (Style.V<Brush, OZC>(PPC.I, ref output1))
                this.OwnContent.Add((OPC)OTC.AG(BindingElement.SP, BindingElement, UD, output1));
            string str1 = FE();
            // The style string is rewritten if it already has content or if flow direction or
            // capitals are set; e.g. existing "a:b" with right-to-left flow becomes "a:b;"
            // followed by a name, ':' and the value from XAD.N.
            bool flag = str1.Length > 0;
            FlowDirection output2 = FlowDirection.LeftToRight;
            if (Style.V<FlowDirection>(GWC.OC, ref output2))
                flag = true;
            FontCapitals output3 = FontCapitals.Normal;
            if (Style.V<FontCapitals>(YAD.B, ref output3))
                flag = true;

            if (flag)
            {
                if (output2 != FlowDirection.LeftToRight)
                {
                    string str3 = WLD.B(24354) + (object)':' + (object)XAD.N(output2);
                    if (str1.Length > 0)
                        str1 = str1 + (object)';';
                    str1 += str3;
                }

                if (output3 != FontCapitals.Normal)
                {
                    string str3 = WLD.B(24373) + (object)':' + (object)XAD.N(output3);
                    if (str1.Length > 0)
                        str1 = str1 + (object)';';
                    str1 += str3;
                }

                HF(WLD.B(3363), str1);
            }

            BaselineAlignment output4 = BaselineAlignment.Baseline;
            // Subscript maps to one value on every BID, and any other non-Baseline alignment to
            // the other.
            if (Style.V<BaselineAlignment>(RPC.R, ref output4) && output4 != BaselineAlignment.Baseline)
                this.SetContentAttribute(WLD.B(24398), output4 == BaselineAlignment.Subscript ? WLD.B(24438) : WLD.B(24427));

            TextDecorationCollection output5 = null;
            // Without a decoration collection there is nothing left to write.
            if (!Style.V<TextDecorationCollection>(RPC.S, ref output5))
                return;

            foreach (TextDecoration textDecoration in output5)
            {
                switch (textDecoration.Location)
                {
                    // Underlines go to NZC.B; only strikethrough is written as a BID attribute,
                    // and other locations are ignored.
                    case TextDecorationLocation.Underline:
                        NZC.B(this, textDecoration);
                        continue;
                    case TextDecorationLocation.Strikethrough:
                        this.SetContentAttribute(WLD.B(24445), WLD.B(24476));
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Adds the BIDs, then OwnContent, then decorations under parent, each passing this run's
        /// element as the sibling; the sibling argument given here is not used.
        /// </summary>
        public override void AE(XmlNode parent, XmlNode sibling)
        {
            foreach (BID byteContent in Content)
                byteContent.AE(parent, BindingElement);
            foreach (OPC opc in OwnContent)
                opc.AE(parent, BindingElement);
            if (Decorations == null) return;
            foreach (OPC decoration in Decorations)
                decoration.AE(parent, BindingElement);
        }

        /// <summary>
        /// The base part moves through base.BE, BIDs and owned shapes through their VD and WD, and
        /// decorations through their own BE.
        /// </summary>
        public override void BE(double dx, double dy)
        {
            base.BE(dx, dy);
            foreach (BID byteContent in Content)
            {
                byteContent.VD = byteContent.VD + dx;
                byteContent.WD = byteContent.WD + dy;
            }

            foreach (OPC opc in OwnContent)
            {
                opc.VD = opc.VD + dx;
                opc.WD = opc.WD + dy;
            }

            if (Decorations == null)
                return;

            foreach (OPC decoration in Decorations)
                decoration.BE(dx, dy);
        }

        /// <summary>
        /// Formats the run once, moves the decorations, then sets the new position; decorations go
        /// first because their delta uses the current VD and WD.
        /// </summary>
        public override void CE(
          double x,
          double y,
          double offset,
          double width,
          double height,
          FlowDirection flowDirection,
          ExcelCore context)
        {
            if (!IsFormatted)
            {
                context.Formatter.J(this, null, Style);
                IsFormatted = true;
            }

            if (Decorations != null)
            {
                // Delta between the new and current position; e.g. x=50 and VD=30 move each
                // decoration right by 20.
                double num1 = x - VD;
                double num2 = y - WD + offset;
                foreach (OPC decoration in Decorations)
                    decoration.CE(decoration.BoundingBox.F + num1, decoration.BoundingBox.G + num2, 0.0, width, height, flowDirection, context);
            }

            OTD boundingBox = BoundingBox;
            double left;
            // For right-to-left flow x is the right edge, so the left edge is x minus the width H:
            // x=200 and H=40 give 160.
            if (flowDirection != FlowDirection.LeftToRight)
                left = x - BoundingBox.H;
            else
                left = x;
            boundingBox.F = left;
            VD = left;
            WD = BoundingBox.G = y + offset;
        }

        /// <summary>
        /// Empty Content, as for a run built without text, gives a one-character hidden run;
        /// otherwise the first BID supplies the TextRun.
        /// </summary>
        public override TextRun HE(ExcelCore context)
        {
            if (Content.Count == 0)
                return new TextHidden(1);
            QPC byteContent = Content[0];
            if (byteContent == null)
                return null;
            return byteContent.HE(context);
        }

        /// <summary>
        /// This run keeps the text before index and the returned run gets the rest plus the same
        /// Style object. index must lie from 0 to Text.Length or Substring throws. Example: "Hello"
        /// at 2 leaves "He" and returns "llo".
        /// </summary>
        public OZC GI(int index)
        {
            OIE sp = BindingElement.SP;
            JSD element1 = sp.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;
            OZC ozc1 = new OZC(element1);
            ozc1.Text = Text.Substring(index);
            JSD element2 = sp.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
            new BID(element2, ozc1);
            ozc1.Style = Style;
            Text = Text.Substring(0, index);
            // A single BID just gets the shortened text; otherwise the per-character BIDs from
            // index on are removed, so five BIDs and index 2 lose three.
            if (Content.Count == 1)
                Content[0].BindingElement.InnerText = Text;
            else
                this.NI(index, Content.Count - index);
            return ozc1;
        }

        /// <summary>
        /// The first BID keeps the first character and a new BID follows for each other one, so
        /// "abc" becomes "a", "b", "c". Returns false and changes nothing for null or one-character
        /// text; Content[0] must exist.
        /// </summary>
        public bool MI()
        {
            if (Text == null || Text.Length < 2)
                return false;
            OIE sp = BindingElement.SP;
            Content[0].BindingElement.InnerText = new string(Text[0], 1);
            for (int index = 1; index < Text.Length; ++index)
            {
                JSD element = sp.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
                BID bid = new BID(element, this);
                bid.BindingElement.InnerText = new string(Text[index], 1);
            }

            IsDisintegrated = true;
            return true;
        }

        /// <summary>
        /// Each element leaves the run's element first, while the indexes still match the list, and
        /// only then is the range dropped from Content.
        /// </summary>
        public void NI(int start, int count)
        {
            for (int index = start; index < start + count; ++index)
                BindingElement.RemoveChild(Content[index].BindingElement);
            Content.RemoveRange(start, count);
        }

        /// <summary>
        /// Upper-cases Text and each BID's text with the invariant culture; Text must not be null.
        /// </summary>
        public void OI()
        {
            Text = Text.ToUpper(CultureInfo.InvariantCulture);
            foreach (BID byteContent in Content)
                byteContent.BindingElement.InnerText = byteContent.BindingElement.InnerText.ToUpper(CultureInfo.InvariantCulture);
        }

        private static bool ContainsSymbolCharacters(IEnumerable<char> chars)
        {
            foreach (char ch in chars)
            {
                if (ch >= '\uF000' && ch <= '\uF0FF')
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the attribute to every BID, not to the run's own element.
        /// </summary>
        private void SetContentAttribute<T>(string name, T value)
        {
            foreach (BID byteContent in Content)
                byteContent.HF(name, value);
        }

        /// <summary>
        /// Turns tabs into SPC inlines and the text between them into separate runs. Returns false
        /// for null or one-character text, even a lone tab, and for text without tabs.
        /// </summary>
        private bool SplitAtTabs(GWC paragraph, ExcelCore context)
        {
            if (Text == null || Text.Length < 2)
                return false;
            int num1 = Text.IndexOf('\t');
            if (num1 == -1)
                return false;
            int index1 = 0;
            if (num1 == 0)
            {
                // Leading tabs go before the last inline, this run; "\t\tab\tcd" inserts two tab
                // inlines and continues from index 2.
                for (; index1 < Text.Length && Text[index1] == '\t'; ++index1)
                    paragraph.Inlines.Insert(paragraph.Inlines.Count - 1, new SPC(paragraph.Style, context));
                num1 = Text.IndexOf('\t', index1);
                if (num1 == -1)
                {
                    // Only leading tabs: the run keeps the rest, so "\t\tab" becomes "ab" and
                    // all-tab text becomes empty.
                    Text = Content[0].BindingElement.InnerText = Text.Substring(index1);
                    return true;
                }
            }

            OIE sp = paragraph.BindingElement.SP;
            // This run's BID gets the text up to the first tab; Text itself is updated only at the
            // end because the loop still reads the full string.
            Content[0].BindingElement.InnerText = Text.Substring(index1, num1 - index1);
            int num2;
            int index3;
            for (; num1 < Text.Length; num1 = Text.IndexOf('\t', index3))
            {
                // Each tab in a row is appended to the paragraph as its own SPC.
                for (index3 = num1; index3 < Text.Length && Text[index3] == '\t'; ++index3)
                    paragraph.Inlines.Add(new SPC(paragraph.Style, context));
                // Trailing tabs end the loop without a new run.
                if (index3 != Text.Length)
                {
                    JSD element1 = sp.CreateElement(string.Empty, WLD.B(24334), WLD.B(1738)) as JSD;
                    OZC txt = new OZC(element1);
                    // Each piece gets the result of O() on the style instead of sharing it, unlike
                    // GI.
                    if (Style != null)
                        txt.Style = Style.O();
                    JSD element2 = sp.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD;
                    BID bid = new BID(element2, txt);
                    num2 = Text.IndexOf('\t', index3);
                    // The last piece takes the rest of the string and ends the loop.
                    if (num2 == -1)
                    {
                        txt.Text = bid.BindingElement.InnerText = Text.Substring(index3);
                        paragraph.QG(txt);
                        break;
                    }

                    txt.Text = bid.BindingElement.InnerText = Text.Substring(index3, num2 - index3);
                    paragraph.QG(txt);
                }
                else
                    break;
            }

            // This run now holds only its first piece: "\t\tab\tcd" leaves "ab", and the paragraph
            // reads tab, tab, "ab", tab, "cd".
            Text = Content[0].BindingElement.InnerText;
            return true;
        }

        #endregion
    }
}
