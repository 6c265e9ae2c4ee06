/*
 * Builds curve annotation marks one clicked point at a time and moves their points afterwards. The
 * view supplies the starting mark through CreateInProgressMark. DrawInProgressMark then keeps the
 * curve's points in step with the growing list of clicks on every update. CanCreateMark decides
 * when collection stops, and Resize later replaces one point chosen by the controller data's
 * PointId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid;

namespace ImageGear.Windows.Controls
{
    internal class ImGearAnnotatorCurveController : ImGearAnnotatorPolyController
    {
        public ImGearAnnotatorCurveController() { }

        /// <summary>
        /// PointId is used directly as the index of the curve point to replace; the other points
        /// keep their positions.
        /// </summary>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
            ImGearARTCurve curve = (mark as ImGearARTCurve);
            curve.SetPoint(markControllerData.PointId, point);
        }


        public override IImGearMarkEditorWindow GetPropertiesWindow() { return new global::A.NEF(); }


        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
        {
            return this.View.CreateMarkCurve();
        }


        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
        {
            ImGearPoint[] sortedPoints = CreatePointsArray(points);
            ImGearARTCurve curve = (ImGearARTCurve)mark;

            // More clicks than curve points means a new click arrived, so a copy of it is
            // appended. Equal counts mean the cursor only moved, so the last two points are
            // overwritten from the last two clicks. Example: a 3-point curve with 4 clicks appends
            // click 4, while a 4-point curve with 4 clicks rewrites points 2 and 3.
            if (curve.SelectionPoints.Count < sortedPoints.Length)
            {
                //add the newest point
                ImGearPoint last = sortedPoints[sortedPoints.Length - 1];
                curve.AddPoint(new ImGearPoint(last.X, last.Y));
            }
            else
            {
                //move the two trailing points
                ImGearPoint beforeLast = sortedPoints[sortedPoints.Length - 2];
                ImGearPoint last = sortedPoints[sortedPoints.Length - 1];
                // This branch needs at least two entries in both the curve and the click array, or
                // the Count - 2 and Length - 2 indexes fall out of range.
                curve.SetPoint(curve.SelectionPoints.Count - 2, new ImGearPoint(beforeLast.X, beforeLast.Y));
                curve.SetPoint(curve.SelectionPoints.Count - 1, new ImGearPoint(last.X, last.Y));
            }

            return mark;
        }


        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {
            ImGearPoint[] sortedPoints = CreatePointsArray(points);

            // Collection ends only on a double click with at least three points; single clicks, or
            // a double click with fewer points, keep the curve in progress.
            return createMarkData.IsDoubleClick && sortedPoints.Length >= 3;
        }
    }
}
