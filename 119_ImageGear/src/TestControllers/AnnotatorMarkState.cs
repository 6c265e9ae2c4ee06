using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using System.Linq;
using ImageGear.Windows.Controls;
using A;

namespace TestControllers
{
    /// <summary>
    /// Represents the state machine for an image gear annotator mark.
    /// </summary>
    internal abstract class AnnotatorMarkState
    {
        /// <summary>
        /// Instance of the current page.
        /// </summary>
        protected ImGearARTPage mPage;

        /// <summary>
        /// The annotator.
        /// </summary>
        protected KEF mAnnotator;
        private PageBoundsHelper mInteractionLimiter;

        /// <summary>
        /// Finishes the annotation mark state.
        /// </summary>
        public abstract void Finish(ImGearPoint[] points, bool flag);

        /// <summary>
        /// Cancels the annotation mark state.
        /// </summary>
        public abstract void Cancel(ImGearPoint[] points, bool flag);

        /// <summary>
        /// Creates a new instance of the AnnotatorMarkState class. 
        /// </summary>
        /// <param name="mMarkup">Instance of the current annotator.</param>
        /// <param name="page">Instance of the current page.</param>
        protected AnnotatorMarkState(KEF mMarkup, ImGearARTPage page)
            : base()
        {
            mAnnotator = mMarkup;
            mPage = page;
            InteractionLimiter = new PageBoundsHelper(mAnnotator, mPage);
        }

        /// <summary>
        /// Converts points from display space to image coordinates.
        /// </summary>
        /// <param name="points">An array of points.</param>
        /// <returns>Returns the array of converted points.</returns>
        protected ImGearPoint[] ConvertPoint(ImGearPoint[] points)
        {
            // The input is copied so the caller's array is left unconverted.
            ImGearPoint[] imageCoordinatesPoints = new ImGearPoint[points.Length];
            for (int i=0; i<points.Length; i++)
            {
                imageCoordinatesPoints[i].X = points[i].X;
                imageCoordinatesPoints[i].Y = points[i].Y;
            }
            // Converts the points in place using the annotator's display, with conversion mode 1.
            mPage.ConvertCoordinates(mAnnotator.J, mAnnotator.J.MF, (ImGearCoordConvModes) 1, imageCoordinatesPoints);

            return imageCoordinatesPoints;
        }

        /// <summary>
        /// Gets the InteractionLimiter_property.
        /// <para>Instance of the ImGearAnnotatorMarkStateInteractionLimiterclass.</para>
        /// </summary>
        protected PageBoundsHelper InteractionLimiter
        {
            get
            {
                return mInteractionLimiter;
            }
            set
            {
                mInteractionLimiter = value;
            }
        }

        /// <summary>
        /// Allows access when there is no page or no access controller.
        /// </summary>
        internal bool AnnotationIsAccessAllowed(ImGearARTAccessRights requestedRights)
        {
            if (mPage != null)
            {
                if (mPage.AccessController != null)
                {
                    return mPage.AccessController.IsAccessAllowed(requestedRights);
                }
            }
            return true;
        }

        /// <summary>
        /// This overload checks access for a single mark. It also allows access when there is no
        /// page or controller.
        /// </summary>
        internal bool AnnotationIsAccessAllowed(ImGearARTAccessRights requestedRights, ImGearARTMark mark)
        {
            if (mPage != null)
            {
                if (mPage.AccessController != null)
                {
                    return mPage.AccessController.IsAccessAllowed(requestedRights, mark);
                }
            }
            return true;
        }
    }
}
