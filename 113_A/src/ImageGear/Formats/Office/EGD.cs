/*
 * Lays out a page footer from the converter's Open XML footer and places it near the bottom of the
 * page. UG saves the page's TN.N point, resets its Y to 0, and lets Convert turn paragraphs,
 * tables, content controls and alternate content into child blocks whose layout advances that Y.
 * The height is how far Y moved, after which the point is restored. The block is then shifted down
 * with LE; the bottom padding grows when the footer reaches past the limit, and a footer holding a
 * floater is rebuilt before the element is attached to pageView.SN. GE copies a built footer for
 * another page through each child's GE, and LE moves the box and every child together.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
    /// <summary>
    /// Footer block placed at the bottom of a page, the header PTC's counterpart; it owns its child
    /// blocks in Content, mirrored as child XML elements. (Its members took another version's
    /// names, now those the Word map gives the header: PE, GE, LE, and UG for Convert.)
    /// </summary>
    internal class EGD : DQC
    {
        private const string ftr = "ftr";

        private List<DQC> content;

        private EGD(JSD xmlElement) : base(xmlElement)
        {
            this.Content = new List<DQC>();
        }

        /// <summary>
        /// UG returns null instead of a footer while this is true.
        /// </summary>
        public override bool PE
        {
            get
            {
                return this.Content.Count == 0;
            }
        }

        private List<DQC> Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        /// <summary>
        /// Returns null when the converter has no footer or when nothing in it produced a block; in
        /// both cases TN.N ends as it was.
        /// </summary>
        public static EGD UG(OIE pageView, WordCore documentConverter)
        {
            double pageNumberVerticalPosition;
            Footer footer = documentConverter.GetFooter(out pageNumberVerticalPosition);
            if (footer == null)
                return null;

            // TN.N is saved and restored around the conversion because the children move it.
            // Starting Y at 0 puts the footer's box at Y 0, so its height is simply the final Y.
            double originalPageH = pageView.TN.N.Y;
            double originalPageW = pageView.TN.N.X;
            double originalMarginW = pageView.TN.O.H;
            pageView.TN.N.Y = 0;

            EGD footerXML = new EGD((pageView as System.Xml.XmlDocument).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            // The margin width TN.O.H is also passed as the children's maximum width.
            footerXML.BoundingBox.Width = originalMarginW;
            footerXML.BoundingBox.X = pageView.TN.N.X;
            footerXML.BoundingBox.Y = pageView.TN.N.Y;
            footerXML.OG(OWC.J, true);
            footerXML.OG(OWC.K, true);
            Convert(footer.Elements(), footerXML, originalMarginW, documentConverter);
            footerXML.BoundingBox.Height = pageView.TN.N.Y - footerXML.BoundingBox.Y;
            pageView.TN.N.X = originalPageW;
            pageView.TN.N.Y = originalPageH;

            if (footerXML.Content.Count == 0)
                return null;

            // Top of the footer: TN.K minus the page-number offset and the footer height. For
            // example, TN.K 792, offset 36 and height 50 give 706, and LE moves the block and its
            // children down by 706 from Y 0.
            double footerPosition = pageView.TN.K - pageNumberVerticalPosition - footerXML.BoundingBox.Height;

            footerXML.LE(0, footerPosition - footerXML.BoundingBox.Y);

            // Ensure no overlap with deadzone + padding
            double minimumBottom = pageView.TN.O.G + pageView.TN.O.I;
            footerPosition -= 1; // padding

            // Example: with O.G + O.I at 720 and footerPosition 705 after the 1-unit padding, the
            // bottom padding grows by 15; the padding is read, changed and assigned back to TN.M.
            if (footerPosition < minimumBottom)
            {
                NDE padding = pageView.TN.M;
                padding.Bottom += minimumBottom - footerPosition;
                pageView.TN.M = padding;
                // When the footer holds a floater (OWC.I, which its paragraphs pass up), the footer
                // is built again against the new margins. The EGD built on this pass is neither
                // attached nor returned.
                if (footerXML.NG(OWC.I))
                {
                    // The rebuilt footer is laid out with the bottom padding already raised here.
                    return EGD.UG(pageView, documentConverter);
                }
            }

            footerXML.OF = WLD.B(29414);

            // Unless the OpaqueHeadersFooters option is on, XF takes the default footer opacity.
            if (!documentConverter.IB(ImGearWordRenderOptions.OpaqueHeadersFooters))
                footerXML.XF = documentConverter.Defaults.FooterOpacity;

            // Only the returned footer's element is attached to the page.
            pageView.SN.AppendChild(footerXML.BindingElement);

            return footerXML;
        }

        /// <summary>
        /// Builds a copy bound to a new element of pageView. Children come from their own GE, and
        /// any that return null or a non-DQC are left out; the style goes through S(), and OF and
        /// the bounding box are copied. The copy is not appended to the page here.
        /// </summary>
        public override CQC GE(OIE pageView)
        {
            EGD result = new EGD((pageView as System.Xml.XmlDocument).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            foreach (DQC child in this.Content)
            {
                DQC childTemp = child.GE(pageView) as DQC;
                if (childTemp == null)
                    continue;

                result.Content.Add(childTemp);
                result.BindingElement.AppendChild(childTemp.BindingElement);
            }
            if (this.Style != null)
            {
                result.Style = this.Style.S();
            }
            result.OF = this.OF;

            result.BoundingBox.X = this.BoundingBox.X;
            result.BoundingBox.Y = this.BoundingBox.Y;
            result.BoundingBox.Width = this.BoundingBox.Width;
            result.BoundingBox.Height = this.BoundingBox.Height;
            return result;
        }

        /// <summary>
        /// Moves the footer's own box through the base, then every child by the same offsets, so
        /// children keep their place relative to the footer.
        /// </summary>
        public override void LE(double xDiff, double yDiff)
        {
            base.LE(xDiff, yDiff);
            foreach (DQC element in this.Content)
            {
                element.LE(xDiff, yDiff);
            }
        }

        /// <summary>
        /// Turns each Open XML block into a child, appending it to Content and OR-ing its TextFlags
        /// into the footer's; element types other than those tested are skipped. lastParagraph
        /// carries the previous paragraph into the next conversion: a table resets it, a content
        /// control passes on its BL, and a paragraph sets it even when its conversion returns null.
        /// </summary>
        private static void Convert(IEnumerable<OpenXmlElement> elements, EGD footerElement, double maxWidth, WordCore documentConverter)
        {
            LXC lastParagraph = null;
            foreach (OpenXmlElement element in elements)
            {
                Paragraph paragraph = element as Paragraph;
                if (paragraph != null)
                {
                    lastParagraph = LXC.UG(paragraph, lastParagraph, footerElement.BindingElement, maxWidth, null, documentConverter);
                    if (lastParagraph != null)
                    {
                        footerElement.Content.Add(lastParagraph);
                        footerElement.TextFlags |= lastParagraph.TextFlags;
                    }
                    continue;
                }

                Table table = element as Table;
                if (table != null)
                {
                    TableView tempTable = TableView.UG(table, lastParagraph, maxWidth, footerElement.BindingElement, null, documentConverter);
                    if (tempTable != null)
                    {
                        footerElement.Content.Add(tempTable);
                        footerElement.TextFlags |= tempTable.TextFlags;
                    }
                    lastParagraph = null;
                    continue;
                }

                SdtBlock sdt = element as SdtBlock;
                if (sdt != null)
                {
                    MCD result = MCD.UG(sdt, lastParagraph, footerElement.BindingElement, maxWidth, null, documentConverter);
                    if (result != null)
                    {
                        footerElement.Content.Add(result);
                        footerElement.TextFlags |= result.TextFlags;
                        lastParagraph = result.BL;
                    }
                    continue;
                }

                AlternateContent alternateContent = element as AlternateContent;
                if (alternateContent != null)
                {
                    // Alternate content is converted from what CQC.ZF returns, recursively into
                    // the same footer. The recursion starts its own lastParagraph at null and
                    // leaves this loop's value unchanged.
                    OpenXmlCompositeElement fallback = CQC.ZF(alternateContent);
                    if (fallback != null)
                    {
                        Convert(fallback.Elements(), footerElement, maxWidth, documentConverter);
                    }
                }
            }
        }
    }
}
