using DocumentFormat.OpenXml.Presentation;

namespace A
{
    /// <summary>
    /// Loads a slide shape (p:sp): its placeholder inheritance, transform, geometry, fill, line and
    /// text body, through VWC. Written from its caller GED, beside the group loader's form.
    /// </summary>
    internal class ALD : VWC
    {
        private readonly Shape shape;

        private ALD(Shape shape, CUC context, DUC transform)
            : base(context, transform)
        {
            this.shape = shape;
        }

        /// <summary>
        /// True only when the shape carries a placeholder marker.
        /// </summary>
        public static bool UF(Shape shape)
        {
            if (shape.NonVisualShapeProperties != null && shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties != null)
                return shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
            return false;
        }

        public static VWC PE(Shape shape, CUC context, DUC transform)
        {
            ALD ald = new ALD(shape, context, transform);
            ald.Load();
            return ald;
        }

        private void Load()
        {
            if (this.shape.NonVisualShapeProperties != null && this.shape.NonVisualShapeProperties.NonVisualDrawingProperties != null)
            {
                string name = (string) this.shape.NonVisualShapeProperties.NonVisualDrawingProperties.Name;
                if (!string.IsNullOrEmpty(name))
                    this.WE.FD = name;
            }
            // The placeholder's layout and master shapes are read first, so the shape's own
            // properties override them.
            this.ReadNonVisualProperties(this.shape.NonVisualShapeProperties);
            this.ReadShape(this.shape, false);
        }
    }
}
