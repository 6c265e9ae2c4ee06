using System;
using System.Collections.Generic;
using System.Xml;

namespace A
{
  /// <summary>
  /// Base for drawing elements that wrap an XML element. Geometry lives in BoundingBox, while most
  /// visual properties are stored as attributes on the binding element, so they are lost when no
  /// element is bound.
  /// </summary>
  internal abstract class CQC : System.Windows.DependencyObject
  {
    public static readonly System.Windows.DependencyProperty LanguageProperty;
    private JSD bindingElement;
    private RZC boundingBox;
    private DGD style;
    private CQC previous;
    private CQC next;
    private object tag;

    public abstract CQC GE(OIE document);

    static CQC()
    {
      // Language is a dependency property so styles can supply it; its default comes from a fixed
      // tag value.
      CQC.LanguageProperty = System.Windows.DependencyProperty.Register(WLD.B(1306), typeof(System.Windows.Markup.XmlLanguage), typeof(CQC), new System.Windows.PropertyMetadata((object) JDD.D(WLD.B(1323))));
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "By design overriden method cannot be called in the constructor.")]
    public CQC(JSD element)
    {
      this.BindingElement = element;
      // The XML element keeps a back-reference to this wrapper, which Container and FindChild rely
      // on to get from XML nodes back to elements.
      if ((object) this.BindingElement != null)
        this.BindingElement.CQ = (object) this;
      this.BoundingBox = new RZC(0.0, 0.0, 0.0, 0.0);
      this.Style = (DGD) null;
      this.Previous = this.Next = (CQC) null;
      this.Tag = (object) null;
    }

    public virtual JSD BindingElement
    {
      get
      {
        return this.bindingElement;
      }
      private set
      {
        this.bindingElement = value;
      }
    }

    public RZC BoundingBox
    {
      get
      {
        return this.boundingBox;
      }
      private set
      {
        this.boundingBox = value;
      }
    }

    public virtual DGD Style
    {
      get
      {
        return this.style;
      }
      set
      {
        this.style = value;
      }
    }

    public CQC Previous
    {
      get
      {
        return this.previous;
      }
      set
      {
        this.previous = value;
      }
    }

    public CQC Next
    {
      get
      {
        return this.next;
      }
      set
      {
        this.next = value;
      }
    }

    public LXC Container
    {
      get
      {
        // Walks up the XML ancestors until one whose back-reference is a container; returns null
        // if the root is reached first or nothing is bound.
        Func<JSD, LXC> findContainer = null;
        findContainer = (JSD element) =>
        {
          if (element == null)
            return (LXC) null;
          LXC container = element.CQ as LXC;
          if (container != null)
            return container;
          return findContainer(element.ParentNode as JSD);
        };
        return findContainer(this.BindingElement);
      }
    }

    public object Tag
    {
      get
      {
        return this.tag;
      }
      set
      {
        this.tag = value;
      }
    }

    public virtual RZC CE
    {
      get
      {
        return this.BoundingBox;
      }
    }

    public virtual RZC DE
    {
      get
      {
        return this.BoundingBox;
      }
    }

    public virtual double EE
    {
      get
      {
        return this.AG<double>(WLD.B(674));
      }
      set
      {
        this.BG<double>(WLD.B(674), value);
      }
    }

    public virtual double FE
    {
      get
      {
        return this.AG<double>(WLD.B(677));
      }
      set
      {
        this.BG<double>(WLD.B(677), value);
      }
    }

    public string OF
    {
      get
      {
        return this.AG<string>(WLD.B(680));
      }
      set
      {
        this.BG<string>(WLD.B(680), value);
      }
    }

    public string PF
    {
      get
      {
        if (this.BindingElement == null)
          return string.Empty;
        return this.BindingElement.LocalName;
      }
    }

    public double QF
    {
      get
      {
        return this.AG<double>(WLD.B(685));
      }
      set
      {
        this.BG<double>(WLD.B(685), value);
      }
    }

