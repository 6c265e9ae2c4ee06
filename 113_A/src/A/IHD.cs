namespace A
{
    using DocumentFormat.OpenXml.Drawing;
    using Drarivan.ImagXpressSDK;
    using ImageGear.Formats.Conversion;

    /// <summary>
    /// The transform of a group of a sheet's drawing (a:grpSpPr's xfrm): its box, rotation and
    /// flips, and the box of its children's coordinates, which K maps into the group's box (the
    /// twin of the PowerPoint map's DUC, on the spreadsheet shape transform).
    /// </summary>
    internal class IHD : ShapeTransform
    {
        private readonly OTD childBox = new OTD(0, 0, 0, 0);

        private IHD()
        {
        }

        public static IHD H(TransformGroup transformGroup)
        {
            IHD result = new IHD();
            result.Load(transformGroup);
            return result;
        }

        /// <summary>
        /// Maps a child's box from the children's coordinates into the group's box.
        /// </summary>
        public void K(ShapeTransform child)
        {
            // A zero child extent gives no ratio, so that axis keeps a scale of 1.
            double scaleX = childBox.H > 0 ? BoundingBox.H / childBox.H : 1.0;
            double scaleY = childBox.I > 0 ? BoundingBox.I / childBox.I : 1.0;
            child.BoundingBox.F = ((child.BoundingBox.F - childBox.F) * scaleX) + BoundingBox.F;
            child.BoundingBox.G = ((child.BoundingBox.G - childBox.G) * scaleY) + BoundingBox.G;
            child.BoundingBox.H = child.BoundingBox.H * scaleX;
            child.BoundingBox.I = child.BoundingBox.I * scaleY;
        }

        /// <summary>
        /// The group's rotation and flips about its centre.
        /// </summary>
        public System.Windows.Media.TransformGroup J()
        {
            return GetTransform();
        }

        private void Load(TransformGroup transformGroup)
        {
            // A missing element or attribute keeps its zero (or false) value.
            if (transformGroup == null)
            {
                return;
            }

            if (transformGroup.Offset != null)
            {
                if (transformGroup.Offset.X != null)
                {
                    BoundingBox.F = TSC.EmuToDIPs(transformGroup.Offset.X);
                }

                if (transformGroup.Offset.Y != null)
                {
                    BoundingBox.G = TSC.EmuToDIPs(transformGroup.Offset.Y);
                }
            }

            if (transformGroup.Extents != null)
            {
                if (transformGroup.Extents.Cx != null)
                {
                    BoundingBox.H = TSC.EmuToDIPs(transformGroup.Extents.Cx);
                }

                if (transformGroup.Extents.Cy != null)
                {
                    BoundingBox.I = TSC.EmuToDIPs(transformGroup.Extents.Cy);
                }
            }

            if (transformGroup.ChildOffset != null)
            {
                if (transformGroup.ChildOffset.X != null)
                {
                    childBox.F = TSC.EmuToDIPs(transformGroup.ChildOffset.X);
                }

                if (transformGroup.ChildOffset.Y != null)
                {
                    childBox.G = TSC.EmuToDIPs(transformGroup.ChildOffset.Y);
                }
            }

            if (transformGroup.ChildExtents != null)
            {
                if (transformGroup.ChildExtents.Cx != null)
                {
                    childBox.H = TSC.EmuToDIPs(transformGroup.ChildExtents.Cx);
                }

                if (transformGroup.ChildExtents.Cy != null)
                {
                    childBox.I = TSC.EmuToDIPs(transformGroup.ChildExtents.Cy);
                }
            }

            if (transformGroup.Rotation != null)
            {
                RotationAngle = TSC.Deg(transformGroup.Rotation.Value);
            }

            if (transformGroup.HorizontalFlip != null)
            {
                FlipHorizontal = transformGroup.HorizontalFlip.Value;
            }

            if (transformGroup.VerticalFlip != null)
            {
                FlipVertical = transformGroup.VerticalFlip.Value;
            }
        }
    }
}
