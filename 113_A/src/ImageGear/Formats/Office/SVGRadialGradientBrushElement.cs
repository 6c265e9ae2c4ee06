/*
 * Builds an SVG radialGradient element from a WPF RadialGradientBrush and places it under the
 * document's defs element with a generated id. Create copies the center, radius and focal point
 * into attributes through the typed properties. It then corrects for a non-square bounding box
 * with a scale transform, adds one stop per gradient stop and attaches the node last. Clone makes
 * an empty radialGradient in another document and lets CloneTo fill it from this instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace ImageGear.Formats.Office
{
    internal class SVGRadialGradientBrushElement : SVGGradientBrushElementBase
    {
        private SVGRadialGradientBrushElement(SVGXmlElement el)
            : base(el)
        {
        }

        public double CenterX
        {
            get
            {
                return GetAttribute<double>(SVGXmlNamespace.CXAttributeName);
            }

            set
            {
                // The stored cx value is rounded to two decimals, so 0.456 is written as 0.46.
                SetAttribute(SVGXmlNamespace.CXAttributeName, Math.Round(value, 2));
            }
        }

        public double CenterY
        {
            get
            {
                return GetAttribute<double>(SVGXmlNamespace.CYAttributeName);
            }

            set
            {
                SetAttribute(SVGXmlNamespace.CYAttributeName, value);
            }
        }

        public double Rx
        {
            get
            {
                // Reads the SVG r attribute; Create fills it from RadiusX only.
                return GetAttribute<double>("r");
            }

            set
            {
                SetAttribute("r", value);
            }
        }

        public double Fx
        {
            get
            {
                return GetAttribute<double>("fx");
            }

            set
            {
                SetAttribute("fx", value);
            }
        }

        public double Fy
        {
            get
            {
                return GetAttribute<double>("fy");
            }

            set
            {
                SetAttribute("fy", value);
            }
        }

        public static SVGRadialGradientBrushElement Create(SVGElementBase element, RadialGradientBrush gradient)
        {
            SVGRadialGradientBrushElement grad = new SVGRadialGradientBrushElement(((XmlDocument)element.BindingElement.OwnerDocument).CreateElement(string.Empty, SVGXmlNamespace.RadialGradientTagName, SVGXmlNamespace.SVG1_NS) as SVGXmlElement);
            // _gradientCounter is incremented after use, so successive calls produce successive id
            // suffixes.
            grad.Id = string.Format("{0}_{1}", SVGXmlNamespace.ReferencePrefix_Gradient, _gradientCounter++);

            grad.CenterX = gradient.Center.X;
            grad.CenterY = gradient.Center.Y;
            grad.Rx = gradient.RadiusX;
            grad.Fx = gradient.GradientOrigin.X;
            grad.Fy = gradient.GradientOrigin.Y;

            // For a non-square box, the coordinates on the shorter axis are compressed by the box
            // ratio and a scale transform stretches that axis back. Example: a 200 by 100 box
            // gives ratio 0.5, so CenterY 0.5 becomes 0.25, Fy is halved likewise, and the
            // transform is scale(1, 2).
            if (element.BoundingBox.Width != element.BoundingBox.Height)
            {
                double xScale, yScale;
                if (element.BoundingBox.Width > element.BoundingBox.Height)
                {
                    grad.CenterY *= element.BoundingBox.Height / element.BoundingBox.Width;
                    grad.Fy *= element.BoundingBox.Height / element.BoundingBox.Width;
                    xScale = 1;
                    yScale = element.BoundingBox.Width / element.BoundingBox.Height;
                }
                else
                {
                    grad.CenterX *= element.BoundingBox.Width / element.BoundingBox.Height;
                    grad.Fx *= element.BoundingBox.Width / element.BoundingBox.Height;
                    xScale = element.BoundingBox.Height / element.BoundingBox.Width;
                    yScale = 1;
                }
                // InvariantCulture keeps a dot as the decimal separator, so 1.5 is never written
                // as 1,5 under another locale.
                grad.Transforms = string.Format(CultureInfo.InvariantCulture, "scale({0}, {1})", xScale, yScale);
            }

            // Stops are appended in collection order, one per GradientStop.
            foreach (GradientStop gs in gradient.GradientStops)
                grad.AddStop(gs.Offset, gs.Color);

            SVGXmlElement defsNode = null;
            XmlNodeList defsNodes = ((XmlDocument)element.BindingElement.OwnerDocument).GetElementsByTagName(SVGXmlNamespace.DefsTagName, SVGXmlNamespace.SVG1_NS);
            // Reuses the first defs element in the document. When none exists, one is created and
            // placed right after the package element's first child.
            if (defsNodes.Count > 0)
            {
                defsNode = defsNodes[0] as SVGXmlElement;
            }
            else
            {
                defsNode = ((XmlDocument)element.BindingElement.OwnerDocument).CreateElement(string.Empty, SVGXmlNamespace.DefsTagName, SVGXmlNamespace.SVG1_NS) as SVGXmlElement;
                SVGXmlElement pkg = element.BindingElement.OwnerDocument.PackageElement as SVGXmlElement;
                pkg.InsertAfter(defsNode, pkg.FirstChild);
            }
            // Attaching happens only after all attributes and stops are set on the new node.
            defsNode.AppendChild(grad.BindingElement);

            return grad;
        }

        public override SVGElementBase Clone(IOfficeDocument document)
        {
            // The new node is created by the target document, so the clone belongs to that
            // document rather than this one.
            SVGRadialGradientBrushElement newSVGEL = new SVGRadialGradientBrushElement(((XmlDocument)document).CreateElement(string.Empty, SVGXmlNamespace.RadialGradientTagName, SVGXmlNamespace.SVG1_NS) as SVGXmlElement);
            this.CloneTo(newSVGEL);
            return newSVGEL;
        }
    }
}
