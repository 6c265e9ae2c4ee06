/*
 * Lets the user pick one archived log of a server and hands back its full file name. The caller
 * sets Server before showing the form. Load shows the server name and disables Select. Shown
 * fetches the server's logs, splits each file name at its first backslash into display text and a
 * Tag prefix, and preselects the first entry. Select or a double-click joins Tag and Text back
 * into LogName. The Select button's designer DialogResult and the double-click handler both close
 * the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalraNo.Core.ExceptionHandling;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.BL.Console.Discovery;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    public partial class ArchivedLogListForm : System.Windows.Forms.Form
    {
        public ArchivedLogListForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Gets/Sets the Server value.
        /// </summary>
        public Server Server
        {
            // Read by Load and Shown. If it is left null, Server.Name throws, and ExceptionHandler
            // reports the error.
            private get;
            set;
        }
        /// <summary>
        /// Gets the LogName value.
        /// </summary>
        public string LogName
        {
            get;
            // Stays null unless Select or a double-click runs while an item is selected.
            private set;
        }
        private void OnFormLoad(object sender, EventArgs e)
        {
            try
            {
                _serverNameLabel.Text = Server.Name;
                _selectButton.Enabled = false;
            }
            catch (Exception x)
            {
                ExceptionHandler.HandleException(x, "Error during form load");
            }
        }
        private void OnFormShown(object sender, EventArgs e)
        {
            try
            {
                Utilities.ShowWaitMessage("Retrieving. Please Wait...", true);

                _logListView.Items.AddRange(
                    Server.Logs().Select(fv =>
                    {
                        // For example, "logs\app.log" gives i = 4, Text "app.log" and Tag "logs\".
                        // A name without a backslash maps to null, and the Where below drops it.
                        int i = fv.Filename.IndexOf("\\");
                        if (i == -1) return null;

                        return new ListViewItem()
                        {
                            Text = fv.Filename.Substring(i + 1),
                            Tag = fv.Filename.Substring(0, i + 1)
                        };
                    }).Where(i => i != null).ToArray());

                Utilities.CloseWaitMessage();

                // Selecting the first item raises SelectedIndexChanged, which enables Select.
                if (_logListView.Items.Count > 0)
                    _logListView.Items[0].Selected = true;

                _logListView.Focus();
            }
            catch (Exception x)
            {
                Utilities.CloseWaitMessage();
                ExceptionHandler.HandleException(x, "Failed to retrieve archived logs.");
            }
        }
        private void OnLogListViewResize(object sender, EventArgs e)
        {
            try
            {
                // The column is kept 4 pixels narrower than the list. The designer sizes are 208
                // for the list and 204 for the column.
                _name.Width = ((ListView)sender).Width - 4;
            }
            catch (Exception x)
            {
                ExceptionHandler.HandleException(x, "Error during ListView resize");
            }
        }
        private void OnLogListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (((ListView)sender).SelectedItems.Count == 0)
                    _selectButton.Enabled = false;
                else
                    _selectButton.Enabled = true;
            }
            catch (Exception x)
            {
                ExceptionHandler.HandleException(x, "Error during ListView selection change");
            }
        }
        private void OnSelectButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (_logListView.SelectedItems.Count > 0)
                {
                    ListViewItem lvi = _logListView.SelectedItems[0];

                    // Tag keeps its trailing backslash, so joining Tag and Text gives back the
                    // original file name.
                    LogName = lvi.Tag.ToString() + lvi.Text;
                }
            }
            catch (Exception x)
            {
                ExceptionHandler.HandleException(x, "Error during ListView select button click");
            }
        }
        private void OnLogListViewDoubleClick(object sender, EventArgs e)
        {
            OnSelectButtonClick(sender, e);

            // A double-click skips the Select button's designer DialogResult, so the result is set
            // to OK here before closing.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
    }
}
