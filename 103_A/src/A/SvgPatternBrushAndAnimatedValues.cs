/*
 * Builds a tiled WPF DrawingBrush from the element held in _pattern, and defines several element
 * and value types used with it. XME renders the pattern in four steps. It moves the children of
 * _pattern.SR under a new host element appended to _pattern, runs an ASD visitor over that host,
 * and then moves the children back. The tile rectangle and the pattern's matrix, shifted by its
 * x/y offsets, then configure the brush. YME and BNE expose attribute-derived values and delegate
 * to helper objects built in their constructors. ZME derives the points of a relative path segment
 * from the previous segment, and CNE, DNE and ENE each pair a base value with an animated value
 * that starts as that same value.
 */
namespace A {
    using ImageGear.Vector;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;

    /// <summary>
    /// Only D is public; the private helpers share _pattern and _originalParent, and every
    /// CreateHostElement must be followed by RestoreChildren, because until then the host holds the
    /// moved children.
    /// </summary>
    internal sealed class XME : YRD {
        /// <summary>
        /// Parent of the first moved child, recorded by CreateHostElement so RestoreChildren knows
        /// where to return the children; it isn't updated when the child list is empty.
        /// </summary>
        private XmlElement _originalParent;
        private VFE _pattern;
        
        public 
                XME(VFE pattern) 
                : base() {
            _pattern = pattern;
        }

        public override System.Windows.Media.Brush 
                D(System.Windows.Rect bounds, UCE stylable) {
            // The tile rectangle is resolved against a unit rectangle, so any scaling by width or
            // height multiplies by 1; for example a J of 50 with H equal to UHE.C gives 50 × 1 /
            // 100 = 0.5.
            System.Windows.Rect _tempRect = new System.Windows.Rect(0, 0, 1, 1);
            Drawing _drawing = BuildDrawing(stylable);
            System.Windows.Rect _tileRect = GetPatternRect(_tempRect);
            DrawingBrush _tempBrush = new DrawingBrush(_drawing);
            // Viewbox and Viewport are the same absolute rectangle, so each tile shows its region
            // of the drawing at 1:1, and TileMode.Tile repeats it.
            _tempBrush.Viewbox = _tileRect;
            _tempBrush.Viewport = _tileRect;
            _tempBrush.ViewboxUnits = BrushMappingMode.Absolute;
            _tempBrush.ViewportUnits = BrushMappingMode.Absolute;
            _tempBrush.TileMode = TileMode.Tile;
            // The transform is computed against the drawing's own bounds and is attached only when
            // it exists and differs from identity, so otherwise the brush's Transform stays unset.
            System.Windows.Media.MatrixTransform _matrix = GetPatternTransform(_drawing.Bounds);
            if (_matrix != null) {
                if (!_matrix.Matrix.IsIdentity) {
                    _tempBrush.Transform = _matrix;
                }
            }

            return _tempBrush;
        }

        private FTD 
                CreateHostElement() {
            // The new element comes from _pattern.SP.CreateElement with an empty prefix; the as
            // cast yields null if the result isn't an FTD.
            FTD _tempHost = _pattern.SP.CreateElement("", YOE.B(152), YOE.B(4821)) as FTD;
            XmlNodeList _tempChildren = _pattern.SR;
            // The first child's parent is recorded before the loop moves the children away from
            // it.
            if (_tempChildren.Count > 0) { 
                _originalParent = _tempChildren[0].ParentNode as XmlElement;
            }
            // XmlNode.AppendChild detaches a node from its current parent, so after this loop the
            // children sit under the host instead of their old parent.
            for (int _indx = 0; _indx < _tempChildren.Count; _indx++) {
                _tempHost.AppendChild(_tempChildren[_indx]);
            }
            // This attribute is copied only when present, while the four below are copied
            // unconditionally.
            if (_pattern.HasAttribute(YOE.B(1349))) {
                _tempHost.SetAttribute(YOE.B(1349), _pattern.GetAttribute(YOE.B(1349)));
            }
            _tempHost.SetAttribute(YOE.B(1232), _pattern.GetAttribute(
                YOE.B(1232)));
            _tempHost.SetAttribute(YOE.B(1242), _pattern.GetAttribute(YOE.B(1242)));
            _tempHost.SetAttribute(YOE.B(1245), _pattern.GetAttribute(YOE.B(1245)));
            _tempHost.SetAttribute(YOE.B(1265), _pattern.GetAttribute(YOE.B(1265)));
            // When VN.D equals ULE.B, the attribute copied above is overwritten with a fixed
            // value, whatever _pattern had.
            if (_pattern.VN.D.Equals(ULE.B)) {
                _tempHost.SetAttribute(YOE
                    .B(1349), YOE.B(30663));
            }
            // The host stays appended to _pattern until RestoreChildren removes it again.
            XmlNode o = _pattern.AppendChild(_tempHost);

            return _tempHost;
        }

