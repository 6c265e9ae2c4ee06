using System;

namespace GalraNo.Core.Logging
{
    /// <summary>
    /// Writes one plain text line an entry: time, level and message.
    /// </summary>
    public class TextLogWriter : LogWriter
    {
        public TextLogWriter(string name, string path)
            : base(name, path)
        {
        }

        protected override string Format(DateTime time, LogLevel level, string message)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message;
        }
    }
}
