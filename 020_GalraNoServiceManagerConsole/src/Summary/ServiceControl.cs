/*
 * Shows the servers of one service in a grid. The constructor adds a pointer column, name,
 * address, status and a filler column. Setting Service clears the grid and adds one row per
 * server, with the Server object stored in the row's Tag. Double-clicking a data row raises
 * ServerDoubleClickedEvent for each selected row that carries a Server.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;


namespace GalraNo.ServiceManager.Console.Summary
{
	public class ServiceControl : UserControl
	{
		public delegate void ServerDoubleClickedEventHandler(object sender, GalraNo.ServiceManager.BL.Console.Discovery.Server server);

		public event ServerDoubleClickedEventHandler ServerDoubleClickedEvent;

		private GalraNo.ServiceManager.BL.Console.Discovery.Service _service;
		private System.ComponentModel.IContainer components = null;

		private GridControl _gridControl;

		public ServiceControl()
		{
			InitializeComponent();

			this._gridControl.AlternatingRowsDefaultCellStyle = null; // no alternating rows
			// Column order must match the value order in Display's CreateCells: image, name,
			// address, status. The "_blank" column receives no value.
			this._gridControl.Columns.Add(this._gridControl.PointerColumn);
			this._gridControl.Columns.Add("_name", "Server Name");
			this._gridControl.Columns.Add("_address", "Address");
			this._gridControl.Columns.Add("_status", "Status");
			this._gridControl.Columns.Add("_blank", string.Empty);
			this._gridControl.Columns["_name"].Width = 200;
			this._gridControl.Columns["_address"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			this._gridControl.Columns["_status"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			// The last column is the blank one, which takes up the remaining width.
			this._gridControl.Columns[this._gridControl.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		}

		private void OnCellDoubleClicked(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
			{
				// Negative row indexes come from header double-clicks, which are ignored.
				if (e.RowIndex < 0)
					return;
				// The event fires for every selected row, not only the clicked one, so a multi-row
				// selection raises it several times.
				foreach (DataGridViewRow row in this._gridControl.SelectedRows)
				{
					if (row.Tag != null)
					{
						Server server = (GalraNo.ServiceManager.BL.Console.Discovery.Server)row.Tag;
						if (ServerDoubleClickedEvent != null)
							this.ServerDoubleClickedEvent(this, server);
					}
				}
			}
			catch (Exception e1)
			{
				ErrorHandler.HandleException(e1, "Fail to handle cell double click event.");
			}
		}

		private void Display(GalraNo.ServiceManager.BL.Console.Discovery.Service service)
		{
			try
			{
				// Rows are cleared first, so a null service leaves an empty grid.
				this._gridControl.Rows.Clear();
				if (service == null)
					return;
				foreach (Server server in service.Servers)
				{
					GalraNo.Controls.WinForms.Grids.OutlookGridRow row = new GalraNo.Controls.WinForms.Grids.OutlookGridRow();
					// Any status other than Running is shown as "Stopped".
					row.CreateCells(this._gridControl, new object[] {
                        this._gridControl.BlankImage,
                        server.Name,
                        server.Address,
                        server.Status() == GalraNo.ServiceManager.Contract.Service.Status.Running ? "Running" : "Stopped"
                    });
					row.Tag = server;
					this._gridControl.Rows.Add(row);
				}
			}
			catch (Exception e)
			{
				// Wraps the failure and keeps the original as the inner exception.
				throw new Exception("Fail to load service information.", e);
			}
		}

		public GalraNo.ServiceManager.BL.Console.Discovery.Service Service
		{
			get { return _service; }
			set 
			{
				// Stores the value before redrawing, so the getter returns what was last assigned,
				// including null.
				_service = value;
				Display(_service);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
            this._gridControl = new ServiceManager.Console.Controls.GridControl();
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
            // ServiceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridControl);
            this.Name = "ServiceControl";
            this.Size = new System.Drawing.Size(487, 103);
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
