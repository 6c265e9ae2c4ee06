using System;
using System.Collections.Generic;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls;

using TestControllers;

namespace A
{
    /// <summary>
    /// Creates a mark through the controller named by the view: the controller's in-progress mark
    /// sits on the view's in-progress page while the points are dragged or clicked, and when the
    /// operation ends the controller's finished mark goes, unless the view's MarkCreating handlers
    /// cancel it, onto the annotation page.
    /// </summary>
    internal class VEF : AnnotatorMarkState
    {
        private readonly ImGearARTMarkType markType;
        private readonly ImGearPoint startPoint;
        private readonly ImGearAnnotatorMarkController controller;
        private readonly ImGearAnnotatorCreateMarkData createMarkData = new ImGearAnnotatorCreateMarkData(false);
        private ImGearARTMark inProgressMark;

        public VEF(KEF owner, ImGearARTPage page, ImGearARTMarkType markType, ImGearPoint startPoint, ImGearAnnotatorMarkController controller)
            : base(owner, page)
        {
            this.markType = markType;
            this.startPoint = startPoint;
            this.controller = controller;

            ImGearARTPage inProgressPage = mAnnotator.J.EH();
            if (inProgressPage != null)
            {
                inProgressPage.RemoveMarks();
                ImGearARTMark mark = controller.CreateInProgressMark(createMarkData);
                if (mark != null)
                    inProgressMark = inProgressPage.MarkGet(inProgressPage.AddMark(mark, ImGearARTCoordinatesType.Image));
            }
        }

        internal delegate void UEF(Object sender, TEF e);

        /// <summary>
        /// Raised once the finished mark is on the annotation page.
        /// </summary>
        internal event UEF Q;

        public ImGearARTMarkType Y
        {
            get { return markType; }
        }

        /// <summary>
        /// Whether the mark is made of several clicked points.
        /// </summary>
        public bool Z
        {
            get
            {
                return markType == ImGearARTMarkType.Polygon || markType == ImGearARTMarkType.Polyline ||
                    markType == ImGearARTMarkType.Curve || markType == ImGearARTMarkType.PolyRuler;
            }
        }

        public bool AB
        {
            get { return markType == ImGearARTMarkType.FreeHand; }
        }

        public bool BB
        {
            get { return markType == ImGearARTMarkType.Protractor; }
        }

        public bool CB
        {
            get { return markType == ImGearARTMarkType.Image; }
        }

        /// <summary>
        /// The drag's points in image coordinates, the first one being where the mark was begun.
        /// </summary>
        private ImGearPoint[] ImagePoints(ImGearPoint[] points)
        {
            ImGearPoint[] device = (ImGearPoint[])points.Clone();
            device[0] = startPoint;
            ImGearPoint[] image = ConvertPoint(device);
            InteractionLimiter.Clamp(image);
            return image;
        }

        /// <summary>
        /// Whether the controller can make the mark from these points.
        /// </summary>
        public bool DB(ImGearPoint[] points, bool isDoubleClick)
        {
            createMarkData.IsDoubleClick = isDoubleClick;
            bool result = controller.CanCreateMark(ImagePoints(points), createMarkData);
            createMarkData.IsDoubleClick = false;
            return result;
        }

        /// <summary>
        /// The in-progress mark follows the points.
        /// </summary>
        public override void Finish(ImGearPoint[] points, bool flag)
        {
            if (inProgressMark == null || points.Length < 2)
                return;
            createMarkData.IsDoubleClick = flag;
            inProgressMark = controller.DrawInProgressMark(inProgressMark, ImagePoints(points), null, createMarkData);
            mAnnotator.J.JF(true);
        }

        /// <summary>
        /// Makes the mark. Points that never moved from where the mark was begun make none, but for
        /// point and popup text marks, which a click makes.
        /// </summary>
        public override void Cancel(ImGearPoint[] points, bool flag)
        {
            if (inProgressMark == null)
                return;
            ImGearPoint[] image = ImagePoints(points);
            HB();
            bool make = markType == ImGearARTMarkType.Point || markType == ImGearARTMarkType.PopupText;
            for (int i = 1; i < image.Length; i++)
                make |= image[i].X != image[0].X || image[i].Y != image[0].Y;
            if (!make)
                return;

            createMarkData.IsDoubleClick = flag;
            ImGearARTMark mark = controller.CreateMark(inProgressMark, image, createMarkData);
            ImGearMarkCreatingEventArgs e = new ImGearMarkCreatingEventArgs(mark);
            mAnnotator.J.RaiseMarkCreating(e);
            if (e.Cancel || e.Mark == null)
                return;
            try
            {
                mark = mPage.MarkGet(mPage.AddMark(e.Mark, ImGearARTCoordinatesType.Image));
            }
            catch (ImGearARTAccessDeniedException)
            {
                return;
            }
            if (Q != null)
                Q(this, new TEF(mark));
        }

        /// <summary>
        /// Drops the in-progress mark.
        /// </summary>
        public void HB()
        {
            ImGearARTPage inProgressPage = mAnnotator.J.EH();
            if (inProgressPage != null)
                inProgressPage.RemoveMarks();
        }
    }
}
