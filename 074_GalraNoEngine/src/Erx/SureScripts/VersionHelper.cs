namespace GalraNo.Engine.Erx.SureScripts
{
    /// <summary>
    /// Maps the database version string to a message version: "4.2" (or "4.20") and "8.1E" are
    /// matched exactly, every other string gives 10.6.
    /// </summary>
    public static class VersionHelper
    {
        public static Version ConvertToVersion(string databaseVersion)
        {
            switch ((databaseVersion ?? string.Empty).Trim())
            {
                case "4.2":
                case "4.20":
                    return Version._4_20;
                case "8.1E":
                    return Version._8_1E;
                default:
                    return Version._10_6;
            }
        }
    }
}
