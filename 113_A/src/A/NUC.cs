/*
 * Creates linear gradient elements from a WPF LinearGradientBrush and files them under one shared
 * container element in the document. GE builds the element, names it using the shared MUC.J
 * counter, and copies the brush's start and end points plus one stop per GradientStop. It then
 * finds or creates the container and appends the gradient to it. SC makes an element of the same
 * kind in another document and passes this instance to ZC.
 */
#pragma warning disable 1591

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using A;

namespace A
{
    internal class NUC : MUC
    {
        /// <summary>
        /// The constructor is private, so instances come only from GE or SC.
        /// </summary>
        private NUC(JSD element)
            : base(element)
        {
        }

        public double CE
        {
            get
            {
                return this.ND<double>(WLD.B(3403));
            }

            set
            {
                // Each coordinate setter rounds to two decimals, so 0.333 is stored as 0.33.
                this.OD<double>(WLD.B(3403), Math.Round(value, 2));
            }
        }

        public double DE
        {
            get
            {
                return this.ND<double>(WLD.B(3408));
            }

            set
            {
                this.OD<double>(WLD.B(3408), Math.Round(value, 2));
            }
        }

        public double EE
        {
            get
            {
                return this.ND<double>(WLD.B(3413));
            }

            set
            {
                this.OD<double>(WLD.B(3413), Math.Round(value, 2));
            }
        }

        public double FE
        {
            get
            {
                return this.ND<double>(WLD.B(3418));
            }

            set
            {
                this.OD<double>(WLD.B(3418), Math.Round(value, 2));
            }
        }

        public static NUC GE(OIE document, LinearGradientBrush brush)
        {
            NUC gradient = new NUC((document.CreateElement(string.Empty, WLD.B(3374), WLD.B(1738)) as JSD));
            // Each call advances MUC.J and appends a new element, even for a brush identical to an
            // earlier one.
            gradient.FD = string.Format(WLD.B(3163), WLD.B(3238), MUC.J++);
            gradient.CE = brush.StartPoint.X;
            gradient.DE = brush.StartPoint.Y;
            gradient.EE = brush.EndPoint.X;
            gradient.FE = brush.EndPoint.Y;

            // ZD is set only for Absolute mapping and is left unset for other modes.
            if (BrushMappingMode.Absolute == brush.MappingMode)
            {
                gradient.ZD = WLD.B(15584);
            }

            foreach (GradientStop stop in brush.GradientStops)
            {
                gradient.BE(stop.Offset, stop.Color);
            }

            JSD definitions = null;
            var existing = document.GetElementsByTagName(WLD.B(3255), WLD.B(1738));

            // The first matching element anywhere in the document is reused. Otherwise a new one
            // is inserted after the root's first child; XmlNode.InsertAfter puts it first when the
            // root has no children.
            if (0 < existing.Count)
            {
                definitions = existing[0] as JSD;
            }
            else
            {
                definitions = document.CreateElement(string.Empty, WLD.B(3255), WLD.B(1738)) as JSD;
                JSD root = document.SN as JSD;
                var inserted = root.InsertAfter(definitions, root.FirstChild);
            }

            var appended = definitions.AppendChild(gradient.BindingElement);
            return gradient;
        }

        public override KRC SC(OIE document)
        {
            NUC copy = new NUC((document.CreateElement(string.Empty, WLD.B(3374), WLD.B(1738)) as JSD));
            copy.ZC(this);
            return copy;
        }
    }
}
