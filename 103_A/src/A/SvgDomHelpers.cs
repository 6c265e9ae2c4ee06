/*
 * Supports turning an SVG-style DOM into WPF drawings. VWD forces a document flag on for a scope
 * and then restores it. QWD parses an alignment and meet-or-slice setting and turns a source and
 * target box into a translate-and-scale array. YWD parses colors into three components, AXD
 * resolves namespaces with an event fallback, WWD shares one number format, and UWD forwards
 * event-target calls. RXD tags a DrawingGroup with an element's id, attributes and link settings,
 * then merges the children's geometry, including content lent to a defs child, into one
 * brush-filled drawing, and caches each id's outcome so H only knows ids J has handled.
 */
namespace A
{
using System.Windows;
using System.Windows.Media;

using SharpVectors.Runtime;

	/// <summary>
	/// Scope guard for document.VQ: construction records the current value and sets it to true,
	/// Dispose writes the recorded value back. Nested scopes unwind correctly, e.g. outer starts
	/// false, inner records true, inner Dispose restores true and outer Dispose restores false.
	/// </summary>
	internal sealed class VWD : System.IDisposable {
        #region Private Fields

        /// <summary>
        /// Value of VQ seen at construction, written back by Dispose.
        /// </summary>
        private bool isEnabled;
        private VEE document;

        #endregion

        #region Constructors and Destructor

        private VWD(VEE document) {
            this.document = document;
            this.isEnabled = document.VQ;
            document.VQ = true;
        }

        #endregion

        #region IDisposable Members

        public void Dispose() {
            document.VQ = this.isEnabled;
        }

        #endregion

        /// <summary>
        /// The flag is already true when this returns; callers only get the IDisposable that
        /// restores it.
        /// </summary>
        public static System.IDisposable Using(VEE document) {
            return new VWD(document);
        }
    }
}
namespace A
{
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using SharpVectors.Dom.Svg;

    /// <summary>
    /// Parsed alignment plus meet-or-slice setting; parsing happens once in the constructor and
    /// both properties are read-only, their setters throwing NotSupportedException.
    /// </summary>
    internal sealed class QWD : PWD {
        #region Private Fields

        private LSD ownerSvgElement;

        private VLE appliedMeetOrSlice;      // Align setting "meetOrSlice"
        private DKE appliedMeetOrSlice2;  // Align setting "xMinYMin" and etc...

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// The trimmed value is matched once against the shared regex and two named groups are
        /// read. An absent or unlisted alignment falls back to DKE.G and an absent meet-or-slice
        /// group to VLE.B, so any string, even one that does not match, yields a usable setting.
        /// </summary>
        public QWD(string value, LSD owner) {
            this.ownerSvgElement = owner;

            System.Text.RegularExpressions.Match match = preserveAspectRatioRegex.Match(value.Trim());
            if (match.Groups[YOE.B(7266)].Success) {
                string align = match.Groups[YOE.B(7266)].Value;
                // Each alignment text maps to one DKE member; the comparisons are exact and
                // case-sensitive.
                if (align == YOE.B(16)) {
                    this.appliedMeetOrSlice2 = DKE.B;
                }
                else if (align == YOE.B(7277)) {
                    this.appliedMeetOrSlice2 = DKE.C;
                }
                else if (align == YOE.B(7294)) {
                    this.appliedMeetOrSlice2 = DKE.D;
                }
                else if (align == YOE.B(7311)) {
                    this.appliedMeetOrSlice2 = DKE.E;
                }
                else if (align == YOE.B(7328)) {
                    this.appliedMeetOrSlice2 = DKE.F;
                }
                else if (align == YOE.B(7345)) {
                    this.appliedMeetOrSlice2 = DKE.H;
                }
                else if (align == YOE.B(7362)) {
                    this.appliedMeetOrSlice2 = DKE.I;
                }
                else if (align == YOE.B(7379)) {
                    this.appliedMeetOrSlice2 = DKE.J;
                }
                else if (align == YOE.B(7396)) {
                    this.appliedMeetOrSlice2 = DKE.K;
                }
                else {
                    this.appliedMeetOrSlice2 = DKE.G;
                }
            } else {
                this.appliedMeetOrSlice2 = DKE.G;
            }

            if (match.Groups[YOE.B(7413)].Success) {
                string meetOrSlice = match.Groups[YOE.B(7413)].Value;
                // A capture equal to the same text used as the group name, or an empty capture,
                // gives VLE.B; YOE.B(7422) gives VLE.C and anything else VLE.A.
                if (meetOrSlice == YOE.B(7422)) {
                    this.appliedMeetOrSlice = VLE.C;
                }
                else if (meetOrSlice == YOE.B(7413)) {
                    this.appliedMeetOrSlice = VLE.B;
                }
                else if (meetOrSlice == "") {
                    this.appliedMeetOrSlice = VLE.B;
                }
                else {
                    this.appliedMeetOrSlice = VLE.A;
                }
            } else {
                this.appliedMeetOrSlice = VLE.B;
            }
        }