        private void 
                RestoreChildren(FTD host) {
            // Always moving the current first child preserves the original order, and the loop
            // ends when the host is empty.
            while (host.ChildNodes.Count > 0) {
                _originalParent.AppendChild(host.ChildNodes[0]);
            }
            XmlNode o = _pattern.RemoveChild(host);
        }

        private System.Windows.Media.Drawing 
                BuildDrawing(UCE stylable) {
            ASD _tempVisitor;
            _tempVisitor = new ASD();
            // The visitor's H is _pattern.SP.QK cast to TGE, null if it is another type.
            _tempVisitor.H = _pattern.SP.QK as TGE;

            // The caller's style value from S.V() gets its M flag set and is wrapped in a new UCE,
            // which then receives the caller's V.
            RJE _tempStyle = stylable.S.V();
            _tempStyle.M = true;
            UCE _tempStylable = new UCE(true, _tempStyle);
            _tempStylable.KB(null, stylable.V, null);

            FTD _tempHost = CreateHostElement();
            // The visitor runs on the host while it still holds the pattern's children.
            _tempVisitor.I((KSD) _tempHost, _tempStylable);

            Drawing drawing = _tempVisitor.N;
            // The children return to their parent only after N has been read, so the drawing is
            // taken while the host still holds them.
            RestoreChildren(_tempHost);

            return drawing;
        }

        private double 
                ResolveLength(NDE length, KDE direction, Rect bounds) {
            if (_pattern.UN.D.Equals(ULE.A)) {
                return length.I;
            }
            // Otherwise J is scaled by the bounds width for KDE.B or the height for any other
            // direction, then divided by 100 when H equals UHE.C; J 20 against width 200 gives
            // 4000, then 40.
            double num = length.J;
            if (direction == KDE.B) {
                num *= bounds.Width;
            }
            else {
                num *= bounds.Height;
            }
            if (length.H == UHE.C) {
                num /= 100;
            }
            return num;
        }
        
        private System.Windows.Rect 
                GetPatternRect(System.Windows.Rect bounds) {
            // X and Width resolve with KDE.B, while Y and Height resolve with KDE.A.
            return new System.Windows.Rect() {
                X = ResolveLength(_pattern.FG.C as NDE, KDE.B, bounds), Y = ResolveLength(_pattern.GG.C as NDE, 
                KDE.A, bounds), Width = ResolveLength(_pattern.HG.C as NDE, KDE.B, bounds), Height = ResolveLength(
                _pattern.IG.C as NDE, KDE.A, bounds)};
        }

        private System.Windows.Media.MatrixTransform 
                GetPatternTransform(System.Windows.Rect bounds) {
            // The six components come from the RAE in WN.D, in the MatrixTransform constructor's
            // M11, M12, M21, M22, OffsetX, OffsetY order.
            VJE _tempMatrix = ((RAE) (_pattern.WN.D)).T;
            System.Windows.Media.MatrixTransform m = new System.Windows.Media.MatrixTransform(_tempMatrix.I, _tempMatrix
                .J, _tempMatrix.K, _tempMatrix.L, _tempMatrix.M, _tempMatrix.N);
            double num = ResolveLength(_pattern.FG.C as NDE, KDE.B, bounds);
            double num2 = ResolveLength(_pattern.GG.C as NDE, KDE.A, bounds);
            // Matrix is a struct, so the copy is shifted and assigned back; TranslatePrepend
            // applies the x/y offset before the pattern matrix, so an offset of (5, 0) under a 2x
            // scale moves the tile by 10.
            System.Windows.Media.Matrix _offsetMatrix = m.Matrix;
            _offsetMatrix.TranslatePrepend(num, num2);
            m.Matrix = _offsetMatrix;
            return m;
        }
    }

