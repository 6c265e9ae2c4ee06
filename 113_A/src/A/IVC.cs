/*
 * Maps points and sizes from a shape's local coordinate space outward through the coordinate
 * spaces of its enclosing elements. The constructor walks from the element up its parent chain.
 * For each level that defines a coordinate origin or size, it records a triple of origin,
 * coordinate size and bounding rectangle, taking missing values from the level's shape type where
 * found. The instance D overloads then apply the recorded triples in turn, innermost first. They
 * do this through the static D overloads, which scale a value from coordinate units into the
 * bounds rectangle. E resolves width and height values given as fractions of measures held by the
 * context, and it is also used when reading bounds from a style.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Vml;
namespace A
{
    internal class IVC
    {
        /// <summary>
        /// Recorded triples of origin, coordinate size and bounds in First, Second and Third, with
        /// the innermost level first.
        /// </summary>
        List<CGD.BGD<Point?, Size?, Rect?>> transforms;
        CJD shapeTypes;
        GIE context;
        public IVC(CJD shapeTypes, OpenXmlElement element, GIE context)
        {
            this.shapeTypes = shapeTypes;
            this.context = context;
            this.transforms = new List<CGD.BGD<Point?, Size?, Rect?>>();
            BuildTransforms(element);
        }
        /// <summary>
        /// Subtracts the origin, scales by bounds size over coordinate size, then offsets by the
        /// bounds' top-left corner. For example, origin (0,0), coordinate size 1000 by 1000 and
        /// bounds at (10,20) sized 200 by 100 send (500,500) to (110,70). If any of the three is
        /// missing, the point comes back unchanged.
        /// </summary>
        public static Point D(Point point, Point? origin, Size? coordSize, Rect? bounds)
        {
            Point a = new Point(point.X, point.Y);
            if (!origin.HasValue || !coordSize.HasValue || !bounds.HasValue)
            {
                return a;
            }
            a.X = point.X - origin.Value.X;
            a.Y = point.Y - origin.Value.Y;
            a.X = a.X * (bounds.Value.Width / coordSize.Value.Width);
            a.Y = a.Y * (bounds.Value.Height / coordSize.Value.Height);
            a.X = a.X + bounds.Value.Left;
            a.Y = a.Y + bounds.Value.Top;
            return a;
        }
        /// <summary>
        /// Uses the same scaling without the origin or offset, since a size has no position: 500 by
        /// 500 with the bounds above becomes 100 by 50.
        /// </summary>
        public static Size D(Size size, Size? coordSize, Rect? bounds)
        {
            Size a = new Size(size.Width, size.Height);
            if (!coordSize.HasValue || !bounds.HasValue)
            {
                return a;
            }
            Rect b = bounds.Value;
            a.Width = b.Width * a.Width / coordSize.Value.Width;
            a.Height = bounds.Value.Height * a.Height / coordSize.Value.Height;
            return a;
        }
        /// <summary>
        /// Returns true when width or height yields a positive value. The number JDD.E gives for
        /// the text, divided by 1000, is the fraction applied to a context measure picked by the
        /// factor attribute, which defaults to cm; a result of 500 takes half the measure. Factors
        /// other than em set the matching relative flag. An unrecognised factor still counts as
        /// found but leaves that dimension unchanged, and dimensions not found keep the values
        /// passed in.
        /// </summary>
        public static bool E(EJD attributes, GIE context, ref double width, ref double height, out bool widthRelative, out bool heightRelative)
        {
            bool found = false;
            widthRelative = heightRelative = false;
            if (attributes.D.ContainsKey("width"))
            {
                string widthText = attributes.D["width"];
                string widthFactor = "cm";
                if (attributes.D.ContainsKey("widthfactor"))
                {
                    widthFactor = attributes.D["widthfactor"];
                }
                double widthScale = (double)JDD.E(widthText) / 1000;
                if (widthScale > 0)
                {
                    found = true;
                    // Factor names match regardless of case, because they are upper-cased before
                    // comparison.
                    switch (widthFactor.ToUpperInvariant())
                    {
                        case "EM":
                            width = context.L * widthScale;
                            break;
                        case "CM":
                            width = context.O.H * widthScale;
                            widthRelative = true;
                            break;
                        case "LM":
                            width = context.M.Left * widthScale;
                            widthRelative = true;
                            break;
                        case "RM":
                            width = context.M.Right * widthScale;
                            widthRelative = true;
                            break;
                    }
                }
            }
            if (attributes.D.ContainsKey("height"))
            {
                string heightText = attributes.D["height"];
                string heightFactor = "cm";
                if (attributes.D.ContainsKey("heightfactor"))
                {
                    heightFactor = attributes.D["heightfactor"];
                }
                double heightScale = (double)JDD.E(heightText) / 1000;
                if (heightScale > 0)
                {
                    found = true;
                    switch (heightFactor.ToUpperInvariant())
                    {
                        case "EM":
                            height = context.K * heightScale;
                            break;
                        case "CM":
                            height = context.O.I * heightScale;
                            heightRelative = true;
                            break;
                        case "TM":
                            height = context.M.Top * heightScale;
                            heightRelative = true;
                            break;
                        case "BM":
                            height = context.M.Bottom * heightScale;
                            heightRelative = true;
                            break;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// Applies every recorded triple in list order, so the innermost level's mapping runs first
        /// and each result feeds the next outer level.
        /// </summary>
        public Point D(Point point)
        {
            Point a = point;
            foreach (var transform in this.transforms)
            {
                a = D(a, transform.First, transform.Second, transform.Third);
            }
            return a;
        }
        /// <summary>
        /// Scales the size through each level in the same innermost-first order, with no origin
        /// shift.
        /// </summary>
        public Size D(Size size)
        {
            Size a = size;
            foreach (var transform in this.transforms)
            {
                a = D(a, transform.Second, transform.Third);
            }
            return a;
        }
        /// <summary>
        /// Bounds come from the style's left, top, width and height, and a style with no positive
        /// width and no positive height yields no bounds.
        /// </summary>
        static Rect? GetBounds(OpenXmlElement element, GIE context)
        {
            OpenXmlSimpleType value = ZZC.A(element, "style");
            if (value != null)
            {
                string style = (string)value;
                if (!string.IsNullOrEmpty(style))
                {
                    EJD attributes = new EJD(style);
                    double left = attributes.N;
                    double top = attributes.O;
                    double width = attributes.E;
                    double height = attributes.F;
                    if (width <= 0 && height <= 0)
                    {
                        return null;
                    }
                    bool relative = false;
                    // E may replace width or height with a scaled size. Both of its relative flags
                    // are written to one variable that is then ignored.
                    E(attributes, context, ref width, ref height, out relative, out relative);
                    return new Rect(left, top, width, height);
                }
            }
            return null;
        }
        /// <summary>
        /// Parses the coordorigin text by placing it in a temporary attribute set and reading the
        /// parsed point back.
        /// </summary>
        static Point? GetCoordOrigin(OpenXmlElement element)
        {
            OpenXmlSimpleType value = ZZC.A(element, "coordorigin");
            if (value != null)
            {
                string text = (string)value;
                if (!string.IsNullOrEmpty(text))
                {
                    EJD attributes = new EJD(null);
                    attributes.D.Add("coordorigin", text);
                    return attributes.L;
                }
            }
            return null;
        }
        /// <summary>
        /// Parses the coordsize text the same way, through a temporary attribute set.
        /// </summary>
        static Size? GetCoordSize(OpenXmlElement element)
        {
            OpenXmlSimpleType value = ZZC.A(element, "coordsize");
            if (value != null)
            {
                string text = (string)value;
                if (!string.IsNullOrEmpty(text))
                {
                    EJD attributes = new EJD(null);
                    attributes.D.Add("coordsize", text);
                    return attributes.K;
                }
            }
            return null;
        }
        static bool IsTopLevel(string style)
        {
            return new EJD(style).I;
        }
        /// <summary>
        /// Walks from the element toward the root. Levels with neither an origin nor a coordinate
        /// size add nothing, and every other level is appended. The walk ends right after appending
        /// a level that has bounds and whose style passes IsTopLevel; otherwise it continues until
        /// there is no parent.
        /// </summary>
        void BuildTransforms(OpenXmlElement element)
        {
            OpenXmlElement current = element;
            Point? origin = null;
            Size? coordSize = null;
            Rect? bounds = null;
            do
            {
                var transform = ReadTransform(current);
                origin = transform.First;
                coordSize = transform.Second;
                bounds = transform.Third;
                if (coordSize.HasValue || origin.HasValue)
                {
                    if (bounds.HasValue)
                    {
                        if (IsTopLevel((string)ZZC.A(current, "style")))
                        {
                            this.transforms.Add(transform);
                            return;
                        }
                    }
                    this.transforms.Add(transform);
                }
                current = current.Parent;
            }
            while (current != null);
        }
        /// <summary>
        /// Reads one level's triple. Origin and coordinate size are taken from the shape type only
        /// when the element itself has neither.
        /// </summary>
        CGD.BGD<Point?, Size?, Rect?> ReadTransform(OpenXmlElement element)
        {
            Shapetype shapeType = null;
            Rect? bounds = GetBounds(element, context);
            Point? origin = GetCoordOrigin(element);
            Size? coordSize = GetCoordSize(element);
            if (!origin.HasValue && !coordSize.HasValue)
            {
                shapeType = this.shapeTypes.C(element);
                if (shapeType != null)
                {
                    origin = GetCoordOrigin(shapeType);
                    coordSize = GetCoordSize(shapeType);
                }
            }
            // Once either value is known, the other gets a default: a coordsize of 2000,1000 alone
            // pairs with origin (0,0), and an origin alone pairs with a 1000 by 1000 coordinate
            // size.
            if ((origin != null) || (coordSize != null))
            {
                if (origin == null)
                {
                    origin = new Point(0.0, 0.0);
                }
                if (coordSize == null)
                {
                    coordSize = new Size(1000.0, 1000.0);
                }
            }
            // Bounds missing on the element fall back to the shape type's style, reusing a shape
            // type that was already found above.
            if (bounds == null)
            {
                if (shapeType == null)
                {
                    shapeType = this.shapeTypes.C(element);
                }
                if (shapeType != null)
                {
                    bounds = GetBounds(shapeType, context);
                }
            }
            CGD.BGD<Point?, Size?, Rect?> transform = new CGD.BGD<Point?, Size?, Rect?>();
            transform.First = origin;
            transform.Second = coordSize;
            transform.Third = bounds;
            return transform;
        }
    }
}
