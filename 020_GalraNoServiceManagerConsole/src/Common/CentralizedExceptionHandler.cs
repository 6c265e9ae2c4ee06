using System;
using System.Threading;
using GalraNo.Core.Logging;
using GalraNo.ServiceManager.Plugin.Framework;

namespace GalraNo.ServiceManager.Console.Common
{
	/// <summary>
	/// Receives the exceptions no form handled, on the UI thread or any other, and reports them.
	/// </summary>
	public static class CentralizedExceptionHandler
	{
		public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ErrorHandler.HandleException(e.Exception, "An unexpected error occurred.");
		}

		public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = e.ExceptionObject as Exception;
			Logger.Critical("RemoteManager - " + (ex != null ? ex.ToString() : Convert.ToString(e.ExceptionObject)));
		}
	}
}
