/*
 * Renders a VML oval as an ellipse vector. The static Z builds an HCD with no base source, runs
 * its instance Z, then passes the resulting Container to the caller's container through QJ. The
 * instance Z centres a GJD ellipse on the shape's position and size, applies fill, stroke and dash
 * values from Attributes, adds the ellipse to Container and may mark the container as floating. AB
 * supplies those attributes by building an EJD from the oval's style and its coordinate, color and
 * stroke-weight values, and AddCoordinateDefaults fills in a missing coordinate origin or size.
 */
namespace ImageGear.Formats.Office.Vml
{
    using Core;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Vml;
    using Color = System.Windows.Media.Color;

    internal class HCD : ObjectRenderer
    {
        /// <summary>
        /// Kept so that Z and AB can read oval-specific values such as Stroked, the colors and the
        /// coordinates.
        /// </summary>
        private DocumentFormat.OpenXml.Vml.Oval m_oval;

        public HCD(DocumentFormat.OpenXml.Vml.Oval oval, LXC container, DGD parent, WordCore doc, ObjectRenderer baseSource)
            : base(oval, container, parent, doc, baseSource)
        {
            this.m_oval = oval;
        }

        public static void Z(DocumentFormat.OpenXml.Vml.Oval oval, LXC container, DGD parent, WordCore doc)
        {
            HCD creator = new HCD(oval, container, parent, doc, null);
            creator.Z();

            // The child container is handed over only after Z has filled it.
            container.QJ(creator.Container);
        }

        public override void Z()
        {
            // The base step runs first, and only then are Attributes, Size and Pos read below.
            base.Z();

            Color? interiorColor = this.Attributes.X ?? Colors.White;
            // The ellipse centre is Pos plus half the size, and its radii are half the size: Pos
            // (10,20) with Size (40,30) gives centre (30,35) and radii 20 and 15.
            double halfWidth = this.Size.Width / 2;
            double halfHeight = this.Size.Height / 2;

            GJD cgmVector = GJD.GH(this.Container.BindingElement.SP, null,
                this.Pos.X + halfWidth, this.Pos.Y + halfHeight, halfWidth, halfHeight);

            cgmVector.UF = interiorColor;

            Color color = this.Attributes.Y ?? Colors.Black;

            double width = this.Attributes.Z;

            // A missing Stroked value counts as stroked. A stroked outline gets a width of at
            // least 1, so 0.5 becomes 1. An unstroked one gets 0, which leaves RF and QF unset
            // below.
            if (this.m_oval.Stroked == null || this.m_oval.Stroked.Value)
            {
                if (width < 1)
                {
                    width = 1;
                }
            }
            else
            {
                width = 0;
            }

            if (width != 0.0)
            {
                cgmVector.RF = color;
                cgmVector.QF = width;
            }

            this.Container.Add(cgmVector);

            this.GB(cgmVector);
            // With Size.Width 40 and Size.Height 30, the arguments are 26.67, 6.67 and 5.
            this.DB(this.Size.Width - 2 * halfWidth / 3, halfWidth / 3, halfHeight / 3);
            // This uses the width after the clamp above, so an unstroked oval passes 0.
            cgmVector.TF = ZZC.E(this.StrokeDashArray, width);

            // Floating carries over only when the oval has no base element or that element's
            // container already floats; the paragraph then also gets the OWC.I flag.
            if (this.Attributes.M == EJD.DJD.C)
            {
                if (this.BaseElement == null || this.BaseElement.Container.IsFloater)
                {
                    this.Container.IsFloater = true;
                    this.ParentParagraph.TextFlags |= OWC.I;
                }
            }
        }

        protected override EJD AB()
        {
            // The style text seeds the attributes, and the five entries below are keyed by WLD.B
            // codes.
            EJD attributes = new EJD((string)this.m_oval.Style);
            attributes.D.Add(WLD.B(16264), (string)this.m_oval.CoordinateSize);
            attributes.D.Add(WLD.B(16365), (string)this.m_oval.CoordinateOrigin);
            attributes.D.Add(WLD.B(16283), (string)this.m_oval.FillColor);
            attributes.D.Add(WLD.B(16302), (string)this.m_oval.StrokeColor);
            attributes.D.Add(WLD.B(16325), (string)this.m_oval.StrokeWeight);

            this.AddCoordinateDefaults(attributes);

            return attributes;
        }

        private void AddCoordinateDefaults(EJD attributes)
        {

            // This does nothing unless coordinate size or origin is present; if only one is
            // present, the other is filled with a WLD.B default.
            if (this.m_oval.CoordinateSize != null || this.m_oval.CoordinateOrigin != null)
            {
                if (this.m_oval.CoordinateOrigin != null)
                {
                    attributes.D.Add(WLD.B(16365), (string)this.m_oval.CoordinateOrigin);
                }
                else
                {
                    attributes.D.Add(WLD.B(16365), WLD.B(16388));
                }

                if (this.m_oval.CoordinateSize != null)
                {
                    attributes.D.Add(WLD.B(16264), (string)this.m_oval.CoordinateSize);
                }
                else
                {
                    attributes.D.Add(WLD.B(16264), WLD.B(23608));
                }
            }
        }
    }
}
