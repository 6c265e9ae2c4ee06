namespace TestControllers
{
    using ImageGear.ART;
    using ImageGear.Core;
    using ImageGear.Windows.Controls;
    using A;

    /// <summary>
    /// Represents the annotator resize mark state.
    /// </summary>
    internal class AnnotatorMarkStateResize : AnnotatorMarkState 
    {
        private ImGearARTMark mMark;
        private ImGearAnnotatorMarkController mController;
        private ImGearAnnotatorMarkControllerData mControllerData;
        /// <summary>
        /// Creates a new instance of the AnnotatorMarkStateResize class.
        /// </summary>
        public AnnotatorMarkStateResize(KEF Annotator, ImGearARTPage Page, ImGearARTMark mark, ImGearAnnotatorMarkController Controller, ImGearAnnotatorMarkControllerData Data) : base(Annotator, Page)            
        {
            mMark = mark;
            mController = Controller;
            mControllerData = Data;
            // The starting bounds are saved once. GenerateRectangle measures every Ctrl center and
            // Shift ratio from them.
            mControllerData.InitialMarkRectangle = mark.Bounds;
            if (mControllerData.ResizeType == ImGearResizeType.Point)
            {
                mControllerData.InitialOppositePoint = new ImGearPoint();
            }
            else
            {
                // Starts at the bottom-right corner. The switch below moves it to the corner or
                // edge opposite the grabbed handle. For example, NorthWest keeps bottom-right and
                // SouthEast moves to top-left.
                mControllerData.InitialOppositePoint = new ImGearPoint(mControllerData.InitialMarkRectangle.Left + mControllerData.InitialMarkRectangle.Width, mControllerData.InitialMarkRectangle.Top + mControllerData.InitialMarkRectangle.Height);
            }
            ImGearPoint tempPoint = mControllerData.InitialOppositePoint;
            switch (mControllerData.ResizeType)
            {
                case ImGearResizeType.NorthWest:
                    break;
                case ImGearResizeType.NorthEast:
                    tempPoint.X -= mControllerData.InitialMarkRectangle.Width;
                    break;
                case ImGearResizeType.SouthEast:
                    tempPoint.X -= mControllerData.InitialMarkRectangle.Width;
                    tempPoint.Y -= mControllerData.InitialMarkRectangle.Height;
                    break;
                case ImGearResizeType.SouthWest:
                    tempPoint.Y -= mControllerData.InitialMarkRectangle.Height;
                    break;
                // For North, the X value is not used by edge resizing, and only the bottom Y is
                // anchored.
                case ImGearResizeType.North:
                    tempPoint.X -= mControllerData.InitialMarkRectangle.Width;
                    break;
                case ImGearResizeType.East:
                    tempPoint.X -= mControllerData.InitialMarkRectangle.Width;
                    break;
                case ImGearResizeType.South:
                    tempPoint.Y -= mControllerData.InitialMarkRectangle.Height;
                    break;
                case ImGearResizeType.West:
                    break;
            }
            mControllerData.InitialOppositePoint = tempPoint;
        }

        /// <summary>
        /// Sets the correction keys on resize.
        /// </summary>
        /// <param name="Ctrl">bool value.</param>
        /// <param name="Shift">bool value</param>
        public void SetControlShift(bool Ctrl, bool Shift)
        {
            this.mControllerData.IsHoldingCtrl = Ctrl;
            this.mControllerData.IsHoldingShift = Shift;
        }

    	/// <summary>
    	/// Finalizes the annotation mark with adjusted position.
    	/// </summary>
    	/// <param name="points">Point(s) of the mark in image coordinates.</param>
    	/// <param name="flag">Indicates if the mark should be added. Default is true.</param>
    	public override void Finish(ImGearPoint[] points, bool flag)
    	{
            // points[1] is the current drag point, so fewer than two points are ignored.
            if (points.Length < 2)
            {
                return;
            }
            // Points are converted before limiting and resizing, because the mark uses image
            // coordinates.
            points = ConvertPoint(points);                 
            InteractionLimiter.Clamp(points);
            mController.Resize(mMark, points[1], mControllerData);
            // Refreshes the display after the mark has changed.
            mAnnotator.J.JF(true);
        }

    	/// <summary>
    	/// Does nothing for a resize.
    	/// </summary>
    	/// <param name="points">Point(s) of the mark in image coordinates.</param>
    	/// <param name="flag">Indicates if the mark should be added. Default is true.</param>
    	public override void Cancel(ImGearPoint[] points, bool flag)
        {
        }
    }
}
