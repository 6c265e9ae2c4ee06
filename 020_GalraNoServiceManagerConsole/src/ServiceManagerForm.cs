using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Summary;
using GalraNo.ServiceManager.Plugin.Framework;

namespace GalraNo.ServiceManager.Console
{
    /// <summary>
    /// The main window: the tree of services and sites on the left, the page of the selected node
    /// on the right, the repository and server commands on the tool strip.
    /// </summary>
    public partial class ServiceManagerForm : Form
    {
        public ServiceManagerForm()
        {
            // The image lists are read by the controls as they are built, so they come first.
            CreateImageLists();
            InitializeComponent();

            ServiceManagerBO.CreateInstance(this);
            ServiceManagerBO.Instance.RefreshTreeView += OnRefreshTreeView;
        }

        #region Public Methods

        /// <summary>
        /// Selects the tree node with that path, e.g. "Services\Billing\srv1\Log", which shows
        /// its page.
        /// </summary>
        public void SelectTreeViewNode(string key)
        {
            _siteServiceTreeControl.SelectNode(key);
        }

        /// <summary>
        /// Reports a load failure of the tree or the repository refresh; may be called from any
        /// thread.
        /// </summary>
        public void OnDisplayLoadError(object sender, DisplayLoadErrorArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DisplayLoadErrorArgs>(OnDisplayLoadError), sender, e);
                return;
            }

            _mainStatusStrip.Message = e.Message;
            ErrorHandler.HandleException(e.Ex, "Fail to load.");
        }

        #endregion

        #region Event Handlers

        private void OnRefreshTreeView(object sender, EventArgs e)
        {
            _siteServiceTreeControl.LoadTreeView();
        }

        private void OnServerManagementClicked(object sender, EventArgs e)
        {
            try
            {
                ServiceManagerBO.Instance.DisplayServerManagement(this);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to manage servers.");
            }
        }

        private void OnRefreshRepositoryClicked(object sender, EventArgs e)
        {
            try
            {
                if (ServiceManagerBO.Instance.RefreshLocalRepository(this))
                    _mainStatusStrip.Message = "Local repository refreshed.";
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to refresh the local repository.");
            }
        }

        private void OnRepositoryLocationClicked(object sender, EventArgs e)
        {
            try
            {
                if (ServiceManagerBO.Instance.SelectRepositoryLocation(this) == DialogResult.OK)
                    _siteServiceTreeControl.LoadTreeView();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to set the repository location.");
            }
        }

        private void OnPluginsClicked(object sender, EventArgs e)
        {
            try
            {
                if (ServiceManagerBO.Instance.DisplayPluginManagement(this))
                    ServiceManagerBO.Instance.LoadAllPlugins();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to manage plugins.");
            }
        }

        /// <summary>
        /// Shows the page of the selected node, by what the node holds: the services or sites of
        /// a group, one service or site, its servers, one server, or a server's diagnostics or
        /// log. A null node (the tree is reloading) clears the page.
        /// </summary>
        private void OnSiteServiceChanged(object sender, TreeViewEventArgs args)
        {
            try
            {
                Control page = null;
                TreeNode node = args == null ? null : args.Node;
                object tag = node == null ? null : node.Tag;

                if (tag is Service[] && node.Parent == null)
                    page = new ServiceComponentSummaryControl { Services = (Service[])tag };
                else if (tag is Service[])
                    page = new ServiceSummaryControl { Services = (Service[])tag };
                else if (tag is Service)
                    page = new ServiceSummaryControl { Services = new[] { (Service)tag } };
                else if (tag is Site[] && node.Parent == null)
                    page = new SiteComponentSummaryControl { Sites = (Site[])tag };
                else if (tag is Site[])
                    page = new SiteSummaryControl { Sites = (Site[])tag };
                else if (tag is Site)
                    page = new SiteSummaryControl { Sites = new[] { (Site)tag } };
                else if (tag is Server[])
                    page = new ServerSummeryControl { Servers = (Server[])tag };
                else if (tag is Server && node.Text == "Diagnostics")
                    page = new ServerControl { Server = (Server)tag };
                else if (tag is Server && node.Text == "Log")
                    page = new LogViewerControl { Server = (Server)tag };
                else if (tag is Server)
                    page = new ServerSummeryControl { Summary = false, Servers = new[] { (Server)tag } };

                ShowPage(page);
                _mainStatusStrip.Message = node == null ? String.Empty : node.FullPath;
            }
            catch (Exception ex)
            {
                ShowPage(null);
                ErrorHandler.HandleException(ex, "Fail to display the selection.");
            }
        }

        #endregion

        #region Private Helper methods

        private void ShowPage(Control page)
        {
            foreach (Control old in _contentPanel.Controls.Cast<Control>().ToArray())
            {
                _contentPanel.Controls.Remove(old);
                old.Dispose();
            }

            if (page == null)
                return;

            page.Dock = DockStyle.Fill;
            _contentPanel.Controls.Add(page);
        }

        /// <summary>
        /// Fills GlobalSettings' image lists: small images by Resources_Images, large ones by the
        /// indexes the pages use. Where no art is at hand the image is blank.
        /// </summary>
        private static void CreateImageLists()
        {
            ImageList small = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            foreach (Resources_Images index in Enum.GetValues(typeof(Resources_Images)))
                small.Images.Add(index.ToString(), new Bitmap(16, 16));
            small.Images[(int)Resources_Images.server_16x16] = Properties.Resources.server.ToBitmap();
            small.Images[(int)Resources_Images.events1] = Properties.Resources.log.ToBitmap();

            ImageList large = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(48, 48) };
            for (int i = 0; i <= (int)ImageIndex.SiteComponents; i++)
                large.Images.Add(new Bitmap(48, 48));

            GlobalSettings.SmallImageList = small;
            GlobalSettings.LargeImageList = large;
        }

        #endregion
    }
}
