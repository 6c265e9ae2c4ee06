using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Plugin.Framework
{
    /// <summary>
    /// Shared helpers of the console: the "Please Wait" window shown while a remote call runs.
    /// </summary>
    public static class Utilities
    {
        private static Form _waitForm;

        /// <summary>
        /// Shows the message in a small window over the active form, with a running progress bar
        /// when showProgress is set. A second call changes the message.
        /// </summary>
        public static void ShowWaitMessage(string message, bool showProgress)
        {
            CloseWaitMessage();
            Form owner = Form.ActiveForm;
            Form form = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedSingle,
                ControlBox = false,
                ShowInTaskbar = false,
                StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen,
                Size = new Size(300, 90),
                TopMost = true,
                Text = string.Empty
            };
            form.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            if (showProgress)
                form.Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 15 });
            if (owner != null)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(owner.Left + (owner.Width - form.Width) / 2, owner.Top + (owner.Height - form.Height) / 2);
            }
            _waitForm = form;
            form.Show(owner);
            form.Refresh();
        }

        public static void CloseWaitMessage()
        {
            Form form = _waitForm;
            _waitForm = null;
            if (form == null || form.IsDisposed) return;
            if (form.InvokeRequired)
                form.BeginInvoke(new MethodInvoker(form.Close));
            else
                form.Close();
        }
    }
}