        #endregion

        /// <summary>
        /// Built once by the static constructor and shared by every instance.
        /// </summary>
        private static System.Text.RegularExpressions.Regex preserveAspectRatioRegex = null;

        static QWD() {
            preserveAspectRatioRegex = new System.Text.RegularExpressions.Regex(
              YOE.B(7433));
        }

        public double[] G(HME A, HME B)
        {
            if (ownerSvgElement is FTD)
            {
                THE svgSvgElement = ((FTD)ownerSvgElement).KQ;

                return new double[] { svgSvgElement.M, svgSvgElement.N, svgSvgElement.I, svgSvgElement.L };
            }

            double transX  = 0d;
            double transY  = 0d;
            double resultX = 1d;
            double resultY = 1d;

            if (!A.J)
            {
                // Per-axis ratios; with DKE.B they are kept as they are, giving a non-uniform
                // stretch.
                resultX = B.H / A.H;
                resultY = B.I / A.I;

                if (this.appliedMeetOrSlice2 != DKE.B)
                {
                    // VLE.B picks the smaller ratio so all of A fits inside B; any other value
                    // picks the larger so A covers B and may overflow. Example: A 100x50 into B
                    // 200x200 gives ratios 2 and 4, so VLE.B uses 2 and the others use 4.
                    if (appliedMeetOrSlice == VLE.B)
                    {
                        resultX = Math.Min(resultX, resultY);
                    }
                    else
                    {
                        resultX = Math.Max(resultX, resultY);
                    }

                    // Both axes share the chosen factor, keeping A's proportions.
                    resultY = resultX;

                    // Alignments listed in neither case align the min edges; transY below follows
                    // the same rule.
                    switch (this.appliedMeetOrSlice2)
                    {
                        case DKE.J:
                        case DKE.G:
                        case DKE.D:
                            // Puts A's scaled midpoint on B's midpoint.
                            transX = B.F + B.H / 2 - resultX * (A.F + A.H / 2);
                            break;

                        case DKE.K:
                        case DKE.H:
                        case DKE.E:
                            // Lines up A's far edge, origin plus extent, with B's far edge.
                            transX = B.F + B.H - resultX * (A.F + A.H);
                            break;

                        default:
                            transX = B.F - resultX * A.F;
                            break;
                    }

                    switch (this.appliedMeetOrSlice2)
                    {
                        case DKE.H:
                        case DKE.G:
                        case DKE.F:
                            // Continuing the example with factor 2 and both origins at 0: transY =
                            // 0 + 200/2 - 2 * (0 + 50/2) = 50, so the 100-high scaled content sits
                            // centered in the 200-high target.
                            transY = B.G + B.I / 2 - resultY * (A.G + A.I / 2);
                            break;

                        case DKE.K:
                        case DKE.J:
                        case DKE.I:
                            transY = B.G + B.I - resultY * (A.G + A.I);
                            break;

                        default:
                            transY = B.G - resultY * A.G;
                            break;
                    }
                }
                else
                {
                    // With DKE.B the ratios stay per axis and the translation only cancels A's
                    // scaled origin.
                    transX = -A.F * resultX;
                    transY = -A.G * resultY;
                }
            }

            return new double[] { transX, transY, resultX, resultY };
        }
        #region IPreserveAspectRatio Members

