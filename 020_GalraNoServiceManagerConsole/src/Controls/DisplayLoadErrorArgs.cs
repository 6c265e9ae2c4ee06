/*
 * Event data pairing an error message with its exception, both set only by the constructor.
 */
using System;

namespace GalraNo.ServiceManager.Console.Controls
{
	public class DisplayLoadErrorArgs : EventArgs
	{
		public string Message { get; private set; }
		public Exception Ex { get; private set; }

		public DisplayLoadErrorArgs(string message, Exception ex)
		{
			Message = message;
			Ex = ex;
		}
	}
}
