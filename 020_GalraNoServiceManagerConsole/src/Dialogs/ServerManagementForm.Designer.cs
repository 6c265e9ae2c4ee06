namespace GalraNo.ServiceManager.Console.Dialogs
{
    partial class ServerManagementForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Panel _serverPanel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerManagementForm));
            this._serverListView = new System.Windows.Forms.ListView();
            this._serverNameListViewColumn = new System.Windows.Forms.ColumnHeader();
            this.headerToolStrip1 = new GalraNo.ServiceManager.Console.Controls.HeaderToolStrip();
            this._createNewServerTsButton = new System.Windows.Forms.ToolStripButton();
            this._removeServerTsButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._discoverTsButton = new System.Windows.Forms.ToolStripButton();
            this._discoveryTimeoutTsCombo = new System.Windows.Forms.ToolStripComboBox();
            this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this._serverManagementGroupBox = new System.Windows.Forms.GroupBox();
            this._upgradeServerButton = new System.Windows.Forms.Button();
            this._versionLabel = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._updateServerButton = new System.Windows.Forms.Button();
            this._createNewUserCredentialButton = new System.Windows.Forms.Button();
            this._loginCredentialComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._addServerButton = new System.Windows.Forms.Button();
            this._serverIpAddressTextBox = new System.Windows.Forms.TextBox();
            this._serverNameTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._doneButton = new System.Windows.Forms.Button();
            this.gradientLabel2 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this.gradientLabel1 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.gradientPanel2 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            _serverPanel = new System.Windows.Forms.Panel();
            _serverPanel.SuspendLayout();
            this.headerToolStrip1.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this._serverManagementGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _serverPanel
            // 
            _serverPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            _serverPanel.BackColor = System.Drawing.Color.Transparent;
            _serverPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _serverPanel.Controls.Add(this._serverListView);
            _serverPanel.Controls.Add(this.headerToolStrip1);
            _serverPanel.Location = new System.Drawing.Point(8, 47);
            _serverPanel.Name = "_serverPanel";
            _serverPanel.Size = new System.Drawing.Size(179, 241);
            _serverPanel.TabIndex = 26;
            // 
            // _serverListView
            // 
            this._serverListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._serverListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._serverNameListViewColumn});
            this._serverListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serverListView.FullRowSelect = true;
            this._serverListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._serverListView.HideSelection = false;
            this._serverListView.Location = new System.Drawing.Point(0, 25);
            this._serverListView.MultiSelect = false;
            this._serverListView.Name = "_serverListView";
            this._serverListView.Size = new System.Drawing.Size(177, 214);
            this._serverListView.TabIndex = 1;
            this._serverListView.UseCompatibleStateImageBehavior = false;
            this._serverListView.View = System.Windows.Forms.View.Details;
            this._serverListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnSelectedItemChanged);
            // 
            // _serverNameListViewColumn
            // 
            this._serverNameListViewColumn.Text = "Server Name";
            this._serverNameListViewColumn.Width = 174;
            // 
            // headerToolStrip1
            // 
            this.headerToolStrip1.AutoSize = false;
            this.headerToolStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.headerToolStrip1.ForeColor = System.Drawing.Color.Black;
            this.headerToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerToolStrip1.HeaderStyle = GalraNo.ServiceManager.Console.Controls.AreaHeaderStyle.Small;
            this.headerToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._createNewServerTsButton,
            this._removeServerTsButton,
            this.toolStripSeparator1,
            this._discoverTsButton,
            this._discoveryTimeoutTsCombo});
            this.headerToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.headerToolStrip1.Name = "headerToolStrip1";
            this.headerToolStrip1.Size = new System.Drawing.Size(177, 25);
            this.headerToolStrip1.TabIndex = 0;
            this.headerToolStrip1.Text = "headerToolStrip1";
            // 
            // _createNewServerTsButton
            // 
            this._createNewServerTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._createNewServerTsButton.Image = GalraNo.ServiceManager.Console.Properties.Resources.create_server;
            this._createNewServerTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._createNewServerTsButton.Name = "_createNewServerTsButton";
            this._createNewServerTsButton.Size = new System.Drawing.Size(23, 24);
            this._createNewServerTsButton.Text = "toolStripButton1";
            this._createNewServerTsButton.ToolTipText = "Create New Server";
            this._createNewServerTsButton.Click += new System.EventHandler(this.OnCreateNewServerClicked);
            // 
            // _removeServerTsButton
            // 
            this._removeServerTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._removeServerTsButton.Image = GalraNo.ServiceManager.Console.Properties.Resources.remove_server;
            this._removeServerTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._removeServerTsButton.Name = "_removeServerTsButton";
            this._removeServerTsButton.Size = new System.Drawing.Size(23, 24);
            this._removeServerTsButton.Text = "toolStripButton2";
            this._removeServerTsButton.ToolTipText = "Remove Server";
            this._removeServerTsButton.Click += new System.EventHandler(this.OnRemoveServerClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // _discoverTsButton
            // 
            this._discoverTsButton.AutoSize = false;
            this._discoverTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._discoverTsButton.Image = GalraNo.ServiceManager.Console.Properties.Resources.refresh_24x24;
            this._discoverTsButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._discoverTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._discoverTsButton.Name = "_discoverTsButton";
            this._discoverTsButton.Size = new System.Drawing.Size(28, 27);
            this._discoverTsButton.Text = "toolStripButton3";
            this._discoverTsButton.ToolTipText = "Discover GalraNo Servers";
            this._discoverTsButton.Click += new System.EventHandler(this.OnDiscoverServersClicked);
            // 
            // _discoveryTimeoutTsCombo
            // 
            this._discoveryTimeoutTsCombo.AutoSize = false;
            this._discoveryTimeoutTsCombo.Items.AddRange(new object[] {
            "5",
            "15",
            "30",
            "45",
            "60",
            "90",
            "120"});
            this._discoveryTimeoutTsCombo.Name = "_discoveryTimeoutTsCombo";
            this._discoveryTimeoutTsCombo.Size = new System.Drawing.Size(40, 21);
            this._discoveryTimeoutTsCombo.ToolTipText = "Discovery Timeout";
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.ColorBegin = System.Drawing.Color.White;
            this.gradientPanel1.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientPanel1.Controls.Add(this._serverManagementGroupBox);
            this.gradientPanel1.Controls.Add(this._cancelButton);
            this.gradientPanel1.Controls.Add(_serverPanel);
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.Controls.Add(this._doneButton);
            this.gradientPanel1.Controls.Add(this.gradientLabel2);
            this.gradientPanel1.Controls.Add(this.gradientLabel1);
            this.gradientPanel1.Controls.Add(this.label1);
            this.gradientPanel1.Controls.Add(this.gradientPanel2);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.MatchParentSize = false;
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel1.NGBorderWidth = 1;
            this.gradientPanel1.RoundedEdgeRadius = 0;
            this.gradientPanel1.Size = new System.Drawing.Size(492, 325);
            this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.TabIndex = 0;
            // 
            // _serverManagementGroupBox
            // 
            this._serverManagementGroupBox.BackColor = System.Drawing.Color.Transparent;
            this._serverManagementGroupBox.Controls.Add(this._upgradeServerButton);
            this._serverManagementGroupBox.Controls.Add(this._versionLabel);
            this._serverManagementGroupBox.Enabled = false;
            this._serverManagementGroupBox.Location = new System.Drawing.Point(193, 227);
            this._serverManagementGroupBox.Name = "_serverManagementGroupBox";
            this._serverManagementGroupBox.Size = new System.Drawing.Size(283, 59);
            this._serverManagementGroupBox.TabIndex = 33;
            this._serverManagementGroupBox.TabStop = false;
            this._serverManagementGroupBox.Text = "Remote Manager Information";
            // 
            // _upgradeServerButton
            // 
            this._upgradeServerButton.Enabled = false;
            this._upgradeServerButton.Location = new System.Drawing.Point(203, 23);
            this._upgradeServerButton.Name = "_upgradeServerButton";
            this._upgradeServerButton.Size = new System.Drawing.Size(75, 23);
            this._upgradeServerButton.TabIndex = 1;
            this._upgradeServerButton.Text = "Upgrade";
            this._upgradeServerButton.UseVisualStyleBackColor = true;
            this._upgradeServerButton.Click += new System.EventHandler(this._upgradeServerButton_Click);
            // 
            // _versionLabel
            // 
            this._versionLabel.AutoSize = true;
            this._versionLabel.Location = new System.Drawing.Point(19, 28);
            this._versionLabel.Name = "_versionLabel";
            this._versionLabel.Size = new System.Drawing.Size(48, 13);
            this._versionLabel.TabIndex = 0;
            this._versionLabel.Text = "Version: ";
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(402, 299);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 32;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this._updateServerButton);
            this.groupBox1.Controls.Add(this._createNewUserCredentialButton);
            this.groupBox1.Controls.Add(this._loginCredentialComboBox);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._addServerButton);
            this.groupBox1.Controls.Add(this._serverIpAddressTextBox);
            this.groupBox1.Controls.Add(this._serverNameTextBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(193, 47);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(284, 173);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Server Configuration";
            // 
            // _updateServerButton
            // 
            this._updateServerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._updateServerButton.Location = new System.Drawing.Point(203, 141);
            this._updateServerButton.Name = "_updateServerButton";
            this._updateServerButton.Size = new System.Drawing.Size(75, 23);
            this._updateServerButton.TabIndex = 4;
            this._updateServerButton.Text = "Update";
            this._updateServerButton.UseVisualStyleBackColor = true;
            this._updateServerButton.Click += new System.EventHandler(this.OnUpdateServerButtonClicked);
            // 
            // _createNewUserCredentialButton
            // 
            this._createNewUserCredentialButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._createNewUserCredentialButton.Location = new System.Drawing.Point(253, 111);
            this._createNewUserCredentialButton.Name = "_createNewUserCredentialButton";
            this._createNewUserCredentialButton.Size = new System.Drawing.Size(25, 23);
            this._createNewUserCredentialButton.TabIndex = 3;
            this._createNewUserCredentialButton.Text = "...";
            this._createNewUserCredentialButton.UseVisualStyleBackColor = true;
            this._createNewUserCredentialButton.Click += new System.EventHandler(this.OnNetworkCredentialClicked);
            // 
            // _loginCredentialComboBox
            // 
            this._loginCredentialComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._loginCredentialComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._loginCredentialComboBox.FormattingEnabled = true;
            this._loginCredentialComboBox.Location = new System.Drawing.Point(9, 113);
            this._loginCredentialComboBox.Name = "_loginCredentialComboBox";
            this._loginCredentialComboBox.Size = new System.Drawing.Size(238, 21);
            this._loginCredentialComboBox.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 97);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 13);
            this.label4.TabIndex = 23;
            this.label4.Text = "Login Credentials:";
            // 
            // _addServerButton
            // 
            this._addServerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._addServerButton.Location = new System.Drawing.Point(203, 141);
            this._addServerButton.Name = "_addServerButton";
            this._addServerButton.Size = new System.Drawing.Size(75, 23);
            this._addServerButton.TabIndex = 22;
            this._addServerButton.Text = "Add";
            this._addServerButton.UseVisualStyleBackColor = true;
            this._addServerButton.Click += new System.EventHandler(this.OnAddServerClick);
            // 
            // _serverIpAddressTextBox
            // 
            this._serverIpAddressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._serverIpAddressTextBox.Location = new System.Drawing.Point(9, 74);
            this._serverIpAddressTextBox.Name = "_serverIpAddressTextBox";
            this._serverIpAddressTextBox.Size = new System.Drawing.Size(269, 20);
            this._serverIpAddressTextBox.TabIndex = 1;
            // 
            // _serverNameTextBox
            // 
            this._serverNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._serverNameTextBox.Location = new System.Drawing.Point(9, 35);
            this._serverNameTextBox.Name = "_serverNameTextBox";
            this._serverNameTextBox.Size = new System.Drawing.Size(269, 20);
            this._serverNameTextBox.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "IP Address:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Server Name:";
            // 
            // _doneButton
            // 
            this._doneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._doneButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._doneButton.Location = new System.Drawing.Point(325, 299);
            this._doneButton.Name = "_doneButton";
            this._doneButton.Size = new System.Drawing.Size(75, 23);
            this._doneButton.TabIndex = 0;
            this._doneButton.Text = "Done";
            this._doneButton.UseVisualStyleBackColor = true;
            this._doneButton.Click += new System.EventHandler(this.OnDoneClicked);
            // 
            // gradientLabel2
            // 
            this.gradientLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientLabel2.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientLabel2.ColorEnd = System.Drawing.Color.Black;
            this.gradientLabel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientLabel2.Location = new System.Drawing.Point(9, 293);
            this.gradientLabel2.MatchParentSize = false;
            this.gradientLabel2.Name = "gradientLabel2";
            this.gradientLabel2.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel2.NGBorderWidth = 1;
            this.gradientLabel2.RoundedEdgeRadius = 0;
            this.gradientLabel2.Size = new System.Drawing.Size(471, 2);
            this.gradientLabel2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel2.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this.gradientLabel2.TabIndex = 20;
            this.gradientLabel2.WordWrap = true;
            // 
            // gradientLabel1
            // 
            this.gradientLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientLabel1.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientLabel1.ColorEnd = System.Drawing.Color.Black;
            this.gradientLabel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientLabel1.Location = new System.Drawing.Point(6, 40);
            this.gradientLabel1.MatchParentSize = false;
            this.gradientLabel1.Name = "gradientLabel1";
            this.gradientLabel1.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel1.NGBorderWidth = 1;
            this.gradientLabel1.RoundedEdgeRadius = 0;
            this.gradientLabel1.Size = new System.Drawing.Size(471, 2);
            this.gradientLabel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel1.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this.gradientLabel1.TabIndex = 18;
            this.gradientLabel1.WordWrap = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(229, 25);
            this.label1.TabIndex = 17;
            this.label1.Text = "Server Configuration";
            // 
            // gradientPanel2
            // 
            this.gradientPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientPanel2.BackColor = System.Drawing.Color.Transparent;
            this.gradientPanel2.ColorBegin = System.Drawing.Color.Transparent;
            this.gradientPanel2.ColorEnd = System.Drawing.Color.DimGray;
            this.gradientPanel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.gradientPanel2.Location = new System.Drawing.Point(10, 49);
            this.gradientPanel2.MatchParentSize = false;
            this.gradientPanel2.Name = "gradientPanel2";
            this.gradientPanel2.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel2.NGBorderWidth = 1;
            this.gradientPanel2.RoundedEdgeRadius = 0;
            this.gradientPanel2.Size = new System.Drawing.Size(179, 241);
            this.gradientPanel2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel2.TabIndex = 31;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 24);
            this.toolStripButton1.Text = "toolStripButton1";
            // 
            // ServerManagementForm
            // 
            this.AcceptButton = this._doneButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(492, 325);
            this.Controls.Add(this.gradientPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(497, 300);
            this.Name = "ServerManagementForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Server Management";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Shown += new System.EventHandler(this.OnShown);
            _serverPanel.ResumeLayout(false);
            this.headerToolStrip1.ResumeLayout(false);
            this.headerToolStrip1.PerformLayout();
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this._serverManagementGroupBox.ResumeLayout(false);
            this._serverManagementGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView _serverListView;
        private System.Windows.Forms.Button _doneButton;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button _addServerButton;
        private System.Windows.Forms.TextBox _serverIpAddressTextBox;
        private System.Windows.Forms.TextBox _serverNameTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _loginCredentialComboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button _createNewUserCredentialButton;
        private GalraNo.ServiceManager.Console.Controls.HeaderToolStrip headerToolStrip1;
        private System.Windows.Forms.ColumnHeader _serverNameListViewColumn;
        private System.Windows.Forms.ToolStripButton _createNewServerTsButton;
        private System.Windows.Forms.ToolStripButton _removeServerTsButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _discoverTsButton;
        private System.Windows.Forms.Button _updateServerButton;
        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel2;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripComboBox _discoveryTimeoutTsCombo;
        private System.Windows.Forms.GroupBox _serverManagementGroupBox;
        private System.Windows.Forms.Button _upgradeServerButton;
        private System.Windows.Forms.Label _versionLabel;
    }
}
