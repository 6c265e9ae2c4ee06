namespace A {
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents the base class for preset geometry shapes.
    /// </summary>
    internal abstract class ZQC {
        private readonly Insets textRectangle = new Insets();

        private AdjustValueList adjustValueList;
        private SCD lineStyle;
        private OED shape;
        private Transform shapeTransform;
        private bool isCounterClockWise;
        private double width;
        private double height;
        private double startX;
        private double startY;
        private double endX;
        private double endY;
        private RXC formula;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZQC"/> class.
        /// </summary>
        /// <param name="shape">
        /// The current shape.
        /// </param>
        /// <param name="transform">
        /// The transform to be applied to the current shape.
        /// </param>
        /// <param name="adjustValueList">
        /// The adjustment value list for the current shape.
        /// </param>
        /// <param name="lineStyle">
        /// The line style of the current shape.
        /// </param>
        protected ZQC(OED shape, Transform transform, AdjustValueList adjustValueList, SCD lineStyle) {
            this.Shape = shape;
            this.ShapeTransform = transform;
            this.adjustValueList = adjustValueList;
            this.LineStyle = lineStyle;

            this.Width = shape.BoundingBox.H;
            this.Height = shape.BoundingBox.I;
            this.StartX = shape.BoundingBox.F;
            this.StartY = shape.BoundingBox.G;
            // End coordinates are fixed here from the bounding box at construction, so later
            // changes to the box are not reflected.
            this.EndX = this.StartX + this.Width;
            this.EndY = this.StartY + this.Height;

            // The evaluator is built from the size alone; guide values are offsets from the
            // shape's top-left corner, which V and W add back.
            this.Formula = new RXC(this.Width, this.Height);

            double scale = 1d;
            // Only scale transforms directly on the shape or one level inside a transform group
            // are counted; nested groups are not searched.
            foreach (ScaleTransform scaleTransform in this.Z()) {
                scale *= scaleTransform.ScaleX * scaleTransform.ScaleY;
            }

            // The product of all scale factors is negative only when an odd number of axes are
            // mirrored; a mirror flips the sweep direction of every arc, so for example ScaleX -1
            // with ScaleY 1 gives -1 and arcs are drawn clockwise. With no scale transform the
            // product stays 1.
            this.IsCounterClockWise = scale >= 0d;
        }

        /// <summary>
        /// Gets the line style of the current shape.
        /// </summary>
        public SCD LineStyle {
            get { return this.lineStyle; }

            private set { this.lineStyle = value; }
        }

        /// <summary>
        /// Gets the text rectangle of the current shape.
        /// </summary>
        public Insets T {
            get { return this.textRectangle; }
        }

        /// <summary>
        /// Gets the current shape.
        /// </summary>
        protected OED Shape {
            get { return this.shape; }

            private set { this.shape = value; }
        }

        /// <summary>
        /// Gets the transform applied to the current shape.
        /// </summary>
        protected Transform ShapeTransform {
            get { return this.shapeTransform; }

            private set { this.shapeTransform = value; }
        }

        /// <summary>
        /// Gets a value indicating whether arcs are drawn counter-clockwise.
        /// </summary>
        protected bool IsCounterClockWise {
            get { return this.isCounterClockWise; }

            private set { this.isCounterClockWise = value; }
        }

        /// <summary>
        /// Gets the width of the current shape.
        /// </summary>
        protected double Width {
            get { return this.width; }

            private set { this.width = value; }
        }

        /// <summary>
        /// Gets the height of the current shape.
        /// </summary>
        protected double Height {
            get { return this.height; }

            private set { this.height = value; }
        }

        /// <summary>
        /// Gets the horizontal start coordinate of the current shape.
        /// </summary>
        protected double StartX {
            get { return this.startX; }

            private set { this.startX = value; }
        }

        /// <summary>
        /// Gets the vertical start coordinate of the current shape.
        /// </summary>
        protected double StartY {
            get { return this.startY; }

            private set { this.startY = value; }
        }

        /// <summary>
        /// Gets the horizontal end coordinate of the current shape.
        /// </summary>
        protected double EndX {
            get { return this.endX; }

            private set { this.endX = value; }
        }

        /// <summary>
        /// Gets the vertical end coordinate of the current shape.
        /// </summary>
        protected double EndY {
            get { return this.endY; }

            private set { this.endY = value; }
        }

        /// <summary>
        /// Gets the formula evaluator of the current shape.
        /// </summary>
        protected RXC Formula {
            get { return this.formula; }

            private set { this.formula = value; }
        }

        /// <summary>
        /// Evaluates the shape guides and builds the renderers of the current shape.
        /// </summary>
        /// <param name="animations">
        /// The animations of the current shape.
        /// </param>
        /// <returns>
        /// The renderers of the current shape.
        /// </returns>
        public ICollection<OHD> U(ICollection<KRC> animations) {
            // Default guides are defined first so that adjustment values from the document,
            // defined next under the same names, replace them before R evaluates anything.
            this.S();

            // A null adjustment list leaves the default guides in force.
            if (this.adjustValueList != null) {
                foreach (OpenXmlElement element in this.adjustValueList.Elements()) {
                    ShapeGuide guide = element as ShapeGuide;
                    // Non-guide children of the adjustment list are ignored.
                    if (guide != null) {
                        this.Formula.D(guide.Name, guide.Formula);
                    }
                }
            }

            return this.R(animations);
        }

        /// <summary>
        /// Builds the renderers of the current shape.
        /// </summary>
        /// <param name="animations">
        /// The animations of the current shape.
        /// </param>
        /// <returns>
        /// The renderers of the current shape.
        /// </returns>
        protected abstract ICollection<OHD> R(ICollection<KRC> animations);

        /// <summary>
        /// Defines the default shape guides of the current shape.
        /// </summary>
        protected virtual void S() {
        }

        /// <summary>
        /// Evaluates a guide as a horizontal coordinate.
        /// </summary>
        /// <param name="name">
        /// The guide name.
        /// </param>
        /// <returns>
        /// The horizontal coordinate.
        /// </returns>
        protected double V(string name) {
            return this.StartX + this.Formula.E(name);
        }

        /// <summary>
        /// Evaluates a guide as a vertical coordinate.
        /// </summary>
        /// <param name="name">
        /// The guide name.
        /// </param>
        /// <returns>
        /// The vertical coordinate.
        /// </returns>
        protected double W(string name) {
            return this.StartY + this.Formula.E(name);
        }

        /// <summary>
        /// Gets the total rotation angle of the current shape.
        /// </summary>
        /// <returns>
        /// The rotation angle in degrees.
        /// </returns>
        protected double X() {
            double angle = 0d;
            foreach (RotateTransform rotateTransform in this.Y()) {
                // Each step is reduced modulo 360, so the result stays within -360 to 360
                // exclusive; C# keeps the sign of the dividend, so a negative angle stays
                // negative, for example -30 plus -350 gives -20.
                angle = (angle + rotateTransform.Angle) % 360d;
            }

            return angle;
        }

        /// <summary>
        /// Gets the rotate transforms applied to the current shape.
        /// </summary>
        /// <returns>
        /// The rotate transforms.
        /// </returns>
        protected ICollection<RotateTransform> Y() {
            List<RotateTransform> result = new List<RotateTransform>(1);

            // A single rotate transform is returned alone; otherwise only direct children of a
            // group are searched, and any other transform type yields an empty list.
            RotateTransform rotateTransform = this.ShapeTransform as RotateTransform;
            if (rotateTransform != null) {
                result.Add(rotateTransform);
            } else {
                System.Windows.Media.TransformGroup group = this.ShapeTransform as System.Windows.Media.TransformGroup;
                if (group != null) {
                    foreach (Transform child in group.Children) {
                        rotateTransform = child as RotateTransform;
                        if (rotateTransform != null) {
                            result.Add(rotateTransform);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the scale transforms applied to the current shape.
        /// </summary>
        /// <returns>
        /// The scale transforms.
        /// </returns>
        protected ICollection<ScaleTransform> Z() {
            List<ScaleTransform> result = new List<ScaleTransform>(1);

            // Same lookup rule as for rotation: the transform itself or direct children of a group
            // only.
            ScaleTransform scaleTransform = this.ShapeTransform as ScaleTransform;
            if (scaleTransform != null) {
                result.Add(scaleTransform);
            } else {
                System.Windows.Media.TransformGroup group = this.ShapeTransform as System.Windows.Media.TransformGroup;
                if (group != null) {
                    foreach (Transform child in group.Children) {
                        scaleTransform = child as ScaleTransform;
                        if (scaleTransform != null) {
                            result.Add(scaleTransform);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates a point on an ellipse inscribed into the current shape.
        /// </summary>
        /// <param name="angle">
        /// The angle in degrees.
        /// </param>
        /// <param name="radiusX">
        /// The horizontal radius.
        /// </param>
        /// <param name="radiusY">
        /// The vertical radius.
        /// </param>
        /// <param name="x">
        /// The horizontal coordinate of the point.
        /// </param>
        /// <param name="y">
        /// The vertical coordinate of the point.
        /// </param>
        protected void AB(double angle, double radiusX, double radiusY, out double x, out double y) {
            // Degrees are converted to radians; 0 degrees lands on the right edge of the ellipse
            // and 90 on its bottom, because screen Y grows downward.
            angle *= Math.PI / 180d;

            // The ellipse centre sits one radius in from the start corner, so radius 50 at 0
            // degrees gives StartX plus 100.
            x = this.StartX + radiusX + (radiusX * Math.Cos(angle));
            y = this.StartY + radiusY + (radiusY * Math.Sin(angle));
        }

        /// <summary>
        /// Creates the head line ending of the current shape.
        /// </summary>
        /// <param name="start">
        /// The start point.
        /// </param>
        /// <param name="end">
        /// The end point.
        /// </param>
        /// <returns>
        /// The line ending, or <see langword="null"/> if there is no line style.
        /// </returns>
        protected KRC BB(System.Windows.Point start, System.Windows.Point end) {
            // Without a line style there is nothing to draw an arrow head with.
            if (this.LineStyle == null) {
                return null;
            }

            return this.LineStyle.V(start, end, this.LineStyle.Width, this.Shape.BindingElement, this.ShapeTransform);
        }

        /// <summary>
        /// Creates the tail line ending of the current shape.
        /// </summary>
        /// <param name="start">
        /// The start point.
        /// </param>
        /// <param name="end">
        /// The end point.
        /// </param>
        /// <returns>
        /// The line ending, or <see langword="null"/> if there is no line style.
        /// </returns>
        protected KRC CB(System.Windows.Point start, System.Windows.Point end) {
            // Without a line style there is nothing to draw an arrow tail with.
            if (this.LineStyle == null) {
                return null;
            }

            return this.LineStyle.W(start, end, this.LineStyle.Width, this.Shape.BindingElement, this.ShapeTransform);
        }
    }
}
