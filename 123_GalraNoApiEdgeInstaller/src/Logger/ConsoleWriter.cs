/*
 * Reports an error to the log and the console: a red "Error: " prefix, then the message in the
 * console's previous colour.
 */
using System;

namespace GalraNo.Api.Edge.Installer.Logger
{
	public class ConsoleWriter : IConsoleWriter
	{
		private readonly ILogger m_Logger;

		public ConsoleWriter(ILogger logger)
		{
			m_Logger = logger;
		}
		public void WriteError(string message)
		{
			// The message is logged before anything is printed, so the log gets it even if console
			// output fails.
			m_Logger.Info(message);

			var originalColor = Console.ForegroundColor;

			Console.ForegroundColor = ConsoleColor.Red;
			Console.Write("Error: ");

			Console.ForegroundColor = originalColor;
			Console.WriteLine(message);
		}
	}
}
