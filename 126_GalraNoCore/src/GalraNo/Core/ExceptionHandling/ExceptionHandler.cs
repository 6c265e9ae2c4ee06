using System;
using System.Windows.Forms;
using GalraNo.Core.Logging;

namespace GalraNo.Core.ExceptionHandling
{
    /// <summary>
    /// Last-chance handling: the exception is logged as an error and, when ShowGUI is set, shown in a
    /// message box.
    /// </summary>
    public static class ExceptionHandler
    {
        public static bool ShowGUI { get; set; }

        public static void HandleException(Exception ex)
        {
            HandleException(ex, ex.Message);
        }

        public static void HandleException(Exception ex, string message)
        {
            Logger.Error(message + Environment.NewLine + ex);
            if (ShowGUI)
                MessageBox.Show(message + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
