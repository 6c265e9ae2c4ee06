using System;
using DocumentFormat.OpenXml.Drawing;
using GraphicFrame = DocumentFormat.OpenXml.Presentation.GraphicFrame;

namespace A
{
    /// <summary>
    /// Base of the loaders of a graphic frame (p:graphicFrame): reads its name, placeholder and
    /// transform, then hands its graphic data to the loader of that kind (PE). Written from its
    /// callers GED, OwnedTable (which names it OwnedGraphicData) and LLD, and its twin
    /// GraphicFramePowerPointReader (PowerPointReader.GraphicFrame.cs, another version's). A table
    /// loads through OwnedTable, a chart through LLD.
    /// </summary>
    internal abstract class XWC : VWC
    {
        private readonly GraphicFrame frame;

        private readonly DUC parentGroup;

        protected XWC(GraphicFrame frame, CUC context, DUC transform)
            : base(context, transform)
        {
            this.frame = frame;
            this.parentGroup = transform;
        }

        /// <summary>
        /// The text body settings of the frame.
        /// </summary>
        public NLD GF
        {
            get { return this.AppShapeInfo; }
        }

        /// <summary>
        /// True only when the frame carries a placeholder marker.
        /// </summary>
        public static bool UF(GraphicFrame frame)
        {
            if (frame.NonVisualGraphicFrameProperties != null && frame.NonVisualGraphicFrameProperties.ApplicationNonVisualDrawingProperties != null)
                return frame.NonVisualGraphicFrameProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
            return false;
        }

        /// <summary>
        /// Loads the frame by the kind of its graphic data; null when no loader reads that kind.
        /// </summary>
        public static OED VF(GraphicFrame frame, CUC context, DUC transform)
        {
            GraphicData data = frame.Graphic == null ? null : frame.Graphic.GraphicData;
            if (data == null)
                return null;

            // A table is known by its a:tbl child, a chart by its c:chart reference.
            if (data.GetFirstChild<Table>() != null)
                return OwnedTable.CreateTable(frame, context, transform);
            if (data.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.ChartReference>() != null)
                return LLD.PE(frame, context, transform);

            return null;
        }

        /// <summary>
        /// Reads the frame: name, placeholder, transform, then the graphic data.
        /// </summary>
        protected void PE()
        {
            if (this.frame.NonVisualGraphicFrameProperties != null && this.frame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties != null)
            {
                string name = (string) this.frame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties.Name;
                if (!string.IsNullOrEmpty(name))
                    this.WE.FD = name;
            }
            this.ReadNonVisualProperties(this.frame.NonVisualGraphicFrameProperties);
            if (this.frame.Transform != null)
            {
                this.UpdateTransform(this.frame.Transform);
                // The box is mapped through the parent group, as a shape's is.
                if (this.parentGroup != null)
                    this.parentGroup.K(this.ShapeTransform);
                this.WE.BoundingBox.F = this.ShapeTransform.BoundingBox.F;
                this.WE.BoundingBox.G = this.ShapeTransform.BoundingBox.G;
                this.WE.BoundingBox.H = this.ShapeTransform.BoundingBox.H;
                this.WE.BoundingBox.I = this.ShapeTransform.BoundingBox.I;
            }
            GraphicData data = this.frame.Graphic == null ? null : this.frame.Graphic.GraphicData;
            if (data != null)
                this.PE(data);
        }

        /// <summary>
        /// A width of the frame's content (a table column) in the slide's space: scaled as the
        /// group the frame stands in scales its children.
        /// </summary>
        protected double PixelFromEMU(double length)
        {
            return this.parentGroup != null ? this.parentGroup.L(length) : length;
        }

        /// <summary>
        /// A height of the frame's content (a table row) in the slide's space.
        /// </summary>
        protected double PixelHeightFromEMU(double length)
        {
            return this.parentGroup != null ? this.parentGroup.ScaleShapeDimensionY(length) : length;
        }

        /// <summary>
        /// Turns the graphic data of the frame into the frame's content.
        /// </summary>
        protected abstract void PE(GraphicData data);
    }
}
