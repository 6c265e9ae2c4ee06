using System.Collections.Generic;

namespace GalraNo.Core.Logging
{
    /// <summary>
    /// Which levels the Logger writes. The default set leaves out Debug and Trace.
    /// </summary>
    public class LevelSettings
    {
        private readonly HashSet<LogLevel> _enabled = new HashSet<LogLevel>();

        public LevelSettings()
        {
            EnableDefaultLevels();
        }

        public void EnableDefaultLevels()
        {
            lock (_enabled)
            {
                _enabled.Clear();
                _enabled.UnionWith(new[] { LogLevel.Info, LogLevel.Warn, LogLevel.Alert, LogLevel.Error, LogLevel.Critical });
            }
        }

        public void EnableAllLevels()
        {
            EnableDefaultLevels();
            lock (_enabled)
            {
                _enabled.Add(LogLevel.Debug);
                _enabled.Add(LogLevel.Trace);
            }
        }

        public bool IsEnabled(LogLevel level)
        {
            lock (_enabled)
            {
                return _enabled.Contains(level);
            }
        }
    }
}
