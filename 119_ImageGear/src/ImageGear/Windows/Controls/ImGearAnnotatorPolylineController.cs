/*
 * Builds polyline marks click by click and moves their vertices afterwards. DrawInProgressMark
 * keeps the mark's vertices in step with the click list and copies IsClosed from a mark returned
 * by the view's CreateMarkPolylineController. When the view's HG() returns true, it also sets
 * IsClosed once the latest click is within IG() of the first click. CanCreateMark ends collection
 * on a double click, and Resize moves a single vertex chosen by PointId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid;

namespace ImageGear.Windows.Controls
{
    internal class ImGearAnnotatorPolylineController : ImGearAnnotatorPolyController
    {
        public ImGearAnnotatorPolylineController() { }

        /// <summary>
        /// PointId indexes the vertex to replace; the rest of the polyline is unchanged.
        /// </summary>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
            ImGearARTPolyline polyline = (mark as ImGearARTPolyline);
            polyline.SetPoint(markControllerData.PointId, point);
        }



        public override IImGearMarkEditorWindow GetPropertiesWindow() { return new global::A.NEF(); }



        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
        {

            return this.View.CreateMarkPolylineController();
        }


        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
        {

            ImGearPoint[] points1 = CreatePointsArray(points);

            ReadOnlyCollection<ImGearPoint> pointsArray = (mark as ImGearARTPolyline).SelectionPoints;
            // A click list longer than the vertex list means a new click, so only the last click
            // is appended. Otherwise the cursor moved, and the last two vertices are rewritten
            // from the last two clicks, which needs at least two of each.
            if (pointsArray.Count < points1.Length)
            {
                ImGearPoint[] tmpPoint = new ImGearPoint[1] { new ImGearPoint(points1[points1.Length - 1].X, points1[points1.Length - 1].Y) };
                //add one ImGearPoint
                (mark as ImGearARTPolyline).AddPoint(tmpPoint[0]);

            }
            else
            {
                //change ImGearPoints
                (mark as ImGearARTPolyline).SetPoint(pointsArray.Count - 2, new ImGearPoint(points1[points1.Length - 2].X, points1[points1.Length - 2].Y));
                (mark as ImGearARTPolyline).SetPoint(pointsArray.Count - 1, new ImGearPoint(points1[points1.Length - 1].X, points1[points1.Length - 1].Y));
            }

            (mark as ImGearARTPolyline).IsClosed = this.View.CreateMarkPolylineController().IsClosed;

            // When HG() returns false, the snap-to-close test is skipped and IsClosed keeps the
            // value copied above.
            if (this.View.HG())
            {

                // The closing test runs only once more than three clicks exist.
                if (points1.Length > 3)
                {
                    double distance1DX = points1[points1.Length - 1].X - points1[0].X;
                    double distance1DY = points1[points1.Length - 1].Y - points1[0].Y;
                    // Straight-line distance from the latest click to the first. Example: first
                    // (0,0) and last (3,4) give 5, which closes the polyline if IG() returns 5 or
                    // more. This call never sets the flag back to false.
                    double distance = Math.Sqrt(distance1DX * distance1DX + distance1DY * distance1DY);
                    if (distance <= this.View.IG())
                    {
                        (mark as ImGearARTPolyline).IsClosed = true;
                    }



                }

            }

            return mark;
        }


        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {

            ImGearPoint[] points1 = CreatePointsArray(points);


            // Returns true only for a double click with at least three collected points.
            if (!createMarkData.IsDoubleClick || points1.Length < 3)
            {
                return false;
            }
            return true;


        }
    }
}
