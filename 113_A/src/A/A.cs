/*
 * Binds spreadsheet text and drawable objects to XML elements, and keeps their properties in those
 * elements' attributes. MPC gathers the plain text and formatted runs of an Open XML shared-string
 * item, and G turns them into OZC elements added to a GWC container. OPC is an abstract
 * DependencyObject tied to one JSD element through CQ, so code can move between the XML node and
 * the object in both directions. Its numeric, string, colour, point and transform properties go
 * through GF and HF, so the XML attributes are the real storage. PPC adds bit flags and builds a
 * style string from the font values its Style resolves.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace A
{
    /// <summary>
    /// Holds the content of one shared-string item: either a single plain text value or a list of
    /// formatted runs, which G turns into container elements.
    /// </summary>
    class MPC
    {
        /// <summary>
        /// Run children of the item, kept in the order they appear.
        /// </summary>
        System.Collections.Generic.List<DocumentFormat.OpenXml.Spreadsheet.Run> runs;
        /// <summary>
        /// Value of the item's Text child. F overwrites it for each Text child, so with several
        /// Text children only the last one is kept.
        /// </summary>
        String text;

        internal MPC() { runs = new System.Collections.Generic.List<DocumentFormat.OpenXml.Spreadsheet.Run>(); }

        internal System.Collections.Generic.List<DocumentFormat.OpenXml.Spreadsheet.Run> C
        {
            get { return runs; }
        }

        /// <summary>
        /// True only when there are no runs and the text is non-empty. An item with both runs and
        /// text goes down the run path in G, and its plain text is then ignored.
        /// </summary>
        internal bool D
        {
            get { return ((runs.Count == 0) && (!String.IsNullOrEmpty(text))); }
        }

        internal String E
        {
            get { return text; }
        }

        /// <summary>
        /// Looks only at the direct children of the item; any child that is neither Text nor Run is
        /// skipped. An empty item gives an MPC with no runs and null text, for which D is false.
        /// </summary>
        static internal MPC F(DocumentFormat.OpenXml.Spreadsheet.SharedStringItem item, ExcelCore document)
        {
            MPC result = new MPC();

            foreach (DocumentFormat.OpenXml.OpenXmlElement element in item.Elements())
            {
                DocumentFormat.OpenXml.Spreadsheet.Text textElement = element as DocumentFormat.OpenXml.Spreadsheet.Text;
                if (textElement != null)
                {
                    result.text = textElement.Text;
                }

                DocumentFormat.OpenXml.Spreadsheet.Run run = element as DocumentFormat.OpenXml.Spreadsheet.Run;
                if (run != null)
                    result.C.Add(run);
            }

            return result;
        }

        /// <summary>
        /// Nothing is added to the container when document is null, even for plain text that would
        /// not need it.
        /// </summary>
        internal void G(GWC container, ExcelCore document)
        {
            if (document == null)
                return;

            if (D)
            {
                if (E != null)
                {
                    OZC element = OZC.AG(container, E, container.Style);
                    container.QG(element);
                }
            }
            else
            {
                foreach (DocumentFormat.OpenXml.Spreadsheet.Run run in C)
                {
                    // Each run starts from the container's style and gets its own style from
                    // OZC.LI only when it has RunProperties, so runs without properties inherit
                    // the container style.
                    LPC style = container.Style;
                    if (run.RunProperties != null)
                        style = OZC.LI(run, document);

                    // A run with no Text element, or with null text, adds no element but still
                    // costs a style lookup.
                    if ((run.Text != null) && (run.Text.Text != null))
                    {
                        OZC element = OZC.AG(container, run.Text.Text, style);
                        container.QG(element);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Abstract base for drawable objects backed by one JSD element, with a bounding box, a style,
    /// links to neighbouring objects and attribute-backed properties.
    /// </summary>
    abstract class OPC : DependencyObject
    {
        System.Windows.Media.Brush fillBrush;
        /// <summary>
        /// XML element whose attributes hold this object's properties. When it is null, GF returns
        /// default values and HF writes nothing.
        /// </summary>
        JSD bindingElement;
        OTD boundingBox;
        LPC style;
        /// <summary>
        /// Neighbour links in a chain of OPC objects. The constructor clears them, and only outside
        /// callers set them.
        /// </summary>
        OPC previous;
        OPC next;
        object tag;

        public abstract OPC XD(OIE context);

        /// <summary>
        /// Registers itself as the element's CQ, which is how EF and WE find the OPC that belongs
        /// to an XML node. The bounding box always starts as a zero OTD owned by this object.
        /// </summary>
        public OPC(JSD element)
        {
            BindingElement = element;
            if (BindingElement != null)
                BindingElement.CQ = this;

            BoundingBox = new OTD(0, 0, 0, 0);
            Style = null;
            Previous = Next = null;

            Tag = null;
        }

        /// <summary>
        /// Language dependency property of type XmlLanguage, with a default built by XAD.F. YD
        /// reads it from the Style and writes its IETF tag as an attribute.
        /// </summary>
        public static readonly DependencyProperty A = DependencyProperty.Register(WLD.B(1306), typeof(System.Windows.Markup.XmlLanguage), typeof(OPC), new System.Windows.PropertyMetadata((System.Windows.Markup.XmlLanguage)XAD.F(WLD.B(1323))));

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

        public virtual LPC Style
        {
            get { return style; }
            set { style = value; }
        }

        public OPC Previous
        {
            get { return previous; }
            set { previous = value; }
        }

        public OPC Next
        {
            get { return next; }
            set { next = value; }
        }

        /// <summary>
        /// Walks up from the bound element through ParentNode and returns the first CQ that is a
        /// DSC, starting with the element itself. It returns null if the walk reaches a node that
        /// is not a JSD, or the top of the tree.
        /// </summary>
        public DSC WE
        {
            get
            {
                // The delegate is first declared as null so that the anonymous method can call
                // itself recursively through the variable.
                Func<JSD, DSC> findOwner = null;
                findOwner = delegate(JSD element)
                {
                    if (element == null)
                        return null;

                    DSC owner = element.CQ as DSC;
                    if (owner != null)
                        return owner;

                    return findOwner(element.ParentNode as JSD);
                };

                return findOwner(BindingElement);
            }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Defaults to the bounding box; subclasses may report a different one.
        /// </summary>
        public virtual OTD UD
        {
            get { return BoundingBox; }
        }

        /// <summary>
        /// Stored as an attribute. Because GF converts -1 for value types, reading a missing
        /// attribute gives -1, not 0.
        /// </summary>
        public virtual double VD
        {
            get { return GF<double>(WLD.B(674)); }
            set { HF<double>(WLD.B(674), value); }
        }

        public virtual double WD
        {
            get { return GF<double>(WLD.B(677)); }
            set { HF<double>(WLD.B(677), value); }
        }

        public String XE
        {
            get { return GF<String>(WLD.B(680)); }
            set { HF<String>(WLD.B(680), value); }
        }

        /// <summary>
        /// Local name of the bound element, or an empty string when there is no element.
        /// </summary>
        public String YE
        {
            get
            {
                if (BindingElement == null)
                    return String.Empty;

                return BindingElement.LocalName;
            }
        }

        public double ZE
        {
            get { return GF<double>(WLD.B(685)); }
            set { HF<double>(WLD.B(685), value); }
        }

		#region COLORS

        /// <summary>
        /// A missing or empty attribute, or one equal to the WLD.B(723) marker (ignoring case),
        /// gives a null colour; any other value is parsed by XAD.M.
        /// </summary>
        public Nullable<Color> AF
        {
            get
            {
                String text = GF<String>(WLD.B(710));
                if (String.IsNullOrEmpty(text) || (String.Compare(text, WLD.B(723), StringComparison.OrdinalIgnoreCase) == 0))
                    return new Nullable<Color>();

                return XAD.M(text);
            }

            set
            {
                // Clearing writes the marker string instead of removing the attribute. The alpha
                // attribute is written only when a colour is given, as A/255; for example A=128
                // gives about 0.50196.
                HF(WLD.B(710), value.HasValue ? XAD.N(value.Value, false) : WLD.B(723));

                // alpha value

                if (value.HasValue)
                    HF<String>(WLD.B(732), (value.Value.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

		#endregion

		#region POINTS

        public double[] BF
        {
            get
            {
                String text = GF<String>(WLD.B(761));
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
                // A null or empty array removes the attribute, because HF removes on a null
                // reference value.
                if ((value == null) || (value.Length == 0))
                {
                    HF<String>(WLD.B(761), (String)null);
                }
                else
                {
                    String text = String.Empty;
                    // Appends each value and puts WLD.B(794) only between values: the loop breaks
                    // after the last one, so {1, 2.5} gives "1", the separator, then "2.5", with
                    // nothing trailing.
                    for (int i = 0; ; i++)
                    {
                        text += Convert.ToString(value[i], System.Globalization.CultureInfo.InvariantCulture);
                        if (i >= (value.Length - 1))
                            break;

                        text += WLD.B(794);
                    }

                    HF<String>(WLD.B(761), text);
                }
            }
        }

		#endregion

        /// <summary>
        /// Same pattern as AF, but on the attributes WLD.B(799) and WLD.B(808), which are also the
        /// ones DF writes.
        /// </summary>
        public Nullable<Color> CF
        {
            get
            {
                String text = GF<String>(WLD.B(799));
                if (String.IsNullOrEmpty(text) || (String.Compare(text, WLD.B(723), StringComparison.OrdinalIgnoreCase) == 0))
                    return new Nullable<Color>();

                return XAD.M(text);
            }

            set
            {
                HF(WLD.B(799), value.HasValue ? XAD.N(value.Value, false) : WLD.B(723));

                // alpha value

                if (value.HasValue)
                    HF<String>(WLD.B(808), (value.Value.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The getter returns the cached brush and does not rebuild it from the attributes. The
        /// setter writes the colour attributes and updates the cache.
        /// </summary>
        public System.Windows.Media.Brush DF
        {
            get { return fillBrush; }
            set
            {
                // A null brush writes the marker into the colour attribute and drops the cached
                // brush.
                if (value == null)
                {
                    HF<String>(WLD.B(799), WLD.B(723));
                    fillBrush = null;
                }
                else
                {
                    System.Windows.Media.SolidColorBrush solid = value as System.Windows.Media.SolidColorBrush;
                    if (solid != null)
                    {
                        // color

                        HF<String>(WLD.B(799), XAD.N(solid.Color, false));

                        // alpha value

                        HF<String>(WLD.B(808), (solid.Color.A / 255.0).ToString(System.Globalization.CultureInfo.InvariantCulture));

                        fillBrush = value;
                    }
                    else if (value is System.Windows.Media.GradientBrush)
                    {
                        // Linear gradients are built from the bound element's SP, so a linear
                        // brush needs a non-null BindingElement. Brush types that are neither
                        // solid nor gradient change nothing.
                        FSC gradient = null;

                        if (value is System.Windows.Media.LinearGradientBrush)
                            gradient = UYC.AG(BindingElement.SP, value as System.Windows.Media.LinearGradientBrush);
                        else if (value is System.Windows.Media.RadialGradientBrush)
		                    gradient = ISC.AG(this, value as System.Windows.Media.RadialGradientBrush);

        		        // The cache is updated only if a gradient was built and WE finds a DSC
        		        // owner. Otherwise fillBrush keeps its old value and no gradient is
        		        // attached.
        		        if (gradient != null)
                        {
                            DSC owner = WE;
                            if (owner != null)
                            {
                                gradient.PE(owner, this);
			                    fillBrush = value;
                            }
                        }
                    }
                }
            }
        }

		////////////////////////////////////////////////////////////////////////////////
		//
        //	ELEMENTS
		//
		////////////////////////////////////////////////////////////////////////////////

        static public T EF<T>(JSD parent, String attributeName, String attributeValue) where T : OPC
        {
            // Searches only the direct children of parent for an OPC of type T whose bound element
            // has the named attribute with exactly the given value, compared as ordinal strings.
            // It returns the first match, or null.
            foreach (System.Xml.XmlNode node in parent.ChildNodes)
            {
                JSD child = node as JSD;
                if (child != null)
                {
                    T element = child.CQ as T;
                    if ((element != null) && (element.BindingElement != null))
                    {
                        System.Xml.XmlAttribute attribute = element.BindingElement.Attributes.GetNamedItem(attributeName) as System.Xml.XmlAttribute;
                        if ((attribute != null) && (attribute.Value == attributeValue))
                            return element;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first AlternateContentFallback child and skips any other children; returns
        /// null if there is none.
        /// </summary>
        static public DocumentFormat.OpenXml.OpenXmlCompositeElement FF(DocumentFormat.OpenXml.AlternateContent content)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement element in content.Elements())
            {
                DocumentFormat.OpenXml.AlternateContentFallback fallback = element as DocumentFormat.OpenXml.AlternateContentFallback;
                if (fallback != null)
                    return fallback;
            }

            return null;
        }

		////////////////////////////////////////////////////////////////////////////////
		//
        //	UPDATE
		//
		////////////////////////////////////////////////////////////////////////////////

        public virtual void YD()
        {
            // Without a style there is nothing to resolve, so no attribute changes.
            if (Style == null)
                return;

            // language

            XFD setter = Style.U<OPC>(OPC.A);
            if (setter != null)
            {
                XmlLanguage language = setter.Value as XmlLanguage;
                HF<String>(WLD.B(833), language.IetfLanguageTag);
            }
        }

        /// <summary>
        /// Empty hook for subclasses to override.
        /// </summary>
        public virtual void ZD() { }

        /// <summary>
        /// Empty hook that takes two XML nodes; subclasses may override it.
        /// </summary>
        public virtual void AE(System.Xml.XmlNode first, System.Xml.XmlNode second) { }

        /// <summary>
        /// Moves only the in-memory box; the VD and WD attributes are not updated. For example,
        /// F=10 and dx=5 give F=15.
        /// </summary>
        public virtual void BE(double dx, double dy)
        {
            BoundingBox.F += dx;
            BoundingBox.G += dy;
        }

        /// <summary>
        /// Sets both the box and the VD/WD attributes to x and y. Size, baseline, direction and
        /// document are not used at this level.
        /// </summary>
        public virtual void CE(double x, double y, double width, double height, double baseline, System.Windows.FlowDirection flowDirection, ExcelCore document)
        {
            VD = BoundingBox.F = x;
            WD = BoundingBox.G = y;
        }

        /// <summary>
        /// Empty hook for subclasses to override.
        /// </summary>
        public virtual void DE(OTD bounds) { }

        /// <summary>
        /// When the attribute is missing, a value type T gets -1 converted to T (for example -1.0
        /// for double) and a reference type gets null. When it is present, its text is converted
        /// with the invariant culture, which throws if it does not parse.
        /// </summary>
        public T GF<T>(String name)
        {
            if (BindingElement == null)
                return default(T);

            System.Xml.XmlAttribute attribute = BindingElement.Attributes.GetNamedItem(name) as System.Xml.XmlAttribute;
            if (attribute == null)
                return (T)(typeof(T).IsValueType ? Convert.ChangeType(-1d, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : null);

            return (T)Convert.ChangeType(attribute.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void HF<T>(String name, T value)
        {
            // Writes with no namespace.
            HF<T>(name, null, value);
        }

        public void HF<T>(String name, String namespaceUri, T value)
        {
            if (BindingElement == null)
                return;

            // Only a null reference value removes the attribute; value types are always written.
            bool remove = ((!typeof(T).IsValueType) && (value == null));

            System.Xml.XmlAttribute attribute = BindingElement.Attributes.GetNamedItem(name) as System.Xml.XmlAttribute;
            if (attribute == null)
            {
                if (remove)
                    return;

                // Creates the attribute through the element's SP document, in namespaceUri when
                // one is given.
                attribute = String.IsNullOrEmpty(namespaceUri) ? BindingElement.SP.CreateAttribute(name) : BindingElement.SP.CreateAttribute(name, namespaceUri);
                attribute.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                BindingElement.Attributes.Append(attribute);
            }
            else
            {
                if (remove)
                {
                    BindingElement.Attributes.Remove(attribute);
                }
                else
                    attribute.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
       }

        /// <summary>
        /// Copies the four box values into this object's own OTD, so the two boxes stay separate.
        /// Style and tag are shared by reference. Neighbour links and the bound element are not
        /// copied.
        /// </summary>
        public void IF(OPC source)
        {
            BoundingBox.F = source.BoundingBox.F;
            BoundingBox.G = source.BoundingBox.G;
            BoundingBox.H = source.BoundingBox.H;
            BoundingBox.I = source.BoundingBox.I;

            Style = source.Style;
            Tag = source.Tag;

            JF(source);
        }

        public void JF(OPC source)
        {
            // Copies each source attribute with its name and namespace; attributes only this
            // element has are kept. A source without a bound element makes the loop throw.
            foreach (System.Xml.XmlAttribute attribute in source.BindingElement.Attributes)
                HF<String>(attribute.Name, attribute.NamespaceURI, attribute.Value);
        }

		////////////////////////////////////////////////////////////////////////////////
		//
		//	TRANSFORMS
		//
		////////////////////////////////////////////////////////////////////////////////

        public void KF(double x, double y)
        {
            // Appends an entry to the transform attribute WLD.B(850) after whatever SF returns, so
            // entries appear in the order of the calls.
            HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(869), WLD.B(894), x, y));
        }

        public void LF(double x, double y)
        {
            HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(869), WLD.B(913), x, y));
        }

        public void MF(double angle, Nullable<double> centerX, Nullable<double> centerY)
        {
            // The centre form is used only when both centre values are given; with just one of
            // them, the centre is ignored.
            if (centerX.HasValue && centerY.HasValue)
                HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(924), WLD.B(957), angle, centerX.Value, centerY.Value));
            else
                HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), WLD.B(957), angle));
        }

        public void NF(bool isVertical, double centerX, double centerY, bool useMatrix)
        {
            String transform;

            // The matrix form passes twice the centre coordinate on the flipped axis, for example
            // centerY=50 gives 100. The other form passes the centre, then its negation, for
            // example (10, 20) then (-10, -20).
            if (isVertical)
            {
                if (useMatrix)
                    transform = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(987), WLD.B(1026), (2 * centerY));
                else
                    transform = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1039), WLD.B(894), centerX, centerY, WLD.B(913), WLD.B(894), -centerX, -centerY);
            }
            else
            {
                if (useMatrix)
                    transform = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1112), WLD.B(1026), (2 * centerX));
                else
                    transform = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1151), WLD.B(894), centerX, centerY, WLD.B(913), WLD.B(894), -centerX, -centerY);
            }

            HF<String>(WLD.B(850), SF() + transform);
        }

        public void OF(double angleX, double angleY)
        {
            // A zero angle adds no entry. When both angles are non-zero, two entries are appended,
            // X first.
            if (angleX != 0)
                HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), WLD.B(1224), angleX));

            if (angleY != 0)
            {
                HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), WLD.B(1235), angleY));
            }
        }

        public void PF(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            HF<String>(WLD.B(850), SF() + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1246), WLD.B(1026), m11, m12, m21, m22, offsetX, offsetY));
        }

        public void QF()
        {
            // Removes the transform attribute, because HF removes on a null string.
            HF<String>(WLD.B(850), (String)null);
        }

        public void RF(double dx, double dy)
        {
            // Zero offsets, or no transforms from TDD.GetTransforms, leave the attribute
            // unchanged.
            if (dx == 0 && dy == 0)
                return;

            System.Collections.Generic.List<TDD> transforms = TDD.GetTransforms(this);
            if (transforms == null || transforms.Count == 0)
                return;

            // The attribute is cleared before each transform is shifted by S and written back by
            // Q, in list order.
            QF();
            foreach (TDD transform in transforms)
            {
                transform.S(dx, dy);
                transform.Q(this);
            }
        }

        /// <summary>
        /// Returns the current transform text followed by the WLD.B(1303) separator, or an empty
        /// string when there is none, so appended entries stay separated.
        /// </summary>
        private String SF()
        {
            String current = GF<String>(WLD.B(850));
            return String.IsNullOrEmpty(current) ? String.Empty : current + WLD.B(1303);
        }
    }

    /// <summary>
    /// Text variant of OPC: adds text flags, font and foreground dependency properties, and
    /// building a style string.
    /// </summary>
    abstract class PPC : OPC
    {
        /// <summary>
        /// Bit flags tested by TF and changed by UF; new elements start at TextElementFlags.A.
        /// </summary>
        TextElementFlags textFlags;

        /// <summary>
        /// New text elements start with the TextElementFlags.A flag value.
        /// </summary>
        public PPC(JSD element) : base(element) { TextFlags = TextElementFlags.A; }

		////////////////////////////////////////////////////////////////////////////////
		//
		//	DEPENDENCIES
		//
		////////////////////////////////////////////////////////////////////////////////

        public static readonly DependencyProperty I = DependencyProperty.Register(WLD.B(1456), typeof(System.Windows.Media.Brush), typeof(PPC), new PropertyMetadata((System.Windows.Media.Brush)null));
        public static readonly DependencyProperty J = DependencyProperty.Register(WLD.B(1477), typeof(System.Windows.Media.FontFamily), typeof(PPC), new PropertyMetadata(new System.Windows.Media.FontFamily(WLD.B(1498))));
        /// <summary>
        /// Default font size is 11 times XAD.B.
        /// </summary>
        public static readonly DependencyProperty K = DependencyProperty.Register(WLD.B(1513), typeof(double), typeof(PPC), new PropertyMetadata(11 * XAD.B));
        public static readonly DependencyProperty L = DependencyProperty.Register(WLD.B(1530), typeof(System.Windows.FontStretch), typeof(PPC), new PropertyMetadata(System.Windows.FontStretches.Normal));
        public static readonly DependencyProperty M = DependencyProperty.Register(WLD.B(1553), typeof(System.Windows.FontStyle), typeof(PPC), new PropertyMetadata(System.Windows.FontStyles.Normal));
        public static readonly DependencyProperty N = DependencyProperty.Register(WLD.B(1572), typeof(System.Windows.FontWeight), typeof(PPC), new PropertyMetadata(System.Windows.FontWeights.Normal));
        public static readonly DependencyProperty O = DependencyProperty.Register(WLD.B(1593), typeof(System.Windows.Media.Brush), typeof(PPC), new PropertyMetadata(System.Windows.Media.Brushes.Black));
        public static readonly DependencyProperty P = DependencyProperty.Register(WLD.B(1614), typeof(System.Windows.Media.TextEffectCollection), typeof(PPC), new PropertyMetadata((System.Windows.Media.TextEffectCollection)null));

        ////////////////////////////////////////////////////////////////////////////////
        //
        //	PROPERTIES
        //
        ////////////////////////////////////////////////////////////////////////////////

        public TextElementFlags TextFlags
        {
            get { return textFlags; }
            set { textFlags = value; }
        }

        public virtual double EE
        {
            get { return (BoundingBox.G + BoundingBox.I); }
        }

        /// <summary>
        /// Needs a non-null Style. Each Style.V call may fill its local through ref, and hasStyle
        /// becomes true if any call returns true. Entries are written as key:value pairs joined by
        /// ';'.
        /// </summary>
        public virtual String FE()
        {
            bool hasStyle = false;

            System.Windows.Media.FontFamily fontFamily = null;
            if (Style.V<System.Windows.Media.FontFamily>(PPC.J, ref fontFamily))
                hasStyle = true;

            // NegativeInfinity marks the size as unset, so a size is written only when V supplies
            // one.
            double fontSize = double.NegativeInfinity;
            if (Style.V<double>(PPC.K, ref fontSize))
                hasStyle = true;

            System.Windows.FontStretch fontStretch = System.Windows.FontStretches.Normal;
            if (Style.V<System.Windows.FontStretch>(PPC.L, ref fontStretch))
                hasStyle = true;

            System.Windows.FontStyle fontStyle = System.Windows.FontStyles.Normal;
            if (Style.V<System.Windows.FontStyle>(PPC.M, ref fontStyle))
                hasStyle = true;

            System.Windows.FontWeight fontWeight = System.Windows.FontWeights.Normal;
            if (Style.V<System.Windows.FontWeight>(PPC.N, ref fontWeight))
                hasStyle = true;

            System.Windows.Media.Brush foreground = null;
            if (Style.V<System.Windows.Media.Brush>(PPC.O, ref foreground))
                hasStyle = true;

            System.Windows.Media.TextEffectCollection textEffects = null;
            if (Style.V<System.Windows.Media.TextEffectCollection>(PPC.P, ref textEffects))
                hasStyle = true;

            String result = String.Empty;

            if (hasStyle)
            {
                String part = String.Empty;

                // The family comes first and adds no ';' because result is still empty; a family
                // whose XAD.N text is empty is skipped.
                if (fontFamily != null)
                {
                    part = XAD.N(fontFamily);
                    if (part.Length > 0)
                        result += WLD.B(1334) + ':' + part;
                }

                if (fontSize != double.NegativeInfinity)
                {
                    // The size is rounded to six decimals before formatting, for example
                    // 14.6666666667 becomes 14.666667.
                    part = WLD.B(1357) + ':' + String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1376), Math.Round(fontSize, 6));
                    if (result.Length > 0)
                        result += ';';

                    result += part;
                }

                // Stretch, style and weight are written only when they differ from Normal.
                if (fontStretch != System.Windows.FontStretches.Normal)
                {
                    part = WLD.B(1387) + ':' + XAD.N(fontStretch);
                    if (result.Length > 0)
                        result += ';';

                    result += part;
                }

                if (fontStyle != System.Windows.FontStyles.Normal)
                {
                    part = WLD.B(1412) + ':' + XAD.N(fontStyle);
                    if (result.Length > 0)
                        result += ';';

                    result += part;
                }

                if (fontWeight != System.Windows.FontWeights.Normal)
                {
                    part = WLD.B(1433) + ':' + XAD.N(fontWeight);
                    if (result.Length > 0)
                        result += ';';

                    result += part;
                }

                if (foreground != null)
                {
                    if (foreground is System.Windows.Media.SolidColorBrush)
                    {
                        System.Windows.Media.SolidColorBrush solid = foreground as System.Windows.Media.SolidColorBrush;

                        // A solid foreground uses the same key, WLD.B(799), that CF and DF use as
                        // an attribute name.
                        part = WLD.B(799) + ':' + XAD.N(solid.Color, false);
                        if (result.Length > 0)
                            result += ';';

                        result += part;
                    }
                    else if (foreground is System.Windows.Media.GradientBrush)
                    {
                        FSC gradient = null;

                        if (foreground is System.Windows.Media.LinearGradientBrush)
                            gradient = UYC.AG(BindingElement.SP, foreground as System.Windows.Media.LinearGradientBrush);
                        else if (foreground is System.Windows.Media.RadialGradientBrush)
		                    gradient = ISC.AG(this, foreground as System.Windows.Media.RadialGradientBrush);

                        // A gradient foreground is written only if it was built and WE finds a DSC
                        // owner; the value is gradient.RG after PE runs.
                        if (gradient != null)
                        {
                            DSC owner = WE;
                            if (owner != null)
                            {
                                gradient.PE(owner, this);

                                part = WLD.B(799) + ':' + gradient.RG;
                                if (result.Length > 0)
                                    result += ';';

                                result += part;
                            }
                        }
                    }
                }
            }

            return result;
        }

        public bool TF(TextElementFlags flag)
        {
            // True if any bit of flag is set, so a combined flag matches when just one of its bits
            // is on.
            return ((TextFlags & flag) != 0);
        }

        public void UF(TextElementFlags flag, bool enabled)
        {
            // Sets or clears only the bits in flag and leaves the other bits unchanged.
            if (enabled)
                TextFlags |= flag;
            else
                TextFlags &= ~flag;
        }
    }
}
