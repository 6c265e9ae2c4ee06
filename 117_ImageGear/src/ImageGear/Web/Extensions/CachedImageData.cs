namespace ImageGear.Web.Extensions
{
    /// <summary>
    /// An image document's bytes, kept in the ASP.NET cache.
    /// </summary>
    internal class CachedImageData
    {
        internal byte[] imageData;
    }
}
