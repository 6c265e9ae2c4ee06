/*
 * Configures log4net in code when constructed and exposes a single Info method. All existing root
 * appenders are removed, and one file appender is added that writes "date - message" lines to a
 * log file in the working directory. The file is overwritten on each run.
 */
using System.Diagnostics;

using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace GalraNo.Api.Edge.Installer.Logger
{
	public class Logger : ILogger
	{
		private readonly ILog m_Logger;

		public Logger()
		{
			var hierarchy = (Hierarchy) LogManager.GetRepository();
			hierarchy.Root.RemoveAllAppenders();

			// Trace is registered in the level map so that the Trace thresholds below resolve.
			hierarchy.LevelMap.Add(Level.Trace);
			hierarchy.Threshold = Level.Trace;


			var patternLayout = new PatternLayout("%date - %message%newline");
			patternLayout.ActivateOptions();

			var appender = new FileAppender
			{
				AppendToFile = false,
				File = "GalraNo.Api.Edge.Installer.log",
				Layout = patternLayout
			};
			// The filter passes Debug and above, so Trace messages are dropped at the appender
			// even though every threshold is Trace. Info messages pass.
			appender.AddFilter(new LevelRangeFilter {LevelMin = Level.Debug, LevelMax = Level.Off});
			appender.Threshold = Level.Trace;
			appender.ActivateOptions();
			hierarchy.Root.AddAppender(appender);

			hierarchy.Root.Level = Level.Trace;
			hierarchy.Configured = true;

			m_Logger = LogManager.GetLogger("Root");
			
		}


		public void Info(string message)
		{
			m_Logger.Info(message);
		}
	}
}
