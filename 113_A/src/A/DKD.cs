namespace A
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// A radial gradient definition of a PowerPoint page (the twin of ISC; NUC is the linear one):
    /// centre, radius and focal point, its stops, and for a non-square object a transform that
    /// stretches the square gradient space back to the object's box.
    /// </summary>
    internal class DKD : MUC
    {
        private DKD(JSD element)
            : base(element)
        {
        }

        public double HE
        {
            get { return this.ND<double>(WLD.B(1703)); }
            set { this.OD<double>(WLD.B(1703), Math.Round(value, 2)); }
        }

        public double IE
        {
            get { return this.ND<double>(WLD.B(1708)); }
            set { this.OD<double>(WLD.B(1708), value); }
        }

        public double JE
        {
            get { return this.ND<double>(WLD.B(3487)); }
            set { this.OD<double>(WLD.B(3487), value); }
        }

        public double KE
        {
            get { return this.ND<double>(WLD.B(3490)); }
            set { this.OD<double>(WLD.B(3490), value); }
        }

        public double LE
        {
            get { return this.ND<double>(WLD.B(3495)); }
            set { this.OD<double>(WLD.B(3495), value); }
        }

        public static DKD GE(KRC fromObject, RadialGradientBrush brush)
        {
            OIE document = fromObject.BindingElement.SP;
            DKD gradient = new DKD(document.CreateElement(string.Empty, WLD.B(3458), WLD.B(1738)) as JSD);
            gradient.FD = string.Format(WLD.B(3163), WLD.B(3238), MUC.J++);
            gradient.HE = brush.Center.X;
            gradient.IE = brush.Center.Y;
            gradient.JE = brush.RadiusX;
            gradient.KE = brush.GradientOrigin.X;
            gradient.LE = brush.GradientOrigin.Y;

            // For a non-square object the short axis is scaled into a square space and a transform
            // stretches it back: for width 200 and height 100 the vertical values are halved and
            // sy is 2.
            if (fromObject.BoundingBox.H != fromObject.BoundingBox.I)
            {
                double sx, sy;
                if (fromObject.BoundingBox.H > fromObject.BoundingBox.I)
                {
                    gradient.IE = gradient.IE * (fromObject.BoundingBox.I / fromObject.BoundingBox.H);
                    gradient.LE = gradient.LE * (fromObject.BoundingBox.I / fromObject.BoundingBox.H);
                    sx = 1.0;
                    sy = fromObject.BoundingBox.H / fromObject.BoundingBox.I;
                }
                else
                {
                    gradient.HE = gradient.HE * (fromObject.BoundingBox.H / fromObject.BoundingBox.I);
                    gradient.KE = gradient.KE * (fromObject.BoundingBox.H / fromObject.BoundingBox.I);
                    sx = fromObject.BoundingBox.I / fromObject.BoundingBox.H;
                    sy = 1.0;
                }

                gradient.YD = string.Format(WLD.B(9387), Convert.ToString(sx, System.Globalization.CultureInfo.InvariantCulture), Convert.ToString(sy, System.Globalization.CultureInfo.InvariantCulture));
            }

            foreach (GradientStop stop in brush.GradientStops)
                gradient.BE(stop.Offset, stop.Color);

            // The definition goes into the page's definitions element, as NUC's do.
            JSD definitions = null;
            var existing = document.GetElementsByTagName(WLD.B(3255), WLD.B(1738));
            if (0 < existing.Count)
            {
                definitions = existing[0] as JSD;
            }
            else
            {
                definitions = document.CreateElement(string.Empty, WLD.B(3255), WLD.B(1738)) as JSD;
                JSD root = document.SN as JSD;
                root.InsertAfter(definitions, root.FirstChild);
            }

            definitions.AppendChild(gradient.BindingElement);
            return gradient;
        }

        public override void WC(double dx, double dy)
        {
            base.WC(dx, dy);
            this.HE = this.HE + dx;
            this.IE = this.IE + dy;
            this.KE = this.KE + dx;
            this.LE = this.LE + dy;
        }

        public override KRC SC(OIE document)
        {
            DKD copy = new DKD(document.CreateElement(string.Empty, WLD.B(3458), WLD.B(1738)) as JSD);
            copy.ZC(this);
            return copy;
        }
    }
}