    /// <summary>
    /// Element type whose CG and TR members delegate to an LLE created for this instance.
    /// </summary>
    internal sealed class YME : YZD, QKE, XSD, PVD, KSD, JSD, ISD, CSD, BSD, RSD
        , SSD, TSD, MSD, DSD {
        private LLE _uriReference;
        
        public 
                YME(string A, string B, string C, YEE D) 
                : base(A, B, C, D) {
            _uriReference = new LLE(this);
        }

        public TYD 
                VO {
            get {
                // A new UYD is built on each read from this element, two fixed strings and KDE.B.
                return new UYD((LSD) this, YOE.B(13072), KDE.B, YOE.B(28994));
            }
        }

        public LGE 
                WO {
            get {
                // Defaults to HXD.A and switches to HXD.B only when the attribute equals one fixed
                // string; the enum value reaches AOE as a ushort.
                HXD _tempAnchor = HXD.A;
                if (GetAttribute(YOE.B(13095)) == YOE.B(30678)) {
                    _tempAnchor = HXD.B;
                }
                return new AOE((ushort) _tempAnchor);
            }

        }

        public LGE 
                XO {
            get {
                // Same scheme as WO: AZD.A unless the attribute equals one fixed string, in which
                // case AZD.B.
                AZD _tempBasis = AZD.A;
                if (GetAttribute(YOE.B(13108)) == YOE.B(275)) {
                    _tempBasis = AZD.B;
                }
                return new AOE((ushort) _tempBasis);
            }
        }

        public PJE 
                CG {
            get {
                return _uriReference.CG;
            }
        }

        public XmlElement 
                TR {
            get {
                // The as cast yields null when CS is not an XmlElement.
                return _uriReference.CS as XmlElement;
            }
        }
    }

    /// <summary>
    /// Relative path segment: its end point is the previous segment's end plus (Q, R), and its two
    /// cubic control points are derived from one control point reflected from the previous segment.
    /// </summary>
    internal sealed class ZME : HAE, EFE, RTD {
        private double _dx;
        private double _dy;
        
        public 
                ZME(double dx, double dy) 
                : base(RLE.S) {
            _dx = dx;
            _dy = dy;
        }

        public double 
                Q {
            get { return _dx; }
            set { _dx = value; }
        }

        public double 
                R {
            get { return _dy; }
            set { _dy = value; }
        }

        /// <summary>
        /// When the previous segment is an HAE, its control point is reflected through its end
        /// point: end (10, 10) and control (6, 8) give (14, 12); for other segment types the
        /// previous end point itself is used.
        /// </summary>
        public override SharpVectors.Dom.Svg.SvgPointF EB {
            get {
                YUD pathElement = this.KB;

                if (pathElement == null ||
                    !(pathElement is HAE))
                {
                    return pathElement.X;
                }
                else 
                {
                    SharpVectors.Dom.Svg.SvgPointF prevcc = pathElement.X;
                    SharpVectors.Dom.Svg.SvgPointF prevc = 
                        ((HAE) pathElement).EB;
                    return new SharpVectors.Dom.Svg.SvgPointF(
                        2 * prevcc.X - prevc.X, 2 * prevcc.Y - prevc.Y);
                }
            }
        }
        
        public override SharpVectors.Dom.Svg.SvgPointF X {
            get {
                YUD pathElement = this.KB;

                SharpVectors.Dom.Svg.SvgPointF prev;
                // With no previous segment the offsets start from the origin, so (Q, R) = (3, 4)
                // gives the point (3, 4).
                if (pathElement == null) {
                    prev = new SharpVectors.Dom.Svg.SvgPointF(0, 0);
                } else {
                    prev = pathElement.X;
                }
                return new SharpVectors.Dom.Svg.SvgPointF(prev.X + this.Q, prev.Y + this.R);
            }
        }

