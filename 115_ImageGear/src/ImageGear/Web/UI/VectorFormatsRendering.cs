namespace ImageGear.Web.UI
{
    /// <summary>How pages of vector formats reach the browser: as SVG or as raster images.</summary>
    public enum VectorFormatsRendering
    {
        SVG,
        Raster,
    }
}
