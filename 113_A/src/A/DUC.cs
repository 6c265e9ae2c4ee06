using DocumentFormat.OpenXml.Drawing;
using Drarivan.ImagXpressSDK;

namespace A
{
    /// <summary>
    /// The transform of a group shape: its child offset and extents define the coordinate space
    /// its children use.
    /// </summary>
    internal class DUC : XSC
    {
        private double ratioX = 1d;

        private double ratioY = 1d;

        private DUC()
        {
            // An all-zero child box makes K fall back to a scale of 1 when the group has no
            // child extents.
            this.ChildBoundingBox = new BoundingBox(0, 0, 0, 0);
        }

        public BoundingBox ChildBoundingBox { get; private set; }

        public static DUC H(TransformGroup transform)
        {
            DUC group = new DUC();
            group.LoadTransform(transform);
            return group;
        }

        /// <summary>
        /// Loads the box, the child box, the rotation and the flips of the group.
        /// </summary>
        public void LoadTransform(TransformGroup transform)
        {
            if (transform == null)
                return;

            if (transform.Offset != null)
            {
                if (transform.Offset.X != null)
                    this.BoundingBox.X = TSC.Emu((int)(long)transform.Offset.X);
                if (transform.Offset.Y != null)
                    this.BoundingBox.Y = TSC.Emu((int)(long)transform.Offset.Y);
            }

            if (transform.Extents != null)
            {
                if (transform.Extents.Cx != null)
                    this.BoundingBox.Width = TSC.Emu((int)(long)transform.Extents.Cx);
                if (transform.Extents.Cy != null)
                    this.BoundingBox.Height = TSC.Emu((int)(long)transform.Extents.Cy);
            }

            if (transform.ChildOffset != null)
            {
                if (transform.ChildOffset.X != null)
                    this.ChildBoundingBox.X = TSC.Emu((int)(long)transform.ChildOffset.X);
                if (transform.ChildOffset.Y != null)
                    this.ChildBoundingBox.Y = TSC.Emu((int)(long)transform.ChildOffset.Y);
            }

            if (transform.ChildExtents != null)
            {
                if (transform.ChildExtents.Cx != null)
                    this.ChildBoundingBox.Width = TSC.Emu((int)(long)transform.ChildExtents.Cx);
                if (transform.ChildExtents.Cy != null)
                    this.ChildBoundingBox.Height = TSC.Emu((int)(long)transform.ChildExtents.Cy);
            }

            if (transform.Rotation != null)
                this.RotationAngle = TSC.Deg(transform.Rotation.Value);
            if (transform.HorizontalFlip != null)
                this.FlipHorizontal = transform.HorizontalFlip.Value;
            if (transform.VerticalFlip != null)
                this.FlipVertical = transform.VerticalFlip.Value;
        }

        /// <summary>
        /// Maps a child's box from the group's child space into the group's own space. Example:
        /// group box left 100 width 200, child box left 0 width 100 give a ratio of 2, so a child
        /// at left 10 width 30 becomes left 120 width 60.
        /// </summary>
        public void K(XSC child)
        {
            // A zero child extent would divide by zero, so the ratio stays 1.
            this.ratioX = (this.ChildBoundingBox.Width > 0) ? this.BoundingBox.Width / this.ChildBoundingBox.Width : 1.0;
            this.ratioY = (this.ChildBoundingBox.Height > 0) ? this.BoundingBox.Height / this.ChildBoundingBox.Height : 1.0;

            child.BoundingBox.X = (child.BoundingBox.X - this.ChildBoundingBox.X) * this.ratioX + this.BoundingBox.X;
            child.BoundingBox.Y = (child.BoundingBox.Y - this.ChildBoundingBox.Y) * this.ratioY + this.BoundingBox.Y;
            child.BoundingBox.Width *= this.ratioX;
            child.BoundingBox.Height *= this.ratioY;
        }

        /// <summary>
        /// Scales a length of the child space by the ratio of the latest K; before any call it is 1.
        /// </summary>
        public double L(double value)
        {
            return value * this.ratioX;
        }
    }
}
