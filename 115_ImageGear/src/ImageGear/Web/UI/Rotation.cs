namespace ImageGear.Web.UI
{
    /// <summary>The turn of the page in the view.</summary>
    public enum Rotation
    {
        RotateNone,
        Rotate90,
        Rotate180,
        Rotate270,
    }
}
