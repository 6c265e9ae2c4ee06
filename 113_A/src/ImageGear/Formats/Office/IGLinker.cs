/*
 * Ties a layout object to an XML element in the output document: the element's attributes hold the
 * visible properties, while the bounding box, style, tag and Previous/Next links stay on the
 * object. Typed accessors go through GetAttribute and SetAttribute, which convert with the
 * invariant culture and drop an attribute when given null. The transform helpers append
 * space-separated tokens to one Transform attribute, which Mirror parses back through IGTransform,
 * inverts and rewrites. Clone is abstract, and the virtual members give derived linkers hooks for
 * attributes, movement, resizing and rendering.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Controls;
using System.Globalization;
using D = System.Drawing;
using System.Windows.Media;
using Shapes = System.Windows.Shapes;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml;

namespace ImageGear.Formats.Office
{
   abstract class IGLinker : DependencyObject
   {
      [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "By design overriden method cannot be called in the constructor.")]
      protected IGLinker(IGOMElement bindingElement)
      {
         // Registers this object as the element's Linker, which is how GetElement finds linkers
         // from child nodes; with a null element every attribute read returns a default and every
         // write is ignored.
         BindingElement = bindingElement;
         if (BindingElement != null)
            BindingElement.Linker = this;
         BoundingBox = new IGBoundingBox(0, 0, 0, 0);
         Style = null;

         Previous = Next = null;
         Tag = null;
      }

      /// <summary>
      /// ApplyAttributes writes this value's IETF tag when the style holds it.
      /// </summary>
      public static readonly DependencyProperty LangProperty = DependencyProperty.Register("Lang", typeof(XmlLanguage), typeof(IGLinker), new PropertyMetadata(IGHelperMetrics.GetLanguage("en-US")));

      public abstract IGLinker Clone(IGOMDocument document);

      /// <summary>
      /// Cache of the last brush accepted by FillBrush; the Fill setter writes only the attribute
      /// and leaves this cache unchanged.
      /// </summary>
      Brush fill = null;

      IGOMElement bindingElement;
      public virtual IGOMElement BindingElement
      {
         get
         {
            return bindingElement;
         }
         private set
         {
            bindingElement = value;
         }
      }

      IGBoundingBox boundingBox;
      public IGBoundingBox BoundingBox
      {
         get
         {
            return boundingBox;
         }
         private set
         {
            boundingBox = value;
         }
      }

      IGStyle style;
      public virtual IGStyle Style
      {
         get
         {
            return style;
         }
         set
         {
            style = value;
         }
      }

      IGLinker previous;
      public IGLinker Previous
      {
         get
         {
            return previous;
         }
         set
         {
            previous = value;
         }
      }

      IGLinker next;
      public IGLinker Next
      {
         get
         {
            return next;
         }
         set
         {
            next = value;
         }
      }

      object tag;
      public object Tag
      {
         get
         {
            return tag;
         }
         set
         {
            tag = value;
         }
      }      

      #region Properties for custom access
      public virtual IGBoundingBox VirtualBoundingBox
      {
         get
         {
            return BoundingBox;
         }
      }

      /// <summary>
      /// A missing X attribute reads as -1, the GetAttribute default for value types; Y behaves the
      /// same.
      /// </summary>
      public virtual double X
      {
         get
         {
            return GetAttribute<double>("X");
         }
         set
         {
            SetAttribute<double>("X", value);
         }
      }

      public virtual double Y
      {
         get
         {
            return GetAttribute<double>("Y");
         }
         set
         {
            SetAttribute<double>("Y", value);
         }
      }

      public string ID
      {
         get { return GetAttribute<string>("ID"); }
         set { SetAttribute<string>("ID", value); }
      }

      public double StrokeThickness
      {
         get { return GetAttribute<double>("StrokeThickness"); }
         set { SetAttribute<double>("StrokeThickness", value); }
      }

      public Color? Stroke
      {
         get
         {
            // An empty or missing value, or a case-insensitive match of IGMetrics.NoFill, reads as
            // no color.
            string s = GetAttribute<string>("Stroke");

            if (string.IsNullOrEmpty(s) || string.Compare(s, IGMetrics.NoFill, StringComparison.OrdinalIgnoreCase) == 0)
               return null;

            return IGHelperMetrics.GetColor(s);
         }
         set
         {
            // Clearing writes the NoFill marker rather than removing the attribute and leaves
            // StrokeOpacity as it was; opacity is alpha over 255, so alpha 128 is stored as about
            // 0.502.
            SetAttribute<string>("Stroke", value.HasValue ? IGHelperMetrics.ColorToString(value.Value, false) : IGMetrics.NoFill);

            if (value.HasValue)
               SetAttribute<string>("StrokeOpacity", (value.Value.A / (double)255).ToString(CultureInfo.InvariantCulture));
         }
      }

      public double[] StrokeDashArray
      {
         get
         {
            string s = GetAttribute<string>("StrokeDashArray");

            if (string.IsNullOrEmpty(s))
               return null;

            double[] values;
            // Splits on commas, skipping empty entries, and parses with the invariant culture: "4,
            // 2" gives {4, 2}; a token that is not a number throws.
            string[] tokens = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            values = new double[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
               values[i] = Convert.ToDouble(tokens[i].Trim(), CultureInfo.InvariantCulture);

            return values;
         }
         set
         {
            // Null or empty removes the attribute; otherwise values are joined with commas and no
            // spaces, so {4, 2.5} becomes "4,2.5".
            if (value == null || value.Length == 0)
            {
               SetAttribute<string>("StrokeDashArray", null);
               return;
            }

            string s = string.Empty;
            for (int i = 0; i < value.Length; i++)
            {
               s += Convert.ToString(value[i], CultureInfo.InvariantCulture);

               if (i < value.Length - 1)
                  s += ",";
            }
            SetAttribute<string>("StrokeDashArray", s);
         }
      }

      public Color? Fill
      {
         get
         {
            string s = GetAttribute<string>("Fill");

            if (string.IsNullOrEmpty(s) || string.Compare(s, IGMetrics.NoFill, StringComparison.OrdinalIgnoreCase) == 0)
               return null;

            return IGHelperMetrics.GetColor(s);
         }
         set
         {
            SetAttribute<string>("Fill", value.HasValue ? IGHelperMetrics.ColorToString(value.Value, false) : IGMetrics.NoFill);

            if (value.HasValue)
               SetAttribute<string>("FillOpacity", (value.Value.A / (double)255).ToString(CultureInfo.InvariantCulture));
         }
      }

      public Brush FillBrush
      {
         get
         {
            return fill;
         }
         set
         {
            // A null brush stores the NoFill marker and clears the cache.
            if (value == null)
            {
               SetAttribute<string>("Fill", IGMetrics.NoFill);
               fill = null;
               return;
            }

            SolidColorBrush scBrush = value as SolidColorBrush;
            if (scBrush != null)
            {
               SetAttribute<string>("Fill", IGHelperMetrics.ColorToString(scBrush.Color, false));
               SetAttribute<string>("FillOpacity", (scBrush.Color.A / (double)255).ToString(CultureInfo.InvariantCulture));
               fill = value;
               return;
            }

            // A gradient becomes its own gradient linker that the fill references as url(#id);
            // linear ones are built from the owner document, radial ones from this linker. Any
            // other brush type changes neither the attribute nor the cache.
            if (value is GradientBrush)
            {
               IGLinker ret = null;
               if (value is LinearGradientBrush)
                  ret = IGLinearGradientLinker.FromBrush(BindingElement.OwnerDocument, value as LinearGradientBrush);
               else if (value is RadialGradientBrush)
                  ret = IGRadialGradientLinker.FromBrush(this, value as RadialGradientBrush);
               if (ret != null)
               {
                  SetAttribute<string>("Fill", string.Format("url(#{0})", ret.ID));
                  fill = value;
               }
            }
         }
      }

      #endregion // Properties for custom access

      #region Common methods

      /// <summary>
      /// Searches only the direct children of bindingElement and returns the first whose linker is
      /// a V and whose named attribute equals attributeValue exactly; null if none matches.
      /// </summary>
      public static V GetElement<V>(IGOMElement bindingElement, string attributeName, string attributeValue) where V : IGLinker
      {
         foreach (XmlNode node in bindingElement.ChildNodes)
         {
            var el = node as IGOMElement;
            if (el != null)
            {
               var gel = el.Linker as V;
               if (gel != null)
               {
                  if (gel.BindingElement != null)
                  {
                     XmlAttribute attr = gel.BindingElement.Attributes.GetNamedItem(attributeName) as XmlAttribute;
                     if (attr != null)
                     {
                        if (attr.Value == attributeValue)
                           return gel;
                     }
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Returns the first Fallback child of the AlternateContent, or null when it has none.
      /// </summary>
      public static OpenXmlCompositeElement GetFallback(AlternateContent alternateContent)
      {
         foreach (OpenXmlElement child in alternateContent.Elements())
         {
            AlternateContentFallback fallback = child as AlternateContentFallback;
            if (fallback != null)
               return fallback;
         }
         return null;
      }

      #endregion // Common methods

      /// <summary>
      /// Without a style, or when the style has no Lang value, no lang attribute is written.
      /// </summary>
      public virtual void ApplyAttributes()
      {
         if (Style == null)
            return;

         IGStyleProperty lang = Style.GetProperty<IGLinker>(LangProperty);
         if (lang != null)
         {
            XmlLanguage xmlLang = lang.Value as XmlLanguage;
            SetAttribute<string>(IGMetrics.LangAttribute, xmlLang.IetfLanguageTag);
         }
      }

      public virtual void InverseApplyAttributes()
      {
      }

      public virtual void OnNodeReplaced(XmlNode oldNode, XmlNode newNode)
      {
      }

      /// <summary>
      /// Shifts only the bounding box; the X and Y attributes keep their values until Render writes
      /// them.
      /// </summary>
      public virtual void Move(double offsetX, double offsetY)
      {
         boundingBox.X += offsetX;
         boundingBox.Y += offsetY;
      }

      public virtual void Render(double x, double y, double width, double height, double horizontalScale, FlowDirection flowDir, IGBitmap background)
      {
         // The position goes both into the attributes and into the bounding box.
         X = boundingBox.X = x;
         Y = boundingBox.Y = y;
      }

      public virtual void OnResized(IGBoundingBox targetBBox)
      {
      }

      /// <summary>
      /// A null element gives default(T). A missing attribute gives -1 converted to T for value
      /// types (-1.0 for double) and null for reference types. A present value is converted with
      /// the invariant culture, so "12.5" reads as 12.5 whatever the thread culture; an
      /// unconvertible value throws.
      /// </summary>
      public T GetAttribute<T>(string attributeName)
      {
         T retVal = default(T);

         if (BindingElement == null)
            return retVal;

         XmlAttribute attribute = BindingElement.Attributes.GetNamedItem(attributeName) as XmlAttribute;
         if (attribute == null)
         {
            return (T)(typeof(T).IsValueType ? Convert.ChangeType((double)-1, typeof(T), CultureInfo.InvariantCulture) : null);
         }
         return (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.InvariantCulture);
      }

      public void SetAttribute<T>(string attributeName, T val)
      {
         SetAttribute<T>(attributeName, null, val);
      }

      public void SetAttribute<T>(string attributeName, string namespaceUri, T val)
      {
         if (BindingElement == null)
            return;

         // Only a null of a reference type means removal; value types are always written.
         bool isNull = !typeof(T).IsValueType && val == null;

         XmlAttribute attribute = BindingElement.Attributes.GetNamedItem(attributeName) as XmlAttribute;
         // A null value for an absent attribute creates nothing; a new attribute gets namespaceUri
         // only when one is given.
         if (attribute == null)
         {
            if (isNull)
               return;

            attribute = string.IsNullOrEmpty(namespaceUri) ? BindingElement.OwnerDocument.CreateAttribute(attributeName) : BindingElement.OwnerDocument.CreateAttribute(attributeName, namespaceUri);
            attribute.Value = Convert.ToString(val, CultureInfo.InvariantCulture);
            XmlAttribute added = BindingElement.Attributes.Append(attribute);
            return;
         }

         if (isNull)
         {
            XmlAttribute removed = BindingElement.Attributes.Remove(attribute);
            return;
         }

         // An existing attribute keeps its namespace and only its value changes.
         attribute.Value = Convert.ToString(val, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Copies box values into this object's own box, shares the source's Style and Tag
      /// references, and writes each source attribute over this element's; attributes only this
      /// element has are kept. The source must have a binding element.
      /// </summary>
      public virtual void CopyFrom(IGLinker source)
      {
         BoundingBox.X = source.BoundingBox.X;
         BoundingBox.Y = source.BoundingBox.Y;
         BoundingBox.Width = source.BoundingBox.Width;
         BoundingBox.Height = source.BoundingBox.Height;

         Style = source.Style;
         Tag = source.Tag;

         foreach (XmlAttribute attr in source.BindingElement.Attributes)
         {
            SetAttribute<string>(attr.Name, attr.NamespaceURI, attr.Value);
         }
      }

      public void SetPosition(double x, double y)
      {
         // Each transform helper appends its token after the current text, so calls accumulate;
         // SetPosition(1, 2) on an empty transform stores the UnitString token followed by "(1
         // 2)".
         string delta = GetTransform();
         SetAttribute<string>("Transform", (delta + string.Format(CultureInfo.InvariantCulture, " {0} ({1} {2})", IGMetrics.UnitString, x, y)));
      }

      public void SetPositionDelta(double x, double y)
      {
         string delta = GetTransform();
         SetAttribute<string>("Transform", (delta + string.Format(CultureInfo.InvariantCulture, " {0} ({1} {2})", IGMetrics.DeltaString, x, y)));
      }

      public void SetRotate(double angle, double? cx, double? cy)
      {
         // The rotation center is written only when both cx and cy have values; otherwise only the
         // angle.
         if (cx != null && cy != null)
         {
            string delta = GetTransform();
            SetAttribute<string>("Transform", (delta + string.Format(CultureInfo.InvariantCulture, " {0} ({1} {2} {3})", IGMetrics.RotateString, angle, cx.Value, cy.Value)));
         }
         else
         {
            string delta = GetTransform();
            SetAttribute<string>("Transform", (delta + string.Format(CultureInfo.InvariantCulture, " {0} ({1})", IGMetrics.RotateString, angle)));
         }
      }

      public void SetEllipticalArc(bool largeArcFlag, double rx, double ry, bool sweepFlag)
      {
         string path;
         // With sweepFlag the arc becomes one MoveString token of twice ry for a large arc or
         // twice rx for a small one, so rx 3, ry 5, large, sweep gives MoveString (10). Without
         // sweepFlag both sizes append the same unit, delta and negated-unit sequence.
         if (largeArcFlag)
         {
            if (sweepFlag)
               path = string.Format(CultureInfo.InvariantCulture, " {0} ({1})", IGMetrics.MoveString, 2 * ry);
            else
               path = string.Format(CultureInfo.InvariantCulture, " {0} ({1} {2}) {3} {4} ({5} {6})", IGMetrics.UnitString, rx, ry, IGMetrics.DeltaString, IGMetrics.UnitString, -rx, -ry);
         }
         else
         {
            if (sweepFlag)
               path = string.Format(CultureInfo.InvariantCulture, " {0} ({1})", IGMetrics.MoveString, 2 * rx);
            else
               path = string.Format(CultureInfo.InvariantCulture, " {0} ({1} {2}) {3} {4} ({5} {6})", IGMetrics.UnitString, rx, ry, IGMetrics.DeltaString, IGMetrics.UnitString, -rx, -ry);
         }
         SetAttribute<string>("Transform", GetTransform() + path);
      }

      public void SetHomePoint(double x, double y)
      {
         // Zero components are skipped and each nonzero one is its own token, so (0, 4) adds only
         // the UnitY entry.
         if (x != 0)
         {
            SetAttribute<string>("Transform", GetTransform() + string.Format(CultureInfo.InvariantCulture, " {0} ({1})", IGMetrics.UnitX, x));
         }
         if (y != 0)
         {
            SetAttribute<string>("Transform", GetTransform() + string.Format(CultureInfo.InvariantCulture, " {0} ({1})", IGMetrics.UnitY, y));
         }
      }

      public void SetPoint(double x1, double y1, double x2, double y2, double x3, double y3)
      {
         SetAttribute<string>("Transform", GetTransform() + string.Format(CultureInfo.InvariantCulture, " {0} ({1} {2} {3} {4} {5} {6})", IGMetrics.MoveString, x1, y1, x2, y2, x3, y3));
      }

      public void ClearPoints()
      {
         // A null value removes the Transform attribute entirely.
         SetAttribute<string>("Transform", null);
      }

      public void Mirror(double x, double y)
      {
         // Zero offsets on both axes leave nothing to mirror.
         if (x == 0 && y == 0)
            return;

         // Transforms must be read before ClearPoints removes the attribute; each is then inverted
         // against (x, y) and applied again in its original order to rebuild the string. If none
         // can be read, the attribute stays untouched.
         List<IGTransform> transforms = IGTransform.GetTransforms(this);
         if (transforms == null || transforms.Count == 0)
            return;
         ClearPoints();

         foreach (IGTransform transform in transforms)
         {
            transform.Invert(x, y);
            transform.Apply(this);
         }
      }

      /// <summary>
      /// Get transform string from transform attribute
      /// </summary>
      private string GetTransform()
      {
         // A trailing IGMetrics.Space separates the existing text from the next token; with no
         // transform the result is empty.
         string returnValue = GetAttribute<string>("Transform");
         if (!string.IsNullOrEmpty(returnValue))
         {
            return returnValue + IGMetrics.Space;
         }
         return string.Empty;
      }
   }
}
