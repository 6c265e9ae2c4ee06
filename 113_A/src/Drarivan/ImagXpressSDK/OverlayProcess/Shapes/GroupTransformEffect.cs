/*
 * Holds a group's Open XML xfrm values. The group's own offset, extents, rotation and flips go
 * into the inherited BoundingBox and properties, while the child offset and extents go into
 * ChildBoundingBox. Create makes an instance and fills it with Update. ApplyContainerEffect
 * derives one scale per axis from group size divided by child size, and maps a box in place from
 * child coordinates into the group's space. ScaleShapeDimensionX and ScaleShapeDimensionY reuse
 * those factors, so they return their input unchanged until ApplyContainerEffect has run.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class GroupTransformEffect : ShapeEffect
    {
        private OfcBoundingBox m_ChildBoundingBox;
        private double m_ScaleX = 1.0;
        private double m_ScaleY = 1.0;

        private GroupTransformEffect()
        {
            // Starts as a zero-sized child box. If no child extents are ever given,
            // ApplyContainerEffect sees width and height 0 and uses a scale of 1.
            ChildBoundingBox = new OfcBoundingBox(0.0, 0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Gets the ChildBoundingBox property.
        /// </summary>
        public OfcBoundingBox ChildBoundingBox
        {
            get { return m_ChildBoundingBox; }
            private set { m_ChildBoundingBox = value; }
        }

        public static GroupTransformEffect Create(DocumentFormat.OpenXml.Drawing.TransformGroup transformGroup)
        {
            GroupTransformEffect effect = new GroupTransformEffect();
            effect.Update(transformGroup);
            return effect;
        }

        /// <summary>
        /// Update this transform group with the values from the given OpenXml object.
        /// </summary>
        /// <param name="transformGroup">The transform group (xfrm).</param>
        public void Update(DocumentFormat.OpenXml.Drawing.TransformGroup transformGroup)
        {
            // A null group changes nothing, so every value keeps what it held before.
            if (transformGroup == null)
            {
                return;
            }

            // Offset
            if (transformGroup.Offset != null)
            {
                if (transformGroup.Offset.X != null)
                {
                    BoundingBox.Left = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.Offset.X);
                }

                if (transformGroup.Offset.Y != null)
                {
                    BoundingBox.Top = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.Offset.Y);
                }
            }

            // Extents (Size)
            if (transformGroup.Extents != null)
            {
                if (transformGroup.Extents.Cx != null)
                {
                    BoundingBox.Width = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.Extents.Cx);
                }

                if (transformGroup.Extents.Cy != null)
                {
                    BoundingBox.Height = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.Extents.Cy);
                }
            }

            // ChildOffset
            if (transformGroup.ChildOffset != null)
            {
                if (transformGroup.ChildOffset.X != null)
                {
                    ChildBoundingBox.Left = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.ChildOffset.X);
                }

                if (transformGroup.ChildOffset.Y != null)
                {
                    ChildBoundingBox.Top = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.ChildOffset.Y);
                }
            }

            // ChildExtents (Size)
            if (transformGroup.ChildExtents != null)
            {
                if (transformGroup.ChildExtents.Cx != null)
                {
                    ChildBoundingBox.Width = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.ChildExtents.Cx);
                }

                if (transformGroup.ChildExtents.Cy != null)
                {
                    ChildBoundingBox.Height = OfcXmlHelper.ConvertCoordinateFromInternal(transformGroup.ChildExtents.Cy);
                }
            }

            // Rotation
            if (transformGroup.Rotation != null)
            {
                RotationAngle = OfcXmlHelper.ConvertAngleFromInternal(transformGroup.Rotation.Value);
            }

            // HorizontalFlip
            if (transformGroup.HorizontalFlip != null)
            {
                FlipHorizontal = transformGroup.HorizontalFlip.Value;
            }

            // VerticalFlip
            if (transformGroup.VerticalFlip != null)
            {
                FlipVertical = transformGroup.VerticalFlip.Value;
            }
        }

        public void ApplyContainerEffect(ShapeEffect containerEffect)
        {
            // scale the bounding box to fit within the region defined by the container effect
            double scaleX;
            // A child width of zero or less would divide by zero or give a negative or meaningless
            // scale, so that axis falls back to 1.
            if (ChildBoundingBox.Width > 0)
            {
                scaleX = BoundingBox.Width / ChildBoundingBox.Width;
            }
            else
            {
                scaleX = 1;
            }
            double scaleY;
            if (ChildBoundingBox.Height > 0)
            {
                scaleY = BoundingBox.Height / ChildBoundingBox.Height;
            }
            else
            {
                scaleY = 1;
            }

            // Stored so that later ScaleShapeDimension calls use the same factors; each call here
            // recomputes them from the current boxes.
            m_ScaleX = scaleX;
            m_ScaleY = scaleY;

            // Example: group Left 100 and Width 200, child Left 0 and Width 100, give scaleX 2. A
            // container box with Left 10 and Width 30 then becomes Left (10 - 0) * 2 + 100 = 120
            // and Width 60.
            containerEffect.BoundingBox.Left = ((containerEffect.BoundingBox.Left - ChildBoundingBox.Left) * m_ScaleX) + BoundingBox.Left;
            containerEffect.BoundingBox.Top = ((containerEffect.BoundingBox.Top - ChildBoundingBox.Top) * m_ScaleY) + BoundingBox.Top;
            containerEffect.BoundingBox.Width = containerEffect.BoundingBox.Width * m_ScaleX;
            containerEffect.BoundingBox.Height = containerEffect.BoundingBox.Height * m_ScaleY;
        }

        public double ScaleShapeDimensionX(double value)
        {
            return value * m_ScaleX;
        }

        public double ScaleShapeDimensionY(double value)
        {
            return value * m_ScaleY;
        }
    }
}
