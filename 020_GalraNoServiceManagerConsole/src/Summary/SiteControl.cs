using System;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.Controls.WinForms.Grids;

namespace GalraNo.ServiceManager.Console.Summary
{
    /// <summary>
    /// Summary description for SiteControl.
    /// </summary>
    public partial class SiteControl : UserControl
    {
        /// <summary>
        /// A default constructor.
        /// </summary>
        public SiteControl()
        {
            InitializeComponent();

            // dont use Alternate Row cell style as it doesn't work properly
            _gridControl.AlternatingRowsDefaultCellStyle = null;
            // The row height is set before any rows exist so every row added by Display takes it.
            _gridControl.RowHeight = 15;

            // Cell values in Display are given in this column order: image, name, address, status.
            _gridControl.Columns.Add( _gridControl.PointerColumn );
            _gridControl.Columns.Add( "_name", "Server Name" );
            _gridControl.Columns.Add( "_address", "Address" );
            _gridControl.Columns.Add( "_status", "Status" );
            _gridControl.Columns.Add( "_blank", string.Empty );

            // Fill weights are relative: of the 460 total, the name takes about 65%, the address
            // about 22% and the status about 13% of the shared width.
            _gridControl.Columns[ "_name" ].FillWeight = 300F;
            _gridControl.Columns[ "_address" ].FillWeight = 100F;
            _gridControl.Columns[ "_status" ].FillWeight = 60F;
        }

        /// <summary>
        /// A delegate declaration for server double clicked event.
        /// </summary>
        public delegate void ServerDoubleClickedEventHandler( object sender, Server server );

        public event ServerDoubleClickedEventHandler ServerDoubleClickedEvent;

        /// <summary>
        /// Event handler for grid cell double clicked event.
        /// </summary>
        private void OnCellDoubleClicked(
            object sender,
            DataGridViewCellMouseEventArgs e )
        {
            try
            {
                // First check to make sure that the event occured on a row.
                // We need to verify this as the user will be able to double-click
                // anywhere inside grid.
                if ( e.RowIndex < 0 )
                {
                    return;
                }

                foreach ( DataGridViewRow row in _gridControl.SelectedRows )
                {
                    if ( row.Tag != null )
                    {
                        // Only Display creates rows, and it always tags them with a Server, so the
                        // cast holds for tagged rows.
                        Server server = (Server)row.Tag;

                        if ( ServerDoubleClickedEvent != null )
                        {
                            // Each selected row raises its own event; with full-row selection this
                            // is usually just the clicked row.
                            ServerDoubleClickedEvent( this, server );
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                ErrorHandler.HandleException( ex, "Fail to handle cell double click event." );
            }
        }

        #region Other Functions

        /// <summary>
        /// A method to load all the servers that are contained in the given site.
        /// </summary>
        private void Display( Site site )
        {
            try
            {
                // First clear existing rows
                _gridControl.Rows.Clear();

                if ( site == null ) return;

                foreach ( Server server in site.Servers )
                {
                    OutlookGridRow row = new OutlookGridRow();

                    row.CreateCells( _gridControl,
                                     _gridControl.BlankImage,
                                     server.Name,
                                     server.Address,
                                     ( server.Status() == GalraNo.ServiceManager.Contract.Service.Status.Running )
                                         ? "Running"
                                         : "Stopped" );

                    row.Tag = server;

                    _gridControl.Rows.Add( row );
                }
            }
            catch ( Exception e )
            {
                // The original failure is kept as the inner exception for the caller to inspect.
                throw new Exception( "Fail to load site information.", e );
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// A read/write property to get/set the site to displayed.
        /// </summary>
        public Site Site
        {
            get
            {
                return _site;
            }
            set
            {
                // The field is stored before Display runs, so the getter returns the new site even
                // if loading fails.
                _site = value;

                Display( _site );
            }
        }

        #endregion Properties

        private Site _site;
    }
}
