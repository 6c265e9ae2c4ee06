using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
    internal class EGD : DQC
    {
        private const string ftr = "ftr";

        private List<DQC> content;

        private EGD(JSD xmlElement) : base(xmlElement)
        {
            this.Content = new List<DQC>();
        }

        public override bool IsEmpty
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

        public static EGD Convert(OIE pageView, LCD documentConverter)
        {
            double pageNumberVerticalPosition;
            Footer footer = documentConverter.GetFooter(out pageNumberVerticalPosition);
            if (footer == null)
                return null;

            // The page size is saved and the height set to zero because footer conversion lays
            // content out by growing the page height. The height gained afterwards gives the
            // footer's height, and then the page size is restored.
            double originalPageH = pageView.ImageViewer.Size.Height;
            double originalPageW = pageView.ImageViewer.Size.Width;
            double originalMarginW = pageView.ImageViewer.Margin.Width;
            pageView.ImageViewer.Size.Height = 0;

            EGD footerXML = new EGD((pageView as System.Xml.XmlDocument).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            footerXML.BoundingBox.Width = originalMarginW;
            footerXML.BoundingBox.X = pageView.ImageViewer.Size.Width;
            footerXML.BoundingBox.Y = pageView.ImageViewer.Size.Height;
            footerXML.SetStateTo(OWC.DropCap, true);
            footerXML.SetStateTo(OWC.IgnoreFootnoteDeclarations, true);
            Convert(footer.Elements(), footerXML, originalMarginW, documentConverter);
            // The footer's height is the page height reached during conversion minus its start Y.
            // For example, a start of 0 and a final height of 40 give 40.
            footerXML.BoundingBox.Height = pageView.ImageViewer.Size.Height - footerXML.BoundingBox.Y;
            pageView.ImageViewer.Size.Width = originalPageW;
            pageView.ImageViewer.Size.Height = originalPageH;

            // A footer with no converted content is not attached to the page.
            if (footerXML.Content.Count == 0)
                return null;

            // The footer's bottom edge sits pageNumberVerticalPosition above the page bottom.
            double footerPosition = pageView.ImageViewer.Bottom - pageNumberVerticalPosition - footerXML.BoundingBox.Height;

            footerXML.MoveBy(0, footerPosition - footerXML.BoundingBox.Y);

            // Ensure no overlap with deadzone + padding
            double minimumBottom = pageView.ImageViewer.Margin.Top + pageView.ImageViewer.Margin.Height;
            footerPosition -= 1; // padding

            // If the footer would rise above the bottom of the content area, the bottom padding
            // grows by the overlap. For example, a minimum of 700 and a position of 680 add 20.
            if (footerPosition < minimumBottom)
            {
                NDE padding = pageView.ImageViewer.Padding;
                padding.Bottom += minimumBottom - footerPosition;
                pageView.ImageViewer.Padding = padding;
                // When the header-found state is set, the footer is built again against the new
                // padding. The EGD built on this pass is neither attached nor returned.
                if (footerXML.IsStateSet(OWC.FoundHeader))
                {
                    return EGD.Convert(pageView, documentConverter);
                }
            }

            // The tag name is given its final value only after layout and the possible rebuild.
            footerXML.XmlTagName = WLD.B(29414);

            if (!documentConverter.IsFlagSet(ImGearWordRenderOptions.OpaqueHeadersFooters))
                footerXML.Opacity = documentConverter.Defaults.FooterOpacity;

            pageView.BindingElement.AppendChild(footerXML.BindingElement);

            return footerXML;
        }

        public override CQC CreateClone(OIE pageView)
        {
            EGD result = new EGD((pageView as System.Xml.XmlDocument).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
            foreach (DQC child in this.Content)
            {
                DQC childTemp = child.CreateClone(pageView) as DQC;
                if (childTemp == null)
                    continue;

                result.Content.Add(childTemp);
                result.BindingElement.AppendChild(childTemp.BindingElement);
            }
            if (this.Style != null)
            {
                result.Style = this.Style.Clone();
            }
            result.XmlTagName = this.XmlTagName;

            // Bounding box values are copied one by one so that the clone does not share the
            // source's box.
            result.BoundingBox.X = this.BoundingBox.X;
            result.BoundingBox.Y = this.BoundingBox.Y;
            result.BoundingBox.Width = this.BoundingBox.Width;
            result.BoundingBox.Height = this.BoundingBox.Height;
            return result;
        }

        public override void MoveBy(double xDiff, double yDiff)
        {
            base.MoveBy(xDiff, yDiff);
            foreach (DQC element in this.Content)
            {
                element.MoveBy(xDiff, yDiff);
            }
        }

        private static void Convert(IEnumerable<OpenXmlElement> elements, EGD footerElement, double maxWidth, LCD documentConverter)
        {
            LXC lastParagraph = null;
            foreach (OpenXmlElement element in elements)
            {
                Paragraph paragraph = element as Paragraph;
                if (paragraph != null)
                {
                    lastParagraph = LXC.Convert(paragraph, lastParagraph, footerElement.BindingElement, maxWidth, null, documentConverter);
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
                    ZUC tempTable = ZUC.Convert(table, lastParagraph, maxWidth, footerElement.BindingElement, null, documentConverter);
                    if (tempTable != null)
                    {
                        footerElement.Content.Add(tempTable);
                        footerElement.TextFlags |= tempTable.TextFlags;
                    }
                    // Tables break the paragraph chain, so a paragraph that follows a table is
                    // converted with no previous paragraph.
                    lastParagraph = null;
                    continue;
                }

                SdtBlock sdt = element as SdtBlock;
                if (sdt != null)
                {
                    MCD result = MCD.Convert(sdt, lastParagraph, footerElement.BindingElement, maxWidth, null, documentConverter);
                    if (result != null)
                    {
                        footerElement.Content.Add(result);
                        footerElement.TextFlags |= result.TextFlags;
                        lastParagraph = result.LastParagraph;
                    }
                    continue;
                }

                AlternateContent alternateContent = element as AlternateContent;
                if (alternateContent != null)
                {
                    // Only the fallback branch of alternate content is converted. Its elements are
                    // added to the same footer, but the paragraph chain does not continue into
                    // them or back out of them.
                    OpenXmlCompositeElement fallback = CQC.GetFallback(alternateContent);
                    if (fallback != null)
                    {
                        Convert(fallback.Elements(), footerElement, maxWidth, documentConverter);
                    }
                }
            }
        }
    }
}
