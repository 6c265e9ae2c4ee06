using System;
using System.Windows;
using System.Windows.Media;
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
        Brush fillBrush;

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

        /// <summary>
        /// The stroke width.
        /// </summary>
        public virtual double GD
        {
            get { return ND<double>(WLD.B(685)); }
            set { OD<double>(WLD.B(685), value); }
        }

        /// <summary>
        /// The stroke colour; none is written as the no-colour keyword, and the alpha goes to its own
        /// attribute as A/255.
        /// </summary>
        public Nullable<Color> HD
        {
            get
            {
                String text = ND<String>(WLD.B(710));
                if (String.IsNullOrEmpty(text) || (String.Compare(text, WLD.B(723), StringComparison.OrdinalIgnoreCase) == 0))
                    return new Nullable<Color>();

                return XAD.M(text);
            }

            set
            {
                OD(WLD.B(710), value.HasValue ? XAD.N(value.Value, false) : WLD.B(723));
                if (value.HasValue)
                    OD<String>(WLD.B(732), (value.Value.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The dash pattern of the stroke; null or empty removes it.
        /// </summary>
        public double[] ID
        {
            get
            {
                String text = ND<String>(WLD.B(761));
                if (String.IsNullOrEmpty(text))
                    return null;

                String[] parts = text.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Double[] values = new Double[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                    values[i] = Convert.ToDouble(parts[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                return values;
            }

            set
            {
                if ((value == null) || (value.Length == 0))
                {
                    OD<String>(WLD.B(761), (String)null);
                    return;
                }

                String text = String.Empty;
                for (int i = 0; ; i++)
                {
                    text += Convert.ToString(value[i], System.Globalization.CultureInfo.InvariantCulture);
                    if (i >= (value.Length - 1))
                        break;
                    text += WLD.B(794);
                }
                OD<String>(WLD.B(761), text);
            }
        }

        /// <summary>
        /// The fill colour; an empty value or the no-colour keyword reads back as no colour.
        /// </summary>
        public Nullable<Color> JD
        {
            get
            {
                String text = ND<String>(WLD.B(799));
                if (String.IsNullOrEmpty(text) || (String.Compare(text, WLD.B(723), StringComparison.OrdinalIgnoreCase) == 0))
                    return new Nullable<Color>();

                return XAD.M(text);
            }

            set
            {
                OD(WLD.B(799), value.HasValue ? XAD.N(value.Value, false) : WLD.B(723));
                if (value.HasValue)
                    OD<String>(WLD.B(808), (value.Value.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The fill brush; a solid brush is written as the fill colour and its alpha, null as no
        /// fill. Other brushes are kept without being written.
        /// </summary>
        public Brush KD
        {
            get { return fillBrush; }
            set
            {
                fillBrush = value;
                if (value == null)
                {
                    OD<String>(WLD.B(799), WLD.B(723));
                    return;
                }

                SolidColorBrush solid = value as SolidColorBrush;
                if (solid != null)
                {
                    OD<String>(WLD.B(799), XAD.N(solid.Color, false));
                    OD<String>(WLD.B(808), (solid.Color.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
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
        public virtual void XC(double x, double y, double width, double height, double baseline, FlowDirection flowDirection, PowerPointCore document)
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
        /// Keeps the transform of the element in place after the element has moved by dx, dy: the
        /// transform is taken about the moved origin.
        /// </summary>
        public void WD(double dx, double dy)
        {
            if (dx == 0 && dy == 0)
                return;

            String current = ND<String>(WLD.B(850));
            if (String.IsNullOrEmpty(current))
                return;

            String before = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(869), WLD.B(894), dx, dy);
            String after = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(869), WLD.B(894), -dx, -dy);
            OD<String>(WLD.B(850), before + WLD.B(1303) + current + WLD.B(1303) + after);
        }

        /// <summary>
        /// Adds a rotation to the transform of the element; the center is used only when both
        /// coordinates are given.
        /// </summary>
        public void RD(double angle, Nullable<double> centerX, Nullable<double> centerY)
        {
            String current = ND<String>(WLD.B(850));
            current = String.IsNullOrEmpty(current) ? String.Empty : current + WLD.B(1303);
            if (centerX.HasValue && centerY.HasValue)
                OD<String>(WLD.B(850), current + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(924), WLD.B(957), angle, centerX.Value, centerY.Value));
            else
                OD<String>(WLD.B(850), current + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), WLD.B(957), angle));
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
