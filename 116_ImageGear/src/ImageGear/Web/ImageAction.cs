namespace ImageGear.Web
{
    /// <summary>
    ///   Actions a client can request from the server side component.
    /// </summary>
    public enum ImageAction
    {
        /// <summary>
        /// Stored values; their names also appear in generated cache file names, so renaming a
        /// member changes those names.
        /// </summary>
        DoNothing = 0,
        QueryAttribute = 1,
        Full = 2,
        Scale = 3,
        ScaleCrop = 4,
        Thumbnail = 5
    }
}
