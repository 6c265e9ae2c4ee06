/*
 * Shows services in a grid, one row per service with its instance name and server count, and
 * stores each Service in its row's Tag. Double-clicking a data row raises
 * ComponentDoubleClickedEvent once for each selected tagged row. Services reads the tagged rows
 * back.
 */
using GalraNo.ServiceManager.BL.Console.Configuration;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Common;
using System;
using System.Windows.Forms;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.Controls.WinForms.Grids;
using System.Linq;
using System.Collections;
using GalraNo.ServiceManager.BL.Console.Discovery;
using System.Drawing.Drawing2D;

namespace GalraNo.ServiceManager.Console.Summary
{
    public partial class ServiceComponentControl : UserControl
    {
        public delegate void ComponentDoubleClickedEventHandler(Object sender, Service service);

        public event ComponentDoubleClickedEventHandler ComponentDoubleClickedEvent;

        /// <summary>
        /// Column order must match the cell values in AddService: pointer, name, count, then an
        /// unnamed filler. With the default weight of 100 on the filler, the fill weights are
        /// 300:100:100, so the name column gets three fifths of the filled width.
        /// </summary>
        public ServiceComponentControl()
        {
            this.InitializeComponent();

            this._gridControl.AlternatingRowsDefaultCellStyle = null;
            
            this._gridControl.Columns.Add(this._gridControl.PointerColumn);

            this._gridControl.Columns.Add("_name", "Instance Name");
                   this._gridControl.Columns.Add("_serverCount", "Server Count");
            this._gridControl.Columns.Add("_blank", "");

            this._gridControl.Columns["_name"].FillWeight = 300;
            this._gridControl.Columns["_serverCount"].FillWeight = 100;
        }

        private void OnCellDoubleClicked(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // A header cell has RowIndex -1 and carries no service.
                if (e.RowIndex < 0)
                {
                    return;
                }

                // The selected rows are used, not only the clicked one, so every selected tagged
                // row raises the event. Untagged rows are skipped.
                foreach (DataGridViewRow row in this._gridControl.SelectedRows)
                {
                    if (row.Tag == null)
                        continue;
                    
                    Service s = (Service)row.Tag;
                    
                    if (this.ComponentDoubleClickedEvent != null)
                    {
                        this.ComponentDoubleClickedEvent(this, s);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported here instead of leaving the event handler.
                ErrorHandler.HandleException(ex, "Fail to handle cell double click event.");
            }
        }

        /// <summary>
        /// A null array is ignored, and AddService skips null entries. The first failure stops the
        /// loop, leaves earlier rows in place and is wrapped.
        /// </summary>
        public void AddRange(Service[] services)
        {
            try
            {
                if(services == null)
                {
                    
                    return;
                }

                foreach (Service s in services)
                {
                    this.AddService(s);
                }
           }
            catch (Exception ex)
            {
                throw new Exception("Fail to load service information.", ex);
            }
        }

        public void AddService(Service service)
        {
            try
            {
                if (service == null)
                {
                    return;
                }

                // Only three values are given for four columns, so the filler column is left
                // without a value. A failure from service.Servers is wrapped.
                OutlookGridRow compRow = new OutlookGridRow();
                // Server count is stored as a number, so sorting on that column compares numerically.
                compRow.CreateCells(this._gridControl, new Object[] { this._gridControl.BlankImage, service.ToString(), service.Servers.Count() });
                compRow.Tag = service;
                this._gridControl.Rows.Add(compRow);
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to add service to control.", ex);
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when no row holds a Service.
        /// </summary>
        public Service[] Services
        {
            get
            {
                ArrayList arr = new ArrayList();

                foreach (OutlookGridRow or in this._gridControl.Rows)
                {
                    if (or.Tag != null && or.Tag is Service)
                    {
                        arr.Add(or.Tag);
                    }
                }

                if (arr.Count == 0)
                {
                    return null;
                }
                else
                {
                    return (Service[])arr.ToArray(typeof(Service));
                }
            }
        }
    }
}