    public System.Nullable<System.Windows.Media.Color> RF
    {
      get
      {
        string value = this.AG<string>(WLD.B(710));
        // An empty value or the keyword used for "no color" both read back as null.
        if (string.IsNullOrEmpty(value) || 0 == string.Compare(value, WLD.B(723), System.StringComparison.OrdinalIgnoreCase))
          return new System.Nullable<System.Windows.Media.Color>();
        return new System.Nullable<System.Windows.Media.Color>(JDD.I(value));
      }
      set
      {
        // Setting null writes that keyword rather than removing the attribute. Opacity is written
        // only for partial alpha: 0 and 255 leave any earlier opacity untouched. Alpha 128 gives
        // 128/255 ≈ 0.502.
        this.BG<string>(WLD.B(710), value.HasValue ? JDD.J(value.Value, false) : WLD.B(723));
        if (value.HasValue && value.Value.A > 0 && value.Value.A < byte.MaxValue)
          this.BG<string>(WLD.B(732), ((double) value.Value.A / 255.0).ToString((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture));
      }
    }

    public double SF
    {
      get
      {
        return this.AG<double>(WLD.B(732));
      }
      set
      {
        this.BG<double>(WLD.B(732), value);
      }
    }

    public double[] TF
    {
      get
      {
        string value = this.AG<string>(WLD.B(761));
        if (string.IsNullOrEmpty(value))
          return (double[]) null;
        // Values are comma-separated and parsed with invariant culture, so "4, 2" reads as [4, 2];
        // empty entries are dropped, but a non-numeric entry throws.
        string[] parts = value.Split(new char[1]
        {
          ','
        }, System.StringSplitOptions.RemoveEmptyEntries);
        double[] dashes = new double[parts.Length];
        for (int index = 0; index < parts.Length; ++index)
          dashes[index] = System.Convert.ToDouble(parts[index].Trim(), (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
        return dashes;
      }
      set
      {
        // A null or empty array removes the attribute, so it reads back as null.
        if (value == null || value.Length == 0)
        {
          this.BG<string>(WLD.B(761), (string) null);
        }
        else
        {
          string dashes = string.Empty;
          for (int index = 0; index < value.Length; ++index)
          {
            dashes += System.Convert.ToString((object) value[index], (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
            if (index < value.Length - 1)
              dashes += WLD.B(794);
          }
          this.BG<string>(WLD.B(761), dashes);
        }
      }
    }

    public System.Nullable<System.Windows.Media.Color> UF
    {
      get
      {
        string value = this.AG<string>(WLD.B(799));
        if (string.IsNullOrEmpty(value) || 0 == string.Compare(value, WLD.B(723), System.StringComparison.OrdinalIgnoreCase))
          return new System.Nullable<System.Windows.Media.Color>();
        return new System.Nullable<System.Windows.Media.Color>(JDD.I(value));
      }
      set
      {
        this.BG<string>(WLD.B(799), value.HasValue ? JDD.J(value.Value, false) : WLD.B(723));
        // Same partial-alpha rule as the stroke color, but the opacity is stored as a double
        // instead of a preformatted string.
        if (value.HasValue && value.Value.A > 0 && value.Value.A < byte.MaxValue)
          this.BG<double>(WLD.B(808), (double) value.Value.A / 255.0);
      }
    }

    public double VF
    {
      get
      {
        return this.AG<double>(WLD.B(808));
      }
      set
      {
        this.BG<double>(WLD.B(808), value);
      }
    }

    public System.Nullable<System.Windows.Media.FillRule> WF
    {
      get
      {
        // Unrecognised text reads as null, just as a missing value does.
        string value = this.AG<string>(WLD.B(2074));
        if (string.IsNullOrEmpty(value))
          return new System.Nullable<System.Windows.Media.FillRule>();
        if (0 == string.Compare(value, WLD.B(2093), System.StringComparison.OrdinalIgnoreCase))
          return new System.Nullable<System.Windows.Media.FillRule>(System.Windows.Media.FillRule.EvenOdd);
        if (0 == string.Compare(value, WLD.B(2108), System.StringComparison.OrdinalIgnoreCase))
          return new System.Nullable<System.Windows.Media.FillRule>(System.Windows.Media.FillRule.Nonzero);
        return new System.Nullable<System.Windows.Media.FillRule>();
      }
      set
      {
        if (!value.HasValue)
        {
          this.BG<string>(WLD.B(2074), (string) null);
          return;
        }
        // Enum values outside the two handled cases leave the attribute as it was.
        switch (value.Value)
        {
          case System.Windows.Media.FillRule.EvenOdd:
            this.BG<string>(WLD.B(2074), WLD.B(2093));
            break;
          case System.Windows.Media.FillRule.Nonzero:
            this.BG<string>(WLD.B(2074), WLD.B(2108));
            break;
        }
      }
    }

    public double XF
    {
      get
      {
        return this.AG<double>(WLD.B(2123));
      }
      set
      {
        this.BG<double>(WLD.B(2123), value);
      }
    }

    /// <summary>
    /// Returns the first direct child whose wrapper is of type T and whose named attribute matches
    /// exactly; it does not search deeper than direct children.
    /// </summary>
    public static T YF<T>(JSD parent, string attributeName, string attributeValue) where T : CQC
    {
      foreach (System.Xml.XmlNode node in parent.ChildNodes)
      {
        JSD childElement = node as JSD;
        if (childElement != null)
        {
          T child = childElement.CQ as T;
          if ((object) child != null && child.BindingElement != null)
          {
            XmlAttribute attribute = child.BindingElement.Attributes.GetNamedItem(attributeName) as XmlAttribute;
            if (attribute != null && attribute.Value == attributeValue)
              return child;
          }
        }
      }
      return default (T);
    }

    public static DocumentFormat.OpenXml.OpenXmlCompositeElement ZF(DocumentFormat.OpenXml.AlternateContent alternateContent)
    {
      foreach (DocumentFormat.OpenXml.OpenXmlElement element in alternateContent.Elements())
      {
        DocumentFormat.OpenXml.AlternateContentFallback fallback = element as DocumentFormat.OpenXml.AlternateContentFallback;
        if (fallback != null)
          return (DocumentFormat.OpenXml.OpenXmlCompositeElement) fallback;
      }
      return (DocumentFormat.OpenXml.OpenXmlCompositeElement) null;
    }

    public virtual void HE()
    {
      if (this.Style == null)
        return;
      // A language setter's value is assumed to be an XmlLanguage; any other value type would
      // cause a null dereference here.
      BHD setter = this.Style.X<CQC>(CQC.LanguageProperty);
      if (setter != null)
      {
        System.Windows.Markup.XmlLanguage language = setter.Value as System.Windows.Markup.XmlLanguage;
        this.BG<string>(WLD.B(833), language.IetfLanguageTag);
      }
    }

    public virtual void IE()
    {
    }

    public virtual void JE(XmlNode oldParent, XmlNode newParent)
    {
    }

    public virtual void KE()
    {
    }

    public virtual void LE(double dx, double dy)
    {
      // Only the cached box moves; the X and Y attributes are not updated here.
      this.BoundingBox.X += dx;
      this.BoundingBox.Y += dy;
    }

    public virtual void ME(double x, double y, double width, double height, double baseline, System.Windows.FlowDirection flowDirection, WordCore context)
    {
      // Arrange keeps the attributes and the box in sync; the base ignores size, baseline and flow
      // direction.
      this.EE = this.BoundingBox.X = x;
      this.FE = this.BoundingBox.Y = y;
    }

    public virtual void NE(RZC bounds)
    {
    }

    /// <summary>
    /// A missing attribute reads as -1 for value types (for example -1.0 for double) and null for
    /// reference types, so -1 means "unset" for numeric properties. With no bound element the
    /// result is default(T), i.e. 0 for double.
    /// </summary>
    public T AG<T>(string name)
    {
      if (this.BindingElement == null)
        return default (T);
      XmlAttribute attribute = this.BindingElement.Attributes.GetNamedItem(name) as XmlAttribute;
      if (attribute == null)
        return (T) (typeof (T).IsValueType ? System.Convert.ChangeType((object) -1.0, typeof (T), (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) : (object) null);
      return (T) System.Convert.ChangeType((object) attribute.Value, typeof (T), (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
    }

    public void BG<T>(string name, T value)
    {
      this.BG<T>(name, (string) null, value);
    }

    public void BG<T>(string name, string namespaceUri, T value)
    {
      if (this.BindingElement == null)
        return;
      // Only a null reference-type value removes the attribute; value types are always written.
      bool remove = !typeof (T).IsValueType && (object) value == null;
      XmlAttribute attribute = this.BindingElement.Attributes.GetNamedItem(name) as XmlAttribute;
      if (attribute == null)
      {
        if (remove)
          return;
        // The namespace is used only when the attribute is first created; an existing attribute
        // found by name keeps its namespace.
        attribute = string.IsNullOrEmpty(namespaceUri) ? this.BindingElement.SP.CreateAttribute(name) : this.BindingElement.SP.CreateAttribute(name, namespaceUri);
        attribute.Value = System.Convert.ToString((object) value, (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
        this.BindingElement.Attributes.Append(attribute);
      }
      else if (remove)
        this.BindingElement.Attributes.Remove(attribute);
      else
        attribute.Value = System.Convert.ToString((object) value, (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
    }

    public void CG(CQC source)
    {
      this.BoundingBox.X = source.BoundingBox.X;
      this.BoundingBox.Y = source.BoundingBox.Y;
      this.BoundingBox.Width = source.BoundingBox.Width;
      this.BoundingBox.Height = source.BoundingBox.Height;
      this.Style = source.Style;
      this.Tag = source.Tag;
      this.DG(source);
    }

    public void DG(CQC source)
    {
      // The source must be bound, since its attribute collection is read directly.
      foreach (XmlAttribute attribute in (XmlNamedNodeMap) source.BindingElement.Attributes)
        this.BG<string>(attribute.Name, attribute.NamespaceURI, attribute.Value);
    }

    public void EG(double dx, double dy)
    {
      // Each transform method appends to the existing transform list, separated from it, so calls
      // compose in call order, e.g. Translate then Scale yields both entries, translate first.
      this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(869), new object[3]
      {
        (object) WLD.B(894),
        (object) dx,
        (object) dy
      }));
    }

    public void FG(double sx, double sy)
    {
      this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(869), new object[3]
      {
        (object) WLD.B(913),
        (object) sx,
        (object) sy
      }));
    }

    public void GG(double angle, double? centerX, double? centerY)
    {
      if (centerX.HasValue && centerY.HasValue)
        this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(924), new object[4]
        {
          (object) WLD.B(957),
          (object) angle,
          (object) centerX.Value,
          (object) centerY.Value
        }));
      else
        this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), new object[2]
        {
          (object) WLD.B(957),
          (object) angle
        }));
    }

    public void HG(bool vertical, double x, double y, bool mirror)
    {
      // Non-mirror flips compose translate, scale and translate back around the point (x, y);
      // mirror flips use a matrix whose offset is twice the coordinate, e.g. y = 5 gives offset
      // 10.
      string transform;
      if (vertical)
        transform = mirror ? string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(987), new object[2]
        {
          (object) WLD.B(1026),
          (object) (2.0 * y)
        }) : string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(1039), new object[7]
        {
          (object) WLD.B(894),
          (object) x,
          (object) y,
          (object) WLD.B(913),
          (object) WLD.B(894),
          (object) -x,
          (object) -y
        });
      else
        transform = mirror ? string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(1112), new object[2]
        {
          (object) WLD.B(1026),
          (object) (2.0 * x)
        }) : string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(1151), new object[7]
        {
          (object) WLD.B(894),
          (object) x,
          (object) y,
          (object) WLD.B(913),
          (object) WLD.B(894),
          (object) -x,
          (object) -y
        });
      this.BG<string>(WLD.B(850), this.MG() + transform);
    }

    public void IG(double angleX, double angleY)
    {
      // A zero angle adds no entry, so Skew(0, 0) leaves the transform unchanged.
      if (angleX != 0.0)
        this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), new object[2]
        {
          (object) WLD.B(1224),
          (object) angleX
        }));
      if (angleY == 0.0)
        return;
      this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(970), new object[2]
        {
          (object) WLD.B(1235),
          (object) angleY
        }));
    }

    public void JG(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
      this.BG<string>(WLD.B(850), this.MG() + string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, WLD.B(1246), new object[7]
      {
        (object) WLD.B(1026),
        (object) m11,
        (object) m12,
        (object) m21,
        (object) m22,
        (object) offsetX,
        (object) offsetY
      }));
    }

    public void KG()
    {
      this.BG<string>(WLD.B(850), (string) null);
    }

    public void LG(double dx, double dy)
    {
      // Transforms are parsed, the attribute cleared, and each one shifted and re-applied in its
      // original order so they are appended back in the same sequence.
      if (dx == 0.0 && dy == 0.0)
        return;
      List<AAD> transforms = AAD.GetTransforms(this);
      if (transforms == null || transforms.Count == 0)
        return;
      this.KG();
      foreach (AAD transform in transforms)
      {
        transform.S(dx, dy);
        transform.Q(this);
      }
    }

    private string MG()
    {
      string transform = this.AG<string>(WLD.B(850));
      if (!string.IsNullOrEmpty(transform))
        return transform + WLD.B(1303);
      return string.Empty;
    }
  }
}
