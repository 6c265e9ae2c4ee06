/*
 * Lays text out along a path geometry. K reads the element's child nodes in order. Plain text
 * becomes a run at the current position. Two kinds of child span elements, matched by name, take
 * their own position and size from XZD.W and move the shared position passed by reference. Every
 * run goes to one HWD builder, which is started with S, filled through T, placed on the path in V
 * and ended with U. L draws nothing.
 */
namespace A {
 using System;
 using System.Collections;
 using System.Collections.Generic;
 using System.Windows;
 using System.Windows.Media;
 using System.Xml;
 internal sealed class FLE : XZD {
  public FLE(CAE element, IEE context)
   : base(element, context) {
  }
  public override void K(YZD element, ref Point position, string text, double size, ELE layout) {
   DrawTextPath((YME)element, ref position, size, layout);
  }
  public override void L(YZD element, ref Point position, string text, double size, ELE layout) {
  }
  private void DrawTextPath(YME element, ref Point position, double size, ELE layout) {
   // If there are no children, no path element in TR, or the geometry is not a PathGeometry,
   // nothing is drawn: R is not set and no builder is created.
   if (element.ChildNodes == null || element.ChildNodes.Count == 0)
    return;
   LSD pathElement = element.TR as LSD;
   if (pathElement == null)
    return;
   PathGeometry geometry = WRD.BC(pathElement, true) as PathGeometry;
   if (geometry == null)
    return;
   R = true;
   HWD builder = new HWD();
   builder.S();
   XmlNodeType nodeType = XmlNodeType.None;
   XmlNode node;
   string nodeName;
   DLE textInfo;
   TYD transform;
   HXD startOffset;
   AZD spacing;
   // The enumerator is walked by hand so it is disposed in finally even when a run throws.
   IEnumerator enumerator = element.ChildNodes.GetEnumerator();
   try {
    while (enumerator.MoveNext()) {
     node = (XmlNode)enumerator.Current;
     nodeType = node.NodeType;
     if (nodeType == XmlNodeType.Text)
      DrawTextRun(element, builder, XZD.U(element, node), new Point(position.X, position.Y), size, layout);
     else if (nodeType == XmlNodeType.Element) {
      nodeName = node.Name;
      if (String.Equals(nodeName, YOE.B(5060)))
       DrawReferencedSpan((GLE)node, builder, ref position);
      else if (String.Equals(nodeName, YOE.B(5069)))
       DrawShiftedSpan((YGE)node, builder, ref position);
     }
    }
   }
   finally {
    IDisposable disposable = enumerator as IDisposable;
    if (disposable != null)
     disposable.Dispose();
   }
   // Alignment comes from KB(F) rather than from the element, and the path is applied only after
   // every run has been added.
   textInfo = KB(F);
   transform = element.VO;
   startOffset = (HXD)element.WO.C;
   spacing = (AZD)element.XO.C;
   builder.V(E, geometry, transform, textInfo.D, startOffset, spacing);
   builder.U();
  }
  private void DrawReferencedSpan(GLE span, HWD builder, ref Point position) {
   ELE spanLayout = XZD.W(span, position);
   // The span's layout replaces the caller's position, so later siblings continue from the point
   // this span sets.
   position = spanLayout.F;
   double spanSize = spanLayout.G;
   if (!spanLayout.E)
    spanLayout = null;
   DrawTextRun(span, builder, XZD.V(span), new Point(position.X, position.Y), spanSize, spanLayout);
  }
  private void DrawShiftedSpan(YGE span, HWD builder, ref Point position) {
   ELE spanLayout = XZD.W(span, position);
   position = spanLayout.F;
   double spanSize = spanLayout.G;
   if (!spanLayout.E)
    spanLayout = null;
   // A value ending in the YOE.B(1346) suffix is read as hundredths of the parent's font size, so
   // 50 with size 20 gives 10. Three specific strings give -0.6, +0.6 and 0 times that size. Any
   // other value is parsed as an absolute number.
   string baselineShift = span.DQ(YOE.B(12771)).Trim();
   double shift = 0.0;
   if (baselineShift.Length > 0) {
    CAE parent = (CAE)span.SelectSingleNode(YOE.B(28957), span.SP.GR);
    double fontSize = XZD.X(parent);
    if (baselineShift.EndsWith(YOE.B(1346)))
     shift = YFE.H(baselineShift.Substring(0, baselineShift.Length - 1)) / 100.0 * fontSize;
    else if (baselineShift == YOE.B(17080))
     shift = -0.6f * fontSize;
    else if (baselineShift == YOE.B(17087))
     shift = 0.6f * fontSize;
    else if (baselineShift == YOE.B(17098))
     shift = 0.0;
    else
     shift = YFE.H(baselineShift);
   }
   foreach (object child in span.ChildNodes)
    if (((XmlNode)child).NodeType == XmlNodeType.Text) {
     // A positive shift lowers Y for the run. Adding it back afterwards keeps the shift from
     // carrying into the following runs.
     position.Y = position.Y - shift;
     DrawTextRun(span, builder, XZD.U(span, (XmlNode)child), new Point(position.X, position.Y), spanSize, spanLayout);
     position.Y += shift;
    }
  }
  private void DrawTextRun(YZD element, HWD builder, string text, Point origin, double size, ELE layout) {
   if (String.IsNullOrEmpty(text))
    return;
   double fontSize = XZD.X(element);
   FontFamily family = JB(element, fontSize);
   FontStyle style = GB(element);
   FontWeight weight = DB(element);
   FontStretch stretch = HB(element);
   DLE textInfo = KB(element);
   KZD fontResolver = G.V;
   FWD requested, resolved;
   // The resolver replaces family, weight, style and stretch only when D is non-empty and the
   // result is non-null with F false. Otherwise the element's own font values stay.
   if (!String.IsNullOrEmpty(this.D))
    if (fontResolver != null) {
     requested = new FWD(family, weight, style, stretch);
     resolved = fontResolver.B(this.D, requested, G);
     if (resolved != null)
      if (!resolved.F) {
       family = resolved.G;
       weight = resolved.H;
       style = resolved.I;
       stretch = resolved.J;
      }
    }
   DrawingPaint fill = new DrawingPaint(G, element, YOE.B(866));
   Brush brush = fill.GetBrush();
   DrawingPaint stroke = new DrawingPaint(G, element, YOE.B(875));
   stroke.GetPen();
   TextDecorationCollection decorations = IB(element);
   TextAlignment alignment = textInfo.D;
   // The properties are set before T, so each run keeps its own size, font and brush.
   builder.R = fontSize;
   builder.M = family;
   builder.N = style;
   builder.O = weight;
   builder.P = stretch;
   builder.Q = brush;
   builder.T(text, origin);
  }
 }
}
