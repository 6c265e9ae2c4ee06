using System;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Common;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;
using System.Collections;
using GalraNo.Controls.WinForms.Splitter;
using System.Drawing;

namespace GalraNo.ServiceManager.Console.Summary
{
    /// <summary>
    /// Summary description for SiteComponentSummaryControl.
    /// </summary>
    public partial class SiteComponentSummaryControl : UserControl
    {
        /// <summary>
        /// A default constructor.
        /// </summary>
        public SiteComponentSummaryControl()
        {
            InitializeComponent();
        }

        #region Other Methods

        /// <summary>
        /// A method to set the sites that are to be dsiplayed.
        /// </summary>
        public Site[] Sites
        {
            set
            {
                try
                {
                    // The area and title are reset before the null check, so assigning null clears
                    // the display.
                    contentArea1.Clear();
                    Title = string.Empty;

                    if ( value == null ) return;

                    // Create a sorted list to control the sorting.
                    SortedList factories = new SortedList();

                    // Show the wait cursor
                    Cursor.Current = Cursors.WaitCursor;

                    foreach ( Site site in value )
                    {
                        // Create a new site component control for each site
                        // and store it in the site factory list.  We should then call 
                        // Add to add the site to the control.
                        SiteComponentControl factory = null;

                        // Sites sharing a FriendlyName are grouped into one grid, one row per
                        // site; a new panel and splitter are only made for the first site of each
                        // name.
                        if ( factories.ContainsKey( site.FriendlyName ) )
                        {
                            factory = (SiteComponentControl)factories[ site.FriendlyName ];
                        }
                        else
                        {
                            // Create a new summary control, use the site component as the content
                            // this will decouple the factory view from the display content area.
                            // The summarycontrol has additional features that help with resizing, moving and such.
                            SummaryContentControl summaryControl = new SummaryContentControl();

                            factory = new SiteComponentControl();

                            // The panel is sized to the grid's height plus its tool strip so the
                            // grid is not covered by the strip.
                            summaryControl.Size = new Size( factory.Width, factory.Size.Height + summaryControl.ToolStrip.Height );

                            summaryControl.AddContent( factory, site.FriendlyName );

                            // Now add the summary control to the content area.
                            contentArea1.AddContent( summaryControl );

                            // Add a spacer splitter between two controls.
                            NGSplitter splitter = new NGSplitter();
                            splitter.ColorBegin = Color.White;
                            splitter.ColorEnd = Color.White;
                            splitter.Size = new Size( splitter.Width, 5 );
                            // Both limits keep the panels on either side of a splitter at least 50
                            // pixels tall.
                            splitter.MinExtra = 50;
                            splitter.MinSize = 50;
                            contentArea1.AddContent( splitter );

                            // Now add the event handler
                            factory.ComponentDoubleClickedEvent += new SiteComponentControl.ComponentDoubleClickedEventHandler( OnComponentDoubleClicked );

                            // Registering the control under its name is what makes later sites
                            // with the same FriendlyName reuse this grid instead of adding another
                            // panel.
                            factories.Add( site.FriendlyName, factory );
                        }

                        // At this point factory should contain the service site control to
                        // which the site needs to be added.
                        factory.Add( site );
                    }

                    // Disable resizing as we do not want to show resize boarder.
                    contentArea1.AllowResize = false;

                    // The title and image are only set once the loop finishes, so a failure part
                    // way leaves the title blank.
                    Title = "Site Components";

                    pictureBox1.Image = GlobalSettings.LargeImageList.Images[ (int)ImageIndex.SiteComponents ];

                    // Restore the default cursor
                    Cursor.Current = Cursors.Default;
                }
                catch ( Exception e )
                {
                    // Restore the default cursor
                    Cursor.Current = Cursors.Default;

                    // Rethrowing with throw e resets the stack trace to this line; the cursor is
                    // restored first so a failure does not leave the wait cursor showing.
                    throw e;
                }
            }
        }

        public string Title
        {
            get
            {
                return _titleLabel.Text;
            }
            set
            {
                _titleLabel.Text = value;
            }
        }
        #endregion

        #region Event Handling

        private void OnComponentDoubleClicked(
            object sender,
            Site site )
        {
            try
            {
                if ( site == null )
                {
                    return;
                }

                // The path matches the tree by site.Name, not by the FriendlyName used for
                // grouping.
                string nodePath = @"Sites\" + site.Name;

                ( Form.ActiveForm as ServiceManagerForm ).SelectTreeViewNode( nodePath );
            }
            catch ( Exception e )
            {
                ErrorHandler.HandleException( e, "Fail to handle site selection event." );
            }
        }
        #endregion
    }
}
