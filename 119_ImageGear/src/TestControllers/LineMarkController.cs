namespace TestControllers {
    using ImageGear.ART;
    using ImageGear.Core;
    using ImageGear.Windows.Controls;
    using A;

    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Represents the mark controller for an ImGearARTLine.
    /// </summary>
    internal class LineMarkController : ImGearAnnotatorPolyController {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LineMarkController"/> class.
        /// </summary>
        public LineMarkController() : base() {
        }
        #endregion
        #region ImGearAnnotatorMarkController overrides
        /// <summary>
        /// Resizes the given line mark.
        /// </summary>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData) {
            // The mark is assumed to be an ImGearARTLine. Any other type causes a
            // NullReferenceException.
            ImGearARTLine lineMark = mark as ImGearARTLine;
            // PointId 0 moves the start point and 1 moves the end point. Any other id leaves the
            // line unchanged.
            if (markControllerData.PointId == 0) {
                lineMark.StartPoint = point;
            }
            if (markControllerData.PointId == 1) {
                lineMark.EndPoint = point;
            }
        }

        /// <summary>
        /// Gets the UI to show to let the user edit the properties of the mark.
        /// </summary>
        /// <returns>The UI to show with the properties of the mark, null otherwise.</returns>
        public override IImGearMarkEditorWindow GetPropertiesWindow() {
            return new NEF();
        }
        #endregion

        #region ImGearAnnotatorPolyController members

        /// <summary>
        /// Creates a new in-progress mark instance of the type handled by this controller.
        /// If the mark type does not support creation by DragDrop, this method should return null.
        /// </summary>
        /// <param name="createMarkData">State and other potentially useful info about the drag.</param>
        /// <remarks>
        /// Don't set the X, Y, Width or Height properties of the mark, simply return
        /// a disposable instance of the mark to be created. This instance should
        /// reflect the default property values of the new mark, if applicable.
        /// This method will be called after <see cref="ImGearAnnotatorPolyController.CanCreateMark(IEnumerable{ImGearPoint}, ImGearAnnotatorCreateMarkData)"/>
        /// returns true.
        /// </remarks>
        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData) {
            return View.RG();
        }

        /// <summary>
        /// Draws the in-progress mark.
        /// </summary>
        /// <param name="mark">The in-progress mark to update.</param>
        /// <param name="points">Settings point(s) of the mark.</param>
        /// <param name="presentationState">The display presentation state.</param>
        /// <param name="createMarkData">State and other potentially useful info about the drag.</param>
        /// <returns>Updated in-progress mark representing the current line data being created.</returns>
        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData) {
            // A third point turns the line into a protractor. Its vertex and end both start at the
            // second point.
            ImGearPoint[] imGearPoints = CreatePointsArray(points);
            if(imGearPoints.Length > 2) {
                mark = new ImGearARTProtractor(new ImGearPoint(imGearPoints[0].X, imGearPoints[0].Y), new ImGearPoint(imGearPoints[1].X, imGearPoints[1].Y), new ImGearPoint(imGearPoints[1].X, imGearPoints[1].Y), ((ImGearARTLine) mark).Color);
                // Every mark is cleared from the holder before the protractor is added, and the
                // stored instance is returned.
                View.EH().RemoveMarks();
                int index = View.EH().AddMark(mark, (ImGearARTCoordinatesType) 1);
                mark = View.EH().MarkGet(index);
            }
            else
            {
                ((ImGearARTLine) mark).StartPoint = new ImGearPoint(imGearPoints[0].X, imGearPoints[0].Y);
                ((ImGearARTLine) mark).EndPoint = new ImGearPoint(imGearPoints[1].X, imGearPoints[1].Y);
            }
            return mark;
        }

        /// <summary>
        /// Checks which points currently exist if the new mark creation can proceed.
        /// </summary>
        /// <param name="points">Points that already exist and were just added.</param>
        /// <param name="createMarkData">State and other potentially useful info about the drag.</param>
        /// <returns>True, if mark creation can continue, otherwise false.</returns>
        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData) {
            // Creation is allowed once at least two points exist. DrawInProgressMark
            // indexes the first two points.
            return CreatePointsArray(points).Length >= 2;
        }

        #endregion
    }
}
