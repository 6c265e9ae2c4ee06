using System;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Presentation;
using Point = System.Windows.Point;
using Transform = DocumentFormat.OpenXml.Presentation.Transform;
using TransformGroup = System.Windows.Media.TransformGroup;
using Point2DType = DocumentFormat.OpenXml.Drawing.Point2DType;
using PositiveSize2DType = DocumentFormat.OpenXml.Drawing.PositiveSize2DType;

namespace A
{
    /// <summary>
    /// The Slide Shape Transform class contains a set of attribute combinations that can be absorbed or
    /// masked by other "Shape Transform Classes". The "Shape Transform Classes" include: Drawing Transform, 
    /// Group Transform and Shape Transform Class. Shape Transform Class can absorb or mask the attributes 
    /// of Drawing Transform and Group Transform Classes. Group Transform Class can absorb or mask the attributes 
    /// of Drawing Transform Class.
    /// </summary>
    internal class XSC
    {
        /// <summary>
        /// The box starts at zero, so any offset or extent missing from the XML stays 0.
        /// </summary>
        protected XSC()
        {
            this.BoundingBox = new OTD(0, 0, 0, 0);
        }

        /// <summary>
        /// Gets the bounding box.
        /// </summary>
        public OTD BoundingBox
        { 
            get; 
            private set;
        }

        /// <summary>
        /// Gets the rotation angle.
        /// </summary>
        public double RotationAngle
        { 
            get; 
            protected set;
        }

        /// <summary>
        /// Indicates whether flip the rendering horizontally.
        /// </summary>
        public bool FlipHorizontal
        { 
            get; 
            protected set;
        }

        /// <summary>
        /// Indicates whether flip the rendering vertically.
        /// </summary>
        public bool FlipVertical
        { 
            get; 
            protected set;
        }

        /// <summary>
        /// Creates a slide shape transform from an OOXML drawing transform object 
        /// </summary>
        /// <param name="transform">An OOXML drawing transform object</param>
        /// <returns>Returns a slide shap transform object</returns>
        public static XSC LoadFromTransform(Transform2D transform)
        {
            XSC result = new XSC();
            result.LoadTransform(transform);
            return result;
        }

        /// <summary>
        /// Creates a slide shape transform from an OOXML presentation transform object 
        /// </summary>
        /// <param name="transform">An OOXML presentation transform object</param>
        /// <returns>Returns a slide shap transform object</returns>
        public static XSC LoadFromTransform(Transform transform)
        {
            XSC result = new XSC();
            result.LoadTransform(transform);
            return result;
        }

        /// <summary>
        /// Loads bounding box, rotation angle and flipping from an OOXML drawing transform object 
        /// </summary>
        /// <param name="transform">An OOXML drawing transform object</param>
        public void LoadTransform(Transform2D transform)
        {
            // A null transform leaves the defaults in place: zero box, no rotation and no flips.
            if (transform == null) return;

            Point2DType offset = transform.Offset;
            if (offset != null)
            {
                if (offset.X != null)
                    this.BoundingBox.X = TSC.EmuToDIPs((long)offset.X);
                if (offset.Y != null)
                    this.BoundingBox.Y = TSC.EmuToDIPs((long)offset.Y);
            }

            PositiveSize2DType size = transform.Extents;
            if (size != null)
            {
                if (size.Cx != null)
                    this.BoundingBox.Width = TSC.EmuToDIPs((long)size.Cx);
                if (size.Cy != null)
                    this.BoundingBox.Height = TSC.EmuToDIPs((long)size.Cy);
            }

            if (transform.Rotation != null)
                this.RotationAngle = TSC.Deg(transform.Rotation.Value);

            // Missing flip attributes keep the previous value rather than resetting it to false.
            if (transform.HorizontalFlip != null)
                this.FlipHorizontal = transform.HorizontalFlip.Value;
            if (transform.VerticalFlip != null)
                this.FlipVertical = transform.VerticalFlip.Value;
        }

        /// <summary>
        /// Loads bounding box, rotation angle and flipping from an OOXML presentation transform object 
        /// </summary>
        /// <param name="transform">An OOXML presentation transform object</param>
        public void LoadTransform(Transform transform)
        {
            // Same as the drawing-transform overload; the presentation transform exposes the same
            // offset, extents, rotation and flip members.
            if (transform == null) return;

            Point2DType offset = transform.Offset;
            if (offset != null)
            {
                if (offset.X != null)
                    this.BoundingBox.X = TSC.EmuToDIPs((long)offset.X);
                if (offset.Y != null)
                    this.BoundingBox.Y = TSC.EmuToDIPs((long)offset.Y);
            }

            PositiveSize2DType size = transform.Extents;
            if (size != null)
            {
                if (size.Cx != null)
                    this.BoundingBox.Width = TSC.EmuToDIPs((long)size.Cx);
                if (size.Cy != null)
                    this.BoundingBox.Height = TSC.EmuToDIPs((long)size.Cy);
            }

            if (transform.Rotation != null)
                this.RotationAngle = TSC.Deg(transform.Rotation.Value);

            if (transform.HorizontalFlip != null)
                this.FlipHorizontal = transform.HorizontalFlip.Value;
            if (transform.VerticalFlip != null)
                this.FlipVertical = transform.VerticalFlip.Value;
        }

        /// <summary>
        /// Converts this transform class to a transform group of the .NET framework.
        /// </summary>
        /// <returns>Returns a transform group of the .NET framework.</returns>
        public TransformGroup CreateTransformForDeviceContext()
        {
            TransformGroup transform = new TransformGroup();

            Point upperLeft = new Point(this.BoundingBox.X, this.BoundingBox.Y);
            Point lowerRight = new Point(upperLeft.X + this.BoundingBox.Width, upperLeft.Y + this.BoundingBox.Height);
            // Flips and rotation pivot on the box centre, so the shape stays in place. Example:
            // box (10,20,100,50) gives centre (60,45).
            Point center = new Point((upperLeft.X + lowerRight.X) / 2, (upperLeft.Y + lowerRight.Y) / 2);

            // A double flip is one scale of (-1,-1), which equals a 180-degree rotation about the
            // centre.
            if (this.FlipHorizontal && this.FlipVertical)
            {
                transform.Children.Add(new ScaleTransform(-1, -1, center.X, center.Y));
            }
            else if (this.FlipHorizontal)
            {
                transform.Children.Add(new ScaleTransform(-1, 1, center.X, center.Y));
            }
            else if (this.FlipVertical)
            {
                transform.Children.Add(new ScaleTransform(1, -1, center.X, center.Y));
            }

            // Angles within 0.1 of zero are treated as none, so almost-unrotated shapes get no
            // rotate transform.
            if (Math.Abs(this.RotationAngle) > 0.1)
            {
                // Added after the flip, so the WPF group flips first and then rotates.
                transform.Children.Add(new RotateTransform(this.RotationAngle, center.X, center.Y));
            }

            return transform;
        }
    }
}
