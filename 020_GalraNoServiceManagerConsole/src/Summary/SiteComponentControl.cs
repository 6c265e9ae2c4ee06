using System;
using System.Linq;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Plugin.Framework;
using System.Collections;
using GalraNo.Controls.WinForms.Grids;

namespace GalraNo.ServiceManager.Console.Summary
{
    /// <summary>
    /// Summary description for SiteComponentControl.
    /// </summary>
    public partial class SiteComponentControl : UserControl
    {
        /// <summary>
        /// A default constructor.
        /// </summary>
        public SiteComponentControl()
        {
            InitializeComponent();

            // dont use Alternate Row cell style as it doesn't work properly
            _gridControl.AlternatingRowsDefaultCellStyle = null;

            // The pointer column goes first so that the image passed as the first cell value in
            // Add lines up with it; the remaining values fill name and server count in order.
            _gridControl.Columns.Add( _gridControl.PointerColumn );
            _gridControl.Columns.Add( "_name", " Instance Name" );
            _gridControl.Columns.Add( "_serverCount", "Server Count" );
            _gridControl.Columns.Add( "_blank", string.Empty );

            _gridControl.Columns[ "_name" ].Width = 200;
            _gridControl.Columns[ "_serverCount" ].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // The last column is the blank one, and letting it fill the leftover width keeps the
            // real columns at their set sizes.
            _gridControl.Columns[ _gridControl.Columns.Count - 1 ].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

        }

        /// <summary>
        /// A delegate declaration for component double clicked event.
        /// </summary>
        public delegate void ComponentDoubleClickedEventHandler( object sender, Site site );

        public event ComponentDoubleClickedEventHandler ComponentDoubleClickedEvent;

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

                // Every selected row raises the event, not only the clicked one; with full-row
                // selection this is normally just the row under the cursor.
                foreach ( DataGridViewRow row in _gridControl.SelectedRows )
                {
                    if ( row.Tag != null )
                    {
                        // Rows are only ever tagged with a Site by Add, so this cast holds as long
                        // as Add stays the only way rows are created.
                        Site site = (Site)row.Tag;

                        if ( ComponentDoubleClickedEvent != null )
                        {
                            ComponentDoubleClickedEvent( this, site );
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // Errors are reported here rather than rethrown, because nothing above a grid
                // event handler could catch them.
                ErrorHandler.HandleException( ex, "Fail to handle cell double click event." );
            }
        }

        #region Other Methods

        /// <summary>
        /// A method to add a collection of sites to the display.
        /// </summary>
        public void AddRange( Site[] sites )
        {
            try
            {
                // A null array is treated as nothing to add, leaving the existing rows in place.
                if ( sites == null )
                {
                    return;
                }

                foreach ( Site site in sites )
                {
                    Add( site );
                }
            }
            catch ( Exception ex )
            {
                throw new Exception( "Fail to load service information.", ex );
            }
        }


        /// <summary>
        /// A Method to add a site to the control.
        /// </summary>
        public void Add( Site site )
        {
            try
            {
                // A null site is skipped silently so AddRange can pass arrays with gaps.
                if ( site == null ) return;

                OutlookGridRow row = new OutlookGridRow();

                // The server count enumerates site.Servers once per call, so a large or lazy
                // collection is walked here.
                row.CreateCells( _gridControl,
                                 _gridControl.BlankImage,
                                 site.ToString(), site.Servers.Count() );

                row.Tag = site;

                _gridControl.Rows.Add( row );
            }
            catch ( Exception e )
            {
                throw new Exception( "Fail to add service to control.", e );
            }
        }
        #endregion

        #region Properties

        public Site[] Sites
        {
            get
            {
                ArrayList selectedSites = new ArrayList();

                foreach ( OutlookGridRow row in _gridControl.Rows )
                {
                    if ( row.Tag != null && row.Tag is Site )
                    {
                        selectedSites.Add( row.Tag );
                    }
                }

                // Callers get null rather than an empty array when no rows carry a Site, so they
                // must check for null.
                if ( selectedSites.Count == 0 )
                {
                    return null;
                }

                return (Site[])selectedSites.ToArray( typeof (Site) );
            }
        }
        #endregion
    }
}
