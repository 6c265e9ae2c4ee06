/*
 * Base for gradient elements. It reads and writes attributes through ND and OD, appends stop child
 * elements to its BindingElement, and inserts that element into a parent node. The static J
 * counter is shared by every subclass; NUC.GE reads and advances it, and AE sets it back to 0.
 */
#pragma warning disable 1591

using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using A;

namespace A
{
    internal abstract class MUC : KRC
    {
        protected const string I = "gradient";
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Shut up.")]
        protected static int J = 0;

        protected MUC(JSD element)
            : base(element)
        {
        }

        public string YD
        {
            get
            {
                return this.ND<string>(WLD.B(3176));
            }

            // Setting YD appends rather than replaces. With a current value p and a new value q,
            // it stores p, then WLD.B(1303), then q; an empty current value gets no separator.
            set
            {
                string current = this.YD;
                if (!string.IsNullOrEmpty(current))
                {
                    current += WLD.B(1303);
                }

                current += value;
                this.OD<string>(WLD.B(3176), current);
            }
        }

        public string ZD
        {
            get
            {
                return this.ND<string>(WLD.B(3211));
            }

            set
            {
                this.OD<string>(WLD.B(3211), value);
            }
        }

        public static void AE()
        {
            J = 0;
        }

        public void BE(double offset, Color color)
        {
            // The alpha channel is scaled to the range 0 to 1 and formatted with the invariant
            // culture, so A of 255 gives 1.
            var style = string.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(3264), WLD.B(3295), TSC.StringFromColor(color, false), WLD.B(3316), color.A / 255.0);
            JSD stop = this.BindingElement.SP.CreateElement(string.Empty, WLD.B(3341), WLD.B(1738)) as JSD;
            stop.SetAttribute(WLD.B(3350), offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
            stop.SetAttribute(WLD.B(3363), style);
            // Stops are appended, so they keep the order of the BE calls.
            var appended = this.BindingElement.AppendChild(stop);
        }

        public override void WC(double x, double y)
        {
            base.WC(x, y);
            // QC and RC are copied after base.WC so they take the BoundingBox values that call
            // leaves.
            this.QC = this.BoundingBox.F;
            this.RC = this.BoundingBox.G;
        }

        public override void VC(XmlNode parent, XmlNode before)
        {
            // A null before appends the element after parent's existing children.
            if (null != before)
            {
                var inserted = parent.InsertBefore(this.BindingElement, before);
            }
            else
            {
                var appended = parent.AppendChild(this.BindingElement);
            }
        }
    }
}
