/*
 * Handles rubber-band creation and later bounds edits of ellipse marks on top of the rectangle
 * controller. DrawInProgressMark turns the drag's first two points into an inclusive box.
 * UpdateBounds writes a new rectangle into the ellipse and then runs InvertBounds. That second
 * step keeps a grip dragged past the opposite edge from leaving a negative width or height.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls
{
    internal class ImGearAnnotatorEllipseController : ImGearAnnotatorRectangleController
    {
        public ImGearAnnotatorEllipseController() { }


        /// <summary>
        /// rect may arrive inverted, with Left past Right or Top past Bottom, after a grip is
        /// dragged across the mark; InvertBounds corrects the stored box afterwards.
        /// </summary>
        public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle rect)
        {

            ImGearARTEllipse ellipse = mark as ImGearARTEllipse;

            ellipse.X = rect.Left;
            ellipse.Y = rect.Top;
            ellipse.Width = rect.Width;
            ellipse.Height = rect.Height;

            InvertBounds(ellipse);
        }

        /// <summary>
        /// Reads the mark's current Bounds, swaps Left and Right when the width is negative and Top
        /// and Bottom when the height is negative, then writes the corrected box back. The mark
        /// must be an ImGearARTEllipse or the cast throws.
        /// </summary>
        private void InvertBounds(ImGearARTMark mark)
        {
            ImGearRectangle bounds = mark.Bounds;

            // normalize width 
            if (bounds.Width < 0)
            {
                int tmp = bounds.Right;
                bounds.Right = bounds.Left;
                bounds.Left = tmp;
            }

            // normalize height 
            if (bounds.Height < 0)
            {
                int tmp = bounds.Top;
                bounds.Top = bounds.Bottom;
                bounds.Bottom = tmp;
            }

            ImGearARTEllipse ellipse = (ImGearARTEllipse)mark;
            ellipse.X = bounds.Left;
            ellipse.Y = bounds.Top;
            ellipse.Width = bounds.Width;
            ellipse.Height = bounds.Height;
        }

        public override IImGearMarkEditorWindow GetPropertiesWindow() { return new global::A.NEF(); }



        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
        {
            return this.View.CreateMarkEllipse();
        }


        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
        {
            // Only the first two points are used, and at least two must exist. The box starts at
            // the smaller coordinate, and its size is the absolute span plus one, so both end
            // pixels are included. Example: (10,40) and (30,20) give X 10, Y 20, Width 21, Height
            // 21.
            ImGearPoint[] points1 = CreatePointsArray(points);
            (mark as ImGearARTEllipse).X = Math.Min(points1[0].X, points1[1].X);
            (mark as ImGearARTEllipse).Y = Math.Min(points1[0].Y, points1[1].Y);
            (mark as ImGearARTEllipse).Width = Math.Abs(points1[1].X - points1[0].X) + 1;
            (mark as ImGearARTEllipse).Height = Math.Abs(points1[1].Y - points1[0].Y) + 1;

            return mark;
        }
    }
}
