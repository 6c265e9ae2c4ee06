namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Determines the tool for the <see cref="ImGearPageView">ImGearPageView</see> mouse interaction.
    /// </summary>
    /// <seealso cref="ImGearPageViewToolbarMouseTool">ImGearPageViewToolbarMouseTool enumeration</seealso>
    public enum ImGearMouseTool
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Hand panning tool. Allows to pan a page manually according to a mouse movement.
        /// </summary>
        HandPan,
        /// <summary>
        /// Selection tool. Allows to select an existing mark.
        /// </summary>
        Select,
        /// <summary>
        /// Rectangle zoom tool. Allows to outline a rectangle that will be an area for zooming.
        /// </summary>
        RectangleZoom,
        /// <summary>
        /// Zoom-in tool. Allows to zoom in the displayed content.
        /// </summary>
        ZoomIn,
        /// <summary>
        /// Zoom-out tool. Allows to zoom out the displayed content.
        /// </summary>
        ZoomOut,
        /// <summary>
        /// Magnifier tool. Allows to view a magnified portion of a page in a round window that dynamically follows a mouse movements.
        /// </summary>
        Magnifier,
        /// <summary>
        /// Mark selection tool. Allows to select a mark (of any type) under mouse click or mouse-down/move/up mouse gestures.
        /// </summary>
        SelectMark,
        /// <summary>
        /// Rectangle mark creation tool. Allows to create an <see cref="ImGearRectangleMark"/> when you click on a page or outline the area with a rectangular outline.
        /// </summary>
        CreateRectangleMark,
        /// <summary>
        /// Ellipse mark creation tool. Allows to create an <see cref="ImGearEllipseMark"/> when you click on a page or outline the area with an ellipse outline.
        /// </summary>
        CreateEllipseMark,
        /// <summary>
        /// Line mark creation tool. Allows to create a <see cref="ImGearLineMark"/> when you click on a page.
        /// </summary>
        CreateLineMark,
        /// <summary>
        /// Polyline mark creation tool. Allows to create a <see cref="ImGearPolylineMark"/> when you click in a definite way on a page.
        /// </summary>
        CreatePolylineMark,
        /// <summary>
        /// Freehand mark creation tool. Allows to create a <see cref="ImGearPolylineMark"/> when you freehand draw a path with a mouse (click-and-hold the mouse button and move the mouse).
        /// </summary>
        CreateFreehandMark,
        /// <summary>
        /// Polygon mark creation tool. Allows to create a <see cref="ImGearPolygonMark"/> when you click in a definite way on a page.
        /// </summary>
        CreatePolygonMark,
        /// <summary>
        /// Text mark creation tool. Allows to create a <see cref="ImGearTextMark"/> when you click on a page.
        /// </summary>
        CreateTextMark,
        /// <summary>
        /// Ruler mark creation tool. Allows to create an <see cref="ImGearRulerMark"/> when you click on a page.
        /// </summary>
        CreateRulerMark,
        /// <summary>
        /// Poly-ruler mark creation tool. Allows to create a <see cref="ImGearPolyRulerMark"/> when you click in a definite way on a page.
        /// </summary>
        CreatePolyRulerMark,
        /// <summary>
        /// Point mark creation tool. Allows to create a <see cref="ImGearPointMark"/> when you click on a page.
        /// </summary>
        CreatePointMark,
        /// <summary>
        /// Curve mark creation tool. Allows to create a <see cref="ImGearCurveMark"/> when you click in a definite way on a page.
        /// </summary>
        CreateCurveMark,
        /// <summary>
        /// Image mark creation tool. Allows to create an <see cref="ImGearImageMark"/> when you click on a page.
        /// </summary>
        CreateImageMark,
        /// <summary>
        /// Protrator mark creation tool. Allows to create a <see cref="ImGearProtractorMark"/> when you click on a page.
        /// </summary>
        CreateProtractorMark,
        /// <summary>
        /// Custom mark creation tool. Allows to create a <see cref="ImGearCustomMark"/> defined by the <see cref="ImGearPageView.CreateCustomMarkToolHandler">CreateCustomMarkToolHandler</see> property.
        /// </summary>
        /// <remarks><p>Note: this tool is not included in <see cref="ImGearPageViewToolbarMouseTool"/> enumeration.
        /// You can return it only if you assign your own ImGearPageViewToolbarMouseTool to the <see cref="ImGearAnnotationBar.MouseTool" /> property and create a delegate
        /// that returns ImGearMouseTool.CreateCustomMark for ImGearPageViewToolbarMouseTool.Custom value.</p></remarks>
        CreateCustomMark,
        /// <summary>
        /// Popup text mark creation tool. Allows to create a <see cref="ImGearPopupTextMark"/> when you click and drag to outline the area.
        /// </summary>
        CreatePopupTextMark
    }
}
