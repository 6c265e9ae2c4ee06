using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Plugin.Framework
{
    /// <summary>
    /// Reports an error to the user of the console and to the trace log.
    /// </summary>
    public class ErrorHandler
    {
        private static ErrorHandler _instance;

        private static ErrorHandler Instance
        {
            get { return _instance ?? (_instance = new ErrorHandler()); }
        }

        public static void HandleException(Exception ex, string message)
        {
            Instance.Handle(ex, message);
        }

        public static void DisposeInstance()
        {
            _instance = null;
        }

        private void Handle(Exception ex, string message)
        {
            Utilities.CloseWaitMessage();
            string detail = message;
            for (Exception e = ex; e != null; e = e.InnerException)
                detail += Environment.NewLine + e.Message;
            Trace.TraceError("{0}{1}{2}", detail, Environment.NewLine, ex);
            MessageBox.Show(Form.ActiveForm, detail, "Server Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