        /// <summary>
        /// Value fixed by the constructor; the setter always throws.
        /// </summary>
        public DKE E {
            get { return appliedMeetOrSlice2; }
            set { throw new NotSupportedException(); }
        }

        public VLE F {
            get { return appliedMeetOrSlice; }
            set { throw new NotSupportedException(); }
        }

        #endregion
    }
	
	/// <summary>
	/// Holds one QWD parsed from the field value; both fields point at that same instance, so C and
	/// D return the same object.
	/// </summary>
	internal sealed class SWD : RWD {
      #region Private Field

      private QWD svHolder;         // 初期状態パーツ
      private QWD value;            // 最終状態パーツ

      #endregion

        #region Constructors and Destructor

        public SWD(string fieldValue, LSD ownerElement) {
            svHolder     = new QWD(fieldValue, ownerElement);
            value        = svHolder;
        }

        #endregion

        #region IAnimatedPreserveAspectRatio Members

        public PWD C {
            get { return this.svHolder; }
        }

        public PWD D {
            get { return this.value; }
        }
      #endregion

    }
}
namespace A
{
using System;
using System.Collections.Generic;
using System.Xml;

	/// <summary>
	/// Plain data holder with public fields; the parameterless constructor leaves every field at
	/// its default, false or null.
	/// </summary>
	internal class TWD
	{
		public bool		m_fPercent;
		public string	m_szDimension;
		public string	m_szUnit;
		public object	m_value;
		public FZD		m_parentFieldDomLength;

        public TWD()
        {
        }

        public TWD(string sDimension, string sUnit, object value,
                        FZD parentFieldDomLength, bool fPercent)
        {
            m_szDimension		 = sDimension;
            m_szUnit = sUnit;
            m_value = value;
            m_parentFieldDomLength = parentFieldDomLength;
            m_fPercent = fPercent;
		}
	}

}
namespace A
{
using System.Xml;

	/// <summary>
	/// Entity reference node that is also an event target: every DSD and ESD member forwards
	/// unchanged to a JME built around this node.
	/// </summary>
	internal class UWD : XmlEntityReference, CSD, BSD, ESD, DSD
	{
        private JME eventTarget;

        /// <summary>
        /// The SEE document is cast to XmlDocument for the base constructor, so a document that is
        /// not an XmlDocument throws InvalidCastException here.
        /// </summary>
        protected internal UWD(string name, SEE document)
            : base(name, (XmlDocument)document)
        {
            this.eventTarget = new JME(this);
        }

        void DSD.FE(string type, FZD listener, bool useCapture)
        {
            this.eventTarget.FE(type, listener, useCapture);
        }

        void DSD.GE(string type, FZD listener, bool useCapture)
        {
            this.eventTarget.GE(type, listener, useCapture);
        }

        bool DSD.HE(DZD evt)
        {
            return this.eventTarget.HE(evt);
        }

        void DSD.IE(string namespaceUri, string type, FZD listener, bool useCapture, object eventGroup)
        {
            this.eventTarget.IE(namespaceUri, type, listener, useCapture, eventGroup);
        }

        void DSD.JE(string namespaceUri, string type, FZD listener, bool useCapture)
        {
            this.eventTarget.JE(namespaceUri, type, listener, useCapture);
        }

        bool DSD.KE(string namespaceUri, string type)
        {
            return this.eventTarget.KE(namespaceUri, type);
        }

        bool DSD.LE(string namespaceUri, string type)
        {
            return this.eventTarget.LE(namespaceUri, type);
        }

        void ESD.ME(DZD evt)
        {
            this.eventTarget.ME(evt);
        }
	}
}
namespace A
{
using System;
using System.Windows.Media;

using System.Xml;
using ImageGear.Core;
using ImageGear.Formats;

	/// <summary>
	/// Namespace manager that asks its A event for prefixes it holds no binding for.
	/// </summary>
	internal sealed class AXD : System.Xml.XmlNamespaceManager {
        public delegate string
          ZWD(string prefix);
        public event ZWD
          A;
        public AXD()
            : base(new NameTable()) { }

