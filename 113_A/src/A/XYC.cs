namespace A
{
    using System;
    using System.Windows;
    using DocumentFormat.OpenXml.Packaging;
    using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;
    using Run = DocumentFormat.OpenXml.Drawing.Run;
    using Text = DocumentFormat.OpenXml.Drawing.Text;

    /// <summary>
    /// A text box of a sheet's chart (axis labels, data labels, legend entries, titles): written
    /// from its callers and its twin in the slide chart engine (ERC), on the chart frame UXC.
    /// </summary>
    internal class XYC : JSC
    {
        private UXC parent;

        public XYC(UXC parent)
            : base(parent.OwnerDocument, parent.Document)
        {
            this.Parent = parent;
        }

        public UXC Parent
        {
            get { return this.parent; }
            private set { this.parent = value; }
        }

        public override ImagePart IE(string relId)
        {
            return Parent.IE(relId);
        }

        /// <summary>
        /// Measures how much space a text needs when laid out with the formatting of the given
        /// paragraph. Nothing is drawn.
        /// </summary>
        public OTD VG(string text, Paragraph paragraph, double width)
        {
            // The paragraph is cloned so that the appended run never changes the source paragraph.
            Paragraph clone = (Paragraph)paragraph.Clone();
            Run run = new Run();
            run.Text = new Text(text);
            clone.AppendChild(run);

            GWC textBody = GWC.IG(clone, null, QE.BindingElement, width, Parent.ParagraphStyle, Parent.XE, Parent.Worksheet, null, true);
            // The box width is capped at the first line's width, so a short label does not take up
            // the full wrap width.
            textBody.BoundingBox.H = Math.Min(textBody.BoundingBox.H, textBody.FirstLineMetrics.Width);
            return textBody.BoundingBox;
        }

        /// <summary>
        /// Draws the text in the chart's paragraph style.
        /// </summary>
        public void JE(string text, Paragraph paragraph)
        {
            JE(text, paragraph, Parent.ParagraphStyle);
        }

        /// <summary>
        /// Draws the element's background box and outline, then its text. A null paragraph draws only
        /// the box.
        /// </summary>
        public void JE(string text, Paragraph paragraph, UWC paraStyle)
        {
            OPC shape = OTC.AG(QE.BindingElement.SP, (JSD)null, PE, (System.Windows.Media.Brush)null);
            QE.QG(shape);

            if (FillStyle != null)
            {
                // When P is set, VE handles the fill instead of a brush built for the bounding box.
                if (FillStyle.P)
                {
                    VE(shape);
                }
                else
                {
                    shape.DF = FillStyle.M(Document, new Rect(PE.F, PE.G, PE.H, PE.I), 0.0);
                }
            }

            if (LineStyle != null)
            {
                shape.ZE = LineStyle.Width * XAD.B;
                shape.AF = LineStyle.L(Document);
                shape.BF = LineStyle.T();
            }

            if (paragraph == null)
            {
                return;
            }

            // Cloned so that the source paragraph stays unchanged.
            Paragraph clone = (Paragraph)paragraph.Clone();
            Run run = new Run();
            run.Text = new Text(text);
            clone.AppendChild(run);

            // The text is anchored at the box's top-left corner before layout.
            QE.BindingElement.SP.TN.N.X = PE.F;
            QE.BindingElement.SP.TN.N.Y = PE.G;

            // The wrap width is clamped at zero, because a box can come out with a negative width.
            GWC textBody = GWC.IG(clone, null, QE.BindingElement, Math.Max(0.0, PE.H), paraStyle, Parent.XE, Parent.Worksheet, null, true);
            QE.QG(textBody);
        }
    }
}
