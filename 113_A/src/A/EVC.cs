/*
 * Renders a rounded rectangle element as one closed path added to a layout container. The static Z
 * builds a renderer with no parent, runs the instance Z, then hands the resulting Container to the
 * target through QJ. The instance Z first runs the base rendering and then reads Attributes, Pos,
 * Size and Container from the base. It resolves fill and stroke, traces the outline with rounded
 * corners, adds the path and finally decides whether the shape floats. AB supplies the attribute
 * set read from the element's style and its own attributes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml.Vml;
namespace A
{
    internal class EVC : ObjectRenderer
    {
        private RoundRectangle roundRectangle;
        public EVC(RoundRectangle element, LXC target, DGD context, WordCore layout, ObjectRenderer parent)
            :
            base(element, target, context, layout, parent)
        {
            roundRectangle = element;
        }
        public static void Z(RoundRectangle element, LXC target, DGD context, WordCore layout)
        {
            EVC shape = new EVC(element, target, context, layout, null);
            shape.Z();
            target.QJ(shape.Container);
        }
        public override void Z()
        {
            base.Z();
            // White is the default fill, and an explicit Filled of false turns the fill off
            // entirely (null) even when a fill color is given.
            Color? fillColor = Attributes.X != null ? Attributes.X : Colors.White;
            if (roundRectangle.Filled != null && roundRectangle.Filled.HasValue && !roundRectangle.Filled.Value)
            {
                fillColor = null;
            }
            Color strokeColor = Attributes.Y != null ? Attributes.Y.Value : Colors.Black;
            double strokeWidth = Attributes.Z;
            // A stroked shape (Stroked unset or true) is drawn at least one unit wide, so a width
            // of 0 or 0.5 becomes 1. With Stroked false the width is kept as is, and a zero width
            // later skips setting any stroke.
            if (roundRectangle.Stroked == null || roundRectangle.Stroked.Value)
            {
                if (strokeWidth < 1)
                {
                    strokeWidth = 1;
                }
            }
            bool leftToRight = Document.EB(Style) == FlowDirection.LeftToRight;
            Point q = Pos;
            // In right-to-left flow the left edge is pulled one width to the left of the
            // position.
            double left = q.X - (leftToRight ? 0 : Size.Width);
            double top = Pos.Y;
            double right = left + Size.Width;
            double bottom = top + Size.Height;
            // The corner radius is the arc fraction times the shorter side: a 100 by 40 shape with
            // a fraction of 0.25 gets radius 10.
            double radius = Math.Min(Size.Width, Size.Height) * Attributes.CB;
            KBD path = KBD.GH(Container.BindingElement, "v:roundrect");
            path.BoundingBox.X = left;
            path.BoundingBox.Y = top;
            path.UF = fillColor;
            if (strokeWidth != 0)
            {
                path.RF = strokeColor;
                path.QF = strokeWidth;
            }
            path.IsClosed = true;
            // The outline starts just right of the top-left corner and runs clockwise. Each ZK
            // call passes the square corner point first and then the point where the arc ends on
            // the next side.
            path.TK();
            path.ME(left + radius, top, true);
            path.XK(right - radius, top, true);
            path.ZK(right, top, right, top + radius, true);
            path.XK(left + Size.Width, bottom - radius, true);
            path.ZK(right, bottom, right - radius, bottom, true);
            path.XK(left + radius, top + Size.Height, true);
            path.ZK(left, bottom, left, bottom - radius, true);
            path.XK(left, top + radius, true);
            path.ZK(left, top, left + radius, top, true);
            path.UK();
            path.IE();
            Container.Add(path);
            GB(path);
            DB(Size.Width - radius, radius / 2, radius / 2);
            // The dash pattern is derived from the stroke width after the minimum-width clamp
            // above, so the clamped width also sets dash lengths.
            path.TF = ZZC.E(StrokeDashArray, strokeWidth);
            // The shape floats only when it has no base element or its base element's container
            // already floats, and in that case the parent paragraph is flagged as well.
            if (Attributes.M == EJD.DJD.C)
            {
                if (BaseElement == null || BaseElement.Container.IsFloater)
                {
                    Container.IsFloater = true;
                    ParentParagraph.TextFlags |= OWC.I;
                }
            }
        }
        /// <summary>
        /// Collects the attributes parsed from the style, then adds the element's own attributes
        /// under their attribute names, then the coordinate attributes.
        /// </summary>
        protected override EJD AB()
        {
            EJD attributes = new EJD(roundRectangle.Style);
            attributes.D.Add("coordsize", roundRectangle.CoordinateSize);
            attributes.D.Add("fillcolor", roundRectangle.FillColor);
            attributes.D.Add("strokecolor", roundRectangle.StrokeColor);
            attributes.D.Add("strokeweight", roundRectangle.StrokeWeight);
            attributes.D.Add("arcsize", roundRectangle.ArcSize);
            AddCoordinateAttributes(attributes);
            return attributes;
        }
        /// <summary>
        /// When a coordinate size is present, it is paired with a fixed origin of 0,0.
        /// </summary>
        private void AddCoordinateAttributes(EJD attributes)
        {
            if (roundRectangle.CoordinateSize != null)
            {
                attributes.D.Add("coordsize", roundRectangle.CoordinateSize);
                attributes.D.Add("coordorigin", "0,0");
            }
        }
    }
}
