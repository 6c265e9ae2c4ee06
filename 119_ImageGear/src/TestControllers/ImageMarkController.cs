using System;
using System.Collections.Generic;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls;
using A;

namespace TestControllers
{
    /// <summary>
    /// Represents the mark controller for ImGearARTImage.
    /// </summary>
    internal class ImageMarkController : ImGearAnnotatorRectangleController
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMarkController"/> class.
        /// </summary>
        public ImageMarkController()
            : base()
        {
        }
        #endregion

        #region ImGearAnnotatorMarkController overrides
        /// <summary>
        /// Uses the placement to set the bounds of the given ImGearARTImage.
        /// </summary>
        public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle rect)
        {
            // The mark is assumed to be an ImGearARTImage. Any other type causes a
            // NullReferenceException.
            ImGearARTImage bmpMark = mark as ImGearARTImage;
            bmpMark.X = rect.Left;
            bmpMark.Y = rect.Top;
            bmpMark.Width = rect.Width;
            bmpMark.Height = rect.Height;
            // A negative width or height is normalized again after assignment.
            MakeBoundsConsistent(bmpMark);
        }

        private void MakeBoundsConsistent(ImGearARTMark mark)
        {
            ImGearRectangle bounds = mark.Bounds;

            // The swap is done on a copy of Bounds. Only the X, Y, Width and Height written back
            // below change the mark.
            if (bounds.Width < 0)
            {
                int tempRect = bounds.Right;
                bounds.Right = bounds.Left;
                bounds.Left = tempRect;
            }
            if (bounds.Height < 0)
            {
                int tempRect = bounds.Top;
                bounds.Top = bounds.Bottom;
                bounds.Bottom = tempRect;
            }
            ImGearARTImage image = (ImGearARTImage) mark;
            image.X = bounds.Left;
            image.Y = bounds.Top;
            image.Width = bounds.Width;
            image.Height = bounds.Height;
        }

        /// <summary>
        /// Gets the UI to show to let the user edit the properties of the mark.
        /// </summary>
        /// <returns>The UI to show with the properties of the mark, null otherwise.</returns>
        public override IImGearMarkEditorWindow GetPropertiesWindow()
        {
            return new NEF();
        }
        #endregion

        #region ImGearAnnotatorRectangleController Members
        /// <summary>
        /// Creates a new in-progress mark instance of the type handled by this controller.
        /// If the mark type does not support creation by DragDrop, this method should return null.
        /// </summary>
        /// <param name="createMarkData">State and other potentially useful info about the drag.</param>
        /// <remarks>
        /// Don't set the X, Y, Width or Height properties of the mark, simply return
        /// a disposable instance of the mark to be created. This instance should
        /// reflect the default property values of the new mark, if applicable.
        /// </remarks>
        public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
        {
            return View.YG();
        }

        /// <summary>
        /// Draws the in-progress mark.
        /// </summary>
        /// <param name="mark">The in-progress mark to update.</param>
        /// <param name="points">Setting point(s) of the mark.</param>
        /// <param name="presentationState">The current presentation state object to ART mark boundaries.</param>
        /// <param name="createMarkData">State and other potentially useful info about the drag.</param>
        /// <returns>Updated in-progress mark representing the current image data being created.</returns>
        public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
        {
            // At least two points are needed. The base CanCreateMark makes sure of this.
            ImGearPoint[] pts = CreatePointsArray(points);
            (mark as ImGearARTImage).X = Math.Min(pts[0].X, pts[1].X);
            (mark as ImGearARTImage).Y = Math.Min(pts[0].Y, pts[1].Y);
            (mark as ImGearARTImage).Width = Math.Abs(pts[1].X - pts[0].X) + 1;
            (mark as ImGearARTImage).Height = Math.Abs(pts[1].Y - pts[0].Y) + 1;
            return mark;
        }
        #endregion
    }
}
