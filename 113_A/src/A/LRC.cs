namespace A
{
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using ImageGear.Formats.Office.Spreadsheets;

    /// <summary>
    /// One section (left, centre or right) of a page's header or footer region (DXC): its text
    /// block, laid out over the whole region, and the header or footer images of its place.
    /// </summary>
    internal abstract class LRC : PPC
    {
        private DXC parent;
        private IGTitleSection section;
        private GWC content;

        protected LRC(JSD element)
            : base(element)
        {
        }

        /// <summary>
        /// The union of the text block's box and its runs' boxes.
        /// </summary>
        public override OTD UD
        {
            get
            {
                if (Content == null || Content.Inlines.Count == 0 || Style == null)
                {
                    return base.UD;
                }

                double left = Content.BoundingBox.F;
                double top = Content.BoundingBox.G;
                double right = left + Content.BoundingBox.H;
                double bottom = top + Content.BoundingBox.I;
                foreach (RPC run in Content.Inlines)
                {
                    if (run.BoundingBox.F < left)
                    {
                        left = run.BoundingBox.F;
                    }

                    if (run.BoundingBox.G < top)
                    {
                        top = run.BoundingBox.G;
                    }

                    if (run.BoundingBox.F + run.BoundingBox.H > right)
                    {
                        right = run.BoundingBox.F + run.BoundingBox.H;
                    }

                    if (run.BoundingBox.G + run.BoundingBox.I > bottom)
                    {
                        bottom = run.BoundingBox.G + run.BoundingBox.I;
                    }
                }

                return new OTD(left, top, right - left, bottom - top);
            }
        }

        internal DXC Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        internal IGTitleSection Section
        {
            get { return section; }
            set { section = value; }
        }

        internal GWC Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// A section is copied as its text block, which is what a region's copy holds.
        /// </summary>
        public override OPC XD(OIE document)
        {
            return Content != null ? Content.XD(document) : null;
        }

        /// <summary>
        /// The image the sheet's header and footer drawing places at this section on the given
        /// page (the first page and even pages have their own when the sheet says so); null for
        /// none.
        /// </summary>
        internal TAD.SAD CG(int page)
        {
            StringBuilder place = new StringBuilder(8);
            place.Append(Section.ToString().ToUpper().Substring(0, 1));
            if (this is MRC)
            {
                place.Append("L");
            }

            if (this is YGD)
            {
                place.Append("R");
            }

            TAD title = Parent.Parent.Title;
            if (page == 1 && title.DifferentFirst)
            {
                place.Append("F");
            }

            if ((page & 1) == 0 && title.DifferentOddEven)
            {
                place.Append("E");
            }

            foreach (TAD.SAD image in title.Images)
            {
                if (image.ImgPlace == place.ToString())
                {
                    return image;
                }
            }

            return null;
        }

        /// <summary>
        /// Lays the runs out in the section: the text block takes the section's box, the runs are
        /// added to it and the block is formatted.
        /// </summary>
        internal void DG(ExcelCore document, List<RPC> runs)
        {
            Content.BoundingBox.F = BoundingBox.F;
            Content.BoundingBox.G = BoundingBox.G;
            Content.BoundingBox.H = BoundingBox.H;
            Content.BoundingBox.I = BoundingBox.I;
            foreach (RPC run in runs)
            {
                Content.QG(run);
            }

            document.Formatter.H(Content);
        }

        /// <summary>
        /// The style of a section's text: wrapped, aligned to the section's side, in the
        /// workbook's first font, right to left on a right-to-left sheet.
        /// </summary>
        protected static LPC EG(LRC section, ExcelCore document)
        {
            LPC style = new LPC(new DocumentFormat.OpenXml.Spreadsheet.Run());
            style.W(GWC.XC, TextWrapping.Wrap);
            switch (section.Section)
            {
                case IGTitleSection.Left:
                    style.Setters.Add(XFD.G(GWC.QC, TextAlignment.Left));
                    break;
                case IGTitleSection.Center:
                    style.Setters.Add(XFD.G(GWC.QC, TextAlignment.Center));
                    break;
                case IGTitleSection.Right:
                    style.Setters.Add(XFD.G(GWC.QC, TextAlignment.Right));
                    break;
            }

            DocumentFormat.OpenXml.Spreadsheet.Font font = document.SpreadsheetDocument.WorkbookPart.WorkbookStylesPart.Stylesheet.Fonts.FirstChild as DocumentFormat.OpenXml.Spreadsheet.Font;
            if (font != null)
            {
                style.CB(font, document);
            }

            if (section.Parent != null && section.Parent.Parent != null && section.Parent.Parent.Settings.RightToLeft)
            {
                style.Setters.Add(XFD.G(GWC.OC, FlowDirection.RightToLeft));
            }

            return style;
        }
    }
}
