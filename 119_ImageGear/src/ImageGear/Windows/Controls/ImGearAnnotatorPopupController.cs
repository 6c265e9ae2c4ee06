/*
 * Handles popup-note marks, which hold a rectangle plus an anchor point. Creation ignores the drag
 * size: DrawInProgressMark and CreateMark both run DrawInProgressRectControllerMark. That method
 * puts the note's top-left at the first point and sizes it to a 150 by 100 device-pixel box
 * converted into image units. UpdateBounds moves or resizes the box, subtracts the same movement
 * from AnchorX and AnchorY, and then normalizes negative sizes. Resize only acts on whole-mark
 * moves, where PointId is -1.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls.MarkPropertyGrid;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls
{
    internal class ImGearAnnotatorPopupController : ImGearAnnotatorRectangleController
    {
        public ImGearAnnotatorPopupController() { }


        public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle rect)
        {

            ImGearARTPopupText popup = mark as ImGearARTPopupText;

            // The delta is how far the top-left corner moves, so it must be taken before X and Y
            // are overwritten below. Example: X 100 and rect.Left 130 give deltaX 30, so AnchorX
            // drops by 30.
            int deltaX = rect.Left - popup.X;
            int deltaY = rect.Top - popup.Y;

            popup.AnchorX -= deltaX;
            popup.AnchorY -= deltaY;


            popup.X = rect.Left;
            popup.Y = rect.Top;
            popup.Width = rect.Width;
            popup.Height = rect.Height;


            InvertBounds(popup);
        }

        /// <summary>
        /// Swaps Left and Right when the width is negative and Top and Bottom when the height is
        /// negative, then writes the box back. The mark must be an ImGearARTPopupText or the cast
        /// throws.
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

            ImGearARTPopupText popup = (ImGearARTPopupText)mark;
            popup.X = bounds.Left;
            popup.Y = bounds.Top;
            popup.Width = bounds.Width;
            popup.Height = bounds.Height;
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
            // PointId -1 means the whole note is being dragged; any other id is ignored, so grip
            // drags leave the note's size unchanged.
            if (markControllerData.PointId == -1)
            { // move
                ImGearRectangle tmprect = mark.Bounds;
                // The new rectangle goes through UpdateBounds rather than straight into the mark,
                // so the anchor is shifted along with the note.
                ImGearRectangle resultRect = GenerateRectangle(point, tmprect, markControllerData);
                this.UpdateBounds(mark, resultRect);
            }
        }



        public override IImGearMarkEditorWindow GetPropertiesWindow() { return new global::A.NEF(); }


        public override void ManageCursor(ImGearARTMark mark, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData markControllerData)
        {
            base.ManageCursor(mark, mousePoint, markControllerData);
        }


        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
        {
            return this.View.CreateMarkPopupText();
        }


        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
        {

            return DrawInProgressRectControllerMark(mark, points, createMarkData);
        }


        public override ImGearARTMark CreateMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {

            return DrawInProgressRectControllerMark(mark, points, createMarkData);
        }



        /// <summary>
        /// Always true, so creation needs neither a double click nor a minimum number of points.
        /// </summary>
        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {

            return true;
        }

        /// <summary>
        /// The note's size comes from the device-space box (0,0)-(150,100) converted to image
        /// coordinates, so it shows as 150 by 100 pixels at the current zoom. Example: if the image
        /// is shown at half scale, the converted corners are 300 by 200 apart, which become Width
        /// and Height.
        /// </summary>
        private ImGearARTMark DrawInProgressRectControllerMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {
            ImGearPoint[] points1 = CreatePointsArray(points);

            ImGearPoint[] viewPoints = new ImGearPoint[2];
            viewPoints[0] = new ImGearPoint(0, 0);
            viewPoints[1] = new ImGearPoint(150, 100);
            // Without MF, its Page or the page's DIB, nothing is set and the mark is returned
            // unchanged; a non-popup mark is also returned unchanged.
            if (this.View.MF != null)
            {
                if (this.View.MF.Page != null)
                {
                    if (this.View.MF.Page.DIB != null)
                    {
                        this.View.MF.ConvertCoordinates(this.View, ImGearCoordConvModes.DEVICE_TO_IMAGE, viewPoints);
                        ImGearARTPopupText popup = mark as ImGearARTPopupText;

                        if (popup != null)
                        {
                            // Only the first point is read, so later points of the drag do not
                            // change position or size; the anchor is reset to 0,0.
                            popup.X = points1[0].X;
                            popup.Y = points1[0].Y;
                            popup.Width = Math.Abs(viewPoints[0].X - viewPoints[1].X);
                            popup.Height = Math.Abs(viewPoints[0].Y - viewPoints[1].Y);
                            popup.AnchorX = 0;
                            popup.AnchorY = 0;
                        }
                    }
                }
            }

            return mark;
        }
    }
}
