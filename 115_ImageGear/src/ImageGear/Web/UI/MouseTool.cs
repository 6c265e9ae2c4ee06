namespace ImageGear.Web.UI
{
    /// <summary>What a drag of the mouse does in the page view.</summary>
    public enum MouseTool
    {
        RectangleZoom,
    }
}
