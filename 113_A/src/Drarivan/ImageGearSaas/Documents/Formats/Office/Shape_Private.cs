/*
 * Turns Office drawing markup into layout objects and also checks whether a stream holds a
 * WordprocessingML package. QYC renders a VML line: it picks the two endpoints by the flip mode,
 * maps them through the parent's transform when needed, and adds a single-segment path to its
 * container. RYC reads a DrawingML gradient fill into a WPF linear or radial brush, then writes
 * that brush back out as a "lin" or "path" element with its stops. TYC checks a stream's first
 * four bytes against a signature, opens the stream as a package, and reads the content type of the
 * officeDocument target; it rewinds the shared stream before and after probing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Media;
using DocumentFormat.OpenXml;

using Documents = System.Windows.Documents;
using vml = DocumentFormat.OpenXml.Vml;

namespace Drarivan.ImageGearSaas.Documents.Formats.Office
{
    #region QYC

    /// <summary>
    /// Renders a single VML line as a stroked path and sets its floating state.
    /// </summary>
    internal class QYC : ObjectRenderer
    {
        /// <summary>
        /// The source line element, read again by Z for Stroked and Parent and by AB for its style
        /// and endpoints.
        /// </summary>
        private vml.Line line;

        public QYC(vml.Line line, LXC owner, DGD document, WordCore layout, ObjectRenderer baseShape) : base(line, owner, document, layout, baseShape)
        {
            this.line = line;
        }

        /// <summary>
        /// Runs Z before QJ because Z fills Container, which is what the owner receives; passing a
        /// null base shape means Z's floater check sees BaseElement as null.
        /// </summary>
        public static void Z(vml.Line line, LXC owner, DGD document, WordCore layout)
        {
            QYC shape = new QYC(line, owner, document, layout, null);
            shape.Z();
            owner.QJ(shape.Container);
        }

        public override void Z()
        {
            // Shared renderer setup runs first, because every step below reads Attributes,
            // Container or ParentParagraph.
            base.Z();

            Color strokeColor = Attributes.Y ?? Colors.Black;
            double strokeWeight = Attributes.Z;

            // A line that is stroked, or whose Stroked attribute is unset, gets a weight of at
            // least 1, so 0.25 becomes 1.0; when Stroked is explicitly false a weight of 0 stays 0
            // and the stroke colour is never set below.
            if ((line.Stroked == null || line.Stroked.Value) && strokeWeight < 1.0)
            {
                strokeWeight = 1.0;
            }

            double startX;
            double startY;
            double endX;
            double endY;

            // BB decides which corner pair is the start: "vertFlip" swaps only X (start G,O and
            // end N,H), "horz" swaps only Y (start N,H and end G,O), "vertical" and "horzFlip"
            // swap both, and any other value runs N,O to G,H.
            switch (Attributes.BB)
            {
                case "vertFlip":
                    endX = Attributes.N;
                    startY = Attributes.O;
                    startX = Attributes.G;
                    endY = Attributes.H;
                    break;
                case "horz":
                    startX = Attributes.N;
                    endY = Attributes.O;
                    endX = Attributes.G;
                    startY = Attributes.H;
                    break;
                case "vertical":
                case "horzFlip":
                    endX = Attributes.N;
                    endY = Attributes.O;
                    startX = Attributes.G;
                    startY = Attributes.H;
                    break;
                default:
                    startX = Attributes.N;
                    startY = Attributes.O;
                    endX = Attributes.G;
                    endY = Attributes.H;
                    break;
            }

            // When Attributes.I is false and the line sits inside a parent element, each endpoint
            // is mapped through one IVC transform; the same point variable is reused for the end
            // point after the start values have been copied out.
            if (!Attributes.I && line.Parent != null)
            {
                IVC transform = new IVC(Document.ShapeTypeStorage, line.Parent, ParentParagraph.BindingElement.SP.TN);
                System.Windows.Point point = transform.D(new System.Windows.Point(startX, startY));
                startX = point.X;
                startY = point.Y;
                point.X = endX;
                point.Y = endY;
                point = transform.D(point);
                endX = point.X;
                endY = point.Y;
            }

            // The path is built in a fixed order: TK, a move to the start, one segment to the end,
            // then UK and IE, before any stroke properties are assigned.
            KBD path = KBD.GH(Container.BindingElement, "http://schemas.openxmlformats.org/officeDocument/2006/drawingml/2006/main");
            path.TK();
            path.ME(startX, startY, true);
            path.XK(endX, endY, true);
            path.UK();
            path.IE();
            // With a zero weight, RF and QF stay unassigned and the path gets no stroke colour or
            // width.
            if (strokeWeight != 0.0)
            {
                path.RF = strokeColor;
                path.QF = strokeWeight;
            }

            Container.Add(path);
            // Margin is twice the stroke weight, so a weight of 1.5 gives margin 3 and DB receives
            // the width minus 6 with 3 for both margins.
            double margin = (2.0 * strokeWeight);
            DB(Size.Width - 2.0 * margin, margin, margin);
            path.TF = ZZC.E(StrokeDashArray, strokeWeight);
            // The line floats only when its M attribute equals EJD.DJD.C and it has no base shape
            // or its base shape already floats; the paragraph then also gets the OWC.I flag.
            if (Attributes.M == EJD.DJD.C && (BaseElement == null || BaseElement.Container.IsFloater))
            {
                Container.IsFloater = true;
                ParentParagraph.TextFlags |= OWC.I;
            }
        }

        /// <summary>
        /// Builds the attribute set from the style string plus coordinate and stroke values; From
        /// and To must be set and each must hold a comma, or indexing the second part throws.
        /// </summary>
        protected override EJD AB()
        {
            EJD result = new EJD((string)line.Style);
            result.D.Add("coordsize", (string)line.CoordinateSize);
            result.D.Add("coordorigin", (string)line.CoordinateOrigin);
            result.D.Add("strokecolor", (string)line.StrokeColor);
            result.D.Add("strokeweight", (string)line.StrokeWeight);
            string from = line.From.Value;
            char[] separator = new char[1]
            {
                ','
            };
            string[] fromParts = from.Split(separator);
            string to = line.To.Value;
            char[] separator2 = new char[1]
            {
                ','
            };
            string[] toParts = to.Split(separator2);
            // Indexer assignment stores the split endpoints, so From "10,20" and To "30,40" give
            // x1 "10", y1 "20", x2 "30" and y2 "40".
            result.D["_x0078_xxx1"] = fromParts[0];
            result.D["_y0079_yyy1"] = fromParts[1];
            result.D["_x0078_xxx2"] = toParts[0];
            result.D["_y0079_yyy2"] = toParts[1];
            AddCoordinateAttributes(result);
            return result;
        }

        /// <summary>
        /// When either coordinate attribute exists, both are written, and the missing one defaults
        /// to origin "0,0" or size "1000,1000"; when neither exists nothing is added.
        /// </summary>
        private void AddCoordinateAttributes(EJD attributes)
        {
            if (line.CoordinateSize != null || line.CoordinateOrigin != null)
            {
                if (line.CoordinateOrigin != null)
                {
                    attributes.D.Add("coordorigin", (string)line.CoordinateOrigin);
                }
                else
                {
                    attributes.D.Add("coordorigin", "0,0");
                }

                if (line.CoordinateSize != null)
                {
                    attributes.D.Add("coordsize", (string)line.CoordinateSize);
                }
                else
                {
                    attributes.D.Add("coordsize", "1000,1000");
                }
            }
        }
    }

    #endregion

    #region RYC

    /// <summary>
    /// A DrawingML gradient fill element that also keeps the WPF brush it was built from.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "This inheritance has a good maintainability - shut up.")]
    internal class RYC : LQC
    {
        /// <summary>
        /// Set only by FromBrush, just before EF runs.
        /// </summary>
        private System.Windows.Media.GradientBrush brush;

        public System.Windows.Media.GradientBrush Brush
        {
            get
            {
                return brush;
            }
            private set
            {
                brush = value;
            }
        }

        /// <summary>
        /// Private, so instances come only from UG, FromBrush, IF and JF.
        /// </summary>
        private RYC(JSD element) : base(element)
        {
        }

        /// <summary>
        /// Collects colour stops, drops rotation when the fill does not rotate with the shape,
        /// builds a brush from the lin or path child, and then serialises it; it returns null when
        /// there are no usable stops or no brush.
        /// </summary>
        public static RYC UG(DocumentFormat.OpenXml.Drawing.GradientFill gradientFill, RZC bounds, double rotation, LXC owner)
        {
            var gradientStops = new GradientStopCollection();
            if (gradientFill.GradientStopList != null)
            {
                foreach (OpenXmlElement child in gradientFill.GradientStopList)
                {
                    // Every child of the stop list is cast directly, so a child that is not a
                    // GradientStop throws InvalidCastException.
                    DocumentFormat.OpenXml.Drawing.GradientStop gradientStop = (DocumentFormat.OpenXml.Drawing.GradientStop)child;
                    // A new reader is built for each stop; stops whose colour resolves to null are
                    // skipped, and offsets come from JDD.G of the stop position.
                    XGD colorReader = new XGD(gradientFill);
                    colorReader.H(gradientStop);
                    Color? color = colorReader.F(null);
                    if (color.HasValue)
                    {
                        System.Windows.Media.GradientStop stop = new System.Windows.Media.GradientStop
                        {
                            Color = color.Value,
                            Offset = JDD.G(gradientStop.Position.Value)
                        };
                        gradientStops.Add(stop);
                    }
                }
            }

            if (gradientStops.Count == 0)
            {
                return null;
            }

            // Only an explicit false clears the rotation; a missing attribute keeps the caller's
            // angle.
            if (gradientFill.RotateWithShape != null && !gradientFill.RotateWithShape.Value)
            {
                rotation = 0.0;
            }

            System.Windows.Media.GradientBrush gradientBrush = null;
            // Every child is checked and each match overwrites the previous one, so the last lin
            // or path child wins, and a path child that yields null clears an earlier linear
            // brush.
            foreach (OpenXmlElement element in gradientFill.Elements())
            {
                DocumentFormat.OpenXml.Drawing.LinearGradientFill linearGradientFill = element as DocumentFormat.OpenXml.Drawing.LinearGradientFill;
                if (linearGradientFill != null)
                {
                    gradientBrush = CreateLinearBrush(linearGradientFill, gradientStops, bounds, rotation);
                    continue;
                }

                DocumentFormat.OpenXml.Drawing.PathGradientFill pathGradientFill = element as DocumentFormat.OpenXml.Drawing.PathGradientFill;
                if (pathGradientFill != null)
                {
                    gradientBrush = CreateRadialBrush(pathGradientFill, gradientStops, rotation);
                }
            }

            if (gradientBrush == null)
            {
                return null;
            }

            return FromBrush(gradientBrush, bounds, owner);
        }

        /// <summary>
        /// IF makes the root element named by CF and marks it IsRoot; JF below makes a non-root
        /// element named by PF.
        /// </summary>
        protected override JQC IF(OIE document)
        {
            return new RYC(document.CreateElement(string.Empty, CF, "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD)
            {
                IsRoot = true
            };
        }

        protected override JQC JF(OIE document)
        {
            return new RYC(document.CreateElement(string.Empty, PF, "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD);
        }

        /// <summary>
        /// Linear brushes become "lin" with endpoints rounded to two decimals and KH set to "flip"
        /// for absolute mapping; radial brushes become "path"; any other brush type returns null.
        /// </summary>
        private static RYC FromBrush(System.Windows.Media.GradientBrush brush, RZC bounds, LXC owner)
        {
            RYC fill;
            if (brush is System.Windows.Media.LinearGradientBrush linearBrush)
            {
                fill = new RYC(owner.BindingElement.SP.CreateElement(string.Empty, "lin", "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD);
                fill.BG("x0", Math.Round(linearBrush.StartPoint.X, 2));
                fill.BG("y0", Math.Round(linearBrush.StartPoint.Y, 2));
                fill.BG("x1", Math.Round(linearBrush.EndPoint.X, 2));
                fill.BG("y1", Math.Round(linearBrush.EndPoint.Y, 2));
                if (linearBrush.MappingMode == System.Windows.Media.BrushMappingMode.Absolute)
                {
                    fill.KH = "flip";
                }
            }
            else
            {
                if (!(brush is System.Windows.Media.RadialGradientBrush radialBrush))
                {
                    return null;
                }

                fill = new RYC(owner.BindingElement.SP.CreateElement(string.Empty, "path", "http://schemas.openxmlformats.org/drawingml/2006/main") as JSD);
                double centerX = Math.Round(radialBrush.Center.X, 2);
                double centerY = Math.Round(radialBrush.Center.Y, 2);
                double originX = Math.Round(radialBrush.GradientOrigin.X, 2);
                double originY = Math.Round(radialBrush.GradientOrigin.Y, 2);

                // For a non-square box the centre and focus along the longer axis are scaled down,
                // and JH records the ratio: width 200 and height 100 turn cy 0.5 into 0.25 with JH
                // "val funcname(1.00, 2.00)".
                if (bounds != null && !bounds.I && bounds.Width != bounds.Height)
                {
                    if (bounds.Width > bounds.Height)
                    {
                        centerY *= bounds.Height / bounds.Width;
                        originY *= bounds.Height / bounds.Width;
                        fill.JH = string.Format(CultureInfo.InvariantCulture, "val funcname({0:N2}, {1:N2})", 1.0, bounds.Width / bounds.Height);
                    }
                    else
                    {
                        centerX *= bounds.Width / bounds.Height;
                        originX *= bounds.Width / bounds.Height;
                        fill.JH = string.Format(CultureInfo.InvariantCulture, "val funcname({0:N2}, {1:N2})", bounds.Height / bounds.Width, 1.0);
                    }
                }

                fill.BG("cx", centerX);
                fill.BG("cy", centerY);
                fill.BG("fx", originX);
                fill.BG("fy", originY);
                // Only RadiusX is written, unrounded, as the radius.
                fill.BG("r", radialBrush.RadiusX);
            }

            foreach (System.Windows.Media.GradientStop gradientStop in brush.GradientStops)
            {
                fill.MH(gradientStop.Offset, gradientStop.Color);
            }

            // Brush is assigned before EF is called on the owner.
            fill.Brush = brush;
            fill.EF(owner, null);
            return fill;
        }

        /// <summary>
        /// Adds a positive rotation to the fill angle and wraps it once past 360, so 300 plus 90
        /// gives 30; a zero or negative rotation is ignored; bounds must not be null.
        /// </summary>
        private static System.Windows.Media.GradientBrush CreateLinearBrush(DocumentFormat.OpenXml.Drawing.LinearGradientFill linearFill, System.Windows.Media.GradientStopCollection stops, RZC bounds, double rotation)
        {
            double angle = linearFill.Angle != null ? JDD.H(linearFill.Angle.Value) : 0.0;
            if (rotation > 0.0)
            {
                angle = ((!(angle + rotation >= 360.0)) ? (angle + rotation) : (angle + rotation - 360.0));
            }

            // LH returns fractions of the box that are scaled into absolute positions, so X 10,
            // width 200 and a start of 0.25 give 60; this is why the brush uses Absolute mapping.
            LQC.LH(angle, bounds.Width, bounds.Height, out double startX, out double startY, out double endX, out double endY);
            startX = bounds.X + startX * bounds.Width;
            startY = bounds.Y + startY * bounds.Height;
            endX = bounds.X + endX * bounds.Width;
            endY = bounds.Y + endY * bounds.Height;
            return new System.Windows.Media.LinearGradientBrush(stops, new System.Windows.Point(startX, startY), new System.Windows.Point(endX, endY))
            {
                MappingMode = System.Windows.Media.BrushMappingMode.Absolute
            };
        }

        /// <summary>
        /// Returns null when the path kind is missing and for any shade other than Circle; a circle
        /// without a fill-to rectangle keeps the brush's default centre and radius.
        /// </summary>
        private static System.Windows.Media.GradientBrush CreateRadialBrush(DocumentFormat.OpenXml.Drawing.PathGradientFill pathFill, System.Windows.Media.GradientStopCollection stops, double rotation)
        {
            if (pathFill.Path == null || !pathFill.Path.HasValue)
            {
                return null;
            }

            System.Windows.Media.RadialGradientBrush radialGradientBrush = null;
            if (pathFill.Path.Value == DocumentFormat.OpenXml.Drawing.PathShadeValues.Circle)
            {
                radialGradientBrush = new System.Windows.Media.RadialGradientBrush(stops);
                if (pathFill.FillToRectangle != null)
                {
                    // Only the rectangle's Left and Top are read and used as the centre; maxX and
                    // maxY are fixed at 1.
                    double centerX = 0.0;
                    double centerY = 0.0;
                    double maxX = 1.0;
                    double maxY = 1.0;
                    if (pathFill.FillToRectangle.Left != null)
                    {
                        centerX = JDD.G(pathFill.FillToRectangle.Left.Value);
                    }

                    if (pathFill.FillToRectangle.Top != null)
                    {
                        centerY = JDD.G(pathFill.FillToRectangle.Top.Value);
                    }

                    // Rotates the centre about (0.5, 0.5) by the rotation in degrees: at 90
                    // degrees, (1, 0.5) becomes (0.5, 1).
                    if (rotation > 0.0)
                    {
                        double rotatedX = Math.Cos(rotation * Math.PI / 180.0) * (centerX - 0.5) - Math.Sin(rotation * Math.PI / 180.0) * (centerY - 0.5) + 0.5;
                        double rotatedY = Math.Sin(rotation * Math.PI / 180.0) * (centerX - 0.5) + Math.Cos(rotation * Math.PI / 180.0) * (centerY - 0.5) + 0.5;
                        centerX = rotatedX;
                        centerY = rotatedY;
                    }

                    // Picks the box corner farthest from the centre on each axis, so the circle
                    // reaches it: centre (0.25, 0.25) picks corner (1, 1) and gives a radius of
                    // about 1.06.
                    double cornerX = (!(centerX <= maxX - centerX)) ? 0.0 : maxX;
                    double cornerY = (!(centerY <= maxY - centerY)) ? 0.0 : maxY;
                    double radiusX = Math.Sqrt(Math.Pow(Math.Abs(centerX - cornerX), 2.0) + Math.Pow(Math.Abs(centerY - cornerY), 2.0));
                    double radiusY = radiusX;
                    radialGradientBrush.Center = new System.Windows.Point(centerX, centerY);
                    radialGradientBrush.GradientOrigin = new System.Windows.Point(centerX, centerY);
                    // Both radii are equal, so Max just returns that one distance for RadiusX and
                    // RadiusY.
                    radialGradientBrush.RadiusX = (radialGradientBrush.RadiusY = Math.Max(radiusX, radiusY));
                }
            }

            return radialGradientBrush;
        }
    }

    #endregion

    #region TYC

    /// <summary>
    /// Decides whether a seekable stream holds a Word package of a recognised main part type.
    /// </summary>
    internal class TYC
    {
        private const string RelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        private const string DocumentContentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        private const string TemplateContentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.template.main+xml";
        private const string MacroDocumentContentType = "application/vnd.ms-word.document.macroEnabled.main+xml";
        private const string MacroTemplateContentType = "application/vnd.ms-word.template.macroEnabledTemplate.main+xml";
        /// <summary>
        /// Shared by all methods; each probe rewinds it, so position 0 is where it starts and ends.
        /// </summary>
        private Stream input;

        /// <summary>
        /// The four leading bytes a valid package must start with, compared one by one in
        /// HasZipSignature.
        /// </summary>
        private byte[] zipSignature = new byte[4]
        {
            80,
            75,
            3,
            4
        };

        /// <summary>
        /// Seeks at once, so a stream that cannot seek fails here rather than during detection.
        /// </summary>
        public TYC(Stream stream)
        {
            input = stream;
            input.Seek(0L, SeekOrigin.Begin);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means incorrect WordprocessingML package.")]
        public bool H()
        {
            try
            {
                if (HasZipSignature())
                {
                    return (GetDocumentType() & SYC.F) == SYC.F;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                input.Seek(0L, SeekOrigin.Begin);
            }

            return false;
        }

        /// <summary>
        /// Makes one Read call from the current position and compares all four bytes with the
        /// expected signature.
        /// </summary>
        private bool HasZipSignature()
        {
            byte[] header = new byte[4];
            input.Read(header, 0, 4);

            if (zipSignature[0] == header[0] && zipSignature[1] == header[1] && zipSignature[2] == header[2])
            {
                return zipSignature[3] == header[3];
            }

            return false;
        }

        /// <summary>
        /// Rewinds because the signature check consumed four bytes; IOException gives SYC.A, while
        /// other exceptions reach H's catch.
        /// </summary>
        private SYC GetDocumentType()
        {
            input.Seek(0L, SeekOrigin.Begin);

            try
            {
                using (Package package = Package.Open(input))
                {
                    PackageRelationshipCollection relationshipsByType = package.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                    if (relationshipsByType != null && relationshipsByType.Count() != 0)
                    {
                        // Only the first officeDocument relationship is inspected, and its target
                        // is made rooted, so "word/document.xml" becomes "/word/document.xml".
                        string text = relationshipsByType.ElementAt(0).TargetUri.OriginalString;
                        if (!string.IsNullOrEmpty(text))
                        {
                            if (!text.StartsWith("/", StringComparison.Ordinal))
                            {
                                text = "/" + text;
                            }
                            PackagePart part = package.GetPart(new Uri(text, UriKind.Relative));
                            if (part != null)
                            {
                                // Content types are compared ignoring case; each of the four known
                                // types returns its own flag combined with SYC.F, and any other
                                // type falls through to SYC.A.
                                if (string.Compare(part.ContentType, "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    return SYC.B | SYC.F;
                                }

                                if (string.Compare(part.ContentType, "application/vnd.openxmlformats-officedocument.wordprocessingml.template.main+xml", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    return SYC.C | SYC.F;
                                }

                                if (string.Compare(part.ContentType, "application/vnd.ms-word.document.macroEnabled.main+xml", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    return SYC.D | SYC.F;
                                }

                                if (string.Compare(part.ContentType, "application/vnd.ms-word.template.macroEnabledTemplate.main+xml", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    return SYC.E | SYC.F;
                                }
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
            }

            return SYC.A;
        }
    }

    #endregion

}
