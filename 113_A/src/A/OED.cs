/*
 * A group element whose bounds follow its children. SE appends a child both to the XML element and
 * to the children list, then recomputes the bounds as the union of all child boxes. TC, WC and XC
 * pass through to every child. When handlers are registered, TC and WC recompute the bounds and
 * call each handler afterwards. SC makes a deep copy of the children into another document, and
 * the static GE methods are the only way to build a new instance from outside.
 */
namespace A
{
    class OED : DWC
    {
        /// <summary>
        /// Set only when creation properties are given. DD returns it, possibly null.
        /// </summary>
        KTC textRun;

        /// <summary>
        /// Kept in the same order as the children appended to BindingElement.
        /// </summary>
        System.Collections.Generic.List<KRC> children;

        /// <summary>
        /// Null until RE adds the first handler, so the handler steps are skipped while it is null.
        /// </summary>
        System.Collections.Generic.List<WJD> handlers;

        /// <summary>
        /// Added to the horizontal offset in XC. marginY does the same for the vertical offset.
        /// </summary>
        double marginX;

        double marginY;

        ShapeWrapping wrappingStyle;

        OED(JSD element) : this(element, null)
        {
        }

        OED(JSD element, PowerPointCore properties) : base(element)
        {
            if (properties != null)
                textRun = new KTC(this, properties);
            children = new System.Collections.Generic.List<KRC>();
            WrappingStyle = ShapeWrapping.A;
        }

        public override int CD
        {
            get
            {
                return 1;
            }
        }

        public double MarginX
        {
            get
            {
                return marginX;
            }

            set
            {
                marginX = value;
            }
        }

        public double MarginY
        {
            get
            {
                return marginY;
            }

            set
            {
                marginY = value;
            }
        }

        public ShapeWrapping WrappingStyle
        {
            get
            {
                return wrappingStyle;
            }

            set
            {
                wrappingStyle = value;
            }
        }

        public System.Collections.Generic.IEnumerable<KRC> QE
        {
            get
            {
                return children;
            }
        }

        public static OED GE(OIE document, PowerPointCore properties)
        {
            return GE(document, null, properties);
        }

        /// <summary>
        /// The name is assigned only when it is non-empty.
        /// </summary>
        public static OED GE(OIE document, string name, PowerPointCore properties)
        {
            JSD element = document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
            OED group = new OED(element, properties);
            if (!string.IsNullOrEmpty(name))
                group.FD = name;
            return group;
        }

        /// <summary>
        /// Children are cloned into the target document. The handler list is new, but it holds the
        /// same handler objects. The original's bounds and other state are copied by ZC before the
        /// children are added.
        /// </summary>
        public override KRC SC (OIE document)
        {
            JSD element = document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
            OED copy = new OED(element);
            if (textRun != null)
                copy.textRun = textRun.ForInline(copy);
            copy.ZC(this);
            foreach (KRC child in children)
                copy.SE(child.SC(document));
            if (handlers != null)
                copy.handlers = new System.Collections.Generic.List<WJD>(handlers);
            return copy;
        }

        /// <summary>
        /// Handlers run only after the children are processed and the bounds recomputed, so they
        /// see the final box.
        /// </summary>
        public override void TC()
        {
            base.TC();
            foreach (KRC child in children)
                child.TC();
            if (handlers != null)
            {
                UC();
                VD();
                foreach (WJD handler in handlers)
                    handler.Q(this);
            }
        }

        /// <summary>
        /// Each child's bounds are refreshed first, then combined. For example, children (0,0,10,5)
        /// and (8,2,4,10) give a box of 12 by 12 at (0,0). With no children, the box is left
        /// unchanged.
        /// </summary>
        public override void UC()
        {
            if (children.Count == 0)
                return;
            double left = double.PositiveInfinity, top = double.PositiveInfinity, right = double.NegativeInfinity, bottom = double.NegativeInfinity;
            foreach (KRC child in children)
            {
                child.UC();
                if (child.BoundingBox.F < left)
                    left = child.BoundingBox.F;
                if (child.BoundingBox.G < top)
                    top = child.BoundingBox.G;
                if (child.BoundingBox.F + child.BoundingBox.H > right)
                    right = child.BoundingBox.F + child.BoundingBox.H;
                if (child.BoundingBox.G + child.BoundingBox.I > bottom)
                    bottom = child.BoundingBox.G + child.BoundingBox.I;
            }
            BoundingBox.F = left;
            BoundingBox.G = top;
            BoundingBox.H = right - left;
            BoundingBox.I = bottom - top;
        }

        public override void WC(double dx, double dy)
        {
            base.WC(dx, dy);
            foreach (KRC child in children)
                child.WC(dx, dy);
            if (handlers != null)
            {
                UC();
                VD();
                foreach (WJD handler in handlers)
                    handler.Q(this);
            }
        }

        /// <summary>
        /// The offset is taken from the old box corner plus the margins. For example, F = 10, x =
        /// 30 and MarginX = 2 give 22, so a child at 15 moves to 37. F then becomes the leftmost
        /// child's left, or x when there are none. Width and height are not recomputed here.
        /// </summary>
        public override void XC(double x, double y, double availableWidth, double availableHeight, double lineSpacing, System.Windows.FlowDirection flowDirection, PowerPointCore properties)
        {
            double offsetX = x - BoundingBox.F + MarginX, offsetY = y - BoundingBox.G + MarginY;
            BoundingBox.F = double.PositiveInfinity;
            BoundingBox.G = y;
            foreach (KRC child in children)
            {
                child.XC(child.BoundingBox.F + offsetX, child.BoundingBox.G + offsetY, availableWidth, availableHeight, lineSpacing, flowDirection, properties);
                if (child.BoundingBox.F < BoundingBox.F)
                    BoundingBox.F = child.BoundingBox.F;
            }
            if (BoundingBox.F == double.PositiveInfinity)
                BoundingBox.F = x;
        }

        public override System.Windows.Media.TextFormatting.TextRun DD(PowerPointCore properties)
        {
            return textRun;
        }

        /// <summary>
        /// A null handler is ignored.
        /// </summary>
        public void RE(WJD handler)
        {
            if (handler == null)
                return;
            if (handlers == null)
                handlers = new System.Collections.Generic.List<WJD>();
            handlers.Add(handler);
        }

        /// <summary>
        /// Recomputes the bounds right away so they include the new child.
        /// </summary>
        public void SE(KRC child)
        {
            BindingElement.AppendChild(child.BindingElement);
            children.Add(child);
            UC();
        }
    }
}
