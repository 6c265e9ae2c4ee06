using System.Windows.Input;

using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// What a mark controller is told, and tells back, while a mark is hovered or resized: the
    /// handle under the pointer, the cursor to show, the held modifier keys and the mark's bounds
    /// when the resize began.
    /// </summary>
    public class ImGearAnnotatorMarkControllerData
    {
        private global::A.LEF view;
        private IImGearPageDisplay display;

        /// <summary>
        /// Takes the view and display the controller works on. No handle is under the pointer yet
        /// (PointId -1).
        /// </summary>
        public ImGearAnnotatorMarkControllerData(ImGearAnnotatorMarkController controller)
        {
            this.view = controller.View;
            this.display = controller.Display;
            this.PointId = -1;
            this.ResizeType = ImGearResizeType.Point;
            this.Cursor = Cursors.Arrow;
        }

        internal global::A.LEF View
        {
            get { return this.view; }
        }

        internal IImGearPageDisplay Display
        {
            get { return this.display; }
        }

        /// <summary>
        /// How far from a handle, in device pixels, a pointer still hits it.
        /// </summary>
        public double ClickPrecision { get; set; }

        public Cursor Cursor { get; set; }

        /// <summary>
        /// The handle being dragged: -1 for the mark's bounds, else the index of its point.
        /// </summary>
        public int PointId { get; set; }

        public ImGearResizeType ResizeType { get; set; }

        public bool IsHoldingCtrl { get; set; }

        public bool IsHoldingShift { get; set; }

        public ImGearRectangle InitialMarkRectangle { get; set; }

        public ImGearPoint InitialOppositePoint { get; set; }
    }
}
