using System;

namespace GalraNo.Core.Logging
{
    /// <summary>
    /// The process's log. Entries go to the writer given to StartLogging, if their level is enabled;
    /// before StartLogging and after StopLogging they are dropped. A message with arguments is a
    /// format string.
    /// </summary>
    public static class Logger
    {
        private static readonly LevelSettings _levelSettings = new LevelSettings();

        public static LevelSettings LevelSettings
        {
            get { return _levelSettings; }
        }

        public static LogWriter DefaultLogTarget { get; private set; }

        public static void StartLogging(LogWriter writer)
        {
            DefaultLogTarget = writer;
        }

        public static void StopLogging()
        {
            DefaultLogTarget = null;
        }

        public static void Debug(string message, params object[] args)
        {
            Write(LogLevel.Debug, message, args);
        }

        public static void Trace(string message, params object[] args)
        {
            Write(LogLevel.Trace, message, args);
        }

        public static void Info(string message, params object[] args)
        {
            Write(LogLevel.Info, message, args);
        }

        public static void Warning(string message, params object[] args)
        {
            Write(LogLevel.Warn, message, args);
        }

        public static void Error(string message, params object[] args)
        {
            Write(LogLevel.Error, message, args);
        }

        public static void Critical(string message, params object[] args)
        {
            Write(LogLevel.Critical, message, args);
        }

        private static void Write(LogLevel level, string message, object[] args)
        {
            LogWriter writer = DefaultLogTarget;
            if (writer == null || !_levelSettings.IsEnabled(level))
                return;
            writer.Write(DateTime.Now, level, args == null || args.Length == 0 ? message : string.Format(message, args));
        }
    }
}
