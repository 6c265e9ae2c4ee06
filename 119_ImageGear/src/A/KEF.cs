using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls;

using TestControllers;

namespace A
{
    /// <summary>
    /// The page view's mark controller: passes the mouse on the marks to its mouse tool (which
    /// selects, moves, resizes and creates marks through the mark controllers), keeps the held
    /// modifier keys, registers the mark controllers and finds the editor window of a mark.
    /// </summary>
    internal class KEF
    {
        private readonly LEF view;
        private XEF tool;

        /// <summary>
        /// Whether Ctrl is held (a click adds to the selection, a resize keeps the center).
        /// </summary>
        public bool L;

        /// <summary>
        /// Whether Shift is held (a corner resize keeps the mark's proportions).
        /// </summary>
        public bool M;

        public KEF(LEF view)
        {
            this.view = view;
        }

        /// <summary>
        /// The view the marks are shown in.
        /// </summary>
        public LEF J
        {
            get { return view; }
        }

        private XEF Tool
        {
            get
            {
                if (tool == null)
                    tool = new GGF(this, false);
                return tool;
            }
        }

        /// <summary>
        /// Registers the controller of each mark type this part draws, under the name the view's
        /// mouse tool creates it by and under the mark's type name it is edited by; a controller
        /// registered before under a name is kept.
        /// </summary>
        public void H()
        {
            Register("ImGearCurveMarkAnnotatorCB", typeof(ImGearARTCurve), new ImGearAnnotatorCurveController());
            Register("ImGearEllipseMarkAnnotatorCB", typeof(ImGearARTEllipse), new ImGearAnnotatorEllipseController());
            Register("ImGearImageMarkAnnotatorCB", typeof(ImGearARTImage), new ImageMarkController());
            Register("ImGearLineMarkAnnotatorCB", typeof(ImGearARTLine), new LineMarkController());
            Register("ImGearPointMarkAnnotatorCB", typeof(ImGearARTPoint), new PointController());
            Register("ImGearPolygonMarkAnnotatorCB", typeof(ImGearARTPolygon), new PolygonController());
            Register("ImGearPolylineMarkAnnotatorCB", typeof(ImGearARTPolyline), new ImGearAnnotatorPolylineController());
            Register("ImGearRectangleMarkAnnotatorCB", typeof(ImGearARTRectangle), new RectangleMarkController());
            Register("ImGearRulerMarkAnnotatorCB", typeof(ImGearARTRuler), new RulerMarkController());
            Register("ImGearPolyRulerMarkAnnotatorCB", typeof(ImGearARTPolyRuler), new PolyRulerMarkController());
            Register("ImGearTextMarkAnnotatorCB", typeof(ImGearARTText), new TextMarkController());
            Register("ImGearProtractorMarkAnnotatorCB", typeof(ImGearARTProtractor), new ProtractorController());
            Register("ImGearPopupTextMarkAnnotatorCB", typeof(ImGearARTPopupText), new ImGearAnnotatorPopupController());
            // A freehand line is a polyline: it is edited by the polyline controller.
            ImGearAnnotatorMarkController.RegisterStandardController("ImGearFreehandMarkAnnotatorCB", new PenController());
        }

        private static void Register(string annotatorName, System.Type markType, ImGearAnnotatorMarkController controller)
        {
            ImGearAnnotatorMarkController.RegisterStandardController(annotatorName, controller);
            ImGearAnnotatorMarkController.RegisterStandardController(markType.Name, controller);
        }

        /// <summary>
        /// The mark editors are no longer used: the mouse tool ends its operation and stops
        /// watching the page. The registered controllers stay for other views.
        /// </summary>
        public void I()
        {
            if (tool != null)
                tool.N();
            tool = null;
        }

        /// <summary>
        /// Press on the marks at a device point.
        /// </summary>
        public void K(double x, double y)
        {
            Tool.J(x, y);
        }

        /// <summary>
        /// Release on the marks at a device point.
        /// </summary>
        public void N(double x, double y)
        {
            Tool.K(x, y);
        }

        /// <summary>
        /// The pointer moves over the marks to a device point.
        /// </summary>
        public void O(double x, double y)
        {
            Tool.L(x, y);
        }

        /// <summary>
        /// Selects a mark of the page, or clears the page's selection when mark is null. With
        /// toggle a selected mark is deselected instead.
        /// </summary>
        public void P(ImGearARTPage page, ImGearARTMark mark, bool toggle)
        {
            if (page == null)
                return;
            if (mark == null)
            {
                page.SelectMarks(false);
                return;
            }
            page.MarkSelect(mark, !(toggle && page.MarkIsSelected(mark)));
        }

        /// <summary>
        /// The editor window of a mark, from the controller registered for its type; null when
        /// there is none.
        /// </summary>
        public IImGearMarkEditorWindow Q(ImGearARTMark mark)
        {
            ImGearAnnotatorMarkController controller = ImGearAnnotatorMarkController.GetCustomController(mark.GetType().Name);
            if (controller == null)
                return null;
            return controller.GetPropertiesWindow();
        }
    }
}
