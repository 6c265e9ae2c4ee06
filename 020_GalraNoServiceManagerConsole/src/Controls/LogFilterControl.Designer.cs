using GalraNo.Controls.WinForms;
namespace GalraNo.ServiceManager.Console.Controls
{
    partial class LogFilterControl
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
            this.components = new System.ComponentModel.Container();
            this._filterPanel = new GalraNo.Controls.WinForms.Panels.HotTrackPanel();
            this._criteriaFlowLayoutControl = new GalraNo.Controls.WinForms.Panels.HotTrackFlowLayoutControl();
            this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this.label2 = new System.Windows.Forms.Label();
            this._searchLabel = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this._addCriteriaButton = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this._searchPanel = new GalraNo.Controls.WinForms.Panels.HotTrackPanel();
            this._searchPictureBox = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this._collapsePictureBox = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this._searchTextBox = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._filterPanel.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this._searchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._searchPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._collapsePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _filterPanel
            // 
            this._filterPanel.ColorBegin = System.Drawing.Color.White;
            this._filterPanel.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this._filterPanel.Controls.Add(this._criteriaFlowLayoutControl);
            this._filterPanel.Controls.Add(this.gradientPanel1);
            this._filterPanel.Controls.Add(this._searchPanel);
            this._filterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._filterPanel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._filterPanel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._filterPanel.HotTrackBorderSize = 1;
            this._filterPanel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._filterPanel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._filterPanel.Location = new System.Drawing.Point(0, 0);
            this._filterPanel.Margin = new System.Windows.Forms.Padding(0);
            this._filterPanel.MatchParentSize = false;
            this._filterPanel.Name = "_filterPanel";
            this._filterPanel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._filterPanel.NGBorderWidth = 1;
            this._filterPanel.RoundedEdgeRadius = 0;
            this._filterPanel.Size = new System.Drawing.Size(585, 80);
            this._filterPanel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._filterPanel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._filterPanel.TabIndex = 19;
            // 
            // _criteriaFlowLayoutControl
            // 
            this._criteriaFlowLayoutControl.AutoScroll = true;
            this._criteriaFlowLayoutControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._criteriaFlowLayoutControl.ColorBegin = System.Drawing.Color.Empty;
            this._criteriaFlowLayoutControl.ColorEnd = System.Drawing.Color.Empty;
            this._criteriaFlowLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._criteriaFlowLayoutControl.HotTrackBackColor = System.Drawing.Color.Empty;
            this._criteriaFlowLayoutControl.HotTrackColorBegin = System.Drawing.Color.Empty;
            this._criteriaFlowLayoutControl.HotTrackColorEnd = System.Drawing.Color.Empty;
            this._criteriaFlowLayoutControl.Location = new System.Drawing.Point(0, 27);
            this._criteriaFlowLayoutControl.Margin = new System.Windows.Forms.Padding(0);
            this._criteriaFlowLayoutControl.Name = "_criteriaFlowLayoutControl";
            this._criteriaFlowLayoutControl.Padding = new System.Windows.Forms.Padding(5);
            this._criteriaFlowLayoutControl.Size = new System.Drawing.Size(585, 35);
            this._criteriaFlowLayoutControl.TabIndex = 6;
            this._criteriaFlowLayoutControl.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnCriteriaScrolled);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.ColorBegin = System.Drawing.Color.White;
            this.gradientPanel1.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientPanel1.Controls.Add(this.label2);
            this.gradientPanel1.Controls.Add(this._searchLabel);
            this.gradientPanel1.Controls.Add(this._addCriteriaButton);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 62);
            this.gradientPanel1.MatchParentSize = false;
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel1.NGBorderWidth = 1;
            this.gradientPanel1.RoundedEdgeRadius = 0;
            this.gradientPanel1.Size = new System.Drawing.Size(585, 18);
            this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(585, 1);
            this.label2.TabIndex = 5;
            this.label2.Text = "label2";
            // 
            // _searchLabel
            // 
            this._searchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._searchLabel.ColorBegin = System.Drawing.Color.Transparent;
            this._searchLabel.ColorEnd = System.Drawing.Color.Transparent;
            this._searchLabel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._searchLabel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._searchLabel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._searchLabel.HotTrackBorderSize = 1;
            this._searchLabel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.None;
            this._searchLabel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._searchLabel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._searchLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._searchLabel.Location = new System.Drawing.Point(540, 0);
            this._searchLabel.MatchParentSize = false;
            this._searchLabel.Name = "_searchLabel";
            this._searchLabel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._searchLabel.NGBorderWidth = 1;
            this._searchLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._searchLabel.ReadOnly = false;
            this._searchLabel.RoundedEdgeRadius = 0;
            this._searchLabel.Size = new System.Drawing.Size(41, 16);
            this._searchLabel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._searchLabel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._searchLabel.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Scan;
            this._searchLabel.TabIndex = 6;
            this._searchLabel.Text = "Search";
            this.toolTip1.SetToolTip(this._searchLabel, "Search");
            this._searchLabel.WordWrap = true;
            this._searchLabel.Click += new System.EventHandler(this.OnSearchClicked);
            // 
            // _addCriteriaButton
            // 
            this._addCriteriaButton.ColorBegin = System.Drawing.Color.Transparent;
            this._addCriteriaButton.ColorEnd = System.Drawing.Color.Transparent;
            this._addCriteriaButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._addCriteriaButton.HotTrackBackColor = System.Drawing.Color.Empty;
            this._addCriteriaButton.HotTrackBorderColor = System.Drawing.Color.Black;
            this._addCriteriaButton.HotTrackBorderSize = 1;
            this._addCriteriaButton.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.None;
            this._addCriteriaButton.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._addCriteriaButton.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._addCriteriaButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._addCriteriaButton.Location = new System.Drawing.Point(6, 3);
            this._addCriteriaButton.MatchParentSize = false;
            this._addCriteriaButton.Name = "_addCriteriaButton";
            this._addCriteriaButton.NGBorderBeginColor = System.Drawing.Color.Black;
            this._addCriteriaButton.NGBorderWidth = 1;
            this._addCriteriaButton.ReadOnly = false;
            this._addCriteriaButton.RoundedEdgeRadius = 0;
            this._addCriteriaButton.Size = new System.Drawing.Size(82, 13);
            this._addCriteriaButton.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._addCriteriaButton.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._addCriteriaButton.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Scan;
            this._addCriteriaButton.TabIndex = 4;
            this._addCriteriaButton.Text = "Add Criteria";
            this.toolTip1.SetToolTip(this._addCriteriaButton, "Add a new search criteria");
            this._addCriteriaButton.WordWrap = true;
            this._addCriteriaButton.Click += new System.EventHandler(this.OnAddCriteriaClicked);
            // 
            // _searchPanel
            // 
            this._searchPanel.ColorBegin = System.Drawing.Color.Empty;
            this._searchPanel.ColorEnd = System.Drawing.Color.Empty;
            this._searchPanel.Controls.Add(this._searchPictureBox);
            this._searchPanel.Controls.Add(this.label3);
            this._searchPanel.Controls.Add(this._collapsePictureBox);
            this._searchPanel.Controls.Add(this.label1);
            this._searchPanel.Controls.Add(this._searchTextBox);
            this._searchPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._searchPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._searchPanel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._searchPanel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._searchPanel.HotTrackBorderSize = 1;
            this._searchPanel.HotTrackColorBegin = System.Drawing.Color.Empty;
            this._searchPanel.HotTrackColorEnd = System.Drawing.Color.Empty;
            this._searchPanel.Location = new System.Drawing.Point(0, 0);
            this._searchPanel.MatchParentSize = false;
            this._searchPanel.Name = "_searchPanel";
            this._searchPanel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._searchPanel.NGBorderWidth = 1;
            this._searchPanel.RoundedEdgeRadius = 0;
            this._searchPanel.Size = new System.Drawing.Size(585, 27);
            this._searchPanel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._searchPanel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._searchPanel.TabIndex = 2;
            // 
            // _searchPictureBox
            // 
            this._searchPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._searchPictureBox.BackColor = System.Drawing.Color.Transparent;
            this._searchPictureBox.Location = new System.Drawing.Point(545, 4);
            this._searchPictureBox.Name = "_searchPictureBox";
            this._searchPictureBox.Size = new System.Drawing.Size(20, 20);
            this._searchPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._searchPictureBox.TabIndex = 7;
            this._searchPictureBox.TabStop = false;
            this.toolTip1.SetToolTip(this._searchPictureBox, "Search");
            this._searchPictureBox.Click += new System.EventHandler(this.OnSearchClicked);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BackColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(0, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(585, 1);
            this.label3.TabIndex = 6;
            this.label3.Text = "label3";
            // 
            // _collapsePictureBox
            // 
            this._collapsePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._collapsePictureBox.BackColor = System.Drawing.Color.Transparent;
            this._collapsePictureBox.Location = new System.Drawing.Point(566, 4);
            this._collapsePictureBox.Name = "_collapsePictureBox";
            this._collapsePictureBox.Size = new System.Drawing.Size(16, 20);
            this._collapsePictureBox.TabIndex = 1;
            this._collapsePictureBox.TabStop = false;
            this.toolTip1.SetToolTip(this._collapsePictureBox, "Expand/Collapse");
            this._collapsePictureBox.Click += new System.EventHandler(this.OnCollapseClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(5, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Search";
            // 
            // _searchTextBox
            // 
            this._searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._searchTextBox.Location = new System.Drawing.Point(89, 4);
            this._searchTextBox.Name = "_searchTextBox";
            this._searchTextBox.Size = new System.Drawing.Size(450, 20);
            this._searchTextBox.TabIndex = 0;
            this.toolTip1.SetToolTip(this._searchTextBox, "String to search for");
            this._searchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSearchKeyDown);
            // 
            // LogFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._filterPanel);
            this.Name = "LogFilterControl";
            this.Size = new System.Drawing.Size(585, 80);
            this._filterPanel.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            this._searchPanel.ResumeLayout(false);
            this._searchPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._searchPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._collapsePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private GalraNo.Controls.WinForms.Panels.HotTrackPanel _filterPanel;
        private GalraNo.Controls.WinForms.Panels.HotTrackFlowLayoutControl _criteriaFlowLayoutControl;
        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _addCriteriaButton;
        private GalraNo.Controls.WinForms.Panels.HotTrackPanel _searchPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _searchTextBox;
        private System.Windows.Forms.PictureBox _collapsePictureBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _searchLabel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox _searchPictureBox;


    }
}
