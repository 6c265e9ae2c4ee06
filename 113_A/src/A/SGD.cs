using DocumentFormat.OpenXml.Presentation;

namespace A
{
    /// <summary>
    /// Loads a connector (p:cxnSp): its transform, geometry and line, through VWC. Written from its
    /// caller GED.
    /// </summary>
    internal class SGD : VWC
    {
        private readonly ConnectionShape connectionShape;

        private SGD(ConnectionShape connectionShape, CUC context, DUC transform)
            : base(context, transform)
        {
            this.connectionShape = connectionShape;
        }

        /// <summary>
        /// True only when the connector carries a placeholder marker.
        /// </summary>
        public static bool UF(ConnectionShape connectionShape)
        {
            if (connectionShape.NonVisualConnectionShapeProperties != null && connectionShape.NonVisualConnectionShapeProperties.ApplicationNonVisualDrawingProperties != null)
                return connectionShape.NonVisualConnectionShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
            return false;
        }

        public static OED PE(ConnectionShape connectionShape, CUC context, DUC transform)
        {
            SGD sgd = new SGD(connectionShape, context, transform);
            sgd.Load();
            return sgd.WE;
        }

        private void Load()
        {
            if (this.connectionShape.NonVisualConnectionShapeProperties != null && this.connectionShape.NonVisualConnectionShapeProperties.NonVisualDrawingProperties != null)
            {
                string name = (string) this.connectionShape.NonVisualConnectionShapeProperties.NonVisualDrawingProperties.Name;
                if (!string.IsNullOrEmpty(name))
                    this.WE.FD = name;
            }
            this.ReadNonVisualProperties(this.connectionShape.NonVisualConnectionShapeProperties);
            this.ReadShape(this.connectionShape, false);
        }
    }
}
