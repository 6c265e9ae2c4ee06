/*
 * Starts the Windows Forms console. Handlers for UI-thread and unhandled exceptions are registered
 * before any form is created, then the main form runs on this STA thread. If startup throws, the
 * error is reported and the error-handler and ServiceManagerBO singletons are released.
 */
using GalraNo.ServiceManager.Console.Common;
using System;
using System.Windows.Forms;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.Core.Logging;
using GalraNo.ServiceManager.BL.Console.Discovery;


namespace GalraNo.ServiceManager.Console
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                // These are registered first so that exceptions raised while the main form is
                // being built or run reach the central handlers.
                Application.ThreadException += CentralizedExceptionHandler.Application_ThreadException;
                AppDomain.CurrentDomain.UnhandledException += CentralizedExceptionHandler.CurrentDomain_UnhandledException;

                Application.EnableVisualStyles();
                // Windows Forms requires this call before the first window is created, which is
                // why it comes before ServiceManagerForm is constructed.
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ServiceManagerForm());

                // Reached only after the main form closes; the process exits with 0 on a
                // normal close.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                // If reporting or cleanup fails, the second failure is only logged as critical, so
                // nothing escapes Main.
                try
                {
                    GalraNo.ServiceManager.Plugin.Framework.ErrorHandler.HandleException(ex, "Fail to launch application");
                    GalraNo.ServiceManager.Plugin.Framework.ErrorHandler.DisposeInstance();
                    ServiceManagerBO.DisposeInstance();
                }
                catch (Exception ex2)
                {
                    Logger.Critical("RemoteManager - " + ex2.Message);
                }
            }
        }
    }
}
