namespace GalraNo.ServiceManager.Console.Dialogs
{
    partial class NetworkCredentialsForm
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
            this._credentialListView = new System.Windows.Forms.ListView();
            this._name = new System.Windows.Forms.ColumnHeader();
            this._domain = new System.Windows.Forms.ColumnHeader();
            this.headerToolStrip1 = new GalraNo.ServiceManager.Console.Controls.HeaderToolStrip();
            this._createNewCredentialButton = new System.Windows.Forms.ToolStripButton();
            this._removeCredentialButton = new System.Windows.Forms.ToolStripButton();
            this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this._saveCredentialButton = new System.Windows.Forms.Button();
            this._addCredentialButton = new System.Windows.Forms.Button();
            this._credentialNameTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.gradientLabel2 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this.gradientLabel1 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this.label5 = new System.Windows.Forms.Label();
            this._domainTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._password2TextBox = new System.Windows.Forms.TextBox();
            this._passwordTextBox = new System.Windows.Forms.TextBox();
            this._usernameTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.gradientPanel2 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            System.Windows.Forms.Panel _profilePanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Button _doneButton = new System.Windows.Forms.Button();
            _profilePanel.SuspendLayout();
            this.headerToolStrip1.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _profilePanel
            // 
            _profilePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            _profilePanel.BackColor = System.Drawing.Color.Transparent;
            _profilePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _profilePanel.Controls.Add(this._credentialListView);
            _profilePanel.Controls.Add(this.headerToolStrip1);
            _profilePanel.Location = new System.Drawing.Point(8, 51);
            _profilePanel.Name = "_profilePanel";
            _profilePanel.Size = new System.Drawing.Size(176, 238);
            _profilePanel.TabIndex = 27;
            // 
            // _credentialListView
            // 
            this._credentialListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._credentialListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._name,
            this._domain});
            this._credentialListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._credentialListView.FullRowSelect = true;
            this._credentialListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._credentialListView.HideSelection = false;
            this._credentialListView.Location = new System.Drawing.Point(0, 25);
            this._credentialListView.MultiSelect = false;
            this._credentialListView.Name = "_credentialListView";
            this._credentialListView.Size = new System.Drawing.Size(174, 211);
            this._credentialListView.TabIndex = 1;
            this._credentialListView.UseCompatibleStateImageBehavior = false;
            this._credentialListView.View = System.Windows.Forms.View.Details;
            this._credentialListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnItemSelectionChanged);
            // 
            // _name
            // 
            this._name.Text = "Name";
            this._name.Width = 174;
            // 
            // _domain
            // 
            this._domain.Text = "Domain";
            // 
            // headerToolStrip1
            // 
            this.headerToolStrip1.AutoSize = false;
            this.headerToolStrip1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.headerToolStrip1.ForeColor = System.Drawing.Color.Black;
            this.headerToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerToolStrip1.HeaderStyle = GalraNo.ServiceManager.Console.Controls.AreaHeaderStyle.Small;
            this.headerToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._createNewCredentialButton,
            this._removeCredentialButton});
            this.headerToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.headerToolStrip1.Name = "headerToolStrip1";
            this.headerToolStrip1.Size = new System.Drawing.Size(174, 25);
            this.headerToolStrip1.TabIndex = 0;
            this.headerToolStrip1.Text = "headerToolStrip1";
            // 
            // _createNewCredentialButton
            // 
            this._createNewCredentialButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._createNewCredentialButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.users_profile;
            this._createNewCredentialButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._createNewCredentialButton.Name = "_createNewCredentialButton";
            this._createNewCredentialButton.Size = new System.Drawing.Size(23, 22);
            this._createNewCredentialButton.Text = "toolStripButton1";
            this._createNewCredentialButton.ToolTipText = "Create New Credential";
            this._createNewCredentialButton.Click += new System.EventHandler(this.OnNewCredentialButtonClick);
            // 
            // _removeCredentialButton
            // 
            this._removeCredentialButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._removeCredentialButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.remove_server;
            this._removeCredentialButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._removeCredentialButton.Name = "_removeCredentialButton";
            this._removeCredentialButton.Size = new System.Drawing.Size(23, 22);
            this._removeCredentialButton.Text = "toolStripButton2";
            this._removeCredentialButton.ToolTipText = "Remove Credential";
            this._removeCredentialButton.Click += new System.EventHandler(this.OnRemoveCredentialClick);
            // 
            // _doneButton
            // 
            _doneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            _doneButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            _doneButton.Location = new System.Drawing.Point(246, 301);
            _doneButton.Name = "_doneButton";
            _doneButton.Size = new System.Drawing.Size(75, 23);
            _doneButton.TabIndex = 6;
            _doneButton.Text = "Done";
            _doneButton.UseVisualStyleBackColor = true;
            _doneButton.Click += new System.EventHandler(this.OnDoneClicked);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.ColorBegin = System.Drawing.Color.White;
            this.gradientPanel1.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientPanel1.Controls.Add(this._saveCredentialButton);
            this.gradientPanel1.Controls.Add(this._addCredentialButton);
            this.gradientPanel1.Controls.Add(this._credentialNameTextBox);
            this.gradientPanel1.Controls.Add(this.label6);
            this.gradientPanel1.Controls.Add(_profilePanel);
            this.gradientPanel1.Controls.Add(this.gradientLabel2);
            this.gradientPanel1.Controls.Add(this.gradientLabel1);
            this.gradientPanel1.Controls.Add(this.label5);
            this.gradientPanel1.Controls.Add(this._domainTextBox);
            this.gradientPanel1.Controls.Add(this.label4);
            this.gradientPanel1.Controls.Add(this._cancelButton);
            this.gradientPanel1.Controls.Add(_doneButton);
            this.gradientPanel1.Controls.Add(this._password2TextBox);
            this.gradientPanel1.Controls.Add(this._passwordTextBox);
            this.gradientPanel1.Controls.Add(this._usernameTextBox);
            this.gradientPanel1.Controls.Add(this.label3);
            this.gradientPanel1.Controls.Add(this.label2);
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
            this.gradientPanel1.Size = new System.Drawing.Size(405, 328);
            this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.TabIndex = 5;
            // 
            // _saveCredentialButton
            // 
            this._saveCredentialButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._saveCredentialButton.Location = new System.Drawing.Point(318, 250);
            this._saveCredentialButton.Name = "_saveCredentialButton";
            this._saveCredentialButton.Size = new System.Drawing.Size(75, 23);
            this._saveCredentialButton.TabIndex = 31;
            this._saveCredentialButton.Text = "Save";
            this._saveCredentialButton.UseVisualStyleBackColor = true;
            this._saveCredentialButton.Click += new System.EventHandler(this.OnSaveCredentialClick);
            // 
            // _addCredentialButton
            // 
            this._addCredentialButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._addCredentialButton.Location = new System.Drawing.Point(318, 250);
            this._addCredentialButton.Name = "_addCredentialButton";
            this._addCredentialButton.Size = new System.Drawing.Size(75, 23);
            this._addCredentialButton.TabIndex = 5;
            this._addCredentialButton.Text = "Add";
            this._addCredentialButton.UseVisualStyleBackColor = true;
            this._addCredentialButton.Click += new System.EventHandler(this.OnAddButtonClicked);
            // 
            // _credentialNameTextBox
            // 
            this._credentialNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._credentialNameTextBox.Location = new System.Drawing.Point(196, 68);
            this._credentialNameTextBox.Name = "_credentialNameTextBox";
            this._credentialNameTextBox.Size = new System.Drawing.Size(200, 20);
            this._credentialNameTextBox.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(193, 52);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(88, 13);
            this.label6.TabIndex = 29;
            this.label6.Text = "Credential Name:";
            // 
            // gradientLabel2
            // 
            this.gradientLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientLabel2.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientLabel2.ColorEnd = System.Drawing.Color.Black;
            this.gradientLabel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientLabel2.Location = new System.Drawing.Point(5, 295);
            this.gradientLabel2.MatchParentSize = false;
            this.gradientLabel2.Name = "gradientLabel2";
            this.gradientLabel2.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel2.NGBorderWidth = 1;
            this.gradientLabel2.RoundedEdgeRadius = 0;
            this.gradientLabel2.Size = new System.Drawing.Size(392, 2);
            this.gradientLabel2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel2.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Constant;
            this.gradientLabel2.TabIndex = 19;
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
            this.gradientLabel1.Size = new System.Drawing.Size(392, 2);
            this.gradientLabel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel1.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Constant;
            this.gradientLabel1.TabIndex = 18;
            this.gradientLabel1.WordWrap = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(3, 5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(268, 25);
            this.label5.TabIndex = 17;
            this.label5.Text = "Credential Configuration";
            // 
            // _domainTextBox
            // 
            this._domainTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._domainTextBox.Location = new System.Drawing.Point(196, 224);
            this._domainTextBox.Name = "_domainTextBox";
            this._domainTextBox.Size = new System.Drawing.Size(200, 20);
            this._domainTextBox.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(193, 208);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(46, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Domain:";
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(324, 301);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _password2TextBox
            // 
            this._password2TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._password2TextBox.Location = new System.Drawing.Point(196, 184);
            this._password2TextBox.Name = "_password2TextBox";
            this._password2TextBox.PasswordChar = '*';
            this._password2TextBox.Size = new System.Drawing.Size(200, 20);
            this._password2TextBox.TabIndex = 3;
            this._password2TextBox.UseSystemPasswordChar = true;
            // 
            // _passwordTextBox
            // 
            this._passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._passwordTextBox.Location = new System.Drawing.Point(196, 145);
            this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.PasswordChar = '*';
            this._passwordTextBox.Size = new System.Drawing.Size(200, 20);
            this._passwordTextBox.TabIndex = 2;
            this._passwordTextBox.UseSystemPasswordChar = true;
            // 
            // _usernameTextBox
            // 
            this._usernameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._usernameTextBox.Location = new System.Drawing.Point(196, 106);
            this._usernameTextBox.Name = "_usernameTextBox";
            this._usernameTextBox.Size = new System.Drawing.Size(200, 20);
            this._usernameTextBox.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(193, 168);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Re-Type Password:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(193, 129);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Password:";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(193, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Username:";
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
            this.gradientPanel2.Location = new System.Drawing.Point(10, 54);
            this.gradientPanel2.MatchParentSize = false;
            this.gradientPanel2.Name = "gradientPanel2";
            this.gradientPanel2.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel2.NGBorderWidth = 1;
            this.gradientPanel2.RoundedEdgeRadius = 0;
            this.gradientPanel2.Size = new System.Drawing.Size(176, 237);
            this.gradientPanel2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel2.TabIndex = 30;
            // 
            // NetworkCredentialsForm
            // 
            this.AcceptButton = _doneButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(405, 328);
            this.Controls.Add(this.gradientPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkCredentialsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Network Credentials";
            this.Load += new System.EventHandler(this.OnFormLoad);
            _profilePanel.ResumeLayout(false);
            this.headerToolStrip1.ResumeLayout(false);
            this.headerToolStrip1.PerformLayout();
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.TextBox _password2TextBox;
        private System.Windows.Forms.TextBox _passwordTextBox;
        private System.Windows.Forms.TextBox _usernameTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _domainTextBox;
        private System.Windows.Forms.Label label4;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel2;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListView _credentialListView;
        private System.Windows.Forms.ColumnHeader _name;
        private GalraNo.ServiceManager.Console.Controls.HeaderToolStrip headerToolStrip1;
        private System.Windows.Forms.ToolStripButton _createNewCredentialButton;
        private System.Windows.Forms.ToolStripButton _removeCredentialButton;
        private System.Windows.Forms.ColumnHeader _domain;
        private System.Windows.Forms.TextBox _credentialNameTextBox;
        private System.Windows.Forms.Label label6;
        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel2;
        private System.Windows.Forms.Button _addCredentialButton;
        private System.Windows.Forms.Button _saveCredentialButton;
    }
}