        public override SharpVectors.Dom.Svg.SvgPointF BB {
            get { 
	            SharpVectors.Dom.Svg.SvgPointF prev = this.KB.X;
	            SharpVectors.Dom.Svg.SvgPointF prevc = this.EB;
    	
                // First cubic control point, two thirds of the way from the previous end to the
                // control point: start (0, 0) and control (3, 6) give (2, 4).
                double num = prev.X + (prevc.X - prev.X) * 2 / 3;
                double num2 = prev.Y + (prevc.Y - prev.Y) * 2 / 3;

	            return new SharpVectors.Dom.Svg.SvgPointF(num, num2);
            }
        }

        public override SharpVectors.Dom.Svg.SvgPointF CB {
            get { 
	            SharpVectors.Dom.Svg.SvgPointF pt = this.X;
	            SharpVectors.Dom.Svg.SvgPointF prevc = this.EB;

                // Second cubic control point, one third of the way from the control point to this
                // end: control (3, 6) and end (6, 0) give (4, 4); together with BB this expresses
                // the quadratic curve as a cubic.
                double num = prevc.X + (pt.X - prevc.X) / 3;
                double num2 = prevc.Y + (pt.Y - prevc.Y) / 3;

	            return new SharpVectors.Dom.Svg.SvgPointF(num, num2);
            }
        }

        public override string W {
            get {
                // The text is P, then Q, a fixed separator and R, using StringBuilder's default
                // formatting of the doubles.
                System.Text.StringBuilder _tempSB = new System.Text.StringBuilder();
                System.Text.StringBuilder a = _tempSB.Append(this.P);
                System.Text.StringBuilder a0 = _tempSB.Append(this.Q);
                System.Text.StringBuilder a1 = _tempSB.Append(YOE.B(4818));
                System.Text.StringBuilder a2 = _tempSB.Append(this.R);
                return _tempSB.ToString();
            }
        }
    }

    /// <summary>
    /// Element whose YF and conditional members UF, VF, WF and XF delegate to the VAE and HDE built
    /// from this instance in the constructor.
    /// </summary>
    internal sealed class BNE : QSD, TLE, KSD, JSD, ISD, CSD, BSD, RSD, SSD, 
        TSD, MSD, PSD, OSD, DSD {
        private HDE _conditionalTests;
        private VAE _elementSupport;
        
        internal 
                BNE(string A, string B, string C, YEE D) 
                : base(A, B, C, D) {
            _elementSupport = new VAE(this);
            _conditionalTests = new HDE(this);
        }

        public override CEE 
                JF {
            get {
                // Always reports CEE.H.
                return CEE.H;
            }
        }

        public VYD 
                YF {
            get {
                return _elementSupport.D;
            }
        }

        public IDE 
                UF {
            get {
                return _conditionalTests.UF;
            }
        }

        public IDE 
                VF {
            get {
                return _conditionalTests.VF;
            }
        }

        public IDE 
                WF {
            get {
                return _conditionalTests.WF;
            }
        }

        public bool 
                XF(string extension) {
            return _conditionalTests.XF(extension);
        }
    }

    internal sealed class CNE : BEE {
        private RAE _baseValue;
        private RAE _animValue;
        
        public 
                CNE(string value) 
                : base() {
            _baseValue = new RAE(value);
            // Base and animated properties return the same RAE instance, so a change made through
            // one is visible through the other.
            _animValue = _baseValue;
        }

        public QAE C {
            get {
                return _baseValue;
            }
        }

        public QAE D {
            get {
                return _animValue;
            }
        }
    }

    internal sealed class DNE : PJE {
        private string _baseValue;
        private string _animValue;
        
        public 
                DNE(string value) 
                : base() {
            _baseValue = value;
            _animValue = _baseValue;
        }

        public string C {
            get {
                return _baseValue;
            }
            // Setting C replaces only the base string; D keeps the value given to the constructor.
            set {
                _baseValue = value;
            }
        }

        public string D {
            get {
                return _animValue;
            }
        }
    }

    internal sealed class ENE : BZD {
        private HME _baseValue;
        private HME _animValue;
        
        public 
                ENE(string value) 
                : base() {
            _baseValue = new HME(value);
            _animValue = _baseValue;
        }
            
        public 
                ENE(HME value) 
                : base() {
            // The given HME is stored as is and shared by the base and animated properties.
            _baseValue = value;
            _animValue = _baseValue;
        }

        public OJE C {
            get {
                return _baseValue;
            }
        }

        public OJE D {
            get {
                return _animValue;
            }
        }
    }
}
