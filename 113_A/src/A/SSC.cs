/*
 * Wraps a gradient element of a generated markup document. Named attributes are read and written
 * through LD and MD. QD appends gradient stop children with offset and colour. WC places the
 * element in its parent. A static counter J is shared by all instances, and PD resets it to zero.
 */
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml;
namespace A {
    internal abstract class SSC : RSC
    {
        protected const string I = "gradient";
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Shut up.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        protected static int J = 0;
        protected SSC(JJD A) : base(A)
        {
        }
        /// <summary>
        /// The setter appends instead of replacing. For example, with current text "a" and value
        /// "b", the stored text is "a", then the WFD.B(2111) string, then "b". The joining string
        /// is skipped when the attribute is empty.
        /// </summary>
        public string ND
        {
            get
            {
                return LD<string>(WFD.B(8199));
            }
            set
            {
                string current = ND;
                if (!string.IsNullOrEmpty(current)) {
                    current += WFD.B(2111);
                }
                current += value;
                MD(WFD.B(8199), current);
            }
        }
        public string OD
        {
            get
            {
                return LD<string>(WFD.B(8234));
            }
            set
            {
                MD(WFD.B(8234), value);
            }
        }
        public static void PD()
        {
            J = 0;
        }
        public void QD(double offset, Color color)
        {
            // Opacity is alpha divided by 255 and written in the invariant culture, so A = 128
            // gives 0.50196078431372548. The colour itself goes through PYC.M without alpha.
            string style = string.Format(WFD.B(8287), WFD.B(8318), PYC.M(color, false), WFD.B(8339), (color.A / 255.0).ToString(CultureInfo.InvariantCulture));
            // The stop is created through the owner document of BindingElement so it can be
            // appended to that element.
            JJD stop = BindingElement.SP.CreateElement(string.Empty, WFD.B(8364), WFD.B(2175)) as JJD;
            // offset is written with the invariant culture, so the decimal separator is the same
            // on every machine.
            stop.SetAttribute(WFD.B(8373), offset.ToString(CultureInfo.InvariantCulture));
            stop.SetAttribute(WFD.B(4564), style);
            BindingElement.AppendChild(stop);
        }
        /// <summary>
        /// The base call runs first, and RC and SC are then copied from the bounding box's F and G
        /// values as the base call left them.
        /// </summary>
        public override void XC(double horizontal, double vertical)
        {
            base.XC(horizontal, vertical);
            RC = BoundingBox.F;
            SC = BoundingBox.G;
        }
        /// <summary>
        /// The element goes before referenceNode when one is given, which keeps sibling order.
        /// Otherwise it becomes the parent's last child.
        /// </summary>
        public override void WC(XmlNode parent, XmlNode referenceNode)
        {
            if (referenceNode != null) {
                parent.InsertBefore(BindingElement, referenceNode);
                return;
            }
            parent.AppendChild(BindingElement);
        }
    }
}
