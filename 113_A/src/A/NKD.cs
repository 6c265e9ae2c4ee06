using System.Windows.Media;
using DocumentFormat.OpenXml.Vml;

namespace A
{
    /// <summary>
    /// Draws a VML rectangle as one rectangle element in the shape's container; NDD builds one for
    /// each rectangle of a group. No file holds it under this map: written from that caller after
    /// its twin under another version's names, RectangleVMLElement, on the names its sibling, the
    /// rounded rectangle EVC, uses.
    /// </summary>
    internal class NKD : ObjectRenderer
    {
        private Rectangle rectangle;

        public NKD(Rectangle element, LXC target, DGD context, WordCore layout, ObjectRenderer parent)
            : base(element, target, context, layout, parent)
        {
            rectangle = element;
        }

        public override void Z()
        {
            base.Z();
            // The fill is drawn unless the filled attribute is present and false; it is white when
            // no colour is given.
            Color fillColor = Attributes.X != null ? Attributes.X.Value : Colors.White;
            SolidColorBrush fillBrush = (rectangle.Filled == null || rectangle.Filled.Value) ? new SolidColorBrush(fillColor) : null;
            Color strokeColor = Attributes.Y != null ? Attributes.Y.Value : Colors.Black;
            double strokeWidth = Attributes.Z;
            // A stroked outline is at least 1 wide; an unstroked rectangle gets no outline.
            if (rectangle.Stroked == null || rectangle.Stroked.Value)
            {
                if (strokeWidth < 1)
                {
                    strokeWidth = 1;
                }
            }
            else
            {
                strokeWidth = 0;
            }

            FJD shape = FJD.GH(Container.BindingElement.SP, null, new RZC(Pos.X, Pos.Y, Size.Width, Size.Height), fillBrush);
            if (strokeWidth != 0)
            {
                shape.RF = strokeColor;
                shape.QF = strokeWidth;
            }

            Container.Add(shape);
            GB(shape);
            // The text inside is laid out within the outline on both sides.
            double offsetWidth = 2.0 * strokeWidth;
            DB(Size.Width - offsetWidth, offsetWidth, offsetWidth);
            // The dash pattern is scaled by the final stroke width.
            shape.TF = ZZC.E(StrokeDashArray, strokeWidth);
            if (Attributes.M == EJD.DJD.C)
            {
                if (BaseElement == null || BaseElement.Container.IsFloater)
                {
                    Container.IsFloater = true;
                    ParentParagraph.TextFlags |= OWC.I;
                }
            }
        }

        protected override EJD AB()
        {
            EJD attributes = new EJD(rectangle.Style);
            attributes.D.Add("fillcolor", rectangle.FillColor);
            attributes.D.Add("strokecolor", rectangle.StrokeColor);
            attributes.D.Add("strokeweight", rectangle.StrokeWeight);
            // The coordinate size and origin are added when either is given; the other then takes
            // VML's default.
            if (rectangle.CoordinateSize != null || rectangle.CoordinateOrigin != null)
            {
                attributes.D.Add("coordsize", rectangle.CoordinateSize != null ? (string)rectangle.CoordinateSize : "1000,1000");
                attributes.D.Add("coordorigin", rectangle.CoordinateOrigin != null ? (string)rectangle.CoordinateOrigin : "0,0");
            }

            return attributes;
        }
    }
}
