namespace GalraNo.ServiceManager.Console.LogViewer
{
	partial class LogResultsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


        private GalraNo.ServiceManager.Console.Controls.GridControl _gridControl;
		private GalraNo.ServiceManager.Console.Controls.HeaderToolStrip headerToolStrip2;
        private System.Windows.Forms.ToolStripLabel _titleTsLabel;
        private System.Windows.Forms.ToolStripButton _toggleTsButton;
        private System.Windows.Forms.ToolStripButton _closeTsButton;
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogResultsControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this._gridControl = new GalraNo.ServiceManager.Console.Controls.GridControl();
            this.headerToolStrip2 = new GalraNo.ServiceManager.Console.Controls.HeaderToolStrip();
            this._titleTsLabel = new System.Windows.Forms.ToolStripLabel();
            this._closeTsButton = new System.Windows.Forms.ToolStripButton();
            this._toggleTsButton = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).BeginInit();
            this.headerToolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gridControl
            // 
            this._gridControl.AllowUserToAddRows = false;
            this._gridControl.AllowUserToDeleteRows = false;
            this._gridControl.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(250)))));
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._gridControl.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this._gridControl.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._gridControl.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this._gridControl.AutoSort = true;
            this._gridControl.BackgroundColor = System.Drawing.SystemColors.Window;
            this._gridControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridControl.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this._gridControl.CollapseIcon = ((System.Drawing.Image)(resources.GetObject("_gridControl.CollapseIcon")));
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._gridControl.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this._gridControl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._gridControl.DefaultCellStyle = dataGridViewCellStyle3;
            this._gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridControl.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this._gridControl.ExpandIcon = ((System.Drawing.Image)(resources.GetObject("_gridControl.ExpandIcon")));
            this._gridControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._gridControl.GridColor = System.Drawing.SystemColors.Control;
            this._gridControl.GroupAndSortBySameColumn = false;
            this._gridControl.LastSortedColummn = 4;
            this._gridControl.Location = new System.Drawing.Point(0, 25);
            this._gridControl.Margin = new System.Windows.Forms.Padding(0);
            this._gridControl.MinColumnWidth = 25;
            this._gridControl.MultiSelect = false;
            this._gridControl.Name = "_gridControl";
            this._gridControl.PointerIcon = null;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Desktop;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this._gridControl.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this._gridControl.RowHeadersVisible = false;
            this._gridControl.RowHeight = 17;
            this._gridControl.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._gridControl.Size = new System.Drawing.Size(612, 560);
            this._gridControl.SortedColumnCellStyle = null;
            this._gridControl.SortWithinGroup = false;
            this._gridControl.TabIndex = 27;
            this._gridControl.DoubleClick += OnGridDoubleClick;
            // 
            // headerToolStrip2
            // 
            this.headerToolStrip2.AutoSize = false;
            this.headerToolStrip2.Font = new System.Drawing.Font("Segoe UI", 9.0F);
            this.headerToolStrip2.ForeColor = System.Drawing.Color.Black;
            this.headerToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerToolStrip2.HeaderStyle = GalraNo.ServiceManager.Console.Controls.AreaHeaderStyle.Small;
            this.headerToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._titleTsLabel,
            this._closeTsButton,
            this._toggleTsButton});
            this.headerToolStrip2.Location = new System.Drawing.Point(0, 0);
            this.headerToolStrip2.Name = "headerToolStrip2";
            this.headerToolStrip2.Size = new System.Drawing.Size(612, 25);
            this.headerToolStrip2.TabIndex = 28;
            this.headerToolStrip2.Text = "headerToolStrip2";
            this.headerToolStrip2.DoubleClick += OnToolStripDoubleClicked;
            // 
            // _titleTsLabel
            // 
            this._titleTsLabel.Name = "_titleTsLabel";
            this._titleTsLabel.Size = new System.Drawing.Size(44, 22);
            this._titleTsLabel.Text = "Results";
            // 
            // _closeTsButton
            // 
            this._closeTsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._closeTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._closeTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._closeTsButton.Name = "_closeTsButton";
            this._closeTsButton.Size = new System.Drawing.Size(23, 22);
            this._closeTsButton.Text = "Close";
            this._closeTsButton.Click += OnClosedClicked;
            // 
            // _toggleTsButton
            // 
            this._toggleTsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._toggleTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toggleTsButton.Image = ((System.Drawing.Image)(resources.GetObject("_toggleTsButton.Image")));
            this._toggleTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toggleTsButton.Name = "_toggleTsButton";
            this._toggleTsButton.Size = new System.Drawing.Size(23, 22);
            this._toggleTsButton.Text = "Expand/Colapse";
            this._toggleTsButton.ToolTipText = "Expand/Collapse";
            this._toggleTsButton.Click += OnCollapseClicked;
            // 
            // LogResultsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridControl);
            this.Controls.Add(this.headerToolStrip2);
            this.Name = "LogResultsControl";
            this.Size = new System.Drawing.Size(612, 585);
            this.Load += OnControlLoad;
            this.Resize += OnResize;
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
            this.headerToolStrip2.ResumeLayout(false);
            this.headerToolStrip2.PerformLayout();
            this.ResumeLayout(false);
        }

		#endregion
	}
}
