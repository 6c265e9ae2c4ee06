using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// The transform of a group of slide shapes (a:xfrm of p:grpSpPr): besides the group's own box,
    /// rotation and flips (XSC) it holds the box of its children's coordinate space, and K maps a
    /// child's box from that space onto the group's box. Written from its callers (GED, VWC, FED).
    /// </summary>
    internal class DUC : XSC
    {
        private readonly OTD childBox = new OTD(0, 0, 0, 0);

        private double scaleX = 1.0;

        private double scaleY = 1.0;

        private DUC()
        {
        }

        /// <summary>
        /// Creates the group transform from a group's a:xfrm.
        /// </summary>
        public static DUC H(TransformGroup transformGroup)
        {
            DUC result = new DUC();
            result.Load(transformGroup);
            return result;
        }

        /// <summary>
        /// Maps the box of a child (a shape or an inner group) from the children's coordinate space
        /// onto this group's box: shifted by the child offset, scaled by the ratio of the group's
        /// extents to the child extents, then moved by the group offset.
        /// </summary>
        public void K(XSC child)
        {
            // A zero child extent gives no ratio, so that axis keeps a scale of 1.
            this.scaleX = this.childBox.H > 0 ? this.BoundingBox.H / this.childBox.H : 1.0;
            this.scaleY = this.childBox.I > 0 ? this.BoundingBox.I / this.childBox.I : 1.0;

            child.BoundingBox.F = ((child.BoundingBox.F - this.childBox.F) * this.scaleX) + this.BoundingBox.F;
            child.BoundingBox.G = ((child.BoundingBox.G - this.childBox.G) * this.scaleY) + this.BoundingBox.G;
            child.BoundingBox.H = child.BoundingBox.H * this.scaleX;
            child.BoundingBox.I = child.BoundingBox.I * this.scaleY;
        }

        /// <summary>
        /// Scales a length of the children's space by the scale of the last mapping (1 until K runs).
        /// </summary>
        public double L(double value)
        {
            return value * this.scaleX;
        }

        /// <summary>
        /// Scales a height of the children's space by the vertical scale of the last mapping.
        /// </summary>
        public double ScaleShapeDimensionY(double value)
        {
            return value * this.scaleY;
        }

        private void Load(TransformGroup transformGroup)
        {
            // A missing element or attribute keeps its zero (or false) value.
            if (transformGroup == null)
                return;

            if (transformGroup.Offset != null)
            {
                if (transformGroup.Offset.X != null)
                    this.BoundingBox.F = TSC.EmuToDIPs(transformGroup.Offset.X);
                if (transformGroup.Offset.Y != null)
                    this.BoundingBox.G = TSC.EmuToDIPs(transformGroup.Offset.Y);
            }

            if (transformGroup.Extents != null)
            {
                if (transformGroup.Extents.Cx != null)
                    this.BoundingBox.H = TSC.EmuToDIPs(transformGroup.Extents.Cx);
                if (transformGroup.Extents.Cy != null)
                    this.BoundingBox.I = TSC.EmuToDIPs(transformGroup.Extents.Cy);
            }

            if (transformGroup.ChildOffset != null)
            {
                if (transformGroup.ChildOffset.X != null)
                    this.childBox.F = TSC.EmuToDIPs(transformGroup.ChildOffset.X);
                if (transformGroup.ChildOffset.Y != null)
                    this.childBox.G = TSC.EmuToDIPs(transformGroup.ChildOffset.Y);
            }

            if (transformGroup.ChildExtents != null)
            {
                if (transformGroup.ChildExtents.Cx != null)
                    this.childBox.H = TSC.EmuToDIPs(transformGroup.ChildExtents.Cx);
                if (transformGroup.ChildExtents.Cy != null)
                    this.childBox.I = TSC.EmuToDIPs(transformGroup.ChildExtents.Cy);
            }

            if (transformGroup.Rotation != null)
                this.RotationAngle = TSC.Deg(transformGroup.Rotation.Value);
            if (transformGroup.HorizontalFlip != null)
                this.FlipHorizontal = transformGroup.HorizontalFlip.Value;
            if (transformGroup.VerticalFlip != null)
                this.FlipVertical = transformGroup.VerticalFlip.Value;
        }
    }
}
