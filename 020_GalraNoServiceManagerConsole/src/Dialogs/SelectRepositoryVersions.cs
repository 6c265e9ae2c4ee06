using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraNo.iFX.AutoUpgrade;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    /// <summary>
    /// Lists the releases the product-updates site offers, of the Remote Manager and of the
    /// enabled plugins' components, and keeps the checked ones in ServiceManagerBO.SelectedVersions
    /// for the repository refresh.
    /// </summary>
    public class SelectRepositoryVersions : Form
    {
        private const string RemoteHostComponent = "GalraNo.ServiceManager.Service.RemoteHost";

        private ListView _versionListView;
        private ColumnHeader _componentColumn;
        private ColumnHeader _versionColumn;
        private Label _messageLabel;
        private Button _okButton;
        private Button _cancelButton;

        public SelectRepositoryVersions()
        {
            InitializeComponent();
        }

        private void OnFormShown(object sender, EventArgs e)
        {
            try
            {
                Utilities.ShowWaitMessage("Retrieving. Please Wait...", true);
                AutoUpgrade upgrade = new AutoUpgrade(GlobalSettings.AutoUpgradeTransport);

                AddVersions(upgrade.Transport.GetAvailableVersions(GlobalSettings.AutoUpgradeUri, RemoteHostComponent));

                foreach (ComponentData componentData in ServiceManagerBO.Instance.GetAllInstallableComponents())
                {
                    foreach (IPluginComponent component in componentData.Plugin.PluginComponents.Where(c => !String.IsNullOrEmpty(c.ComponentName)))
                    {
                        // A component the site does not offer is left out.
                        try
                        {
                            AddVersions(upgrade.Transport.GetAvailableVersions(GlobalSettings.AutoUpgradeUri + "/Services", component.ComponentName));
                        }
                        catch (System.Net.WebException) { }
                        catch (System.IO.FileNotFoundException) { }
                    }
                }
                Utilities.CloseWaitMessage();
            }
            catch (Exception ex)
            {
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(ex, "Fail to retrieve the available versions.");
            }
        }

        private void AddVersions(IEnumerable<ComponentVersionInfo> versions)
        {
            foreach (ComponentVersionInfo version in versions)
            {
                ListViewItem item = new ListViewItem(new[] { version.ComponentName, version.ReleaseVersion });
                item.Tag = new KeyValuePair<string, string>(version.ComponentName, version.ReleaseVersion);
                _versionListView.Items.Add(item);
            }
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            ServiceManagerBO.Instance.SelectedVersions = _versionListView.CheckedItems.Cast<ListViewItem>()
                .Select(i => (KeyValuePair<string, string>)i.Tag).ToList();
        }

        private void InitializeComponent()
        {
            this._versionListView = new ListView();
            this._componentColumn = new ColumnHeader();
            this._versionColumn = new ColumnHeader();
            this._messageLabel = new Label();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this.SuspendLayout();
            // 
            // _messageLabel
            // 
            this._messageLabel.Location = new Point(12, 9);
            this._messageLabel.Name = "_messageLabel";
            this._messageLabel.Size = new Size(420, 20);
            this._messageLabel.Text = "Select the releases to copy into the local auto upgrade repository:";
            // 
            // _versionListView
            // 
            this._versionListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._versionListView.CheckBoxes = true;
            this._versionListView.Columns.AddRange(new ColumnHeader[] { this._componentColumn, this._versionColumn });
            this._versionListView.FullRowSelect = true;
            this._versionListView.Location = new Point(15, 32);
            this._versionListView.Name = "_versionListView";
            this._versionListView.Size = new Size(417, 200);
            this._versionListView.TabIndex = 0;
            this._versionListView.View = View.Details;
            this._componentColumn.Text = "Component";
            this._componentColumn.Width = 300;
            this._versionColumn.Text = "Version";
            this._versionColumn.Width = 100;
            // 
            // _okButton
            // 
            this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Location = new Point(276, 242);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(75, 23);
            this._okButton.TabIndex = 1;
            this._okButton.Text = "OK";
            this._okButton.Click += new EventHandler(this.OnOkClicked);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(357, 242);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(75, 23);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.Text = "Cancel";
            // 
            // SelectRepositoryVersions
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new Size(444, 277);
            this.Controls.Add(this._messageLabel);
            this.Controls.Add(this._versionListView);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.MinimizeBox = false;
            this.Name = "SelectRepositoryVersions";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Refresh Local Repository";
            this.Shown += new EventHandler(this.OnFormShown);
            this.ResumeLayout(false);
        }
    }
}
