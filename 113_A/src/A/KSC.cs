/*
 * Turns a spreadsheet drawing shape into drawable elements and laid-out text. It holds the
 * worksheet, an optional parent group, explicit bounds, a paragraph style and text-body settings.
 * Derived classes call the steps in a fixed order: BF applies the style references, CF loads the
 * transform, geometry and other properties, GF builds the geometry paths and returns the text
 * rectangle, and FF lays the paragraphs out inside that rectangle. The order matters because CF
 * creates ShapeTransform and records presetShape or customGeometry, and GF reads all of these. GF
 * also uses ShapeTransform without checking it for null, and FF needs the rectangle and bounds
 * that GF hands back.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing.Spreadsheet;

    internal abstract class KSC : JSC
    {
        /// <summary>
        /// Keyed state handed to every GWC.IG call of one text body; FF clears it at the start of
        /// each call so nothing carries over from an earlier body.
        /// </summary>
        private readonly IDictionary<int, RKD> numberingState = new Dictionary<int, RKD>(10);

        /// <summary>
        /// May be null. When set, its K receives the shape transform in CF and EF, GF appends its
        /// J() transform children, and FF rotates the text by its angle.
        /// </summary>
        private readonly IHD parentGroup;

        /// <summary>
        /// Created once in the constructor and reloaded from the body properties on each FF call,
        /// so XE always returns this same instance.
        /// </summary>
        private readonly NLD textBodySettings;

        /// <summary>
        /// DF sets this together with adjustValues, only when a PresetGeometry carries a Preset
        /// value; it stays null for custom or absent geometry, and ZE then reports false.
        /// </summary>
        private ShapeTypeValues? presetShape;
        private AdjustValueList adjustValues;

        /// <summary>
        /// When set, GF builds from this geometry and ignores presetShape, even if both appeared in
        /// the same properties.
        /// </summary>
        private CustomGeometry customGeometry;

        /// <summary>
        /// Stays null unless GF runs for a callout preset; YE exposes it.
        /// </summary>
        private ESC calloutContainer;

        /// <summary>
        /// Bounds given to the constructor. When not null, HF copies X, Y, Width and Height from
        /// them over the transform's box, so they take precedence over the transform.
        /// </summary>
        private OTD shapeBounds;

        /// <summary>
        /// Null until the first AF call. Later calls reload this same instance rather than
        /// replacing it.
        /// </summary>
        private ImageGear.Formats.Conversion.ShapeTransform shapeTransform;

        /// <summary>
        /// Replaced, not modified, when BF applies a font reference.
        /// </summary>
        private UWC paragraphStyle;

        private GXC worksheet;

        /// <summary>
        /// The worksheet must not be null, because its Parent supplies both the base owner and the
        /// starting paragraph style.
        /// </summary>
        protected KSC(GXC worksheet, OIE owner, IHD parentGroup, OTD bounds)
            : base(owner, worksheet.Parent)
        {
            Worksheet = worksheet;
            this.parentGroup = parentGroup;
            ShapeBounds = bounds;
            ParagraphStyle = new UWC(worksheet.Parent);
            textBodySettings = NLD.Create(null);
        }

        public NLD XE
        {
            get
            {
                return textBodySettings;
            }
        }

        public ESC YE
        {
            get
            {
                return calloutContainer;
            }
        }

        public OTD ShapeBounds
        {
            get
            {
                return shapeBounds;
            }

            protected set
            {
                shapeBounds = value;
            }
        }

        public ImageGear.Formats.Conversion.ShapeTransform ShapeTransform
        {
            get
            {
                return shapeTransform;
            }

            private set
            {
                shapeTransform = value;
            }
        }

        public UWC ParagraphStyle
        {
            get
            {
                return paragraphStyle;
            }

            private set
            {
                paragraphStyle = value;
            }
        }

        public GXC Worksheet
        {
            get
            {
                return worksheet;
            }

            private set
            {
                worksheet = value;
            }
        }

        /// <summary>
        /// True only for the sixteen callout presets listed below. False when no preset was read,
        /// which includes every shape built from custom geometry.
        /// </summary>
        protected bool ZE
        {
            get
            {
                if (!presetShape.HasValue)
                {
                    return false;
                }

                switch (presetShape.GetValueOrDefault())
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

        /// <summary>
        /// Resolves the relationship id through the worksheet's GB. The as-cast returns null when
        /// the part found is not an ImagePart.
        /// </summary>
        public override DocumentFormat.OpenXml.Packaging.ImagePart IE(string relationshipId)
        {
            return Worksheet.GB(relationshipId) as DocumentFormat.OpenXml.Packaging.ImagePart;
        }

        /// <summary>
        /// Uses create-then-reload, so any code already holding ShapeTransform keeps a live
        /// reference after later loads.
        /// </summary>
        protected void AF(Transform2D transform)
        {
            if (ShapeTransform == null)
            {
                ShapeTransform = ImageGear.Formats.Conversion.ShapeTransform.Create(transform);
            }
            else
            {
                ShapeTransform.Load(transform);
            }
        }

        /// <summary>
        /// Follows the same create-or-reload rule for the spreadsheet Transform element.
        /// </summary>
        protected void AF(DocumentFormat.OpenXml.Drawing.Spreadsheet.Transform transform)
        {
            if (ShapeTransform == null)
            {
                ShapeTransform = ImageGear.Formats.Conversion.ShapeTransform.Create(transform);
            }
            else
            {
                ShapeTransform.Load(transform);
            }
        }

        /// <summary>
        /// A null style changes nothing. Fill and line styles are looked up by index in the
        /// document settings, then adjusted by the reference, and a font reference produces a new
        /// paragraph style.
        /// </summary>
        protected void BF(DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeStyle style)
        {
            if (style == null)
            {
                return;
            }

            if (style.FillReference != null)
            {
                if (style.FillReference.Index != null)
                {
                    FillStyle = Document.Settings.GetFillStyle(style.FillReference.Index.Value);
                }

                // This runs even when the reference has no index, so it adjusts whatever FillStyle
                // already held.
                if (FillStyle != null)
                {
                    FillStyle.N(style.FillReference);
                }
            }

            if (style.LineReference != null)
            {
                if (style.LineReference.Index != null)
                {
                    LineStyle = Document.Settings.GetLineStyle(style.LineReference.Index.Value);
                }

                // As with the fill, a line reference without an index still adjusts any LineStyle
                // that is already set.
                if (LineStyle != null)
                {
                    LineStyle.N(style.LineReference);
                }
            }

            if (style.FontReference != null)
            {
                ParagraphStyle = ParagraphStyle.UpdatedWith(style.FontReference);
            }
        }

        /// <summary>
        /// Loads the transform first. Without any transform, whether from here or from an earlier
        /// AF call, it returns before reading geometry, outline or other children.
        /// </summary>
        protected void CF(DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties properties)
        {
            if (properties == null)
            {
                return;
            }

            if (properties.Transform2D != null)
            {
                AF(properties.Transform2D);
            }

            if (ShapeTransform == null)
            {
                return;
            }

            // HF writes the constructor bounds into ShapeTransform.BoundingBox itself, so both the
            // parent group and QE see the overridden box.
            HF(ShapeTransform.BoundingBox);
            if (parentGroup != null)
            {
                parentGroup.K(ShapeTransform);
            }

            QE.BoundingBox.F = ShapeTransform.BoundingBox.F;
            QE.BoundingBox.G = ShapeTransform.BoundingBox.G;
            QE.BoundingBox.H = ShapeTransform.BoundingBox.H;
            QE.BoundingBox.I = ShapeTransform.BoundingBox.I;
            var hasOutline = false;
            foreach (var child in properties.Elements())
            {
                // Skipped because it was already loaded above.
                if (child is Transform2D)
                {
                    continue;
                }

                if (child is PresetGeometry)
                {
                    DF((PresetGeometry)child);
                }
                else if (child is CustomGeometry)
                {
                    customGeometry = (CustomGeometry)child;
                }
                else
                {
                    if (child is Outline)
                    {
                        hasOutline = true;
                    }

                    // Everything that is not a transform or geometry goes to UE, including
                    // Outline, which is also noted here for the check below.
                    UE(child);
                }
            }

            // With no Outline child, a line style that came only from the style reference is
            // dropped for a preset Rectangle; every other preset, and custom geometry, keeps it.
            if (!hasOutline)
            {
                if (LineStyle != null)
                {
                    if (presetShape.HasValue)
                    {
                        var shapeType = presetShape;
                        if (shapeType.GetValueOrDefault() == ShapeTypeValues.Rectangle)
                        {
                            LineStyle = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a Preset value is present. The adjust list may still be null, and it
        /// is stored as is.
        /// </summary>
        protected void DF(PresetGeometry geometry)
        {
            if (geometry != null)
            {
                if (geometry.Preset != null)
                {
                    presetShape = geometry.Preset.Value;
                    adjustValues = geometry.AdjustValueList;
                }
            }
        }

        /// <summary>
        /// Does nothing when the shape has no parent group.
        /// </summary>
        protected void EF(IHD transform)
        {
            if (parentGroup != null)
            {
                parentGroup.K(transform);
            }
        }

        /// <summary>
        /// A null text body leaves everything unchanged. Otherwise it places paragraphs inside the
        /// GF bounds, or QE's box when those are null, then applies vertical anchoring and
        /// rotation.
        /// </summary>
        protected void FF(DocumentFormat.OpenXml.Drawing.Spreadsheet.TextBody textBody, SKD textRectangle, OTD textBounds)
        {
            if (textBody == null)
            {
                return;
            }

            textBodySettings.LoadInstance(textBody.BodyProperties);
            textBodySettings.Inset.E(textRectangle);
            var bounds = (textBounds != null) ? textBounds : QE.BoundingBox;
            var left = bounds.F;
            var top = bounds.G;
            var width = bounds.H;
            var height = bounds.I;
            // The first paragraph starts at the box corner shifted by the left and top insets.
            QE.BindingElement.SP.TN.N.X = left + XE.Inset.Left;
            QE.BindingElement.SP.TN.N.Y = top + XE.Inset.Top;
            // Example: a width of 100 with insets of 7.2 on each side gives 85.6; insets wider
            // than the box give 0 rather than a negative width.
            width = Math.Max(0.0, width - (XE.Inset.Left + XE.Inset.Right));
            if (height <= 0.0)
            {
                // A zero or negative height falls back to the transform's box height, which the
                // Center and Bottom offsets below depend on.
                height = ShapeTransform.BoundingBox.I;
            }

            numberingState.Clear();
            GWC lastParagraph = null;
            foreach (var child in textBody.Elements())
            {
                if (child is DocumentFormat.OpenXml.Drawing.Paragraph)
                {
                    // Each paragraph is built with the one before it, so spacing and numbering
                    // chain through the body in document order.
                    lastParagraph = GWC.IG((DocumentFormat.OpenXml.Drawing.Paragraph)child, lastParagraph, QE.BindingElement, width, ParagraphStyle, XE, Worksheet, numberingState);
                    QE.QG(lastParagraph);
                }
            }

            if (textBodySettings.Anchor != TextAnchoringTypeValues.Top)
            {
                double textTop = double.MaxValue;
                double textBottom = double.MinValue;
                // Only GWC children count toward the measured text span. Geometry elements that GF
                // added to QE are ignored.
                foreach (var child in QE.NG)
                {
                    if (child is GWC)
                    {
                        textTop = Math.Min(textTop, child.BoundingBox.G);
                        textBottom = Math.Max(textBottom, child.BoundingBox.G + child.BoundingBox.I);
                    }
                }

                var textHeight = textBottom - textTop;
                double offset = 0.0;
                switch (XE.Anchor)
                {
                    case TextAnchoringTypeValues.Center:
                        // Example: a height of 100, top and bottom insets of 3.6 and a text span
                        // of 40 give (100 - 7.2 - 40) / 2 = 26.4.
                        offset = (height - XE.Inset.Top - XE.Inset.Bottom - textHeight) / 2.0;
                        break;
                    case TextAnchoringTypeValues.Bottom:
                        // With the same numbers, a bottom anchor moves the text down by 52.8.
                        offset = height - XE.Inset.Top - XE.Inset.Bottom - textHeight;
                        break;
                }

                if (offset != 0.0)
                {
                    foreach (var child in QE.NG)
                    {
                        if (child is GWC)
                        {
                            // Shifts every GWC child of QE, not only the paragraphs added in this
                            // call.
                            child.BE(0, offset);
                        }
                    }
                }
            }

            // Rotation is applied only when at least one paragraph was added.
            if (lastParagraph != null)
            {
                double groupAngle = (parentGroup != null) ? parentGroup.RotationAngle : 0.0;
                double groupCenterX = 0.0;
                double groupCenterY = 0.0;
                if (groupAngle != 0.0)
                {
                    groupCenterX = parentGroup.BoundingBox.F + parentGroup.BoundingBox.H / 2.0;
                    groupCenterY = parentGroup.BoundingBox.G + parentGroup.BoundingBox.I / 2.0;
                }

                double shapeAngle = (ShapeTransform != null) ? ShapeTransform.RotationAngle : 0.0;
                double shapeCenterX = 0.0;
                double shapeCenterY = 0.0;
                if (shapeAngle != 0.0)
                {
                    // The centre comes from the full bounds, not from the inset-reduced width.
                    shapeCenterX = left + bounds.H / 2.0;
                    shapeCenterY = top + bounds.I / 2.0;
                }

                if (groupAngle != 0.0 || shapeAngle != 0.0)
                {
                    foreach (var child in QE.NG)
                    {
                        if (child is GWC)
                        {
                            // The group rotation around the group box centre comes first, then the
                            // shape's own rotation around the text bounds centre.
                            if (groupAngle != 0.0)
                            {
                                child.MF(groupAngle, groupCenterX, groupCenterY);
                            }

                            if (shapeAngle != 0.0)
                            {
                                child.MF(shapeAngle, shapeCenterX, shapeCenterY);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Use this overload when the caller does not need the text bounds.
        /// </summary>
        protected SKD GF()
        {
            OTD textBounds;
            return GF(out textBounds);
        }

        /// <summary>
        /// Requires ShapeTransform to be set. It draws the geometry into QE, or into a new callout
        /// container, and reports that container's box as textBounds; null geometry gives an empty
        /// SKD and null bounds.
        /// </summary>
        protected SKD GF(out OTD textBounds)
        {
            textBounds = null;
            var transform = ShapeTransform.GetTransform();
            if (parentGroup != null)
            {
                var groupTransform = parentGroup.J();
                // The group's transform children are appended after the shape's own, so the group
                // transform acts on the already-transformed shape.
                foreach (var child in groupTransform.Children)
                {
                    transform.Children.Add(child);
                }
            }

            ESC container = QE;
            OQC geometry;
            if (customGeometry != null)
            {
                geometry = SimpleShapeFactory.Create(container, customGeometry, transform, LineStyle);
            }
            else
            {
                if (ZE)
                {
                    // For callout presets, the paths go into a separate fixed-position container
                    // sized from PE instead of QE.
                    calloutContainer = ESC.AG(OwnerDocument, Document);
                    calloutContainer.HasFixedPosition = true;
                    calloutContainer.BoundingBox.F = PE.F;
                    calloutContainer.BoundingBox.G = PE.G;
                    calloutContainer.BoundingBox.H = PE.H;
                    calloutContainer.BoundingBox.I = PE.I;
                    container = calloutContainer;
                }

                geometry = SimpleShapeFactory.Create(container, presetShape, adjustValues, transform, LineStyle);
            }

            if (geometry == null)
            {
                // This happens when the factory returns no geometry. Nothing is added, and
                // textBounds stays null.
                return new SKD();
            }

            System.Windows.Media.Color? lineColor = null;
            double lineWidth = 0.0;
            double[] dashPattern = null;
            var extraElements = new List<OPC>(2);
            var paths = geometry.U(extraElements);
            if (LineStyle != null)
            {
                // With no LineStyle, the width stays 0 and the colour and dash pattern stay null,
                // for both the paths and the extra elements.
                lineWidth = LineStyle.Width * XAD.B;
                lineColor = LineStyle.L(Document);
                dashPattern = LineStyle.T();
            }

            if (paths != null)
            {
                var fillBounds = new Rect(container.BoundingBox.F, container.BoundingBox.G, container.BoundingBox.H, container.BoundingBox.I);
                var bounds = new OTD(container.BoundingBox.F, container.BoundingBox.G, container.BoundingBox.H, container.BoundingBox.I);
                textBounds = bounds;
                double rotation = ShapeTransform != null ? ShapeTransform.RotationAngle : 0.0;
                foreach (var path in paths)
                {
                    var element = path.Element;
                    element.CF = null;
                    if (FillStyle != null)
                    {
                        if (FillStyle.Image != null)
                        {
                            // Image fills go through VE instead of a brush.
                            VE(element, ShapeTransform.RotationAngle);
                        }
                        else
                        {
                            Brush brush = null;
                            var fill = FillStyle.K;
                            switch (path.Fill)
                            {
                                // The shading variants pass 0.7 or 0.9 in the fourth argument, or
                                // 0.45 or 0.65 in the fifth, with -1 in the unused slot.
                                case PathFillModeValues.Lighten:
                                    brush = fill.G(Document, fillBounds, rotation, 0.7, -1);
                                    break;
                                case PathFillModeValues.LightenLess:
                                    brush = fill.G(Document, fillBounds, rotation, 0.9, -1);
                                    break;
                                case PathFillModeValues.Darken:
                                    brush = fill.G(Document, fillBounds, rotation, -1, 0.45);
                                    break;
                                case PathFillModeValues.DarkenLess:
                                    brush = fill.G(Document, fillBounds, rotation, -1, 0.65);
                                    break;
                                // None leaves DF null, so the path is drawn without a fill.
                                case PathFillModeValues.None:
                                    break;
                                default:
                                    brush = FillStyle.M(Document, fillBounds, rotation);
                                    break;
                            }

                            element.DF = brush;
                        }
                    }

                    // Only paths flagged for stroking receive the line settings.
                    if (path.Stroke)
                    {
                        element.ZE = lineWidth;
                        element.AF = lineColor;
                        element.BF = dashPattern;
                    }

                    container.QG(element);
                }
            }

            foreach (var element in extraElements)
            {
                // Extra elements from geometry.U always take the line settings, whether or not
                // they are flagged for stroking.
                element.ZE = lineWidth;
                element.AF = lineColor;
                // An open YUC path gets a null CF. Closed paths and every other element get the
                // line colour in CF.
                element.CF = element is YUC && !((YUC)element).IsClosed ? null : lineColor;
                container.QG(element);
            }

            // The OQC subclasses set this rectangle inside R.
            return geometry.T;
        }

        /// <summary>
        /// When ShapeBounds is null, the box passed in is left unchanged.
        /// </summary>
        protected void HF(OTD bounds)
        {
            if (ShapeBounds != null)
            {
                bounds.F = ShapeBounds.X;
                bounds.G = ShapeBounds.Y;
                bounds.H = ShapeBounds.Width;
                bounds.I = ShapeBounds.Height;
            }
        }
    }
}
