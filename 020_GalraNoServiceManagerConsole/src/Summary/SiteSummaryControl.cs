using System;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Common;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.Controls.WinForms.Splitter;

namespace GalraNo.ServiceManager.Console.Summary
{
    public partial class SiteSummaryControl : UserControl
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public SiteSummaryControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the sites associated with this control
        /// </summary>
        public Site[] Sites { set {
                try
                {
                    // Clearing happens before the null check, so assigning null leaves the control
                    // empty with a blank title.
                    contentArea1.Clear();
                    Title = String.Empty;
                    if (value == null)
                    {
                        return;
                    }
                    Cursor.Current = Cursors.WaitCursor;
                    //for every Site in the Sites array passed in to the control create a content control that will host a SiteControl
                    foreach (Site s in value)
                    {
                        SummaryContentControl sc = new SummaryContentControl();
                        SiteControl scc = new SiteControl();

                        //Set the Site associated with the SiteControl
                        scc.Site = s;

                        //Resize the content content area so we can see everything
                        sc.Size = new System.Drawing.Size(scc.Width, scc.Size.Height + sc.ToolStrip.Height);

                        //Add the SiteControl to the SummaryContentControl
                        sc.AddContent(scc, s.ToString());

                        //Add the SummaryContentControl to the ContentArea
                        contentArea1.AddContent(sc);

                        // A splitter follows every panel, including the last one.
                        NGSplitter ngsplitter = new NGSplitter();
                        ngsplitter.ColorBegin = System.Drawing.Color.White;
                        ngsplitter.ColorEnd = System.Drawing.Color.White;
                        ngsplitter.Size = new System.Drawing.Size(ngsplitter.Width, 5);
                        ngsplitter.MinExtra = 50;
                        ngsplitter.MinSize = 50;
                        contentArea1.AddContent(ngsplitter);

                        // Each SiteControl gets its own subscription, so a double-click in any
                        // panel reaches this handler.
                        scc.ServerDoubleClickedEvent += new SiteControl.ServerDoubleClickedEventHandler(OnServerDoubleClicked);
                    }

                    contentArea1.AllowResize = false;
                    // An empty array leaves the title blank. The name comes from the first site only, pluralised
                    // when there are several, e.g. two sites give "<name> Instances".
                    if (value.Length > 0)
                        Title = value[0].FriendlyName + " Instance" + (value.Length > 1 ? "s" : String.Empty);
                    pictureBox1.Image = GlobalSettings.LargeImageList.Images[17];

                    Cursor.Current = Cursors.Default;
                }
                catch (Exception ex)
                {
                    // The wait cursor set above must be reset on failure too.
                    Cursor.Current = Cursors.Default;
                    throw ex;
                    
                }
            } 
        }

        /// <summary>
        /// Event Handler for when a server is double clicked in a SiteControl
        /// </summary>
        /// <param name="server"></param>
        private void OnServerDoubleClicked(Object sender, Server server)
        {
            try
            {
                if (server != null)
                {
                    // The node path joins names with backslashes, e.g. service "Web" and server
                    // "A" give "Sites\Web\A".
                    String selectedNodePath = "Sites\\" + server.Service.Name + "\\" + server.Name;
                    (ServiceManagerForm.ActiveForm as ServiceManagerForm).SelectTreeViewNode(selectedNodePath);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported here rather than propagated out of the double-click event.
                ErrorHandler.HandleException(ex, "Fail to handle server selection event.");
            }
        }

        /// <summary>
        /// Gets/Sets the title when displayed in the content control header
        /// </summary>
        public String Title
        {
            get { return this._titleLabel.Text; }
            set
            {
                this._titleLabel.Text = value;
            }
        }

    }
}
