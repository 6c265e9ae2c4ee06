/*
 * Base class for drawn slide shapes. It reads PresentationML shape markup into a transform, fill
 * and line styles, geometry and paragraph styles, then builds drawing primitives and laid-out
 * paragraphs and adds them to WE. ReadNonVisualProperties records the placeholder and, through
 * ApplyPlaceholderStyles, reads the shapes found through Framework.N and Framework.M in
 * placeholder mode, which sets styles and the transform but draws nothing. A later ReadShape of
 * the shape itself overrides those values, creates primitives in CreatePrimitives and lays out
 * text in ReadTextBody, which takes its insets and adjusted bounds from CreatePrimitives. These
 * steps share state through fields such as ShapeTransform, ParaStyles, FillStyle and the geometry
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using Dml = DocumentFormat.OpenXml.Drawing;
using Pml = DocumentFormat.OpenXml.Presentation;

namespace A
{
    internal abstract class VWC : DRC
    {
        #region creation
        /// <summary>
        /// FillStyle starts as the no-fill style, so a shape with neither a fill reference nor a
        /// background fill has no fill; m_shapeType starts null, so IsCalloutShape is false until a
        /// preset is read.
        /// </summary>
        protected VWC(CUC fr, DUC par)
            : base(fr.O.SP, fr.K)
        {
            m_framework = fr;
            m_parentGroup = par;
            m_shapeType = null;
            FillStyle = Framework.L.GetNoFillStyle();
            m_appShapeInfo = NLD.Create(null);
        }
        #endregion

        #region properties
        public OED EffectiveShapeInfo
        {
            get
            {
                return m_effectiveShapeInfo;
            }
        }

        public CUC Framework
        {
            get
            {
                return m_framework;
            }
        }

        public XSC ShapeTransform
        {
            get
            {
                return m_transform;
            }
            private set
            {
                m_transform = value;
            }
        }

        public MJD ParaStyles
        {
            get
            {
                return m_parStyles;
            }
            set
            {
                m_parStyles = value;
            }
        }

        public NLD AppShapeInfo
        {
            get { return m_appShapeInfo; }
        }

        protected bool IsTextBox
        {
            get
            {
                return m_isTextBox;
            }
            private set
            {
                m_isTextBox = value;
            }
        }

        protected bool HasPlaceholder
        {
            get
            {
                return m_placehld != null;
            }
        }

        /// <summary>
        /// With no placeholder, or one without a type attribute, the type reads as Object, which
        /// ApplyPlaceholderStyles sends to its Body branch.
        /// </summary>
        protected Pml.PlaceholderValues PlaceholderType
        {
            get
            {
                if (m_placehld == null || m_placehld.Type == null)
                    return Pml.PlaceholderValues.Object;

                return m_placehld.Type.Value;
            }
        }

        /// <summary>
        /// True only for the sixteen preset callout types listed; such shapes get their own
        /// fixed-position container in CreatePrimitives.
        /// </summary>
        protected bool IsCalloutShape
        {
            get
            {
                if (m_shapeType == null)
                    return false;

                switch ((ShapeTypeValues)m_shapeType)
                {
                    case ShapeTypeValues.Callout1:
                    case ShapeTypeValues.Callout2:
                    case ShapeTypeValues.Callout3:
                    case ShapeTypeValues.AccentCallout1:
                    case ShapeTypeValues.AccentCallout2:
                    case ShapeTypeValues.AccentCallout3:
                    case ShapeTypeValues.BorderCallout1:
                    case ShapeTypeValues.BorderCallout2:
                    case ShapeTypeValues.BorderCallout3:
                    case ShapeTypeValues.AccentBorderCallout1:
                    case ShapeTypeValues.AccentBorderCallout2:
                    case ShapeTypeValues.AccentBorderCallout3:
                    case ShapeTypeValues.WedgeRectangleCallout:
                    case ShapeTypeValues.WedgeRoundRectangleCallout:
                    case ShapeTypeValues.WedgeEllipseCallout:
                    case ShapeTypeValues.CloudCallout:
                        return true;
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// The as cast yields null when the part found for id is not an ImagePart.
        /// </summary>
        public override DocumentFormat.OpenXml.Packaging.ImagePart OE(string id)
        {
            return Framework.P(id) as DocumentFormat.OpenXml.Packaging.ImagePart;
        }

        /// <summary>
        /// ApplyPlaceholderStyles runs even for null properties, so ParaStyles is always reassigned
        /// to a list style here.
        /// </summary>
        protected void ReadNonVisualProperties(Pml.NonVisualPictureProperties nvPicProps)
        {
            if (nvPicProps != null)
                m_placehld = nvPicProps.ApplicationNonVisualDrawingProperties.PlaceholderShape;

            ApplyPlaceholderStyles();
        }

        protected void ReadNonVisualProperties(Pml.NonVisualShapeProperties nvShapeProps)
        {
            if (nvShapeProps != null)
            {
                m_placehld = nvShapeProps.ApplicationNonVisualDrawingProperties.PlaceholderShape;
                if (nvShapeProps.NonVisualShapeDrawingProperties != null)
                {
                    // An absent TextBox attribute keeps the current IsTextBox value.
                    BooleanValue textBox = nvShapeProps.NonVisualShapeDrawingProperties.TextBox ?? IsTextBox;
                    IsTextBox = textBox;
                }
            }

            ApplyPlaceholderStyles();
        }

        protected void ReadNonVisualProperties(Pml.NonVisualConnectionShapeProperties nvConnectorProps)
        {
            if (nvConnectorProps != null)
                m_placehld = nvConnectorProps.ApplicationNonVisualDrawingProperties.PlaceholderShape;

            ApplyPlaceholderStyles();
        }

        protected void ReadNonVisualProperties(Pml.NonVisualGraphicFrameProperties nvGraphicProps)
        {
            if (nvGraphicProps != null)
                m_placehld = nvGraphicProps.ApplicationNonVisualDrawingProperties.PlaceholderShape;

            ApplyPlaceholderStyles();
        }

        /// <summary>
        /// The first call creates the transform, and later calls load into the same object. A
        /// shape's own xfrm therefore overrides one read from an inherited placeholder shape, and
        /// without an xfrm the inherited one stays.
        /// </summary>
        protected void UpdateTransform(Dml.Transform2D transform)
        {
            if (ShapeTransform == null)
                ShapeTransform = XSC.LoadFromTransform(transform);
            else
                ShapeTransform.LoadTransform(transform);
        }

        protected void UpdateTransform(Pml.Transform transform)
        {
            if (ShapeTransform == null)
                ShapeTransform = XSC.LoadFromTransform(transform);
            else
                ShapeTransform.LoadTransform(transform);
        }

        /// <summary>
        /// Does nothing when this shape has no parent group of its own.
        /// </summary>
        protected void ApplyParentGroup(DUC parentGroup)
        {
            if (m_parentGroup != null)
                m_parentGroup.K(parentGroup);
        }

        /// <summary>
        /// The type and the adjust list are recorded only together, and only when the prst
        /// attribute is present; a later preset read replaces both.
        /// </summary>
        protected void ReadPresetGeometry(Dml.PresetGeometry presetGeom)
        {
            if (presetGeom != null)
            {
                if (presetGeom.Preset != null)
                {
                    m_shapeType = presetGeom.Preset.Value;
                    m_shapeAdj = presetGeom.AdjustValueList;
                }
            }
        }

#region shape reading
        /// <summary>
        /// The style is read before UseBackgroundFill, so a true flag replaces any fill that the
        /// style reference chose. Primitives are created only outside placeholder mode, and their
        /// insets and adjusted bounds are passed on to the text body.
        /// </summary>
        protected void ReadShape(Pml.Shape sp, bool isPlaceholder)
        {
            if (sp == null)
                return;

            ReadShapeStyle(sp.ShapeStyle);

            if (sp.UseBackgroundFill != null)
            {
                if (sp.UseBackgroundFill.Value == true)
                    FillStyle = Framework.Background.FillStyle;
            }

            ReadShapeProperties(sp.ShapeProperties, isPlaceholder);

            OTD alteredBody = null;
            Insets tgFixed = null;
            if (!isPlaceholder)
            {
                tgFixed = CreatePrimitives(out alteredBody);
            }

            ReadTextBody(sp.TextBody, tgFixed, isPlaceholder, alteredBody);
        }

        /// <summary>
        /// Same order as for a shape, without a background fill or text.
        /// </summary>
        protected void ReadShape(Pml.ConnectionShape cxn, bool isPlaceholder)
        {
            if (cxn == null)
                return;

            ReadShapeStyle(cxn.ShapeStyle);
            ReadShapeProperties(cxn.ShapeProperties, isPlaceholder);

            if (!isPlaceholder)
            {
                Insets tgFixed = CreatePrimitives();
            }
        }

        /// <summary>
        /// Fill and line styles are looked up by the reference's idx and then passed the reference
        /// through N. Without an idx, the current style is kept and still passed the reference. A
        /// font reference merges into ParaStyles through D.
        /// </summary>
        protected void ReadShapeStyle(Pml.ShapeStyle styleRef)
        {
            if (styleRef == null)
                return;

            if (styleRef.FillReference != null)
            {
                if (((Dml.StyleMatrixReferenceType)(styleRef.FillReference)).Index != null)
                    FillStyle = Framework.L.GetBackgroundOrFillStyle(((Dml.StyleMatrixReferenceType) styleRef.FillReference).Index.Value);

                if (FillStyle != null)
                    FillStyle.N(styleRef.FillReference);
            }

            if (styleRef.LineReference != null)
            {
                if (((Dml.StyleMatrixReferenceType)(styleRef.LineReference)).Index != null)
                    LineStyle = Framework.L.GetLineStyle(((Dml.StyleMatrixReferenceType)styleRef.LineReference).Index.Value);

                if (LineStyle != null)
                    ((CZC)LineStyle).N(styleRef.LineReference);
            }

            if (styleRef.FontReference != null)
                ParaStyles = ParaStyles.D(styleRef.FontReference);
        }

        /// <summary>
        /// Returns before reading geometry when no transform exists yet, either from this xfrm or
        /// from an earlier inherited read. The box is copied into WE's box after the parent group's
        /// K has been applied to the transform.
        /// </summary>
        protected void ReadShapeProperties(Pml.ShapeProperties shapeProps, bool isPlaceholder)
        {
            if (shapeProps == null)
                return;

            if (shapeProps.Transform2D != null)
                UpdateTransform(shapeProps.Transform2D);

            if (ShapeTransform == null)
                return;

            if (m_parentGroup != null)
                m_parentGroup.K(ShapeTransform);

            WE.BoundingBox.F = ShapeTransform.BoundingBox.F;
            WE.BoundingBox.G = ShapeTransform.BoundingBox.G;
            WE.BoundingBox.H = ShapeTransform.BoundingBox.H;
            WE.BoundingBox.I = ShapeTransform.BoundingBox.I;

            // Transform2D was handled above. Custom geometry is stored for CreatePrimitives, where
            // it takes precedence over a preset; any other child goes to AF.
            foreach (var child in shapeProps.Elements())
            {
                if (child is Dml.Transform2D)
                    continue;
                var presetGeom = child as Dml.PresetGeometry;
                if (presetGeom != null)
                    ReadPresetGeometry(presetGeom);
                else
                {
                    var customGeom = child as Dml.CustomGeometry;
                    if (customGeom != null)
                    {
                        m_geomDef = customGeom;
                    }
                    else if (AF(child, isPlaceholder))
                        continue;
                }
            }
        }

        /// <summary>
        /// Both methods scale through the parent group's L and dereference m_parentGroup without a
        /// check, so they need a parent group.
        /// </summary>
        protected double ScaleCoordinate(double pptCoordinate)
        {
            return m_parentGroup.L(pptCoordinate);
        }

        protected double ScaleSize(double pptSize)
        {
            return m_parentGroup.L(pptSize);
        }
#endregion

#region getting primitives
        protected Insets CreatePrimitives()
        {
            OTD tgAltered;
            return CreatePrimitives(out tgAltered);
        }

        /// <summary>
        /// Without a transform nothing is drawn: empty insets come back and tgAltered is null.
        /// </summary>
        protected Insets CreatePrimitives(out OTD tgAltered)
        {
            tgAltered = null;

            if (ShapeTransform == null)
                return new Insets();

            // create the outer (first) part of the transform for the shape
            System.Windows.Media.TransformGroup ttg = ShapeTransform.CreateTransformForDeviceContext();

            // insert the internal (last) transform from parent group (if exists)
            if (m_parentGroup != null)
            {
                // The group's transforms are appended after the shape's own, so they apply after
                // it in the TransformGroup.
                System.Windows.Media.TransformGroup gt = m_parentGroup.CreateTransformForDeviceContext();
                foreach (System.Windows.Media.Transform t in gt.Children)
                    ttg.Children.Add(t);
            }

            // create primitives
            OED initialbb = WE;
            ZQC cf;
            if (m_geomDef != null)
                cf = MAD.A(initialbb, m_geomDef, ttg, LineStyle);
            else
            {
                // A callout gets a separate fixed-position container sized to the transform's box
                // and stored as EffectiveShapeInfo; its primitives go there instead of into WE.
                if (IsCalloutShape)
                {
                    m_effectiveShapeInfo = OED.GE(m_framework.O.SP, m_framework.K);
                    m_effectiveShapeInfo.HasFixedPosition = true;
                    m_effectiveShapeInfo.BoundingBox.F = ShapeTransform.BoundingBox.F;
                    m_effectiveShapeInfo.BoundingBox.G = ShapeTransform.BoundingBox.G;
                    m_effectiveShapeInfo.BoundingBox.H = ShapeTransform.BoundingBox.H;
                    m_effectiveShapeInfo.BoundingBox.I = ShapeTransform.BoundingBox.I;
                    initialbb = m_effectiveShapeInfo;
                }
                cf = MAD.A(initialbb, m_shapeType, m_shapeAdj, ttg, LineStyle);
            }
            // A null result from MAD.A ends here with empty insets and nothing added.
            if (cf == null)
                return new Insets();

            double thickness = 0.0;
            System.Windows.Media.Color? pixColor = null;
            double[] pixDash = null;
            List<KRC> postProcess = new List<KRC>(2);
            // cf.U fills postProcess with primitives that the final loop gives stroke settings
            // without checking element.Stroke.
            ICollection<OHD> holder = cf.U(postProcess);
            if (LineStyle != null)
            {
                // With no line style, thickness stays 0 and colour and dash stay null, and stroked
                // primitives receive those values.
                thickness = LineStyle.Width * TSC.LeftRightRatio;
                System.Windows.Media.Color? rgb = LineStyle.L(Framework.L);
                pixColor = rgb;
                pixDash = LineStyle.T();
            }

            if (holder != null)
            {
                Rect rectClip = new Rect(initialbb.BoundingBox.F, initialbb.BoundingBox.G, initialbb.BoundingBox.H, initialbb.BoundingBox.I);
                // tgAltered repeats the container's box; ReadTextBody uses it as the text bounds
                // instead of WE's box, which differs for callouts.
                tgAltered = new OTD(initialbb.BoundingBox.F, initialbb.BoundingBox.G, initialbb.BoundingBox.H, initialbb.BoundingBox.I);
                double sxAngle = (ShapeTransform != null) ? ShapeTransform.RotationAngle : 0.0;

                foreach (var element in holder)
                {
                    KRC uPrimitive = element.Element;
                    // JD is cleared on every primitive here; only the post-processed primitives
                    // set it below.
                    uPrimitive.JD = null;
                    if (FillStyle != null)
                    {
                        if (FillStyle.Image != null)
                        {
                            BF(uPrimitive);
                        }
                        else
                        {
                            Brush uFillBrush = null;
                            XGD fillstyle = this.FillStyle.K;
                            // The fill mode picks a brush variant. Lighten and LightenLess pass
                            // 0.7 and 0.9 in the first factor slot; Darken and DarkenLess pass
                            // 0.45 and 0.65 in the second, each with -1 in the other slot. None
                            // leaves no brush, and any other mode uses the brush from M.
                            switch (element.Fill)
                            {
                                case PathFillModeValues.Lighten:
                                    uFillBrush = fillstyle.G(this.Framework.L, rectClip, sxAngle, 0.7, -1);
                                    break;
                                case PathFillModeValues.LightenLess:
                                    uFillBrush = fillstyle.G(this.Framework.L, rectClip, sxAngle, 0.9, -1);
                                    break;
                                case PathFillModeValues.Darken:
                                    uFillBrush = fillstyle.G(this.Framework.L, rectClip, sxAngle, -1, 0.45);
                                    break;
                                case PathFillModeValues.DarkenLess:
                                    uFillBrush = fillstyle.G(this.Framework.L, rectClip, sxAngle, -1, 0.65);
                                    break;
                                case PathFillModeValues.None:
                                    break;
                                default:
                                    uFillBrush = this.FillStyle.M(this.Framework.L, rectClip, sxAngle);
                                    break;
                            }
                            uPrimitive.KD = uFillBrush;
                        }
                    }
                    // Line settings go only to primitives whose path is stroked.
                    if (element.Stroke)
                    {
                        uPrimitive.GD = thickness;
                        uPrimitive.HD = pixColor;
                        uPrimitive.ID = pixDash;
                    }

                    // Each primitive is added to the container chosen above, which is WE or the
                    // callout's own container.
                    initialbb.SE(uPrimitive);
                }
            }

            foreach (KRC uPrimitive in postProcess)
            {
                uPrimitive.GD = thickness;
                uPrimitive.HD = pixColor;
                // An open WED path gets no JD; any other post-processed primitive gets the line
                // colour there as well.
                uPrimitive.JD = (uPrimitive is WED && !((WED)uPrimitive).IsClosed) ? null : pixColor;
                initialbb.SE(uPrimitive);
            }

            return cf.T;
        }

        /// <summary>
        /// Body properties are loaded in placeholder reads too, so the inherited ones are already
        /// in m_appShapeInfo before the shape's own are loaded.
        /// </summary>
        private void ReadTextBody(Pml.TextBody txBody, Insets parent, bool isPlaceholder, OTD aedAdjust)
        {
            if (txBody == null)
                return;

            m_appShapeInfo.LoadInstance(txBody.BodyProperties);

            // In placeholder mode only the list style is merged into ParaStyles, and nothing is
            // laid out.
            if (isPlaceholder)
            {
                ListStyle pls = txBody.ListStyle;
                ParaStyles = (pls != null) ? ParaStyles.D(pls) : ParaStyles;
                return;
            }

            // calculate effective box and vertical size
            m_appShapeInfo.Inset.Apply(parent);
            MJD inheritedPs = ParaStyles.D(txBody.ListStyle);

            // The bounds from CreatePrimitives are used when present, else WE's box; the first
            // paragraph's origin is the corner of those bounds moved by the left and top insets.
            OTD rcBound = aedAdjust;
            if (aedAdjust == null)
                rcBound = WE.BoundingBox;
            WE.BindingElement.SP.TN.N.X = rcBound.F + m_appShapeInfo.Inset.Left;
            WE.BindingElement.SP.TN.N.Y = rcBound.G + m_appShapeInfo.Inset.Top;
            double RectHeight = rcBound.I;
            // A zero or negative height falls back to the transform's height for anchoring.
            if (RectHeight <= 0.0 && ShapeTransform != null)
                RectHeight = ShapeTransform.BoundingBox.I;

            // create paragraphs
            m_wordMap.Clear();
            // m_wordMap, cleared just above, is shared by all paragraphs of this body; each
            // paragraph is built from the previous one, which is passed as last.
            XHD last = null;
            foreach (var child in txBody.Elements())
            {
                Paragraph par = child as Paragraph;
                if (par != null)
                {
                    // The available width is the bounds' width minus the left and right insets,
                    // floored at 0. A width of 100 with insets of 10 and 10 gives 80; insets
                    // summing to 120 give 0.
                    last = XHD.KE(par, last, this.WE.BindingElement, Math.Max(0.0, rcBound.H - (m_appShapeInfo.Inset.Left + m_appShapeInfo.Inset.Right)), 
                        inheritedPs, m_appShapeInfo, this.m_framework, m_wordMap);
                    WE.SE(last);
                }
            }

            // adjust vertical placement
            if (m_appShapeInfo.Anchor != TextAnchoringTypeValues.Top)
            {
                // get paragraphs' boundaries
                double limTop = double.MaxValue, limBot = double.MinValue;
                // Only XHD elements are counted, because WE also holds the shape's primitives.
                foreach (var elem in WE.QE)
                {
                    if (elem is XHD)
                    {
                        limTop = Math.Min(limTop, elem.BoundingBox.G);
                        limBot = Math.Max(limBot, elem.BoundingBox.G + elem.BoundingBox.I);
                    }
                }

                double textHeight = limBot - limTop;
                double adjust = 0.0;
                // Example: RectHeight 200, insets of 10 and 10 and a text height of 100 give an
                // adjust of 40 for Center and 80 for Bottom. Any other anchor leaves the adjust at
                // 0, so nothing moves.
                switch (m_appShapeInfo.Anchor)
                {
                    case TextAnchoringTypeValues.Center:
                        adjust = (RectHeight - m_appShapeInfo.Inset.Top - m_appShapeInfo.Inset.Bottom - textHeight) / 2.0;
                        break;
                    case TextAnchoringTypeValues.Bottom:
                        adjust = RectHeight - m_appShapeInfo.Inset.Top - m_appShapeInfo.Inset.Bottom - textHeight;
                        break;
                }
                if (adjust != 0.0)
                {
                    foreach (var elem in WE.QE)
                    {
                        if (elem is XHD)
                            elem.WC(0.0, adjust);
                    }
                }
            }

            // rotate all text primitives
            if (last != null)
            {
                // get angle and center
                double textAngle = (m_parentGroup != null) ? m_parentGroup.RotationAngle : 0.0;
                // Paragraphs turn about the group's centre by the group angle first, then about
                // the centre of rcBound by the shape's own angle; no rotation happens when no
                // paragraph was created.
                double tRx = 0.0, tRy = 0.0;
                if (textAngle != 0.0)
                {
                    tRx = m_parentGroup.BoundingBox.F + m_parentGroup.BoundingBox.H / 2.0;
                    tRy = m_parentGroup.BoundingBox.G + m_parentGroup.BoundingBox.I / 2.0;
                }

                double shapeAngle = (ShapeTransform != null) ? ShapeTransform.RotationAngle : 0.0;
                double sRx = 0.0, sRy = 0.0;

                if (shapeAngle != 0.0)
                {
                    sRx = rcBound.F + rcBound.H / 2.0;
                    sRy = rcBound.G + rcBound.I / 2.0;
                }

                // rotate paragraphs
                if (textAngle != 0.0 || shapeAngle != 0.0)
                {
                    foreach (var elem in WE.QE)
                    {
                        if (elem is XHD)
                        {
                            if (textAngle != 0.0)
                                elem.RD(textAngle, tRx, tRy);

                            if (shapeAngle != 0.0)
                                elem.RD(shapeAngle, sRx, sRy);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without a placeholder, only the VSC.None list style is set and no inherited shape is
        /// read.
        /// </summary>
        private void ApplyPlaceholderStyles()
        {
            if (!HasPlaceholder)
            {
                ParaStyles = Framework.L.GetListStyle(VSC.None);
                return;
            }

            Pml.Shape baseShape;
            VSC inherPsType;
            // Title and CenteredTitle share the Title shape; date, slide number and footer use the
            // shape of their own type; every other type, including the Object default, uses Body.
            switch (PlaceholderType)
            {
                case Pml.PlaceholderValues.Title:
                case Pml.PlaceholderValues.CenteredTitle:
                    inherPsType = VSC.Title;
                    baseShape = Framework.N.GetShape(Pml.PlaceholderValues.Title);
                    break;

                case Pml.PlaceholderValues.DateAndTime:
                case Pml.PlaceholderValues.SlideNumber:
                case Pml.PlaceholderValues.Footer:
                    inherPsType = VSC.Other;
                    baseShape = Framework.N.GetShape(PlaceholderType);
                    break;

                default:
                    inherPsType = VSC.Body;
                    baseShape = Framework.N.GetShape(Pml.PlaceholderValues.Body);
                    break;
            }
            ParaStyles = Framework.L.GetListStyle(inherPsType);

            // Read in placeholder mode, so styles, the transform and the list style are taken from
            // it without drawing anything.
            ReadShape(baseShape, true);

            // look at master shape
            Pml.Shape master = null;
            // A nonzero Index selects the shape from Framework.M by index; otherwise a type
            // attribute selects it by type, and with neither no shape is read. It is read after
            // the base shape, so its values replace the base shape's wherever both set them.
            uint msterIdx = m_placehld.Index ?? 0;
            if (msterIdx != 0)
            {
                // by the master's matching index
                master = Framework.M.GetShape(msterIdx);
            }
            else if (m_placehld.Type != null)
            {
                // or by the placeholder type
                master = Framework.M.GetShape(m_placehld.Type.Value);
            }

            if (master != null)
            {
                ReadShape(master, true);
            }
        }
#endregion

        #region Internals
        private readonly CUC m_framework;

        private readonly DUC m_parentGroup;

        private readonly NLD m_appShapeInfo;

        /// <summary>
        /// Capacity 10 is only an initial size; the map is cleared at the start of each text body
        /// that is laid out.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<int, JRC> m_wordMap = new System.Collections.Generic.Dictionary<int, JRC>(10);

        private Pml.PlaceholderShape m_placehld;

        /// <summary>
        /// Null until a preset with a prst attribute is read.
        /// </summary>
        private ShapeTypeValues? m_shapeType;

        private AdjustValueList m_shapeAdj;

        /// <summary>
        /// When set, CreatePrimitives uses it instead of the preset.
        /// </summary>
        private Dml.CustomGeometry m_geomDef;

        /// <summary>
        /// Set only for callout shapes and null otherwise.
        /// </summary>
        private OED m_effectiveShapeInfo;

        private XSC m_transform;

        private MJD m_parStyles;

        private bool m_isTextBox;

        #endregion
    }
}
