/*
 * Renders a VML group by filling its own container with the containers of child renderers. Z runs
 * the base rendering and CB first, then walks the group's direct children. Text-wrap elements go
 * to FB, and each line, rectangle, rounded rectangle, oval, shape or nested group gets a matching
 * renderer with this instance as its parent. The static Z is the entry point for a top-level
 * group: it renders with no parent and passes the finished container to the paragraph through QJ.
 */
using System.Windows;
using DocumentFormat.OpenXml.Vml;

namespace A
{
    internal class NDD : ObjectRenderer
    {
        /// <summary>
        /// Kept typed as a Group so Z and AB can read its children and its coordinate attributes.
        /// </summary>
        private DocumentFormat.OpenXml.Vml.Group groupElement;

        public NDD(DocumentFormat.OpenXml.Vml.Group element, LXC paragraph, DGD style, WordCore document, ObjectRenderer parent) : base(element, paragraph, style, document, parent)
        {
            groupElement = element;
        }

        public static void Z(DocumentFormat.OpenXml.Vml.Group element, LXC paragraph, DGD style, WordCore document)
        {
            NDD vml = new NDD(element, paragraph, style, document, null);
            vml.Z();
            paragraph.QJ(vml.Container);
        }

        public override void Z()
        {
            base.Z();
            CB();

            // Child types not tested below are skipped. Nested groups recurse through a new NDD,
            // so the container tree mirrors the group tree.
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in groupElement.Elements())
            {
                DocumentFormat.OpenXml.Vml.Wordprocessing.TextWrap tw = child as DocumentFormat.OpenXml.Vml.Wordprocessing.TextWrap;
                if (tw != null)
                {
                    FB(tw);
                    continue;
                }

                DocumentFormat.OpenXml.Vml.Line l = child as DocumentFormat.OpenXml.Vml.Line;
                if (l != null)
                {
                    QYC line = new QYC(l, ParentParagraph, Style, Document, this);
                    line.Z();
                    Container.Add(line.Container);
                    continue;
                }

                DocumentFormat.OpenXml.Vml.Rectangle r = child as DocumentFormat.OpenXml.Vml.Rectangle;
                if (r != null)
                {
                    NKD rect = new NKD(r, ParentParagraph, Style, Document, this);
                    rect.Z();
                    Container.Add(rect.Container);
                    continue;
                }

                DocumentFormat.OpenXml.Vml.RoundRectangle rr = child as DocumentFormat.OpenXml.Vml.RoundRectangle;
                if (rr != null)
                {
                    EVC rrect = new EVC(rr, ParentParagraph, Style, Document, this);
                    rrect.Z();
                    Container.Add(rrect.Container);
                    continue;
                }

                DocumentFormat.OpenXml.Vml.Oval o = child as DocumentFormat.OpenXml.Vml.Oval;
                if (o != null)
                {
                    HCD el = new HCD(o, ParentParagraph, Style, Document, this);
                    el.Z();
                    Container.Add(el.Container);
                    continue;
                }

                DocumentFormat.OpenXml.Vml.Shape shp = child as DocumentFormat.OpenXml.Vml.Shape;
                if (shp != null)
                {
                    DFD shape = new DFD(shp, ParentParagraph, Style, Document, this);
                    shape.Z();
                    Container.Add(shape.Container);
                    continue;
                }

                DocumentFormat.OpenXml.Vml.Group g = child as DocumentFormat.OpenXml.Vml.Group;
                if (g != null)
                {
                    NDD group = new NDD(g, ParentParagraph, Style, Document, this);
                    group.Z();
                    Container.Add(group.Container);
                }
            }

            // Checked after all children are added: when M equals EJD.DJD.C, the whole group's
            // container becomes a floater and the paragraph's TextFlags gains OWC.I.
            if (Attributes.M == EJD.DJD.C)
            {
                Container.IsFloater = true;
                ParentParagraph.TextFlags |= OWC.I;
            }
        }

        /// <summary>
        /// Builds the attributes from the group's style string and adds its coordinate size and
        /// origin as extra entries under WLD.B(16264) and WLD.B(16365).
        /// </summary>
        protected override EJD AB()
        {
            EJD a = new EJD((string)groupElement.Style);

            a.D.Add(WLD.B(16264), (string)groupElement.CoordinateSize);
            a.D.Add(WLD.B(16365), (string)groupElement.CoordinateOrigin);

            return a;
        }
    }
}
