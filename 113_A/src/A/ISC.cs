/*
 * Builds a radial gradient entry from a WPF RadialGradientBrush, fitted to the box of the object
 * it fills. AG copies the center, radius and origin. For a non-square box it squeezes the
 * coordinates along the shorter axis and records a compensating scale in SG. Each brush stop
 * becomes a child through UG, and BE shifts the center and origin with the entry.
 */
namespace A
{
    using DocumentFormat.OpenXml.Presentation;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    internal class ISC : HSC
    {
        private ISC(JSD e) : base(e)
        {
        }

        public double VG
        {
            get
            {
                return this.GF<double>(WLD.B(1703));
            }

            // Rounded to two decimals on every set, including the rescale and shift updates below.
            set
            {
                this.HF(WLD.B(1703), Math.Round(value, 2));
            }
        }

        public double WG
        {
            get
            {
                return this.GF<double>(WLD.B(1708));
            }

            set
            {
                this.HF(WLD.B(1708), value);
            }
        }

        public double XG
        {
            get
            {
                return this.GF<double>(WLD.B(3487));
            }

            set
            {
                this.HF(WLD.B(3487), value);
            }
        }

        public double YG
        {
            get
            {
                return this.GF<double>(WLD.B(3490));
            }

            set
            {
                this.HF(WLD.B(3490), value);
            }
        }

        public double ZG
        {
            get
            {
                return this.GF<double>(WLD.B(3495));
            }

            set
            {
                this.HF(WLD.B(3495), value);
            }
        }

        public static ISC AG(OPC fromObject, RadialGradientBrush rgb)
        {
            var r = new ISC(fromObject.BindingElement.SP.CreateElement(string.Empty, WLD.B(3458), WLD.B(1738)) as JSD);
            r.VG = rgb.Center.X;
            r.WG = rgb.Center.Y;
            r.XG = rgb.RadiusX;
            r.YG = rgb.GradientOrigin.X;
            r.ZG = rgb.GradientOrigin.Y;

            // Square boxes need no correction and set no SG.
            if (fromObject.BoundingBox.H != fromObject.BoundingBox.I)
            {
                double sx, sy;

                // Example: H=200 and I=100 give a ratio of 0.5, so a center Y of 0.5 becomes 0.25
                // and sy=2; stretching Y by 2 restores the proportions in the wide box. XG, taken
                // from RadiusX, is not rescaled in either branch.
                if (fromObject.BoundingBox.H > fromObject.BoundingBox.I)
                {
                    r.WG = r.WG * (fromObject.BoundingBox.I / fromObject.BoundingBox.H);
                    r.ZG = r.ZG * (fromObject.BoundingBox.I / fromObject.BoundingBox.H);
                    sx = 1.0;
                    sy = fromObject.BoundingBox.H / fromObject.BoundingBox.I;
                }
                else
                {
                    // Mirror case for a tall box: X values shrink by H/I and sx=I/H. A zero side
                    // in either branch gives an infinite factor.
                    r.VG = r.VG * (fromObject.BoundingBox.H / fromObject.BoundingBox.I);
                    r.YG = r.YG * (fromObject.BoundingBox.H / fromObject.BoundingBox.I);
                    sx = fromObject.BoundingBox.I / fromObject.BoundingBox.H;
                    sy = 1.0;
                }

                r.SG = string.Format(WLD.B(9387), Convert.ToString(sx, System.Globalization.CultureInfo.InvariantCulture), Convert.ToString(sy, System.Globalization.CultureInfo.InvariantCulture));
            }

            // Stops follow the order of the brush's collection.
            foreach (var gs in rgb.GradientStops)
            {
                r.UG(gs.Offset, gs.Color);
            }

            return r;
        }

        public override void BE(double dx, double dy)
        {
            // The radius XG stays fixed; only the positions move.
            base.BE(dx, dy);
            this.VG = this.VG + dx;
            this.WG = this.WG + dy;
            this.YG = this.YG + dx;
            this.ZG = this.ZG + dy;
        }

        protected override FSC TE(OIE document)
        {
            // The root container element is named by NE and flagged IsRoot, so later clones pick
            // TE again.
            var r = new ISC(document.CreateElement(string.Empty, this.NE, WLD.B(1738)) as JSD);
            r.IsRoot = true;
            return r;
        }

        protected override FSC UE(OIE document)
        {
            return new ISC(document.CreateElement(string.Empty, WLD.B(3458), WLD.B(1738)) as JSD);
        }
    }
}
