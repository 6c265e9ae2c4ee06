/*
 * Base for shape path generators. The constructor reads the shape's bounding box into origin, end
 * and size values, creates an RXC from the width and height, and derives the winding flag from the
 * transform's scale factors. U is the entry point: it runs the S hook, passes each ShapeGuide from
 * the adjust list to Formula.D, and then asks the subclass's R for the path parts. V, W, X and AB
 * give subclasses box-relative coordinates and the total rotation, and BB and CB hand off to the
 * line style's end shapes.
 */
namespace ImageGear21.Formats.Office
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;
    using Point = System.Windows.Point;
    using TransformGroup = System.Windows.Media.TransformGroup;

    /// <summary>
    /// A base class for auto generated shapes.
    /// </summary>
    /// <remarks>
    /// This class is not thread safe.
    /// </remarks>
    internal abstract class OQC
    {
        private ESC shape;

        private Transform shapeTransform;

        private AdjustValueList adjustList;

        private bool isCounterClockWise;

        private double width;

        private double height;

        private double startX;

        private double startY;

        private double endX;

        private double endY;

        private SCD lineStyle;

        private RXC computedValues;

        /// <summary>
        /// A single instance kept for the object's life; subclass R methods write its Left, Top,
        /// Right and Bottom through T.
        /// </summary>
        private readonly SKD m_side = new SKD();

        protected OQC(ESC shape, Transform shapeTransform, AdjustValueList adjustList, SCD lineStyle)
        {
            Shape = shape;
            ShapeTransform = shapeTransform;
            this.adjustList = adjustList;
            this.lineStyle = lineStyle;

            // Width and Height come from BoundingBox.H and .I, the origin from .F and .G, and the
            // end is the origin plus the size. A box at (10, 20) sized 100 by 50 ends at (110,
            // 70).
            Width = shape.BoundingBox.H;
            Height = shape.BoundingBox.I;
            StartX = (double)shape.BoundingBox.F;
            StartY = (double)shape.BoundingBox.G;
            EndX = StartX + (double)Width;
            EndY = StartY + (double)Height;

            Formula = new RXC(Width, Height);

            // ShapeTransform must be set before this loop because Z reads it. The product of
            // ScaleX times ScaleY decides the winding. No scales, or two flips such as (-1, 1) and
            // (1, -1), give 1 and counterclockwise true; a single (-1, 1) gives -1 and false.
            double transformScale = 1;
            foreach (ScaleTransform scaleTransform in Z())
            {
                transformScale *= scaleTransform.ScaleX * scaleTransform.ScaleY;
            }

            IsCounterClockWise = transformScale >= 0;
        }

        public SCD LineStyle
        {
            get
            {
                return lineStyle;
            }

            private set
            {
                lineStyle = value;
            }
        }

        public SKD T
        {
            get { return m_side; }
        }

        protected ESC Shape
        {
            get
            {
                return shape;
            }

            private set
            {
                shape = value;
            }
        }

        protected Transform ShapeTransform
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

        protected bool IsCounterClockWise
        {
            get
            {
                return isCounterClockWise;
            }

            private set
            {
                isCounterClockWise = value;
            }
        }

        protected double Width
        {
            get
            {
                return width;
            }

            private set
            {
                width = value;
            }
        }

        protected double Height
        {
            get
            {
                return height;
            }

            private set
            {
                height = value;
            }
        }

        protected double StartX
        {
            get
            {
                return startX;
            }

            private set
            {
                startX = value;
            }
        }

        protected double StartY
        {
            get
            {
                return startY;
            }

            private set
            {
                startY = value;
            }
        }

        protected double EndX
        {
            get
            {
                return endX;
            }

            private set
            {
                endX = value;
            }
        }

        protected double EndY
        {
            get
            {
                return endY;
            }

            private set
            {
                endY = value;
            }
        }

        protected RXC Formula
        {
            get
            {
                return computedValues;
            }

            private set
            {
                computedValues = value;
            }
        }

        /// <summary>
        /// Generated the shape path geometry using specified adjust values.
        /// </summary>
        public ICollection<VKD> U(ICollection<OPC> adjustValues)
        {
            // S runs first, so guides a subclass defines there reach Formula.D ahead of the adjust
            // guides, and those defined in R come after them.
            S();

            if (adjustList != null)
            {
                // Only ShapeGuide children are used, and a null adjust list skips this step.
                foreach (var element in adjustList.Elements())
                {
                    ShapeGuide item = element as ShapeGuide;
                    if (item != null)
                    {
                        Formula.D(item.Name, item.Formula);
                    }
                }
            }

            return R(adjustValues);
        }

        protected virtual void S()
        {
        }

        /// <summary>
        /// V adds StartX to a guide value to give an absolute coordinate, so a guide of 25 on a box
        /// starting at x 10 gives 35.
        /// </summary>
        protected double V(string key)
        {
            return (double)StartX + Formula.E(key);
        }

        /// <summary>
        /// Same as V on the vertical axis, offset by StartY.
        /// </summary>
        protected double W(string key)
        {
            return (double)StartY + Formula.E(key);
        }

        /// <summary>
        /// Adds up all rotation angles, taking the remainder after each step. C#'s % keeps the
        /// sign, so 200 plus 200 gives 40, while a single -30 stays -30.
        /// </summary>
        protected double X()
        {
            double angle = 0;
            foreach (RotateTransform rotateTransform in Y())
            {
                angle = (angle + rotateTransform.Angle) % 360;
            }

            return angle;
        }

        /// <summary>
        /// Takes ShapeTransform itself when it is a RotateTransform, otherwise the RotateTransform
        /// children of a TransformGroup. Nested groups are not searched, and a null or other
        /// transform gives an empty list.
        /// </summary>
        protected ICollection<RotateTransform> Y()
        {
            List<RotateTransform> rotations = new List<RotateTransform>(1);

            RotateTransform rotation = ShapeTransform as RotateTransform;
            if (rotation != null)
            {
                rotations.Add(rotation);
            }
            else
            {
                TransformGroup transformGroup = ShapeTransform as TransformGroup;
                if (transformGroup != null)
                {
                    foreach (Transform transform in transformGroup.Children)
                    {
                        rotation = transform as RotateTransform;
                        if (rotation != null)
                        {
                            rotations.Add(rotation);
                        }
                    }
                }
            }

            return rotations;
        }

        /// <summary>
        /// Same search as Y, for ScaleTransform.
        /// </summary>
        protected ICollection<ScaleTransform> Z()
        {
            List<ScaleTransform> scales = new List<ScaleTransform>(1);

            ScaleTransform scale = ShapeTransform as ScaleTransform;
            if (scale != null)
            {
                scales.Add(scale);
            }
            else
            {
                TransformGroup transformGroup = ShapeTransform as TransformGroup;
                if (transformGroup != null)
                {
                    foreach (Transform transform in transformGroup.Children)
                    {
                        scale = transform as ScaleTransform;
                        if (scale != null)
                        {
                            scales.Add(scale);
                        }
                    }
                }
            }

            return scales;
        }

        /// <summary>
        /// Gives a point on the ellipse inscribed at the shape origin, centered at (StartX +
        /// xRadius, StartY + yRadius), with the angle in degrees. At 0 degrees the point is (StartX
        /// + 2 * xRadius, StartY + yRadius); at 90 degrees it is (StartX + xRadius, StartY + 2 *
        /// yRadius).
        /// </summary>
        protected void AB(double angle, double xRadius, double yRadius, out double x, out double y)
        {
            angle *= Math.PI / 180;

            x = (double)StartX + xRadius + xRadius * Math.Cos(angle);
            y = (double)StartY + yRadius + yRadius * Math.Sin(angle);
        }

        /// <summary>
        /// Returns null without a line style. Otherwise it passes the points, the line width, the
        /// shape's binding element and the transform to HeadEndShape; CB does the same with
        /// TailEndShape.
        /// </summary>
        protected OPC BB(Point startPoint, Point endPoint)
        {
            if (LineStyle == null)
            {
                return null;
            }

            return LineStyle.HeadEndShape(startPoint, endPoint, LineStyle.Width, Shape.BindingElement, ShapeTransform);
        }

        protected OPC CB(Point startPoint, Point endPoint)
        {
            if (LineStyle == null)
            {
                return null;
            }

            return LineStyle.TailEndShape(startPoint, endPoint, LineStyle.Width, Shape.BindingElement, ShapeTransform);
        }

        /// <summary>
        /// Each subclass defines its guides and path here; U calls it after S and the adjust
        /// guides.
        /// </summary>
        protected abstract ICollection<VKD> R(ICollection<OPC> pathCollection);
    }
}
