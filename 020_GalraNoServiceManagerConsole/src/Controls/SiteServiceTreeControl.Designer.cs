namespace GalraNo.ServiceManager.Console.Controls
{
	partial class SiteServiceTreeControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("srv1001 (Running)");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("srv1002 (Running)");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("srv1003 (Running)");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("srv1004 (Running)");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("srv1005 (Stopped)");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("AUDIT.DBHOST3.EXAMPLE [1.1]", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5});
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Services", new System.Windows.Forms.TreeNode[] {
            treeNode6});
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("srv2110 (Running)");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("srv2111 (Running)");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("DBHOST3.EXAMPLE [1.1]", new System.Windows.Forms.TreeNode[] {
            treeNode8,
            treeNode9});
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Servers", new System.Windows.Forms.TreeNode[] {
            treeNode10});
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Auditing");
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Components", new System.Windows.Forms.TreeNode[] {
            treeNode12});
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Main Site", new System.Windows.Forms.TreeNode[] {
            treeNode11,
            treeNode13});
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("Sites", new System.Windows.Forms.TreeNode[] {
            treeNode14});
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Auditing", new System.Windows.Forms.TreeNode[] {
            treeNode7,
            treeNode15});
            this._serviceSitePanel = new GalraNo.Controls.WinForms.Panels.HotTrackPanel();
            this._siteServiceTreeView = new System.Windows.Forms.TreeView();
            this._refreshPanel = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._refreshMessageLabel = new System.Windows.Forms.Label();
            this.headerToolStrip1 = new GalraNo.ServiceManager.Console.Controls.HeaderToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this._refreshTsButton = new System.Windows.Forms.ToolStripButton();
            this._serviceSitePanel.SuspendLayout();
            this._refreshPanel.SuspendLayout();
            this.headerToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _serviceSitePanel
            // 
            this._serviceSitePanel.BackColor = System.Drawing.Color.Transparent;
            this._serviceSitePanel.ColorBegin = System.Drawing.Color.Transparent;
            this._serviceSitePanel.ColorEnd = System.Drawing.Color.Transparent;
            this._serviceSitePanel.Controls.Add(this._siteServiceTreeView);
            this._serviceSitePanel.Controls.Add(this.headerToolStrip1);
            this._serviceSitePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceSitePanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._serviceSitePanel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._serviceSitePanel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._serviceSitePanel.HotTrackBorderSize = 1;
            this._serviceSitePanel.HotTrackColorBegin = System.Drawing.Color.Transparent;
            this._serviceSitePanel.HotTrackColorEnd = System.Drawing.Color.Transparent;
            this._serviceSitePanel.Location = new System.Drawing.Point(0, 0);
            this._serviceSitePanel.MatchParentSize = false;
            this._serviceSitePanel.Name = "_serviceSitePanel";
            this._serviceSitePanel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._serviceSitePanel.NGBorderWidth = 1;
            this._serviceSitePanel.RoundedEdgeRadius = 0;
            this._serviceSitePanel.Size = new System.Drawing.Size(223, 430);
            this._serviceSitePanel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._serviceSitePanel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._serviceSitePanel.TabIndex = 9;
            // 
            // _siteServiceTreeView
            // 
            this._siteServiceTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._siteServiceTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._siteServiceTreeView.FullRowSelect = true;
            this._siteServiceTreeView.HideSelection = false;
            this._siteServiceTreeView.Location = new System.Drawing.Point(0, 27);
            this._siteServiceTreeView.Name = "_siteServiceTreeView";
            treeNode1.Name = "Node4";
            treeNode1.Text = "srv1001 (Running)";
            treeNode2.Name = "Node5";
            treeNode2.Text = "srv1002 (Running)";
            treeNode3.Name = "Node6";
            treeNode3.Text = "srv1003 (Running)";
            treeNode4.Name = "Node7";
            treeNode4.Text = "srv1004 (Running)";
            treeNode5.Name = "Node8";
            treeNode5.Text = "srv1005 (Stopped)";
            treeNode6.Name = "Node3";
            treeNode6.Text = "AUDIT.DBHOST3.EXAMPLE [1.1]";
            treeNode7.Name = "Node1";
            treeNode7.Text = "Services";
            treeNode8.Name = "Node10";
            treeNode8.Text = "srv2110 (Running)";
            treeNode9.Name = "Node12";
            treeNode9.Text = "srv2111 (Running)";
            treeNode10.Name = "Node9";
            treeNode10.Text = "DBHOST3.EXAMPLE [1.1]";
            treeNode11.Name = "Node15";
            treeNode11.Text = "Servers";
            treeNode12.Name = "Node17";
            treeNode12.Text = "Auditing";
            treeNode13.Name = "Node16";
            treeNode13.Text = "Components";
            treeNode14.Name = "Node14";
            treeNode14.Text = "Main Site";
            treeNode15.Name = "Node2";
            treeNode15.Text = "Sites";
            treeNode16.Name = "Node0";
            treeNode16.Text = "Auditing";
            this._siteServiceTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode16});
            this._siteServiceTreeView.Size = new System.Drawing.Size(223, 403);
            this._siteServiceTreeView.TabIndex = 17;
            this._siteServiceTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterNodeSelected);
            // 
            // _refreshPanel
            // 
            this._refreshPanel.ColorBegin = System.Drawing.Color.White;
            this._refreshPanel.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this._refreshPanel.Controls.Add(this._progressBar);
            this._refreshPanel.Controls.Add(this._refreshMessageLabel);
            this._refreshPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._refreshPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._refreshPanel.Location = new System.Drawing.Point(0, 0);
            this._refreshPanel.MatchParentSize = false;
            this._refreshPanel.Name = "_refreshPanel";
            this._refreshPanel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._refreshPanel.NGBorderWidth = 1;
            this._refreshPanel.Padding = new System.Windows.Forms.Padding(10);
            this._refreshPanel.RoundedEdgeRadius = 0;
            this._refreshPanel.Size = new System.Drawing.Size(223, 430);
            this._refreshPanel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._refreshPanel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._refreshPanel.TabIndex = 14;
            this._refreshPanel.Visible = false;
            // 
            // _progressBar
            // 
            this._progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._progressBar.Location = new System.Drawing.Point(13, 195);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(200, 15);
            this._progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this._progressBar.TabIndex = 1;
            // 
            // _refreshMessageLabel
            // 
            this._refreshMessageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._refreshMessageLabel.Location = new System.Drawing.Point(10, 159);
            this._refreshMessageLabel.Name = "_refreshMessageLabel";
            this._refreshMessageLabel.Size = new System.Drawing.Size(203, 33);
            this._refreshMessageLabel.TabIndex = 0;
            this._refreshMessageLabel.Text = "Refreshing. Please Wait...";
            this._refreshMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // headerToolStrip1
            // 
            this.headerToolStrip1.AutoSize = false;
            this.headerToolStrip1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.headerToolStrip1.ForeColor = System.Drawing.Color.Black;
            this.headerToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerToolStrip1.HeaderStyle = GalraNo.ServiceManager.Console.Controls.AreaHeaderStyle.Small;
            this.headerToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this._refreshTsButton});
            this.headerToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.headerToolStrip1.Name = "headerToolStrip1";
            this.headerToolStrip1.Size = new System.Drawing.Size(223, 27);
            this.headerToolStrip1.TabIndex = 16;
            this.headerToolStrip1.Text = "headerToolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(85, 24);
            this.toolStripLabel1.Text = "Components";
            // 
            // _refreshTsButton
            // 
            this._refreshTsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._refreshTsButton.AutoSize = false;
            this._refreshTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._refreshTsButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.refresh_24x24;
            this._refreshTsButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._refreshTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._refreshTsButton.Name = "_refreshTsButton";
            this._refreshTsButton.Size = new System.Drawing.Size(28, 27);
            this._refreshTsButton.Text = "Refresh";
            this._refreshTsButton.Click += new System.EventHandler(this.OnRefreshClicked);
            // 
            // SiteServiceTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this._serviceSitePanel);
            this.Controls.Add(this._refreshPanel);
            this.Name = "SiteServiceTreeControl";
            this.Size = new System.Drawing.Size(223, 430);
            this.Load += new System.EventHandler(this.OnControlLoad);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this._serviceSitePanel.ResumeLayout(false);
            this._refreshPanel.ResumeLayout(false);
            this.headerToolStrip1.ResumeLayout(false);
            this.headerToolStrip1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
        private GalraNo.Controls.WinForms.Panels.HotTrackPanel _serviceSitePanel;
        private System.Windows.Forms.TreeView _siteServiceTreeView;
        private HeaderToolStrip headerToolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripButton _refreshTsButton;
        private GalraNo.Controls.WinForms.Panels.GradientPanel _refreshPanel;
        private System.Windows.Forms.ProgressBar _progressBar;
        private System.Windows.Forms.Label _refreshMessageLabel;
	}
}
