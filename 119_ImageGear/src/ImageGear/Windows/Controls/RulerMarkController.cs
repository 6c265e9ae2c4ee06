using System.Collections.Generic;

using ImageGear.ART;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Controller for rulers, the page view's ruler tool (ImGearRulerMarkAnnotatorCB): a ruler is
    /// dragged from its start to its end point, and each end is moved by its handle.
    /// </summary>
    internal class RulerMarkController : ImGearAnnotatorPolyController
    {
        /// <summary>
        /// PointId 0 moves the start point and 1 the end point; any other id leaves the ruler as
        /// it is.
        /// </summary>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
            ImGearARTRuler ruler = mark as ImGearARTRuler;
            if (markControllerData.PointId == 0)
                ruler.StartPoint = point;
            if (markControllerData.PointId == 1)
                ruler.EndPoint = point;
        }

        public override IImGearMarkEditorWindow GetPropertiesWindow()
        {
            return new global::A.NEF();
        }

        /// <summary>
        /// The view's default ruler, whose ends the drag then sets.
        /// </summary>
        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
        {
            return View.CreateDefaultRuler();
        }

        /// <summary>
        /// The ruler runs from the first point to the last.
        /// </summary>
        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
        {
            ImGearPoint[] pts = CreatePointsArray(points);
            ((ImGearARTRuler)mark).StartPoint = new ImGearPoint(pts[0].X, pts[0].Y);
            ((ImGearARTRuler)mark).EndPoint = new ImGearPoint(pts[pts.Length - 1].X, pts[pts.Length - 1].Y);
            return mark;
        }

        /// <summary>
        /// A ruler is made by one drag, so it can be made as soon as it has its two ends.
        /// </summary>
        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {
            return CreatePointsArray(points).Length >= 2;
        }
    }
}
