using System.Collections.Generic;
using ImageGear.ART;
using ImageGear.Core;
using System.Collections;
using ImageGear.Windows.Controls;

namespace ImageGear.Windows.Controls {
    /// <summary>
    /// Controller for single point marks; each position update takes the last collected point.
    /// </summary>
    internal class PointController : ImGearAnnotatorPolyController {
        /// <summary>
        /// Resize Point mark.
        /// </summary>
        /// <param name="mark">Point mark to be resized</param>
        /// <param name="point">Point that is needed to resize Point mark</param>
        /// <param name="markControllerData">Requested ImGearMarkController to find Mark Controller that convert Mark outline to a polygon.</param>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData) {
            // The cast yields null for a non-point mark, and the next line would then throw.
            ImGearARTPoint markP = mark as ImGearARTPoint;

            markP.X = point.X;
            markP.Y = point.Y;
        }

        /// <summary>
        /// Overriden method to get Point mark Property window.
        /// </summary>
        /// <returns>PointMarkPropertyWindow object</returns>
        public override IImGearMarkEditorWindow GetPropertiesWindow() {
            return new global::A.NEF();
        }

        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData) {
            return View.CreateRubberBandMark();
        }

        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData) {
            // The last point wins, so during a drag the mark follows the pointer. An empty point
            // list would throw on indexing.
            ImGearPoint[] list = CreatePointsArray(points);

            ((ImGearARTPoint)mark).X = list[list.Length - 1].X;
            ((ImGearARTPoint)mark).Y = list[list.Length - 1].Y;

            return mark;
        }

        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData) {
            // Any input is accepted, so creation is never refused here.
            return true;
        }

        public override ImGearARTMark CreateMark(ImGearARTMark mark, System.Collections.Generic.IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData) {
            ImGearPoint[] list = CreatePointsArray(points);

            ((ImGearARTPoint)mark).X = list[list.Length - 1].X;
            ((ImGearARTPoint)mark).Y = list[list.Length - 1].Y;

            return mark;
        }
    }
}
