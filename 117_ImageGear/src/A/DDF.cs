using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The web services' licence state, as the annotation converter and the marks ask it.
    /// </summary>
    internal static class DDF
    {
        /// <summary>
        /// Whether annotation work may run: the library is licensed, or its evaluation module runs
        /// (its own trial path). With neither, the marks are not read and pages are written back
        /// unchanged.
        /// </summary>
        internal static bool J()
        {
            return ImGearLicense.H() || ImGearLicense.G;
        }
    }
}
