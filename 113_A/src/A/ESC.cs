/*
 * Models a group of drawing objects bound to an XML element: children, optional definitions, an
 * optional overlay wrapped in its own container element, and layout rules. Adding a child through
 * QG appends its element and recomputes the group box from all children, so the box encloses the
 * children right after each add. YD, BE and CE push work down to children first. When rules exist,
 * YD and BE then recompute the box, call QF and apply each rule in insertion order. XD rebuilds
 * the tree in the given owner document, keeping definitions and children in their list order and
 * recreating any overlay.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media.TextFormatting;
    using System.Xml;

    internal class ESC : RPC, DSC
    {
        private double marginX, marginY;
        /// <summary>
        /// Children in document order; QG keeps this list and the XML child order in step.
        /// </summary>
        private List<OPC> children;
        /// <summary>
        /// Created on the first KE call and null until then, which LE, BE, CE and XD all check.
        /// </summary>
        private List<OPC> definitions;
        /// <summary>
        /// Null when the group was built without a document, so HE then returns null.
        /// </summary>
        private XID textRun;
        private ShapeWrapping wrappingStyle;
        /// <summary>
        /// Created on the first PG call; while it is null, YD and BE skip the recompute-and-apply
        /// step.
        /// </summary>
        private List<TDD> layoutRules;
        /// <summary>
        /// The OG setter sets and clears this together with overlayContainer, so a non-null
        /// container implies a non-null overlay, which XD relies on.
        /// </summary>
        private OPC overlay;
        private WPC overlayContainer;

        protected ESC(JSD e, ExcelCore document) : base(e)
        {
            // Only a non-null document yields a text run; the private constructor passes null, and
            // XD then copies the run itself.
            if (document != null)
            {
                this.textRun = new XID(this, document);
            }                

            this.children = new List<OPC>();
            this.WrappingStyle = ShapeWrapping.A;
        }

        private ESC(JSD e) : this(e, null)
        {
        }

        public override int GE
        {
            get { return 1; }
        }

        public double MarginX
        {
            get { return this.marginX; }
            set { this.marginX = value; }
        }

        public double MarginY
        {
            get { return this.marginY; }
            set { this.marginY = value; }
        }

        public ShapeWrapping WrappingStyle
        {
            get { return this.wrappingStyle; }
            set { this.wrappingStyle = value; }
        }

        public List<OPC> NG
        {
            get { return this.children; }
        }

        public OPC OG
        {
            get
            {
                return this.overlay;
            }
            set
            {
                // Null removes the container element, passes the reference key and null to HF, and
                // clears both fields.
                if (value == null)
                {
                    if (this.overlayContainer != null)
                    {
                        this.BindingElement.RemoveChild(this.overlayContainer.BindingElement);
                    }

                    this.HF<string>(WLD.B(9359), null);
                    this.overlay = null;
                    this.overlayContainer = null;
                    return;
                }

                this.overlay = value;

                // Any earlier container is detached before a new one is built, so this setter
                // keeps at most one container element.
                if (this.overlayContainer != null)
                {
                    this.BindingElement.RemoveChild(this.overlayContainer.BindingElement);
                }

                // The container id is a fixed prefix followed by this group's XE; prepending
                // places it first among the current child elements.
                this.overlayContainer = WPC.AG(this.BindingElement, WLD.B(9378) + XE);
                this.overlayContainer.BindingElement.AppendChild(this.overlay.BindingElement);
                this.BindingElement.PrependChild(this.overlayContainer.BindingElement);
                // The reference recorded through HF is built from the container's XE, not the
                // overlay's.
                this.HF(WLD.B(9359), string.Format(WLD.B(3144), this.overlayContainer.XE));
            }
        }

        public static ESC AG(OIE ownerDocument, ExcelCore document)
        {
            return AG(ownerDocument, null, document);
        }

        public static ESC AG(OIE ownerDocument, string s, ExcelCore document)
        {
            JSD e = ownerDocument.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
            ESC r = new ESC(e, document);

            // The id is assigned only for a non-empty s; otherwise XE stays as the new element has
            // it.
            if (!string.IsNullOrEmpty(s))
            {
                r.XE = s;
            }

            return r;
        }

        public override OPC XD(OIE ownerDocument)
        {
            JSD e = ownerDocument.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
            ESC r = new ESC(e);
            // The private constructor leaves textRun null, so the run comes only from E, bound to
            // the new group.
            r.textRun = this.textRun != null ? this.textRun.E(r) : null;
            r.IF(this);

            if (this.definitions != null)
            {
                foreach (OPC u in this.definitions)
                {
                    // tail true keeps the source order of definitions.
                    r.KE(u.XD(ownerDocument), true);
                }
            }

            foreach (OPC p in this.children)
            {
                // Each QG call recomputes the clone's box, so the box is current once the loop
                // ends.
                r.QG(p.XD(ownerDocument));
            }

            if (this.layoutRules != null)
            {
                // A new list holding the same TDD instances: source and clone share the rules, and
                // only the list is separate.
                r.layoutRules = new List<TDD>(this.layoutRules);
            }

            if (this.overlayContainer != null)
            {
                r.overlay = this.overlay.XD(ownerDocument);
                // Reuses the source container's XE so the clone's container id matches.
                r.overlayContainer = WPC.AG(r.BindingElement, this.overlayContainer.XE);
                r.overlayContainer.BindingElement.AppendChild(r.overlay.BindingElement);
                XmlNode bn = r.BindingElement.PrependChild(r.overlayContainer.BindingElement);
            }

            return r;
        }

        public override void YD()
        {
            // Children update first so that ZD, which runs next only when rules exist, sees their
            // new boxes before QF and each rule's Q.
            base.YD();

            foreach (OPC o in this.children)
            {
                o.YD();
            }

            if (this.layoutRules != null)
            {
                this.ZD();
                this.QF();

                foreach (TDD d in this.layoutRules)
                {
                    d.Q(this);
                }
            }
        }

        /// <summary>
        /// Builds the union of child boxes, starting from infinities. Example: children at F=10,
        /// G=5, H=20, I=10 and F=25, G=0, H=10, I=8 give F=10, G=0, H=35-10=25, I=15-0=15. With no
        /// children the box is left as it was and never receives infinite values.
        /// </summary>
        public override void ZD()
        {
            if (this.children.Count == 0)
            {
                return;
            }
            
            double left = double.PositiveInfinity, top = double.PositiveInfinity, right = double.NegativeInfinity, bottom = double.NegativeInfinity;
            foreach (OPC o in this.children)
            {
                // Each child recomputes its own box first, so the union is recursive through
                // nested groups.
                o.ZD();

                if (o.BoundingBox.F < left)
                {
                    left = o.BoundingBox.F;
                }

                if (o.BoundingBox.G < top)
                {
                    top = o.BoundingBox.G;
                }

                if ((o.BoundingBox.F + o.BoundingBox.H) > right)
                {
                    right = o.BoundingBox.F + o.BoundingBox.H;
                }

                if ((o.BoundingBox.G + o.BoundingBox.I) > bottom)
                {
                    bottom = o.BoundingBox.G + o.BoundingBox.I;
                }
            }

            this.BoundingBox.F = left;
            this.BoundingBox.G = top;
            this.BoundingBox.H = right - left;
            this.BoundingBox.I = bottom - top;
        }

        public override void BE(double dx, double dy)
        {
            // Moves the group, its children and its definitions by the same delta, reapplies rules
            // against the shifted box, then moves the overlay.
            base.BE(dx, dy);

            foreach (OPC o in this.children)
            {
                o.BE(dx, dy);
            }

            if (this.definitions != null)
            {
                foreach (OPC o in this.definitions)
                {
                    o.BE(dx, dy);
                }
            }

            if (this.layoutRules != null)
            {
                this.ZD();
                this.QF();

                foreach (TDD d in this.layoutRules)
                {
                    d.Q(this);
                }
            }

            if (this.overlay != null)
            {
                this.overlay.BE(dx, dy);
            }
        }

        public override void CE(double left, double top, double width, double height, double pageWidth, FlowDirection fd, ExcelCore document)
        {
            double dx = left - this.BoundingBox.F;
            double dy = top - this.BoundingBox.G;

            this.BoundingBox.F = double.PositiveInfinity;
            this.BoundingBox.G = top;

            foreach (OPC o in this.children)
            {
                o.CE(o.BoundingBox.F + dx, o.BoundingBox.G + dy, width, height, pageWidth, fd, document);
                if (o.BoundingBox.F < this.BoundingBox.F)
                {
                    this.BoundingBox.F = o.BoundingBox.F;
                }
            }

            if (this.definitions != null)
            {
                foreach (OPC o in this.definitions)
                {
                    o.CE(o.BoundingBox.F + dx, o.BoundingBox.G + dy, width, height, pageWidth, fd, document);
                }
            }

            if (this.overlay != null)
            {
                this.overlay.CE(this.overlay.BoundingBox.F + dx, this.overlay.BoundingBox.G + dy, width, height, pageWidth, fd, document);
            }

            // With no children F is still positive infinity, so it falls back to the requested
            // left.
            if (this.BoundingBox.F == double.PositiveInfinity)
            {
                this.BoundingBox.F = left;
            }
        }

        public override TextRun HE(ExcelCore document)
        {
            return this.textRun;
        }

        /// <summary>
        /// Adds a definition at either end of both the list and the XML children; with tail false
        /// it goes before every existing child element, including children and any overlay
        /// container.
        /// </summary>
        public void KE(OPC o, bool tail)
        {
            if (this.definitions == null)
            {
                this.definitions = new List<OPC>();
            }

            if (tail)
            {
                this.definitions.Add(o);
                this.BindingElement.AppendChild(o.BindingElement);
            }
            else
            {
                this.definitions.Insert(0, o);
                this.BindingElement.PrependChild(o.BindingElement);
            }
        }

        /// <summary>
        /// Linear search by YE. The first match wins when ids repeat, and null is returned when
        /// there are no definitions or no match.
        /// </summary>
        public OPC LE(string s)
        {
            if (this.definitions != null)
            {
                foreach (OPC o in this.definitions)
                {
                    if (o.YE == s)
                    {
                        return o;
                    }
                }
            }

            return null;
        }

        public void PG(TDD t)
        {
            // Ignores null; duplicate rules are kept and applied once per entry.
            if (t == null)
            {
                return;
            }

            if (this.layoutRules == null)
            {
                this.layoutRules = new List<TDD>();
            }

            this.layoutRules.Add(t);
        }

        /// <summary>
        /// Appends the element and the list entry, then recomputes the box over all children, so
        /// each add walks every child recursively.
        /// </summary>
        public void QG(OPC o)
        {
            this.BindingElement.AppendChild(o.BindingElement);
            this.children.Add(o);
            this.ZD();
        }
    }
}