        public AXD(XmlNameTable nameTable)
            : base(nameTable) { }

        /// <summary>
        /// Bindings held by the manager win; only a null base result reaches the event, and with
        /// several handlers the delegate returns the last handler's value.
        /// </summary>
        public override string LookupNamespace(string prefix) {
            string namespaceName = base.LookupNamespace(prefix);
            if (namespaceName == null)
                namespaceName = A(prefix);
            return namespaceName;
        }
	}

}
namespace A
{
using System;
using System.IO;
using System.Security;
using System.Resources;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using System.Collections.Generic;

	/// <summary>
	/// Supplies one shared NumberFormatInfo whose decimal separator is set from YOE.B(2832).
	/// </summary>
	internal sealed class WWD {

        private static NumberFormatInfo numberFormatInfo;

        public static NumberFormatInfo B {
          get {
            // Created on first read and reused afterwards, so every caller gets the same instance
            // and sees any change made to it.
            if (numberFormatInfo == null) {
              numberFormatInfo   = new NumberFormatInfo();
              numberFormatInfo.NumberDecimalSeparator = YOE.B(2832);
            }

            return numberFormatInfo;
          }
        }
    }
}
namespace A
{
using System;
using System.IO;
using System.Xml;
using System.Resources;
using System.Globalization;
using System.Collections;
using System.Windows;
using System.Windows.Media;

using SharpVectors.Runtime;

	internal sealed class CXD : BXD
    {
        #region Constructors and Destructor

        public CXD() {
        }

        #endregion

        public PHE F(System.Uri A) {
            return null;
        }

        public void G(Uri uri, PHE groupDrawing, Stream stream)
        {
        }
	}
}
namespace A
{
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using SharpVectors.Dom.Svg;

	/// <summary>
	/// Color held as three WDE components, built from integers or from a string.
	/// </summary>
	internal sealed class YWD : XWD {
        #region Private Field

        private ZAE red;           //赤成分
        private ZAE green;         //緑成分
        private ZAE blue;          //青成分

        #endregion

		#region Constructors and Destructor

        public YWD(int r, int g, int b)
        {
            SetRgb(r, g, b);
		}

