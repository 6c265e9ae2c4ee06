using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using Documents = System.Windows.Documents;
using vml = DocumentFormat.OpenXml.Vml;

namespace A
{
    internal class UYC : HSC
    {
        private UYC(JSD element) : base(element)
        {
        }

        public double HI
        {
            get
            {
                return GF<double>("x0");
            }
            set
            {
                HF("x0", Math.Round(value, 2));
            }
        }

        public double II
        {
            get
            {
                return GF<double>("y0");
            }
            set
            {
                HF("y0", Math.Round(value, 2));
            }
        }

        public double JI
        {
            get
            {
                return GF<double>("x1");
            }
            set
            {
                HF("x1", Math.Round(value, 2));
            }
        }

        public double KI
        {
            get
            {
                return GF<double>("y1");
            }
            set
            {
                HF("y1", Math.Round(value, 2));
            }
        }

        public static UYC AG(OIE document, System.Windows.Media.LinearGradientBrush brush)
        {
            UYC fill = new UYC(document.CreateElement(string.Empty, "lin", "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD)
            {
                HI = brush.StartPoint.X,
                II = brush.StartPoint.Y,
                JI = brush.EndPoint.X,
                KI = brush.EndPoint.Y
            };
            if (brush.MappingMode == System.Windows.Media.BrushMappingMode.Absolute)
            {
                fill.TG = "flip";
            }

            foreach (var gradientStop in brush.GradientStops)
            {
                fill.UG(gradientStop.Offset, gradientStop.Color);
            }

            return fill;
        }

        /// <summary>
        /// Translating the fill moves both gradient end points by the same amount as the base
        /// element.
        /// </summary>
        public override void BE(double dx, double dy)
        {
            base.BE(dx, dy);
            HI += dx;
            II += dy;
            JI += dx;
            KI += dy;
        }

        protected override FSC TE(OIE document)
        {
            return new UYC(document.CreateElement(string.Empty, NE, "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD)
            {
                IsRoot = true
            };
        }

        protected override FSC UE(OIE document)
        {
            return new UYC(document.CreateElement(string.Empty, "lin", "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD);
        }
    }
}
