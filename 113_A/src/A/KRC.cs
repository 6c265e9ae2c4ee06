using System;
using System.Windows;
using System.Xml;

namespace A
{
    /// <summary>
    /// The base of the engine objects that the PowerPoint pages are built of (the twin of OPC,
    /// which serves the spreadsheet pages): each is bound to one SVG element (JSD, whose CQ links
    /// back), has a box and a text style (YXC), and is moved, laid out and refreshed through the
    /// virtual members below.
    /// </summary>
    abstract class KRC : DependencyObject
    {
        JSD bindingElement;
        OTD boundingBox;
        YXC style;
        KRC previous;
        KRC next;
        object tag;

        public static readonly DependencyProperty A = DependencyProperty.Register(WLD.B(1306), typeof(System.Windows.Markup.XmlLanguage), typeof(KRC), new System.Windows.PropertyMetadata((System.Windows.Markup.XmlLanguage)XAD.F(WLD.B(1323))));

        public KRC(JSD element)
        {
            BindingElement = element;
            if (BindingElement != null)
                BindingElement.CQ = this;

            // Every element starts with a zero box and no style or neighbours, so the box is never
            // null.
            BoundingBox = new OTD(0, 0, 0, 0);
            Style = null;
            Previous = Next = null;
            Tag = null;
        }

        /// <summary>
        /// Makes a copy of the object with a new element of the given document.
        /// </summary>
        public abstract KRC SC(OIE document);

        public virtual JSD BindingElement
        {
            get { return bindingElement; }
            private set { bindingElement = value; }
        }

        public OTD BoundingBox
        {
            get { return boundingBox; }
            private set { boundingBox = value; }
        }

        public virtual YXC Style
        {
            get { return style; }
            set { style = value; }
        }

        public KRC Previous
        {
            get { return previous; }
            set { previous = value; }
        }

        public KRC Next
        {
            get { return next; }
            set { next = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// The box the object takes on the page.
        /// </summary>
        public virtual OTD PC
        {
            get { return BoundingBox; }
        }

        /// <summary>
        /// The id of the element.
        /// </summary>
        public String FD
        {
            get { return ND<String>(WLD.B(680)); }
            set { OD<String>(WLD.B(680), value); }
        }

        public virtual double QC
        {
            get { return ND<double>(WLD.B(674)); }
            set { OD<double>(WLD.B(674), value); }
        }

        public virtual double RC
        {
            get { return ND<double>(WLD.B(677)); }
            set { OD<double>(WLD.B(677), value); }
        }

        /// <summary>
        /// Writes the style to the element.
        /// </summary>
        public virtual void TC()
        {
            // Does nothing until a style is assigned. The language attribute is written only when
            // the style has a setter for A.
            if (Style == null)
                return;

            System.Windows.Markup.XmlLanguage language = null;
            if (Style.Z(KRC.A, ref language) && language != null)
                OD<String>(WLD.B(833), language.IetfLanguageTag);
        }

        /// <summary>
        /// Finishes the element once its content is complete.
        /// </summary>
        public virtual void UC() { }

        /// <summary>
        /// Puts the element back into the tree, under the given parent.
        /// </summary>
        public virtual void VC(XmlNode parent, XmlNode reference) { }

        /// <summary>
        /// Moves the box by dx, dy.
        /// </summary>
        public virtual void WC(double dx, double dy)
        {
            BoundingBox.F += dx;
            BoundingBox.G += dy;
        }

        /// <summary>
        /// Places the object at x, y in a space of the given size.
        /// </summary>
        public virtual void XC(double x, double y, double width, double height, double baseline, FlowDirection flowDirection, OLD document)
        {
            QC = BoundingBox.F = x;
            RC = BoundingBox.G = y;
        }

        public virtual void YC(OTD bounds) { }

        /// <summary>
        /// Takes the box, style, tag and attributes of source; a copy made by SC starts so.
        /// </summary>
        public virtual void ZC(KRC source)
        {
            BoundingBox.F = source.BoundingBox.F;
            BoundingBox.G = source.BoundingBox.G;
            BoundingBox.H = source.BoundingBox.H;
            BoundingBox.I = source.BoundingBox.I;

            Style = source.Style;
            Tag = source.Tag;

            foreach (XmlAttribute attribute in source.BindingElement.Attributes)
                OD<String>(attribute.Name, attribute.Value);
        }

        /// <summary>
        /// Removes the transform of the element.
        /// </summary>
        public void VD()
        {
            OD<String>(WLD.B(850), (String)null);
        }

        /// <summary>
        /// Reads an attribute of the element as T; an absent attribute gives -1 for value types and
        /// null otherwise.
        /// </summary>
        public T ND<T>(String name)
        {
            if (BindingElement == null)
                return default(T);

            XmlAttribute attribute = BindingElement.Attributes.GetNamedItem(name) as XmlAttribute;
            if (attribute == null)
                return (T)(typeof(T).IsValueType ? Convert.ChangeType(-1d, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : null);

            return (T)Convert.ChangeType(attribute.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes an attribute of the element; null removes it.
        /// </summary>
        public void OD<T>(String name, T value)
        {
            OD<T>(name, null, value);
        }

        /// <summary>
        /// Writes an attribute of the element, made in namespaceUri when it is new; null removes it.
        /// </summary>
        public void OD<T>(String name, String namespaceUri, T value)
        {
            if (BindingElement == null)
                return;

            bool remove = ((!typeof(T).IsValueType) && (value == null));
            XmlAttribute attribute = BindingElement.Attributes.GetNamedItem(name) as XmlAttribute;
            if (attribute == null)
            {
                if (remove)
                    return;

                attribute = String.IsNullOrEmpty(namespaceUri) ? BindingElement.OwnerDocument.CreateAttribute(name) : BindingElement.OwnerDocument.CreateAttribute(name, namespaceUri);
                attribute.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                BindingElement.Attributes.Append(attribute);
            }
            else if (remove)
                BindingElement.Attributes.Remove(attribute);
            else
                attribute.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
