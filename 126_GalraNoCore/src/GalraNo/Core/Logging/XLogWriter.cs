using System;
using System.Xml.Linq;

namespace GalraNo.Core.Logging
{
    /// <summary>
    /// Writes each entry as an "event" element with "datetime", "level" and "message", the form the
    /// service manager's log viewer reads.
    /// </summary>
    public class XLogWriter : LogWriter
    {
        public XLogWriter(string name, string path)
            : base(name, path)
        {
        }

        protected override string Format(DateTime time, LogLevel level, string message)
        {
            return new XElement("event",
                new XElement("datetime", time.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                new XElement("level", level.ToString()),
                new XElement("message", message)).ToString(SaveOptions.DisableFormatting);
        }
    }
}
