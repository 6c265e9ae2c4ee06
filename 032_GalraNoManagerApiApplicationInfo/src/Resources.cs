namespace GalraNo.Manager.Api.ApplicationInfo
{
    /// <summary>
    /// The strings of the application information service.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The release of the API that this build belongs to.
        /// </summary>
        internal const string MobileReleaseVersion = "1.0.0.0";
    }
}
