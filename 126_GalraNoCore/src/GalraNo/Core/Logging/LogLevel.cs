namespace GalraNo.Core.Logging
{
    /// <summary>
    /// Levels of a log entry, least severe first. Default is no entry level: it names the level set
    /// that EnableDefaultLevels turns on (the config value "Default"), as Debug names the full set.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Trace,
        Info,
        Warn,
        Alert,
        Error,
        Critical,
        Default
    }
}
