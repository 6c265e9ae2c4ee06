namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Determines the tool for the <see cref="ImGearPageView">ImGearPageView</see> mouse interaction. The corresponding <see cref="ImGearAnnotationBar">ImGearAnnotationBar</see>
    /// toolbar has toggle buttons that correspond to the values of this enumeration.
    /// </summary>
    /// <seealso cref="ImGearMouseTool">ImGearMouseTool enumeration</seealso>
    public enum ImGearPageViewToolbarMouseTool
    {
        /// <summary>
        /// Custom tool. Use your own tool (<see cref="Button">Button</see> derived class) to handle <see cref="ImGearPageView.MouseTool">MouseTool</see> property.
        /// For more details refer to the <see cref="ImGearPageView.MouseTool">MouseTool</see> property.
        /// </summary>
        Custom,
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Hand panning tool.
        /// </summary>
        HandPan,
        /// <summary>
        /// Selection tool.
        /// </summary>
        Select,
        /// <summary>
        /// Rectangle zoom tool.
        /// </summary>
        RectangleZoom,
        /// <summary>
        /// Zoom-in tool.
        /// </summary>
        ZoomIn,
        /// <summary>
        /// Zoom-out tool.
        /// </summary>
        ZoomOut,
        /// <summary>
        /// Magnifier tool.
        /// </summary>
        Magnifier,
        /// <summary>
        /// Mark selection tool.
        /// </summary>
        SelectMark,
        /// <summary>
        /// Rectangle mark creation tool.
        /// </summary>
        CreateRectangleMark,
        /// <summary>
        /// Ellipse mark creation tool.
        /// </summary>
        CreateEllipseMark,
        /// <summary>
        /// Line mark creation tool.
        /// </summary>
        CreateLineMark,
        /// <summary>
        /// Polyline mark creation tool.
        /// </summary>
        CreatePolylineMark,
        /// <summary>
        /// Freehand mark creation tool.
        /// </summary>
        CreateFreehandMark,
        /// <summary>
        /// Polygon mark creation tool.
        /// </summary>
        CreatePolygonMark,
        /// <summary>
        /// Text mark creation tool.
        /// </summary>
        CreateTextMark,
        /// <summary>
        /// Ruler mark creation tool.
        /// </summary>
        CreateRulerMark,
        /// <summary>
        /// Poly-ruler mark creation tool.
        /// </summary>
        CreatePolyRulerMark,
        /// <summary>
        /// Point mark creation tool.
        /// </summary>
        CreatePointMark,
        /// <summary>
        /// Curve mark creation tool.
        /// </summary>
        CreateCurveMark,
        /// <summary>
        /// Image mark creation tool.
        /// </summary>
        CreateImageMark,
        /// <summary>
        /// Protrator mark creation tool.
        /// </summary>
        CreateProtractorMark,
        /// <summary>
        /// Custom mark creation tool.
        /// </summary>
        CreateCustomMark,
        /// <summary>
        /// Popup text mark creation tool. Allows to create a <see cref="ImGearPopupTextMark"/> when you click and hold down the left mouse button and drag to outline the area (move the mouse cursor with the button pressed).
        /// </summary>
        CreatePopupTextMark
    }
}
