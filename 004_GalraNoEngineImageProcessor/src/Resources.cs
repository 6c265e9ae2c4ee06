namespace GalraNo.Engine.ImageProcessor
{
    /// <summary>
    /// The imaging library's licence values that SetIGLicense hands on. No key is shipped: these
    /// are placeholders that no licence check accepts, so the library works as it does unlicensed.
    /// </summary>
    internal static class Resources
    {
        internal static string SolutionName
        {
            get { return "SOLUTION_NAME_PLACEHOLDER"; }
        }

        internal static string Key1
        {
            get { return "0"; }
        }

        internal static string Key2
        {
            get { return "0"; }
        }

        internal static string Key3
        {
            get { return "0"; }
        }

        internal static string Key4
        {
            get { return "0"; }
        }

        internal static string OEMLicenseKey
        {
            get { return "LICENSE_KEY_PLACEHOLDER"; }
        }
    }
}
