/*
 * Renders a VML shape into a drawing container. It resolves the shape's shape type, builds a path
 * from the edge path text, styles the path's stroke and fill, adds arrowheads and any image, and
 * positions the result. Z drives the work, and AB builds the EJD attribute set from the shape and
 * its shape type, with the shape's own values winning. ApplyTransforms must run before CreatePath,
 * because BuildPath maps every point through KB, which reads the flip and rotation fields that
 * ApplyTransforms sets. BuildPath in turn fills startSegment and endSegment, which Z reads
 * afterwards to place the arrowheads.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace A
{
    internal class DFD : ObjectRenderer
    {
        private DocumentFormat.OpenXml.Vml.Shape shape;
        private DocumentFormat.OpenXml.Vml.Shapetype shapeType;
        /// <summary>
        /// First and last line segments recorded by BuildPath, in coordinate-space points before
        /// flip and rotation; both stay null when the path draws no line segment.
        /// </summary>
        private CGD.AGD<System.Windows.Point, System.Windows.Point> startSegment;
        private CGD.AGD<System.Windows.Point, System.Windows.Point> endSegment;
        /// <summary>
        /// Set by ApplyTransforms and applied by KB, rotation first and flip second; each stays
        /// null when the attributes ask for none.
        /// </summary>
        private System.Windows.Media.ScaleTransform flip;
        private System.Windows.Media.RotateTransform rotation;


        public DFD(DocumentFormat.OpenXml.Vml.Shape shape, LXC output, DGD runStyle, WordCore document, ObjectRenderer parent) : base(shape, output, runStyle, document, parent)
        {
            this.shape = shape;
            // Looks up the shape type by the shape's Type string; the result may be null, and
            // every fallback below checks for that before reading it.
            shapeType = document.ShapeTypeStorage.C((string)shape.Type);
        }


        /// <summary>
        /// Renders one top-level shape with no parent renderer and hands its finished container to
        /// the output through QJ.
        /// </summary>
        public static void Z(DocumentFormat.OpenXml.Vml.Shape shape, LXC output, DGD runStyle, WordCore document)
        {
            DFD dFD = new DFD(shape, output, runStyle, document, null);
            dFD.Z();
            output.QJ(dFD.Container);
        }


        /// <summary>
        /// Only direct children are checked, so ImageData nested deeper is not found; returns true
        /// on the first match.
        /// </summary>
        public static bool JB(DocumentFormat.OpenXml.Vml.Shape shape)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement current in shape.Elements())
            {
                if (current is DocumentFormat.OpenXml.Vml.ImageData)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Builds the content in order: path with stroke and fill, text box area through DB,
        /// arrowheads, then the image, followed by floating and rotated positioning. A
        /// FormatException, NotSupportedException or NotImplementedException anywhere in the try
        /// block ends the method at once, keeping whatever was already added to Container but
        /// skipping the floater and rotation steps.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public override void Z()
        {
            base.Z();
            IVC iVC = new IVC(Document.ShapeTypeStorage, shape, ParentParagraph.BindingElement.SP.TN);
            // num and num2 hold the anchor passed to the arrowhead builder; they stay at zero
            // unless Attributes.M equals EJD.DJD.C.
            double num = 0.0;
            double num2 = 0.0;
            KBD kBD = null;
            // num3 ends as the stroke thickness and later also scales the dash array; zero means
            // unstroked.
            double num3 = 0.0;
            try
            {
                string text = GetEdgePath();
                if (!string.IsNullOrEmpty(text))
                {
                    // The anchor is the left edge for left-to-right text and the right edge
                    // otherwise, taken from BaseElement when one exists. Pos.X 50 with Width 120
                    // gives 50 left-to-right and 170 right-to-left.
                    if (Attributes.M == EJD.DJD.C)
                    {
                        bool leftToRight = Document.EB(Style) == System.Windows.FlowDirection.LeftToRight;
                        if (BaseElement != null)
                        {
                            num = BaseElement.Pos.X + (leftToRight ? 0.0 : BaseElement.Size.Width);
                            num2 = BaseElement.Pos.Y;
                        }
                        else
                        {
                            num = Pos.X + (leftToRight ? 0.0 : Size.Width);
                            num2 = Pos.Y;
                        }
                    }
                    // Sets flip and rotation before the path is built, since BuildPath maps every
                    // point through KB.
                    ApplyTransforms(Attributes.N, Attributes.O);
                    kBD = CreatePath(text, iVC, 0.0, 0.0);
                    if (kBD != null)
                    {
                        Color strokeColor = Attributes.Y.HasValue ? Attributes.Y.GetValueOrDefault() : System.Windows.Media.Colors.Black;
                        num3 = Attributes.Z;
                        // A stroked shape gets at least 1.0, so Attributes.Z of 0.5 becomes 1.0;
                        // an unstroked shape gets 0, and then no stroke colour or thickness is set
                        // on the path.
                        if (IsStroked())
                        {
                            if (num3 < 1.0)
                            {
                                num3 = 1.0;
                            }
                        }
                        else
                        {
                            num3 = 0.0;
                        }
                        if (num3 != 0.0)
                        {
                            kBD.RF = strokeColor;
                            kBD.QF = num3;
                        }
                        // Fill applies when Filled is absent or true. Attributes.X wins; otherwise
                        // the fill is white only when Attributes.W is set and a close command in
                        // BuildPath marked the path closed; every other case leaves the path
                        // unfilled.
                        if (shape.Filled == null || shape.Filled.Value)
                        {
                            Color? x = Attributes.X;
                            if (x.HasValue)
                            {
                                kBD.UF = x.Value;
                                kBD.WF = System.Windows.Media.FillRule.EvenOdd;
                            }
                            else if (Attributes.W && kBD.IsClosed)
                            {
                                kBD.UF = System.Windows.Media.Colors.White;
                                kBD.WF = System.Windows.Media.FillRule.EvenOdd;
                            }
                            else
                            {
                                kBD.UF = null;
                            }
                        }
                        else
                        {
                            kBD.UF = null;
                        }
                        // For an NDD base element, edges are passed to WK only on the fixed axes,
                        // with null on the free ones; a fixed width alone gives left and right
                        // edges and null top and bottom.
                        if (BaseElement is NDD)
                        {
                            if (BaseElement.IsFixedWidth || BaseElement.IsFixedHeight)
                            {
                                Nullable<double> nullable = default(Nullable<double>);
                                Nullable<double> nullable2 = default(Nullable<double>);
                                Nullable<double> nullable3 = default(Nullable<double>);
                                Nullable<double> nullable4 = default(Nullable<double>);
                                if (BaseElement.IsFixedWidth)
                                {
                                    nullable = BaseElement.Pos.X;
                                    nullable3 = BaseElement.Pos.X + BaseElement.Size.Width;
                                }
                                if (BaseElement.IsFixedHeight)
                                {
                                    nullable2 = BaseElement.Pos.Y;
                                    nullable4 = BaseElement.Pos.Y + BaseElement.Size.Height;
                                }
                                kBD.WK(nullable, nullable2, nullable3, nullable4);
                            }
                        }
                        Container.Add(kBD);
                    }
                }
                // Runs whether or not a path was built, so a shape with no edge path still gets
                // its text box area and image.
                NQC nQC = new NQC(Document, ParentParagraph, shape, Attributes);
                Rect rect = nQC.E();
                // Width falls back to the shape's width when the computed rect has none; 4 is
                // taken off the width and 2 added to each offset. A rect at (12, 30) of width 100
                // with Pos (10, 25) gives width 96 and offsets 4 and 7.
                DB(((rect.Width > 0.0) ? rect.Width : Size.Width) - 4.0, rect.X - Pos.X + 2.0, rect.Y - Pos.Y + 2.0);
                if (kBD != null)
                {
                    GB((CQC)kBD);
                    // The dash pattern is scaled by num3, so it follows the final thickness chosen
                    // above.
                    kBD.TF = ZZC.E(StrokeDashArray, num3);
                    JCD jCD = new JCD(this, kBD);
                    if (startSegment != null)
                    {
                        // The start segment is passed reversed, from its end toward its first
                        // point, while the end segment is passed as drawn.
                        CGD.AGD<System.Windows.Point, System.Windows.Point> value = new CGD.AGD<System.Windows.Point, System.Windows.Point>(startSegment.Second, startSegment.First);
                        CQC item = jCD.D(value, StartArrow, num, num2);
                        if (item != null)
                        {
                            Container.Add(item);
                        }
                    }
                    if (endSegment != null)
                    {
                        CQC item2 = jCD.D(endSegment, EndArrow, num, num2);
                        if (item2 != null)
                        {
                            Container.Add(item2);
                        }
                    }
                }
                // The image is added last, after the path and arrowheads.
                if (Image != null)
                {
                    Container.Add(Image);
                }
            }
            catch (FormatException)
            {
                return;
            }
            catch (NotSupportedException)
            {
                return;
            }
            catch (NotImplementedException)
            {
                return;
            }
            // Reached only when no listed exception stopped rendering. The container floats in the
            // anchored mode when there is no base element or the base element itself floats, and
            // the paragraph is then flagged with OWC.I.
            if (Attributes.M == EJD.DJD.C && (BaseElement == null || BaseElement.Container.IsFloater))
            {
                Container.IsFloater = true;
                ParentParagraph.TextFlags |= OWC.I;
            }
            // With no base element, a rotated shape is placed at the smallest X and Y of its four
            // transformed corners, after ApplyTransforms is rerun around the box at (P, Q) sized E
            // by F. With EB 90, no flip and Attributes.I set, a 100 by 50 box at (0, 0) rotates
            // about (50, 25), its corners span X 25 to 75 and Y -25 to 75, and the container sits
            // at (25, -25).
            if (BaseElement == null && rotation != null)
            {
                double o = Attributes.P;
                double o2 = Attributes.Q;
                double num5 = o + Attributes.E;
                double num6 = o2 + Attributes.F;
                ApplyTransforms(o, o2);
                Point point2 = KB(new System.Windows.Point(o, o2));
                Point point3 = KB(new System.Windows.Point(o, num6));
                Point point4 = KB(new System.Windows.Point(num5, num6));
                Point point5 = KB(new System.Windows.Point(num5, o2));
                Container.PositionX = new FramePosition(Math.Min(Math.Min(point2.X, point3.X), Math.Min(point4.X, point5.X)));
                Container.PositionY = new FramePosition(Math.Min(Math.Min(point2.Y, point3.Y), Math.Min(point4.Y, point5.Y)));
            }
        }


        /// <summary>
        /// Applies rotation, then flip; a null transform or a failed TryTransform leaves the point
        /// unchanged at that step.
        /// </summary>
        public System.Windows.Point KB(System.Windows.Point point)
        {
            System.Windows.Point transformed;
            if (rotation != null && rotation.TryTransform(point, out transformed))
            {
                point = transformed;
            }
            if (flip != null && flip.TryTransform(point, out transformed))
            {
                point = transformed;
            }
            return point;
        }


        /// <summary>
        /// Starts from the inline style and adds fill colour, stroke colour and stroke weight under
        /// fixed keys. It then merges the shape's and the shape type's adjustment strings through
        /// GB and adds the coordinate system last.
        /// </summary>
        protected override EJD AB()
        {
            EJD eJD = new EJD((string)shape.Style);
            eJD.D.Add(WLD.B(16283), (string)shape.FillColor);
            eJD.D.Add(WLD.B(16302), (string)shape.StrokeColor);
            eJD.D.Add(WLD.B(16325), (string)shape.StrokeWeight);
            string media = (string)shape.Adjustment;
            DocumentFormat.OpenXml.StringValue stringValue;
            if (shapeType != null)
            {
                stringValue = shapeType.Adjustment;
            }
            else
            {
                stringValue = null;
            }
            eJD.GB(media, (string)stringValue);
            ApplyCoordinateSystem(eJD);
            return eJD;
        }


        /// <summary>
        /// The shape's own origin and size count as a pair. If the shape sets either one, the
        /// missing one gets a fixed default and the shape type is not consulted. Only when the
        /// shape sets neither does the shape type get the same treatment, and if neither defines
        /// anything, no keys are added.
        /// </summary>
        private void ApplyCoordinateSystem(EJD attributes)
        {
            if (shape.CoordinateOrigin != null || shape.CoordinateSize != null)
            {
                if (shape.CoordinateOrigin != null)
                {
                    attributes.D.Add(WLD.B(16365), (string)shape.CoordinateOrigin);
                }
                else
                {
                    attributes.D.Add(WLD.B(16365), WLD.B(16388));
                }
                if (shape.CoordinateSize != null)
                {
                    attributes.D.Add(WLD.B(16264), (string)shape.CoordinateSize);
                }
                else
                {
                    attributes.D.Add(WLD.B(16264), WLD.B(23608));
                }
            }
            else
            {
                if (shapeType == null)
                {
                    return;
                }
                if (shapeType.CoordinateOrigin != null || shapeType.CoordinateSize != null)
                {
                    if (shapeType.CoordinateOrigin != null)
                    {
                        attributes.D.Add(WLD.B(16365), (string)shapeType.CoordinateOrigin);
                    }
                    else
                    {
                        attributes.D.Add(WLD.B(16365), WLD.B(16388));
                    }
                    if (shapeType.CoordinateSize != null)
                    {
                        attributes.D.Add(WLD.B(16264), (string)shapeType.CoordinateSize);
                    }
                    else
                    {
                        attributes.D.Add(WLD.B(16264), WLD.B(23608));
                    }
                }
            }
        }


        /// <summary>
        /// Prefers the shape's own non-empty edge path. Otherwise it returns the shape type's,
        /// which may itself be null or empty, or null when there is no shape type.
        /// </summary>
        private string GetEdgePath()
        {
            if (!string.IsNullOrEmpty((string)shape.EdgePath))
            {
                return (string)shape.EdgePath;
            }
            if (shapeType != null)
            {
                return (string)shapeType.EdgePath;
            }
            return null;
        }


        /// <summary>
        /// An explicit Stroked value on the shape wins, then one on the shape type; with neither,
        /// the shape counts as stroked.
        /// </summary>
        private bool IsStroked()
        {
            if (shape.Stroked != null)
            {
                return shape.Stroked.Value;
            }
            if (shapeType != null && shapeType.Stroked != null)
            {
                return shapeType.Stroked.Value;
            }
            return true;
        }


        /// <summary>
        /// Path data comes from the shape first and from the shape type only when the shape yields
        /// none; in that case an extra entry with value 1.0 is set on the data before parsing.
        /// </summary>
        private KBD CreatePath(string edgePath, IVC coordinateSpace, double offsetX, double offsetY)
        {
            PDD pDD = ZZC.C(shape, Attributes);
            if (pDD == null && shapeType != null)
            {
                pDD = ZZC.C(shapeType, Attributes);
                if (pDD != null)
                {
                    pDD.F(WLD.B(29326), (object)1.0);
                }
            }
            HVC hVC = new HVC(edgePath, pDD);
            return BuildPath(hVC, coordinateSpace, offsetX, offsetY);
        }


        /// <summary>
        /// Reads tokens until an end token or end command, returning null for an unknown or missing
        /// command or a C or A token inside the loop. A numeric token pairs with the next as X and
        /// Y. If the next token is not numeric, Y stays 0 and that token is kept for the next pass
        /// through tokenPending, so "10 20" yields (10, 20) and a lone "10" before a command yields
        /// (10, 0).
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        private KBD BuildPath(HVC parser, IVC coordinateSpace, double offsetX, double offsetY)
        {
            parser.G();
            HVC.GVC? command = null;
            bool tokenPending = false;
            // lastPoint is kept in raw parser units, so relative steps add to it before any
            // mapping.
            Point lastPoint = new System.Windows.Point(0.0, 0.0);
            HVC.FVC token = HVC.FVC.A;
            KBD kBD = KBD.GH(Container.BindingElement, WLD.B(29345));
            kBD.TK();
            bool parsing = true;
            while (parsing)
            {
                if (!tokenPending)
                {
                    token = parser.H();
                }
                tokenPending = false;
                switch (token)
                {
                    case HVC.FVC.E:
                        parsing = false;
                        break;
                    case HVC.FVC.D:
                        {
                            Point point = new System.Windows.Point(parser.Number, 0.0);
                            token = parser.H();
                            if (token == HVC.FVC.D)
                            {
                                point.Y = parser.Number;
                            }
                            else
                            {
                                tokenPending = true;
                            }
                            if (command == HVC.GVC.A)
                            {
                                Point mapped = KB(coordinateSpace.D(point));
                                kBD.ME(offsetX + mapped.X, offsetY + mapped.Y, true);
                            }
                            else if (command == HVC.GVC.B)
                            {
                                Point target = coordinateSpace.D(point);
                                Point mapped = KB(target);
                                kBD.XK(offsetX + mapped.X, offsetY + mapped.Y, true);
                                // Arrow segments use coordinate-space points before KB, so they
                                // are not flipped or rotated here.
                                RecordArrowSegment(coordinateSpace.D(lastPoint), target.X, target.Y);
                            }
                            else if (command == HVC.GVC.G)
                            {
                                point.X += lastPoint.X;
                                point.Y += lastPoint.Y;
                                Point target = coordinateSpace.D(point);
                                Point mapped = KB(target);
                                kBD.XK(offsetX + mapped.X, offsetY + mapped.Y, true);
                                RecordArrowSegment(coordinateSpace.D(lastPoint), target.X, target.Y);
                            }
                            lastPoint = point;
                            break;
                        }
                    case HVC.FVC.B:
                        {
                            command = parser.Command;
                            if (!command.HasValue)
                            {
                                return null;
                            }
                            switch (command.Value)
                            {
                                case HVC.GVC.A:
                                case HVC.GVC.B:
                                case HVC.GVC.G:
                                case HVC.GVC.I:
                                case HVC.GVC.J:
                                    break;
                                // Marking the path closed is what lets Z give it a white fill when
                                // Attributes.W is set.
                                case HVC.GVC.D:
                                    kBD.IsClosed = true;
                                    break;
                                case HVC.GVC.E:
                                    parsing = false;
                                    break;
                                default:
                                    return null;
                            }
                            break;
                        }
                    case HVC.FVC.C:
                        return null;
                    case HVC.FVC.A:
                        return null;
                }
            }
            // After the loop the next token must be an end or A token; anything else discards the
            // whole path.
            token = parser.H();
            if (token != HVC.FVC.E && token != HVC.FVC.A)
            {
                return null;
            }
            kBD.UK();
            kBD.IE();
            return kBD;
        }


        /// <summary>
        /// The first recorded segment stays as startSegment and every later one overwrites
        /// endSegment, so a single line is both; nothing is recorded when from has no value.
        /// </summary>
        private void RecordArrowSegment(System.Nullable<System.Windows.Point> from, double x, double y)
        {
            if (from.HasValue)
            {
                CGD.AGD<System.Windows.Point, System.Windows.Point> segment = new CGD.AGD<System.Windows.Point, System.Windows.Point>(from.Value, new System.Windows.Point(x, y));
                if (startSegment == null)
                {
                    startSegment = segment;
                }
                endSegment = segment;
            }
        }


        /// <summary>
        /// The centre is the middle of the box at (left, top) sized Attributes.E by Attributes.F,
        /// mapped through the parent's coordinate space unless Attributes.I is set; left 10, top
        /// 20, E 100 and F 50 give (60, 45). BB selects a horizontal, vertical or two-way flip
        /// about that centre, and other values leave flip as it was.
        /// </summary>
        private void ApplyTransforms(double left, double top)
        {
            IVC iVC = new IVC(Document.ShapeTypeStorage, shape.Parent, ParentParagraph.BindingElement.SP.TN);
            System.Windows.Point point = new System.Windows.Point(left, top);
            System.Windows.Point point2 = new System.Windows.Point(point.X + Attributes.E, point.Y + Attributes.F);
            System.Windows.Point point3 = new System.Windows.Point((point.X + point2.X) / 2.0, (point.Y + point2.Y) / 2.0);
            if (!Attributes.I)
            {
                point3 = iVC.D(point3);
            }
            string bB = Attributes.BB;
            if (!string.IsNullOrEmpty(bB))
            {
                if (bB == WLD.B(674))
                {
                    flip = new System.Windows.Media.ScaleTransform(-1.0, 1.0, point3.X, point3.Y);
                }
                else if (bB == WLD.B(677))
                {
                    flip = new System.Windows.Media.ScaleTransform(1.0, -1.0, point3.X, point3.Y);
                }
                else if (bB == WLD.B(15872) || bB == WLD.B(15877))
                {
                    flip = new System.Windows.Media.ScaleTransform(-1.0, -1.0, point3.X, point3.Y);
                }
            }
            // Rotation is created only when EB exceeds 0.1 in magnitude, so 0.05 adds none and
            // leaves any earlier rotation in place.
            double eB = Attributes.EB;
            if (Math.Abs(eB) > 0.1)
            {
                rotation = new System.Windows.Media.RotateTransform(eB, point3.X, point3.Y);
            }
        }
    }
}
