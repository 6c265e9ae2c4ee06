namespace GalraNo.ServiceManager.Console
{
    partial class ServiceManagerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._serverManagementTsButton = new System.Windows.Forms.ToolStripButton();
            this._refreshRepositoryTsButton = new System.Windows.Forms.ToolStripButton();
            this._repositoryLocationTsButton = new System.Windows.Forms.ToolStripButton();
            this._pluginsTsButton = new System.Windows.Forms.ToolStripButton();
            this._siteServiceTreeControl = new GalraNo.ServiceManager.Console.Controls.SiteServiceTreeControl();
            this._splitter = new GalraNo.Controls.WinForms.Splitter.NGSplitter();
            this._contentPanel = new System.Windows.Forms.Panel();
            this._mainStatusStrip = new GalraNo.ServiceManager.Console.Controls.MainStatusStrip();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._serverManagementTsButton,
            this._refreshRepositoryTsButton,
            this._repositoryLocationTsButton,
            this._pluginsTsButton});
            this._toolStrip.Location = new System.Drawing.Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new System.Drawing.Size(1000, 31);
            this._toolStrip.TabIndex = 0;
            // 
            // _serverManagementTsButton
            // 
            this._serverManagementTsButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.server_management;
            this._serverManagementTsButton.Name = "_serverManagementTsButton";
            this._serverManagementTsButton.Text = "Server Management";
            this._serverManagementTsButton.Click += new System.EventHandler(this.OnServerManagementClicked);
            // 
            // _refreshRepositoryTsButton
            // 
            this._refreshRepositoryTsButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.app_update;
            this._refreshRepositoryTsButton.Name = "_refreshRepositoryTsButton";
            this._refreshRepositoryTsButton.Text = "Refresh Local Repository";
            this._refreshRepositoryTsButton.Click += new System.EventHandler(this.OnRefreshRepositoryClicked);
            // 
            // _repositoryLocationTsButton
            // 
            this._repositoryLocationTsButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.configuration;
            this._repositoryLocationTsButton.Name = "_repositoryLocationTsButton";
            this._repositoryLocationTsButton.Text = "Repository Location";
            this._repositoryLocationTsButton.Click += new System.EventHandler(this.OnRepositoryLocationClicked);
            // 
            // _pluginsTsButton
            // 
            this._pluginsTsButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.users_configure;
            this._pluginsTsButton.Name = "_pluginsTsButton";
            this._pluginsTsButton.Text = "Plugins";
            this._pluginsTsButton.Click += new System.EventHandler(this.OnPluginsClicked);
            // 
            // _siteServiceTreeControl
            // 
            this._siteServiceTreeControl.Dock = System.Windows.Forms.DockStyle.Left;
            this._siteServiceTreeControl.Location = new System.Drawing.Point(0, 31);
            this._siteServiceTreeControl.Name = "_siteServiceTreeControl";
            this._siteServiceTreeControl.Size = new System.Drawing.Size(260, 647);
            this._siteServiceTreeControl.TabIndex = 1;
            this._siteServiceTreeControl.SiteServiceChanged += new GalraNo.ServiceManager.Console.Controls.SiteServiceTreeControl.SiteServiceNodeChangeEvent(this.OnSiteServiceChanged);
            this._siteServiceTreeControl.DisplayLoadError += new System.EventHandler<GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs>(this.OnDisplayLoadError);
            // 
            // _splitter
            // 
            this._splitter.ColorBegin = System.Drawing.Color.White;
            this._splitter.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this._splitter.Location = new System.Drawing.Point(260, 31);
            this._splitter.MinExtra = 200;
            this._splitter.MinSize = 150;
            this._splitter.Name = "_splitter";
            this._splitter.Size = new System.Drawing.Size(5, 647);
            this._splitter.TabIndex = 2;
            this._splitter.TabStop = false;
            // 
            // _contentPanel
            // 
            this._contentPanel.BackColor = System.Drawing.Color.White;
            this._contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contentPanel.Location = new System.Drawing.Point(265, 31);
            this._contentPanel.Name = "_contentPanel";
            this._contentPanel.Size = new System.Drawing.Size(735, 647);
            this._contentPanel.TabIndex = 3;
            // 
            // _mainStatusStrip
            // 
            this._mainStatusStrip.Location = new System.Drawing.Point(0, 678);
            this._mainStatusStrip.Name = "_mainStatusStrip";
            this._mainStatusStrip.Size = new System.Drawing.Size(1000, 22);
            this._mainStatusStrip.TabIndex = 4;
            // 
            // ServiceManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this._contentPanel);
            this.Controls.Add(this._splitter);
            this.Controls.Add(this._siteServiceTreeControl);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._mainStatusStrip);
            this.Icon = global::GalraNo.ServiceManager.Console.Properties.Resources.ServerManager;
            this.Name = "ServiceManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GalraNo Server Manager";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _serverManagementTsButton;
        private System.Windows.Forms.ToolStripButton _refreshRepositoryTsButton;
        private System.Windows.Forms.ToolStripButton _repositoryLocationTsButton;
        private System.Windows.Forms.ToolStripButton _pluginsTsButton;
        private GalraNo.ServiceManager.Console.Controls.SiteServiceTreeControl _siteServiceTreeControl;
        private GalraNo.Controls.WinForms.Splitter.NGSplitter _splitter;
        private System.Windows.Forms.Panel _contentPanel;
        private GalraNo.ServiceManager.Console.Controls.MainStatusStrip _mainStatusStrip;
    }
}
