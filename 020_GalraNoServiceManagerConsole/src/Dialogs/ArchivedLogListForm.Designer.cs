namespace GalraNo.ServiceManager.Console.Dialogs
{
    partial class ArchivedLogListForm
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
            this._logListView = new System.Windows.Forms.ListView();
            this._name = new System.Windows.Forms.ColumnHeader();
            this.headerToolStrip1 = new GalraNo.ServiceManager.Console.Controls.HeaderToolStrip();
            this._selectButton = new System.Windows.Forms.Button();
            this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this._serverNameLabel = new System.Windows.Forms.Label();
            this.gradientLabel2 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this.gradientLabel1 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this._headerLabel = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this.gradientPanel2 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            System.Windows.Forms.Panel _logPanel;
            _logPanel = new System.Windows.Forms.Panel();
            _logPanel.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this.SuspendLayout();
            // _logPanel
            // 
            _logPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            _logPanel.BackColor = System.Drawing.Color.Transparent;
            _logPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _logPanel.Controls.Add(this._logListView);
            _logPanel.Controls.Add(this.headerToolStrip1);
            _logPanel.Location = new System.Drawing.Point(8, 57);
            _logPanel.Name = "_logPanel";
            _logPanel.Size = new System.Drawing.Size(210, 311);
            _logPanel.TabIndex = 27;
            // 
            // _logListView
            // 
            this._logListView.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this._logListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._logListView.BackColor = System.Drawing.SystemColors.Window;
            this._logListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._logListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._name});
            this._logListView.FullRowSelect = true;
            this._logListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._logListView.HideSelection = false;
            this._logListView.LabelWrap = false;
            this._logListView.Location = new System.Drawing.Point(0, 25);
            this._logListView.MultiSelect = false;
            this._logListView.Name = "_logListView";
            this._logListView.ShowGroups = false;
            this._logListView.Size = new System.Drawing.Size(208, 284);
            this._logListView.TabIndex = 1;
            this._logListView.UseCompatibleStateImageBehavior = false;
            this._logListView.View = System.Windows.Forms.View.Details;
            this._logListView.Resize += new System.EventHandler(this.OnLogListViewResize);
            this._logListView.SelectedIndexChanged += new System.EventHandler(this.OnLogListViewSelectedIndexChanged);
            this._logListView.DoubleClick += new System.EventHandler(this.OnLogListViewDoubleClick);
            // 
            // _name
            // 
            this._name.Text = "";
            this._name.Width = 204;
            // 
            // headerToolStrip1
            // 
            this.headerToolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerToolStrip1.AutoSize = false;
            this.headerToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.headerToolStrip1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.headerToolStrip1.ForeColor = System.Drawing.Color.Black;
            this.headerToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerToolStrip1.HeaderStyle = GalraNo.ServiceManager.Console.Controls.AreaHeaderStyle.Small;
            this.headerToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.headerToolStrip1.Name = "headerToolStrip1";
            this.headerToolStrip1.Size = new System.Drawing.Size(208, 27);
            this.headerToolStrip1.TabIndex = 0;
            this.headerToolStrip1.Text = "headerToolStrip1";
            // 
            // _selectButton
            // 
            this._selectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._selectButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._selectButton.Location = new System.Drawing.Point(67, 380);
            this._selectButton.Name = "_selectButton";
            this._selectButton.Size = new System.Drawing.Size(75, 23);
            this._selectButton.TabIndex = 6;
            this._selectButton.Text = "Select";
            this._selectButton.UseVisualStyleBackColor = true;
            this._selectButton.Click += new System.EventHandler(this.OnSelectButtonClick);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.ColorBegin = System.Drawing.Color.White;
            this.gradientPanel1.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientPanel1.Controls.Add(this._serverNameLabel);
            this.gradientPanel1.Controls.Add(_logPanel);
            this.gradientPanel1.Controls.Add(this.gradientLabel2);
            this.gradientPanel1.Controls.Add(this.gradientLabel1);
            this.gradientPanel1.Controls.Add(this._headerLabel);
            this.gradientPanel1.Controls.Add(this._cancelButton);
            this.gradientPanel1.Controls.Add(this._selectButton);
            this.gradientPanel1.Controls.Add(this.gradientPanel2);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.MatchParentSize = false;
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel1.NGBorderWidth = 1;
            this.gradientPanel1.RoundedEdgeRadius = 0;
            this.gradientPanel1.Size = new System.Drawing.Size(226, 407);
            this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.TabIndex = 6;
            // 
            // _serverNameLabel
            // 
            this._serverNameLabel.AutoSize = true;
            this._serverNameLabel.BackColor = System.Drawing.Color.Transparent;
            this._serverNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._serverNameLabel.Location = new System.Drawing.Point(12, 30);
            this._serverNameLabel.Name = "_serverNameLabel";
            this._serverNameLabel.Size = new System.Drawing.Size(88, 16);
            this._serverNameLabel.TabIndex = 31;
            this._serverNameLabel.Text = "Server Name";
            // 
            // gradientLabel2
            // 
            this.gradientLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientLabel2.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientLabel2.ColorEnd = System.Drawing.Color.Black;
            this.gradientLabel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientLabel2.Location = new System.Drawing.Point(5, 374);
            this.gradientLabel2.MatchParentSize = false;
            this.gradientLabel2.Name = "gradientLabel2";
            this.gradientLabel2.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel2.NGBorderWidth = 1;
            this.gradientLabel2.RoundedEdgeRadius = 0;
            this.gradientLabel2.Size = new System.Drawing.Size(213, 2);
            this.gradientLabel2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel2.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Negative;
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
            this.gradientLabel1.Location = new System.Drawing.Point(6, 51);
            this.gradientLabel1.MatchParentSize = false;
            this.gradientLabel1.Name = "gradientLabel1";
            this.gradientLabel1.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel1.NGBorderWidth = 1;
            this.gradientLabel1.RoundedEdgeRadius = 0;
            this.gradientLabel1.Size = new System.Drawing.Size(214, 2);
            this.gradientLabel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel1.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Negative;
            this.gradientLabel1.TabIndex = 18;
            this.gradientLabel1.WordWrap = true;
            // 
            // _headerLabel
            // 
            this._headerLabel.AutoSize = true;
            this._headerLabel.BackColor = System.Drawing.Color.Transparent;
            this._headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._headerLabel.Location = new System.Drawing.Point(3, 5);
            this._headerLabel.Name = "_headerLabel";
            this._headerLabel.Size = new System.Drawing.Size(162, 25);
            this._headerLabel.TabIndex = 17;
            this._headerLabel.Text = "Archived Logs";
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(145, 380);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Text = "Close";
            this._cancelButton.UseVisualStyleBackColor = true;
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
            this.gradientPanel2.Location = new System.Drawing.Point(10, 60);
            this.gradientPanel2.MatchParentSize = false;
            this.gradientPanel2.Name = "gradientPanel2";
            this.gradientPanel2.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel2.NGBorderWidth = 1;
            this.gradientPanel2.RoundedEdgeRadius = 0;
            this.gradientPanel2.Size = new System.Drawing.Size(210, 310);
            this.gradientPanel2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel2.TabIndex = 30;
            // 
            // ArchivedLogListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(226, 407);
            this.Controls.Add(this.gradientPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(242, 443);
            this.Name = "ArchivedLogListForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Archived Log";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Shown += new System.EventHandler(this.OnFormShown);
            _logPanel.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Controls.HeaderToolStrip headerToolStrip1;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel2;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel1;
        private System.Windows.Forms.Label _headerLabel;
        private System.Windows.Forms.Button _cancelButton;
        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel2;
        private System.Windows.Forms.Label _serverNameLabel;
        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
        private System.Windows.Forms.ListView _logListView;
        private System.Windows.Forms.ColumnHeader _name;
        private System.Windows.Forms.Button _selectButton;
    }
}
