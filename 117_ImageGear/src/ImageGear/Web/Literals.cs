namespace ImageGear.Web
{
    /// <summary>
    /// Messages of the web services.
    /// </summary>
    internal static class Literals
    {
        internal const string DocumentNameIsNull = "The document name is null or empty.";
    }
}
