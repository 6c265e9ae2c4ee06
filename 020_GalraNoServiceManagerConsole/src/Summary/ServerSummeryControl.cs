/*
 * A WinForms user control that shows one summary card per server of a service and lets each card's
 * links move the main window's tree view to that server's nodes. Assigning the Servers property
 * clears the content area, builds a ServerControl for each server, wraps it in a
 * SummaryContentControl and subscribes to its link events. It then fills the header's title,
 * description and picture from the first server. The link handlers build a backslash-separated
 * node key from the server's service and name and pass it to the active ServiceManagerForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console;

namespace GalraNo.ServiceManager.Console.Summary
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GalraNo.ServiceManager.BL.Console.Discovery;
    using GalraNo.ServiceManager.Plugin.Framework;

    /// <summary>
    /// Summery for all the servers of a service
    /// </summary>
    public class ServerSummeryControl : UserControl
    {
        #region Member Variables
        /// <summary>
        /// Container for designer components; Dispose releases it when it is non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Header title, written through the Title property.
        /// </summary>
        private Label _titleLabel;
        /// <summary>
        /// Thin 3-pixel gradient strip along the bottom edge of the header panel.
        /// </summary>
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel6;
        /// <summary>
        /// Area that holds one content control per server; Servers clears and refills it.
        /// </summary>
        private GalraNo.ServiceManager.Console.Controls.ContentArea contentArea1;
        /// <summary>
        /// Header panel docked at the top that holds the picture, title, description and strip.
        /// </summary>
        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
        /// <summary>
        /// Shows the first server's service name after Servers is assigned.
        /// </summary>
        private Label _descriptionLabel;
        /// <summary>
        /// Header image, chosen from GlobalSettings.LargeImageList by the Summary flag and the
        /// first server's status.
        /// </summary>
        private PictureBox pictureBox1;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ServerSummeryControl()
        {
            InitializeComponent();
            // Summary starts as true, so the Servers setter picks the fixed image unless a caller
            // sets Summary to false before assigning Servers.
            Summary = true;
        }

        /// <summary>
        /// Window Load Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlLoad(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Event when Diagnostic link is clicked. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="server"></param>
        private void OnServerDiagnosticClicked(object sender, Server server)
        {
            try
            {
                // Site services sit under the "Sites" root node, all others under "Services"; e.g.
                // server "S1" of service "Billing" gives "Services\Billing\S1\Diagnostics".
                string serviceParentNodeKey = server.Service is Site ? "Sites" : "Services";

                //key contains the relative path of the server log node.
                string key = serviceParentNodeKey + "\\" + server.Service.Name + "\\" + server.Name + "\\Diagnostics";

                (Form.ActiveForm as ServiceManagerForm).SelectTreeViewNode(key);
            }
            catch (Exception ex)
            {
                // If the active form is not a ServiceManagerForm, the cast yields null and the
                // call throws; the exception is passed to ErrorHandler instead of escaping the
                // click.
                ErrorHandler.HandleException(ex, "Fail to handle Server Diagnostics Event");
            }
        }

        /// <summary>
        /// Event when Log link is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="server"></param>
        private void OnServerLogClicked(object sender, Server server)
        {
            try
            {
                string serviceParentNodeKey = server.Service is Site ? "Sites" : "Services";
                // Same key scheme as the diagnostics handler, ending in "\Log" instead.
                string key = serviceParentNodeKey + "\\" + server.Service.Name + "\\" + server.Name + "\\Log";

                (Form.ActiveForm as ServiceManagerForm).SelectTreeViewNode(key);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to handle Server Log Event");
            }
        }

        /// <summary>
        /// Event when Refresh link is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="server"></param>
        private void OnServerRefreshClicked(object sender, Server server)
        {
        }

        /// <summary>
        /// Event when Configuration link is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="server"></param>
        private void OnServerConfigurationClicked(object sender, Server server)
        {
            try
            {
                string serviceParentNodeKey = server.Service is Site ? "Sites" : "Services";
                // Points at the service node itself, e.g. "Sites\Portal", not at a node under the
                // server.
                string key = serviceParentNodeKey + "\\" + server.Service.Name;

                (Form.ActiveForm as ServiceManagerForm).SelectTreeViewNode(key);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to handle Server Configuration Event");
            }
        }
       
        /// <summary>
        /// Initializes all server controls.Clear current conetent and get new content
        /// </summary>
        public Server[] Servers
        {
            set
            {
                try
                {
                    // Clearing runs first, so null or empty input leaves an empty area and empty
                    // title, while the description and picture keep their earlier values.
                    contentArea1.Clear();
                    Title=string.Empty;
                    
                    //if no server then just return.
                    if (value == null || value.Length == 0) return; 
                    // Reached only with at least one server, so value[0] below always exists.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    foreach (Server server in value)
                    {
                        //create new server control
                        GalraNo.ServiceManager.Console.Controls.SummaryContentControl contentControl = new GalraNo.ServiceManager.Console.Controls.SummaryContentControl();
                        // Each server gets its own ServerControl, and the handlers below receive
                        // the Server whose link was clicked.
                        ServerControl serverControl = new ServerControl();
                        serverControl.Server = server;

                        //adjust contentControl size and add server control.
                        contentControl.Size = new Size(serverControl.Width, serverControl.Size.Height + contentControl.ToolStrip.Height);
                        // The wrapper was sized just above to the server control's width and its
                        // height plus the wrapper's tool strip, e.g. a 300x120 control with a
                        // 25-pixel strip gives 300x145.
                        contentControl.AddContent(serverControl, serverControl.Server.Name);

                        //attach contentControl in content area.
                        contentArea1.AddContent(contentControl);


                        // Refresh clicks reach an empty handler, so they change nothing here.
                        serverControl.ConfigurationClickedEvent += OnServerConfigurationClicked;
                        serverControl.RefreshClickedEvent += OnServerRefreshClicked;
                        serverControl.LogClickedEvent += OnServerLogClicked;
                        serverControl.DiagnosticClickedEvent += OnServerDiagnosticClicked;
                    }
                    // Set after every card is added, so none of the cards can be resized.
                    contentArea1.AllowResize = false;

                    //show the apprpriate information
                    Title = value[0].Service.FriendlyName + " Server" + (value.Length > 1 ? "s" : string.Empty);
                    _descriptionLabel.Text = value[0].Service.Name;
                    // Summary true always gives image 5; otherwise the first server's status
                    // decides, Running giving image 7 and any other status image 8.
                    pictureBox1.Image = (Summary) ? GlobalSettings.LargeImageList.Images[5] : value[0].Status() == Contract.Service.Status.Running ? GlobalSettings.LargeImageList.Images[7] : GlobalSettings.LargeImageList.Images[8];
                    // The wait cursor is set back to the default on the success path here and in
                    // the catch block on failure.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    // The cursor was restored just above, and the exception is then passed on to
                    // whoever assigned Servers.
                    throw ex;
                }
            }
        }


        /// <summary>
        /// Reset th command tool strip size when user double click on view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnToolStripDoubleClicked(object sender, EventArgs e)
        {
            try
            {
                // Expects the sender's Tag to hold the tool strip; its height goes back to 30 and
                // its width is kept.
                Control toolStrip = (sender as Control).Tag as Control;
                // A sender that is not a Control, or a missing Tag, throws, and the empty catch
                // ignores it.
                toolStrip.Size = new Size(toolStrip.Width, 30);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Gets and sets title of the view
        /// </summary>
        public string Title
        {
            get { return _titleLabel.Text; }
            set { _titleLabel.Text = value; }
        }

        /// <summary>
        /// Indicate wheather this console is for Summary View, scroed or Site view
        /// </summary>
        public bool Summary { get; set; }
        /// <summary>
        /// Clean up any resource being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not on the finalizer
            // path.
            if (disposing && (components != null)) components.Dispose();

            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.   
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            _titleLabel = new Label();
            gradientLabel6 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            pictureBox1 = new PictureBox();
            _descriptionLabel = new Label();
            contentArea1 = new GalraNo.ServiceManager.Console.Controls.ContentArea();
            gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // _titleLabel
            // 
            _titleLabel.AutoSize = true;
            _titleLabel.BackColor = Color.Transparent;
            _titleLabel.Font = new Font("Microsoft Sans Serif", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            _titleLabel.Location = new Point(64, 9);
            _titleLabel.Name = "_titleLabel";
            _titleLabel.Size = new Size(311, 31);
            _titleLabel.TabIndex = 5;
            _titleLabel.Text = "Advance Audit Servers";
            // 
            // gradientLabel6
            // 
            gradientLabel6.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            gradientLabel6.ColorBegin = Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            gradientLabel6.ColorEnd = Color.Black;
            gradientLabel6.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            gradientLabel6.Location = new Point(0, 66);
            gradientLabel6.MatchParentSize = false;
            gradientLabel6.Name = "gradientLabel6";
            gradientLabel6.NGBorderBeginColor = Color.Black;
            gradientLabel6.NGBorderWidth = 1;
            gradientLabel6.RoundedEdgeRadius = 0;
            gradientLabel6.Size = new Size(440, 3);
            gradientLabel6.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            gradientLabel6.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            gradientLabel6.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Centered;
            gradientLabel6.TabIndex = 17;
            gradientLabel6.WordWrap = true;
            // 
            // gradientPanel1
            // 
            gradientPanel1.ColorBegin = Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            gradientPanel1.ColorEnd = Color.White;
            gradientPanel1.Controls.Add(pictureBox1);
            gradientPanel1.Controls.Add(_descriptionLabel);
            gradientPanel1.Controls.Add(_titleLabel);
            gradientPanel1.Controls.Add(gradientLabel6);
            gradientPanel1.Dock = DockStyle.Top;
            gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            gradientPanel1.Location = new Point(0, 0);
            gradientPanel1.MatchParentSize = false;
            gradientPanel1.Name = "gradientPanel1";
            gradientPanel1.NGBorderBeginColor = Color.Black;
            gradientPanel1.NGBorderWidth = 1;
            gradientPanel1.RoundedEdgeRadius = 0;
            gradientPanel1.Size = new Size(434, 69);
            gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            gradientPanel1.TabIndex = 22;
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.Transparent;
            pictureBox1.BackgroundImageLayout = ImageLayout.None;
            pictureBox1.Location = new Point(6, 9);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(52, 49);
            pictureBox1.TabIndex = 21;
            pictureBox1.TabStop = false;
            // 
            // _descriptionLabel
            // 
            _descriptionLabel.AutoSize = true;
            _descriptionLabel.BackColor = Color.Transparent;
            _descriptionLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            _descriptionLabel.Location = new Point(67, 40);
            _descriptionLabel.Name = "_descriptionLabel";
            _descriptionLabel.Size = new Size(95, 16);
            _descriptionLabel.TabIndex = 20;
            _descriptionLabel.Text = "Instance name";
            // 
            // contentArea1
            // 
            contentArea1.AllowDrag = true;
            contentArea1.AllowResize = false;
            contentArea1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            contentArea1.BackColor = Color.White;
            contentArea1.DrawShadow = true;
            contentArea1.GridSize = 50;
            contentArea1.Location = new Point(0, 69);
            contentArea1.Lock = false;
            contentArea1.Name = "contentArea1";
            contentArea1.ShowDragGrid = false;
            contentArea1.Size = new Size(434, 411);
            contentArea1.SnapToGrid = false;
            contentArea1.TabIndex = 21;
            // 
            // ServerSummeryControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = Color.White;
            Controls.Add(contentArea1);
            Controls.Add(gradientPanel1);
            Name = "ServerSummeryControl";
            Size = new Size(434, 480);
            Load += OnControlLoad;
            gradientPanel1.ResumeLayout(false);
            gradientPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }




    }
}
