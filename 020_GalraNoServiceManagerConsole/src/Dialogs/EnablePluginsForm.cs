using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraNo.ServiceManager.Plugin.Framework;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    /// <summary>
    /// Lists the plugins found in the application folder; the checked ones are enabled in the
    /// "pluginSettings" section of the application's config file.
    /// </summary>
    public class EnablePluginsForm : Form
    {
        private ListView _pluginListView;
        private ColumnHeader _nameColumn;
        private ColumnHeader _descriptionColumn;
        private Button _okButton;
        private Button _cancelButton;

        public EnablePluginsForm()
        {
            InitializeComponent();
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            try
            {
                System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                PluginSettings settings = config.GetSection("pluginSettings") as PluginSettings;
                foreach (PluginBase plugin in PluginDiscovery.Discover())
                {
                    PluginConfiguration pluginConfig = settings == null ? null : settings.PluginConfigurations[plugin.GetType().ToString()];
                    ListViewItem item = new ListViewItem(new[] { plugin.Name, plugin.Description });
                    item.Tag = plugin.GetType().ToString();
                    item.Checked = pluginConfig == null || pluginConfig.Enabled;
                    _pluginListView.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to load plugins.");
            }
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            try
            {
                System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                PluginSettings settings = config.GetSection("pluginSettings") as PluginSettings;
                if (settings == null)
                {
                    settings = new PluginSettings();
                    config.Sections.Add("pluginSettings", settings);
                }
                foreach (ListViewItem item in _pluginListView.Items)
                    settings.PluginConfigurations.Set(new PluginConfiguration((string)item.Tag, item.Checked));
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                DialogResult = DialogResult.None;
                ErrorHandler.HandleException(ex, "Fail to save plugin settings.");
            }
        }

        private void InitializeComponent()
        {
            this._pluginListView = new ListView();
            this._nameColumn = new ColumnHeader();
            this._descriptionColumn = new ColumnHeader();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this.SuspendLayout();
            // 
            // _pluginListView
            // 
            this._pluginListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._pluginListView.CheckBoxes = true;
            this._pluginListView.Columns.AddRange(new ColumnHeader[] { this._nameColumn, this._descriptionColumn });
            this._pluginListView.FullRowSelect = true;
            this._pluginListView.Location = new Point(12, 12);
            this._pluginListView.Name = "_pluginListView";
            this._pluginListView.Size = new Size(420, 220);
            this._pluginListView.TabIndex = 0;
            this._pluginListView.View = View.Details;
            this._nameColumn.Text = "Plugin";
            this._nameColumn.Width = 150;
            this._descriptionColumn.Text = "Description";
            this._descriptionColumn.Width = 250;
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
            // EnablePluginsForm
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new Size(444, 277);
            this.Controls.Add(this._pluginListView);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.MinimizeBox = false;
            this.Name = "EnablePluginsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Plugins";
            this.Load += new EventHandler(this.OnFormLoad);
            this.ResumeLayout(false);
        }
    }
}
