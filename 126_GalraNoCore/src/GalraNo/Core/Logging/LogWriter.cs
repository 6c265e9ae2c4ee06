using System;
using System.IO;

namespace GalraNo.Core.Logging
{
    /// <summary>
    /// A named log target that appends entries to one file. A relative path is taken from the
    /// application base folder; the folder is created when missing.
    /// </summary>
    public abstract class LogWriter
    {
        private readonly object _lock = new object();

        protected LogWriter(string name, string path)
        {
            Name = name;
            path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            Path = System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public void Write(DateTime time, LogLevel level, string message)
        {
            lock (_lock)
            {
                string folder = System.IO.Path.GetDirectoryName(Path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.AppendAllText(Path, Format(time, level, message) + Environment.NewLine);
            }
        }

        protected abstract string Format(DateTime time, LogLevel level, string message);
    }
}
