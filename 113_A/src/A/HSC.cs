/*
 * Specializes shape entries that carry color stops: fixed keys for the id prefix, container and
 * reference, two settings held through GF and HF, and stops added as child elements by UG. The
 * layout and bounds methods are empty, so the entry keeps no computed box. Moving it copies the
 * shifted box position into VD and WD.
 */
namespace A
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;

    internal abstract class HSC : FSC
    {
        protected HSC(JSD e) : base(e)
        {
        }

        public string SG
        {
            get
            {
                return this.GF<string>(WLD.B(3176));
            }

            set
            {
                // The setter appends rather than replaces: setting "a" and then "b" stores a, the
                // separator, then b.
                var o = this.SG;
                if (!string.IsNullOrEmpty(o))
                {
                    o = o + WLD.B(1303);
                }

                o = o + value;
                this.HF(WLD.B(3176), o);
            }
        }

        public string TG
        {
            get
            {
                return this.GF<string>(WLD.B(3211));
            }

            set
            {
                this.HF(WLD.B(3211), value);
            }
        }

        protected override string ME
        {
            get { return WLD.B(3238); }
        }

        protected override string NE
        {
            get { return WLD.B(3255); }
        }

        protected override string OE
        {
            get { return WLD.B(799); }
        }

        public override void YD()
        {
        }

        /// <summary>
        /// Empty, so the ZD call inside QG does not rebuild the box from stop elements.
        /// </summary>
        public override void ZD()
        {
        }

        public override void BE(double dx, double dy)
        {
            base.BE(dx, dy);
            this.VD = this.BoundingBox.F;
            this.WD = this.BoundingBox.G;
        }

        public override void CE(double left, double top, double width, double height, double pageWidth, FlowDirection fd, ExcelCore document)
        {
        }

        public override void AE(XmlNode headNode, XmlNode tailNode)
        {
            // Inserts this element under headNode just before tailNode, or at the end when
            // tailNode is null.
            if (tailNode != null)
            {
                XmlNode bin = headNode.InsertBefore(this.BindingElement, tailNode);
            }
            else
            {
                XmlNode bin = headNode.AppendChild(this.BindingElement);
            }
        }

        protected void UG(double offset, Color color)
        {
            // Opacity is alpha over 255: A=255 gives 1, and A=128 gives about 0.502.
            var s = string.Format(CultureInfo.InvariantCulture, WLD.B(3264), WLD.B(3295), XAD.N(color, false), WLD.B(3316), (color.A / 255.0));
            var wb = new StopElement(this.BindingElement.SP.CreateElement(string.Empty, WLD.B(3341), WLD.B(1738)) as JSD);
            wb.HF(WLD.B(3350), offset.ToString(CultureInfo.InvariantCulture));
            wb.HF(WLD.B(3363), s);
            // Stops keep the order of UG calls.
            this.QG(wb);
        }

        /// <summary>
        /// Minimal clone support: XD makes a fresh stop element in the target document and copies
        /// settings through IF; it has no children.
        /// </summary>
        private class StopElement : OPC
        {
            public StopElement(JSD e) : base(e)
            {
            }

            public override OPC XD(OIE ownerDocument)
            {
                var r = new StopElement(ownerDocument.CreateElement(string.Empty, WLD.B(3341), WLD.B(1738)) as JSD);
                r.IF(this);
                return r;
            }
        }
    }
}