        /// <summary>
        /// A string starting with YOE.B(7518) is read as a functional form with three
        /// comma-separated parts; any other text goes through ColorTranslator.FromHtml.
        /// </summary>
        public YWD(string color) {
            color = color.Trim();
            if (color.StartsWith(YOE.B(7518))) {
                // Drops the four leading characters and the final one, e.g. a 16-character input
                // keeps the 11 characters starting at index 4.
                color = color.Substring(4, color.Length - 5);

                string[] args = color.Split(',');
                // Exactly three parts are required; two or four throw a DomException before any
                // component is set.
                if (args.Length != 3) {
                    throw new SharpVectors.Dom.DomException(
                      CBE.L);
                }

                try {
                    string sRed   = args[0].Trim();      // 赤
                    string sGreen = args[1].Trim();      // 緑
                    string sBlue  = args[2].Trim();      // 青
                    // Any empty part makes the whole color black rather than failing.
                    if (String.IsNullOrEmpty(sRed) ||
                        String.IsNullOrEmpty(sGreen) ||
                        String.IsNullOrEmpty(sBlue)) {
                        SetRgb(0, 0, 0);
                    }
                    else {
                        SetRgb(sRed, sGreen, sBlue);
                    }
                }
                catch {
                    // Any exception while setting the parsed parts becomes a DomException whose
                    // message ends with the stripped text, not the original string.
                    throw new SharpVectors.Dom.DomException(
                      CBE.L,
                      YOE.B(7527)
                      + color);
                }
            }
            else {
                // Lowercased so the comparison and FromHtml see one casing; this one name maps
                // directly to 143, 188, 143 without FromHtml.
                color = color.ToLower();
                if (color.Equals(YOE.B(7594))) {
                    SetRgb(143, 188, 143);
                    return;
                }

                // The YOE.B(7619) text is replaced before FromHtml; text FromHtml cannot read
                // leaves the color black instead of throwing.
                color = color.Replace(YOE.B(7619), YOE.B(7628));

                try {
                    SetRgb(System.Drawing.ColorTranslator.FromHtml(color));
                }
                catch {
                    SetRgb(0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Rebuilt from the components' EB text joined by the YOE.B strings, so it need not equal
        /// the text passed in.
        /// </summary>
        public string G {
            get {
                return YOE.B(7518)
                    + red.EB + YOE.B(4818)
                    + green.EB + YOE.B(4818)
                    + blue.EB + YOE.B(5806);
            }
        }

        /// <summary>
        /// Each overload replaces all three components at once, always passing false to WDE.
        /// </summary>
        private void SetRgb(System.Drawing.Color color) {
            this.red    = new WDE(color.R, false);
            this.green  = new WDE(color.G, false);
            this.blue   = new WDE(color.B, false);
        }

        private void SetRgb(int r, int g, int b) {
            this.red	= new WDE(r, false);
            this.green	= new WDE(g, false);
            this.blue	= new WDE(b, false);
        }

        private void SetRgb(string r, string g, string b) {
            this.red	= new WDE(r, false);
            this.green	= new WDE(g, false);
            this.blue	= new WDE(b, false);
        }
		#endregion

        #region IsvRGBColor Members

        public GZD D {
            get {
                return this.red;
            }
        }

        public GZD E {
            get {
                return this.green;
            }
        }

        public GZD F {
            get {
                return this.blue;
            }
        }

        #endregion
    }
}
namespace A
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;

using SharpVectors.Runtime;

	/// <summary>
	/// Abstract part handler on DependencyObject; RXD below implements it.
	/// </summary>
	internal abstract class QXD : DependencyObject
    {
        #region IDPart Members

        public abstract bool E
        {
            get;
        }

        public abstract bool F {
            get;
        }

        public abstract string G {
            get;
        }

        public abstract bool H(string partsKey);

        public abstract void I(DrawingGroup A, UCE B);

        public abstract void J(DrawingGroup drawingGroup, GME element, UCE context, float devicePixelScalingWidth);
        #endregion
    }
	
	/// <summary>
	/// Tags drawing groups with element ids and, when an element's children share one id, adds one
	/// filled geometry drawing; outcomes are cached per id in partsData.
	/// </summary>
	internal sealed class RXD : QXD {
        #region Fields

        /// <summary>
        /// Outcome of the latest J call, returned by F.
        /// </summary>
        private bool permitParts;

        private GeometryCollection geometries;
        private NSD     ownerElement;
        /// <summary>
        /// Maps each sanitized id J has handled to whether geometry was produced; never null after
        /// construction.
        /// </summary>
        private Dictionary<string, bool> partsData;

        #endregion

        #region Contructors and Destructor

        public RXD() {
            partsData	      = new Dictionary<string, bool>();
        }

        #endregion

        #region QDPart Members

        public override bool E
        {
            get { return true; }
        }

        public override bool F {
            get { return this.permitParts; }
        }

        public override string G
        {
            get { return YOE.B(7637); }
        }

        /// <summary>
        /// True only for a non-empty key J has recorded, whether its stored flag is true or false;
        /// the Count test just skips lookups in an empty dictionary.
        /// </summary>
        public override bool H(string partsKey) {
            if (String.IsNullOrEmpty(partsKey))
            {
                return false;
            }
            
            if (partsData != null &&
                partsData.Count != 0)
            {
                return partsData.ContainsKey(partsKey);
            }
            
            return false;
        }

        /// <summary>
        /// Only the fixed key from G is set; a null group is ignored.
        /// </summary>
        public override void I(DrawingGroup A, UCE B) {
 
            if (A != null) {
                VUD.SetKey(A, G);
            }
        }

        /// <summary>
        /// permitParts is cleared first so every early return reports false through F; attributes
        /// are applied before the id check, so an element without an id still gets them. A cached
        /// id reuses its flag and skips the link, location and geometry steps; a new id gets them
        /// and its result is recorded.
        /// </summary>
        public override void J(DrawingGroup drawingGroup, GME element, UCE context, float devicePixelScalingWidth) {
            permitParts = false;
            if (drawingGroup == null || element == null || context == null) {
                return;
            }

             ApplyAttributes(drawingGroup, element);

            string elementId = GetElementId(element);

            if (String.IsNullOrEmpty(elementId)) {
                return;
            }

            VUD.SetKey(drawingGroup, elementId);

            if (this.partsData.ContainsKey(elementId)) {
                this.permitParts = partsData[elementId];
                return;
            }

            // The first attribute picks page or HTML links by prefix; only when it is empty is the
            // second read, and then only the YOE.B(7704) prefix gives a tooltip. Prefix tests
            // ignore case.
            string targetAction = element.GetAttribute(YOE.B(7666));
            if (String.IsNullOrEmpty(targetAction)) {
                targetAction = element.GetAttribute(YOE.B(7681));
                if (!String.IsNullOrEmpty(targetAction)) {
                    if (targetAction.StartsWith(
                      YOE.B(7704),
                      StringComparison.OrdinalIgnoreCase)) {
                          VUD.SetAction(drawingGroup, SvgLinkAction.LinkTooltip);
                    }
                    else {
                          VUD.SetAction(drawingGroup, SvgLinkAction.LinkNone);
                    }
                }
                else {
                      VUD.SetAction(drawingGroup, SvgLinkAction.LinkNone);
                }
            }
            else if (targetAction.StartsWith(
              YOE.B(7751),
              StringComparison.OrdinalIgnoreCase)) {
                  VUD.SetAction(drawingGroup, SvgLinkAction.LinkPage);
            }
            else if (targetAction.StartsWith(
              YOE.B(7782),
              StringComparison.OrdinalIgnoreCase)) {
                  VUD.SetAction(drawingGroup, SvgLinkAction.LinkHtml);
            }
            else {
                  VUD.SetAction(drawingGroup, SvgLinkAction.LinkNone);
            }

            // targetAction holds whichever attribute was used. IndexOf must exceed zero, so a
            // marker at the start does not count; YOE.B(7854) is chosen only when the second
            // marker appears past the start and the first does not, and every other case uses
            // YOE.B(7830).
            if (!String.IsNullOrEmpty(targetAction)) {
                if (targetAction.IndexOf(YOE.B(7819)) > 0) {
                    VUD.SetLocation(drawingGroup, YOE.B(7830));
                }
                else if (targetAction.IndexOf(YOE.B(7837)) > 0) {
                    VUD.SetLocation(drawingGroup, YOE.B(7854));
                }
                else {
                    VUD.SetLocation(drawingGroup, YOE.B(7830));
                }
            }

            // Sets permitParts, geometries and ownerElement; on failure the fields from an earlier
            // call stay as they were and are not read below.
            CollectGeometries(element, context, devicePixelScalingWidth);

            if (this.permitParts) {
                Geometry geometry  = null;
                // A single geometry is used as is; several are grouped with a Nonzero fill rule so
                // overlapping shapes fill as one area.
                if (this.geometries.Count == 1) {
                    geometry = this.geometries[0];
                }
                else {
                    GeometryGroup geometriesGroup = new GeometryGroup();
                    geometriesGroup.FillRule = FillRule.Nonzero;

                    for (int i = 0; i < this.geometries.Count; i++) {
                        geometriesGroup.Children.Add(this.geometries[i]);
                    }

                    geometry = geometriesGroup;
                }

                // The brush comes from the element that supplied the id, which may be a child
                // rather than the element passed to J.
                DrawingPaint engine = new DrawingPaint(context, this.ownerElement, YOE.B(866));
                Brush brush = engine.GetBrush(false);

                brush.SetValue(FrameworkElement.NameProperty, elementId + YOE.B(7867));

                // No pen is passed, so the geometry is filled without an outline.
                GeometryDrawing geoDrawing = new GeometryDrawing(brush, null, geometry);
                drawingGroup.Children.Add(geoDrawing);
            }
            
            // Add cannot meet a duplicate key, because a cached id already returned above.
            this.partsData.Add(elementId, this.permitParts);
        }
        #endregion

        /// <summary>
        /// Returns FF trimmed, with ':', '.' and '-' turned into '_' and the YOE.B(7880) text
        /// removed; a null element or a null or blank id gives an empty string. Example: "a:b.c-d"
        /// becomes "a_b_c_d" when the removed text does not occur.
        /// </summary>
        public static string GetElementId(LSD element) {
            if (element == null) {
                return string.Empty;
            }

            string id = element.FF;
            if (id != null) {
                id = id.Trim();
            }
            
            if (String.IsNullOrEmpty(id)) {
                return string.Empty;
            }

            id = id.Replace(':', '_');
            id = id.Replace(YOE.B(7880), string.Empty);
            id = id.Replace('.', '_');
            id = id.Replace('-', '_');

            return id;
        }

        /// <summary>
        /// Only present, non-empty attributes are copied; one goes to SetColor and four go to
        /// SetPartsId in the order listed, so with several present SetPartsId is called once for
        /// each, the last listed last.
        /// </summary>
        private void ApplyAttributes(DrawingGroup drawingGroup, LSD elem) {
            string svgColor = elem.GetAttribute(YOE.B(855));
            if (!String.IsNullOrEmpty(svgColor)) {
                VUD.SetColor(drawingGroup, svgColor);
            }

            string idVehiclePartsLocation = elem.GetAttribute(YOE.B(7883));
            if (!String.IsNullOrEmpty(idVehiclePartsLocation)) {
                VUD.SetPartsId(drawingGroup, idVehiclePartsLocation);
            }

            string spotDesignation = elem.GetAttribute(YOE.B(7898));
            if (!String.IsNullOrEmpty(spotDesignation)) {
                VUD.SetPartsId(drawingGroup, spotDesignation);
            }

            string vehiclePartsName = elem.GetAttribute(YOE.B(7907));
            if (!String.IsNullOrEmpty(vehiclePartsName)) {
                VUD.SetPartsId(drawingGroup, vehiclePartsName);
            }

            string materialNo = elem.GetAttribute(YOE.B(7914));
            if (!String.IsNullOrEmpty(materialNo)) {
                VUD.SetPartsId(drawingGroup, materialNo);
            }

            string technicalNorm = elem.GetAttribute(YOE.B(7921));
            if (!String.IsNullOrEmpty(technicalNorm)) {
                VUD.SetPartsId(drawingGroup, technicalNorm);
            }
        }

        /// <summary>
        /// Collects geometry from node's children, or from its only child's children when that
        /// child is a BNE. Every geometry-producing element with an id must share one id, compared
        /// ignoring case; the first id found, on node or else on a child, sets refElement, and a
        /// different one aborts with permitParts false.
        /// </summary>
        private void CollectGeometries(GME node, UCE context, float devicePixelScalingWidth)
        {
            this.permitParts = false;

            if (node == null || node.ChildNodes == null)
            {
                return;
            }

            string svgId   = node.GetAttribute(YOE.B(866));
            bool hasSVGId  = !string.IsNullOrEmpty(svgId);

            NSD refElement = null;
            if (hasSVGId)
            {
                refElement = node;
            }

            // 包含するノードを1つだけ保持する
            XmlNode topElement = node;
            // Only a lone child is unwrapped; with two or more children node's own children are
            // used even if one is a BNE.
            if (node.ChildNodes.Count == 1)
            {
                BNE partsContainer = node.ChildNodes[0] as BNE;
                if (partsContainer != null)
                {
                    topElement = partsContainer;
                }
            }

            //ビューポートの変換矩形情報を取得する
            RJE viewPortInfo = context.S;
            // Filled as children are visited and copied to the fields only if the loop ends
            // without a conflicting id.
            GeometryCollection partsGeometries  = new GeometryCollection();
            foreach (object obj in topElement.ChildNodes)
            {
                XmlNode childNode = (XmlNode)obj;

                // Text, comment and other non-element nodes are skipped.
                if (childNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                // A child with the YOE.B(165) local name is cast to AHE; its TR content is lent to
                // it for the walk and handed back afterwards.
                if (string.Equals(childNode.LocalName, YOE.B(165))) {
                    // Defsの場合
                    AHE defsElement = (AHE)childNode;

                    XmlElement baseDefs = defsElement.TR;
                    if (baseDefs != null)
                    {
                        XmlElement refBaseDefs = (XmlElement)baseDefs.ParentNode;

                        // Steps: VQ on, VR, detach from refBaseDefs, append under defsElement;
                        // below they are undone as detach, WR, append back to refBaseDefs, VQ off.
                        defsElement.SP.VQ = true;

                        //DOCumentから削除して再度設定
                        defsElement.VR(baseDefs);
                        refBaseDefs.RemoveChild(baseDefs);

                        defsElement.AppendChild(baseDefs);

                        // A conflict sets this flag and breaks instead of returning, so the lent
                        // content is still handed back and VQ reset before the method exits.
                        bool idMismatch = false;
                        IEnumerator defsenum = defsElement.ChildNodes.GetEnumerator();
                        while (defsenum.MoveNext())
                        {
                            XmlNode node1 = (XmlNode)defsenum.Current;
                            if (node1.NodeType == XmlNodeType.Element)
                            {
                                NSD element = node1 as NSD;
                                // Only elements whose JF is CEE.B become geometry, using the
                                // viewport's L value; a null geometry is ignored and does not
                                // affect ids.
                                if (element != null && element.JF == CEE.B)
                                {
                                    Geometry geommetry = WRD.BC((KSD)element, viewPortInfo.L);

                                    if (geommetry != null)
                                    {
                                        if (hasSVGId)
                                        {
                                            string otherSVGId = element.GetAttribute(YOE.B(866));
                                            // An element with no id never conflicts; ids differing
                                            // only in case count as the same.
                                            if (!string.IsNullOrEmpty(otherSVGId) &&
                                                !string.Equals(otherSVGId, svgId,
                                                     StringComparison.OrdinalIgnoreCase))
                                            {
                                                idMismatch = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // refElementの番号を上書き
                                            svgId      = element.GetAttribute(YOE.B(866));
                                            hasSVGId   = !string.IsNullOrEmpty(svgId);

                                            if (hasSVGId)
                                            {
                                                refElement = element;
                                            }
                                        }

                                        //図形キャッシュ
                                        partsGeometries.Add(geommetry);
                                    }
                                }
                            }
                        } // End of while

                        //その影響を取り除く
                        XmlNode removes = defsElement.RemoveChild(baseDefs);
                        defsElement.WR(baseDefs);

                        XmlNode returnNode = refBaseDefs.AppendChild(baseDefs);

                        defsElement.SP.VQ = false;

                        // Checked only after the restore steps above.
                        if (idMismatch)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Defs以外の子ノード(初期状態用)
                    NSD element = (object)childNode as NSD;
                    // Same rules as for lent content, but a conflicting id returns at once since
                    // nothing here needs restoring.
                    if (element != null && element.JF == CEE.B)
                    {
                        Geometry geommetry = WRD.BC((KSD)element, viewPortInfo.L);
                        if (geommetry != null)
                        {
                            if (hasSVGId)
                            {
                                string otherSVGId = element.GetAttribute(YOE.B(866));
                                if (!string.IsNullOrEmpty(otherSVGId) &&
                                    !string.Equals(otherSVGId, svgId,
                                     StringComparison.OrdinalIgnoreCase))
                                    return;
                            }
                            else
                            {
                                svgId      = element.GetAttribute(YOE.B(866));
                                hasSVGId   = !string.IsNullOrEmpty(svgId);

                                if (hasSVGId)
                                {
                                    refElement = element;
                                }
                            }

                            //図形キャッシュ
                            partsGeometries.Add(geommetry);
                        }
                    }
                }
            }

            // Success needs at least one geometry and some element with an id. Example: node
            // without id whose children p1 and P1 both yield geometry gives refElement = the first
            // child and permitParts true; children p1 and p2 return at the second with permitParts
            // false.
            if (!(partsGeometries.Count == 0 || refElement == null))
            {
                this.ownerElement	= refElement;
                this.geometries   = partsGeometries;
                this.permitParts	= true;
            }
        }
	}

}
