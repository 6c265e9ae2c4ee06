namespace GalraNo.ServiceManager.Console.Summary
{
    partial class SiteControl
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
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle _nonClosedRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle _closedRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle _sortedColumnCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this._gridControl = new GalraNo.ServiceManager.Console.Controls.GridControl();
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridControl
            // 
            this._gridControl.AllowUserToAddRows = false;
            this._gridControl.AllowUserToDeleteRows = false;
            this._gridControl.AutoSort = true;
            this._gridControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridControl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridControl.Location = new System.Drawing.Point(0, 25);
            this._gridControl.Margin = new System.Windows.Forms.Padding(0);
            this._gridControl.Name = "_gridControl";
            this._gridControl.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._gridControl.Size = new System.Drawing.Size(612, 560);
            this._gridControl.SortedColumnCellStyle = null;
            this._gridControl.SortWithinGroup = false;
            this._gridControl.TabIndex = 0;
            this._gridControl.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnCellDoubleClicked);
            // 
            // SiteControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridControl);
            this.Name = "SiteControl";
            this.Size = new System.Drawing.Size(537, 105);
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private GalraNo.ServiceManager.Console.Controls.GridControl _gridControl;
    }
}
