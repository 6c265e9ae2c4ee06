/*
 * Builds and maintains a tree of services and sites, each grouped under its friendly name, with a
 * node for every server that is colored by that server's status. Loading runs on a thread-pool
 * thread, and any work that touches the tree is marshalled back to the UI thread with Invoke.
 * While work is in progress, a refresh panel with a progress bar replaces the tree. A full reload
 * happens on LoadTreeView, on the refresh button, and each time the control becomes visible.
 * RefreshTreeViewStatus only recolors existing server nodes. Node selections are passed on through
 * SiteServiceChanged, and load failures are reported through DisplayLoadError on the UI thread.
 */
using GalraNo.Controls.WinForms.Panels;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Contract.Service;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.Console.Properties;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Console.Controls
{
    public partial class SiteServiceTreeControl : UserControl
    {
        #region Event Definitions

        /// <summary>
        /// Signature for SiteServiceChanged; LoadTreeView raises it with null args when it clears
        /// the tree, so handlers must accept a null node argument.
        /// </summary>
        public delegate void SiteServiceNodeChangeEvent(object sender, TreeViewEventArgs node);

        public event SiteServiceNodeChangeEvent SiteServiceChanged;
        /// <summary>
        /// One shared filter instance, so the RemoveMessageFilter call in HideRefreshPanel removes
        /// the same object that DisplayRefreshPanel registered.
        /// </summary>
        MouseFilter filter = new MouseFilter();
        /// <summary>
        /// Cached regular-style font shared by every service and site node; it is created lazily
        /// and disposed when the control is disposed.
        /// </summary>
        private Font _regularNodeFont;

        #endregion

        #region Constructors

        public SiteServiceTreeControl()
        {
            // The designer fills the tree with sample nodes for design-time preview; they are
            // cleared immediately so that only loaded data is ever shown.
            InitializeComponent();

            ///
            /// Clear out the tree...
            /// 
            _siteServiceTreeView.Nodes.Clear();
            // Releases the cached node font only if a load ever created it.
            this.Disposed += (s, e) => { if (_regularNodeFont != null) _regularNodeFont.Dispose(); };
        }

        /// <summary>
        /// Creates the font on first use, from the tree view's current font with a regular style,
        /// and returns the same instance afterwards. It is called from CompleteLoadTreeView, which
        /// runs on the UI thread through Invoke.
        /// </summary>
        private Font RegularNodeFont()
        {
            if (_regularNodeFont == null)
                _regularNodeFont = new Font(_siteServiceTreeView.Font, FontStyle.Regular);
            return _regularNodeFont;
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // Forces a full repaint so the vertical gradient in OnPaintBackground is redrawn
                // across the new height rather than only over the newly exposed area.
                Invalidate();
            }
            catch (Exception){}
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // Paints the background as a vertical gradient between the two global form colors
                // over the whole client area.
                var brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle,
                                                                      GlobalSettings.FormBeginColor,
                                                                      GlobalSettings.FormEndColor,
                                                                      System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(brush, ClientRectangle);
                brush.Dispose();
            }
            catch (Exception)
            {
                // If building or filling the gradient fails, falls back to the standard background
                // painting so the control is still drawn.
                base.OnPaintBackground(e);
            }
        }

        #endregion

        #region Public Delagate

        public event EventHandler<DisplayLoadErrorArgs> DisplayLoadError;

        #endregion

        #region Private Helper methods

        /// <summary>
        /// The node image indices used throughout are Resources_Images values cast to int, so they
        /// index into this shared image list.
        /// </summary>
        private void OnControlLoad(object sender, EventArgs e)
        {
            ///
            /// Set the links and images for the tree...
            this._siteServiceTreeView.ImageList = GlobalSettings.SmallImageList;
        }

        /// <summary>
        /// Every transition to visible outside the designer triggers a full reload, so hiding and
        /// showing the control again rebuilds the tree from the business object.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (!DesignMode && Visible)
            {
                LoadTreeView();
            }
        }

        /// <summary>
        /// Forwards the tree's AfterSelect to subscribers; this also fires when
        /// CompleteLoadTreeView or SelectNode set SelectedNode programmatically. Handler failures
        /// are routed to the error handler instead of propagating into the tree view.
        /// </summary>
        private void OnAfterNodeSelected(object sender, TreeViewEventArgs args)
        {
            try
            {
                if (SiteServiceChanged != null)
                    SiteServiceChanged(this, args);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to handle Node selection.");
            }
        }



        /// <summary>
        /// The refresh button performs the same full reload as becoming visible.
        /// </summary>
        private void OnRefreshClicked(object sender, EventArgs e)
        {
            LoadTreeView();
        }

        /// <summary>
        /// Parameterless delegate types used to cast lambdas and anonymous methods for Invoke and
        /// BeginInvoke.
        /// </summary>
        private delegate void Display();
        private delegate void Refresh();
        /// <summary>
        /// Swaps the tree for the refresh panel and turns on the application-wide wait cursor. When
        /// it is called off the UI thread it re-enters itself through a synchronous Invoke, so the
        /// swap has finished before the caller continues.
        /// </summary>
        private void DisplayRefreshPanel()
        {
            if (this.InvokeRequired)
            {
                Display display = () => DisplayRefreshPanel();
                this.Invoke(display);
                return;
            }

            this._refreshPanel.Visible = true;
            this._refreshPanel.BringToFront();
            this._serviceSitePanel.Visible = false;

            Application.UseWaitCursor = true;
            Application.AddMessageFilter(filter);
        }

        /// <summary>
        /// Convenience overload for the success path, which leaves the tree's nodes in place.
        /// </summary>
        private void HideRefreshPanel(){
            this.HideRefreshPanel(false);
        }

        /// <summary>
        /// Reverses DisplayRefreshPanel and is marshalled to the UI thread the same way. When error
        /// is true the tree is emptied, so a failed load or refresh leaves an empty tree rather
        /// than partial or stale nodes.
        /// </summary>
        private void HideRefreshPanel(bool error)
        {
            if (this.InvokeRequired)
            {
                Display display = () => this.HideRefreshPanel(error);
                this.Invoke(display);
                return;
            }

            this._serviceSitePanel.Visible = true;
            this._serviceSitePanel.BringToFront();
            this._refreshPanel.Visible = false;

            if (error)
                this._siteServiceTreeView.Nodes.Clear();

            Application.UseWaitCursor = false;
            Application.RemoveMessageFilter(filter);
        }

        /// <summary>
        /// Walks the tree depth-first. Each node tagged with a Server gets its icon and text color
        /// reset from a fresh Status() call: up and green when Running, down and red for any other
        /// status. Recursion stops at a Server node, so its Diagnostics and Log children, which are
        /// also tagged with the Server, are never visited.
        /// </summary>
        private void RefreshServerStatus(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is Server)
                {
                    Status status = (node.Tag as Server).Status();
                    node.ImageIndex = status == Status.Running ? (int)Resources_Images.up_16x16 : (int)Resources_Images.down_16x16;
                    node.SelectedImageIndex = status == Status.Running ? (int)Resources_Images.up_16x16 : (int)Resources_Images.down_16x16;
                    node.ForeColor = status == Status.Running ? Color.Green : Color.Red;
                }
                else
                {
                    RefreshServerStatus(node.Nodes);
                }
            }
        }


        // Here is where things get tricky as far as error handling goes.
        // We don't want to halt the entire screen, just disable this control.
        public void RefreshTreeViewStatus()
        {
            // With no nodes there is nothing to recolor, so no panel or worker is started.
            if (this._siteServiceTreeView.Nodes.Count == 0)
                return;

            this.DisplayRefreshPanel();

            // The worker thread only coordinates the work. The status queries themselves run
            // inside Invoke on the UI thread, and the worker blocks until they finish before
            // hiding the panel.
            ThreadPool.QueueUserWorkItem((s) =>
            {
                try
                {
                    Refresh process = delegate
                                            {
                                                this.RefreshServerStatus(this._siteServiceTreeView.Nodes);
                                            };
                    this.Invoke(process);
                    this.HideRefreshPanel();
                }
                catch (Exception e)
                {
                    // An exception thrown by the status queries inside Invoke is rethrown on this
                    // worker thread. Clearing the tree here means a failed refresh leaves it
                    // empty.
                    this.HideRefreshPanel(true);
                    if (this.DisplayLoadError != null)
                    { 
                        // The handler is copied to a local before use, so the queued call uses the
                        // subscriber list as it was at the null check. BeginInvoke raises it on
                        // the UI thread without making the worker wait.
                        EventHandler<DisplayLoadErrorArgs> handler = this.DisplayLoadError;
                        this.BeginInvoke((Display)(() => handler(this, new DisplayLoadErrorArgs(e.Message, e))));
                    }
                }
            });
        }

        // Here is where things get tricky as far as error handling goes.
        // We don't want to halt the entire screen, just disable this control.
        public void LoadTreeView()
        {
            // The tree is emptied first, and subscribers are then told with a null argument, so
            // none of them keeps a reference to a node that no longer exists.
            this._siteServiceTreeView.Nodes.Clear();

            /// We need to make sure that any handlers watching the selected node
            /// are aware that it is being cleared
            if (this.SiteServiceChanged != null)
                this.SiteServiceChanged(this, null);

            // The refresh panel appears at once. A failure in the worker is only reported later,
            // through DisplayLoadError.
            this.DisplayRefreshPanel();

            // Invoke and BeginInvoke from the worker need a window handle to marshal to. Creating
            // the handle here, before the work is queued, covers a control that has not been shown
            // yet.
            if (!this.IsHandleCreated)
                this.CreateHandle();

            // The discovery refresh runs on this pool thread so the UI stays responsive. Only the
            // tree building is sent back to the UI thread.
            ThreadPool.QueueUserWorkItem((s) =>
            {
                try
                {
                    /// We want to call the discovery cache here 
                    /// instead of at the service manager object level because we don't want
                    /// autoupgrade to reload the tree view.
                    if (!string.IsNullOrEmpty(GlobalSettings.AutoUpgradeRepository))
                        DiscoveryCache.Refresh(GlobalSettings.AutoUpgradeRepository);

                    // Tree nodes must be built on the UI thread, so the build is marshalled back
                    // with Invoke. The handle is created before this work is queued, so
                    // InvokeRequired holds here.
                    if (this.InvokeRequired)
                    {
                        Display display = delegate
                                                {
                                                    this.CompleteLoadTreeView();
                                                };
                        this.Invoke(display);
                    }
                }
                catch (Exception e)
                {
                    // This also catches exceptions rethrown out of CompleteLoadTreeView through
                    // Invoke, so every load failure ends with an empty tree and a DisplayLoadError
                    // notification.
                    this.HideRefreshPanel(true);
                    if (this.DisplayLoadError != null)
                    {
                        // The handlers are raised on the UI thread through the control.
                        EventHandler<DisplayLoadErrorArgs> handler = this.DisplayLoadError;
                        this.BeginInvoke((Display)(() => handler(this, new DisplayLoadErrorArgs(e.Message, e))));
                    }
                }
            });
        }

        /// <summary>
        /// Builds up to two root nodes, Services and Sites, in the same shape. Below each root is a
        /// friendly-name group, then a node per service or site, then a Servers node, then a node
        /// per server, and finally that server's Diagnostics and Log leaves. Each node's Name is a
        /// backslash path, such as Services\svcA\srv1001\Log, which Find and SelectNode use as a
        /// lookup key.
        /// </summary>
        private void CompleteLoadTreeView()
        {
            TreeNode tnServices = null;
            TreeNode tnLoggingSites = null;

            try
            {
                ///
                /// load service node....
                /// Get the list of services in bo one by one and populate them to the tree view
                /// while refreshing the tree view & control check the process status whether its 
                /// stopped/started
                /// 
                IEnumerable<Service> svcs = ServiceManagerBO.Instance.GetAllServices();

                // A null or empty result means the Services root is never created or added, and
                // the tree is left without it.
                if (svcs != null && svcs.Count() > 0)
                {
                    tnServices = new TreeNode("Services", (int)Resources_Images.folder1, (int)Resources_Images.folder1);
                    tnServices.Name = tnServices.Text;
                    tnServices.Expand();
                    // The root's Tag holds a snapshot array of every service, and the nodes below
                    // carry narrower Tags: Server[], Service or Server.
                    tnServices.Tag = svcs.ToArray();

                    foreach (Service svc in svcs)
                    {
                        TreeNode tnCommon = new TreeNode("Servers",
                                                         (int)Resources_Images.server_16x16, (int)Resources_Images.server_16x16);
                        tnCommon.Name = "Servers";        //- Servers Node
                        /// This is a bit of a hack to allow us to ask services where their servers lives in the tree...
                        tnCommon.Tag = svc.Servers.ToArray();
                        // The path name replaces the plain name set above. For service svcA it
                        // gives Services\svcA\Servers.
                        tnCommon.Name = tnServices.Name + @"\" + svc.Name + @"\" + tnCommon.Text;

                        #region Load Server node

                        foreach (Server serverprocess in svc.Servers)
                        {
                            GalraNo.ServiceManager.Contract.Service.Status processStatus = serverprocess.Status();

                            // Any status other than Running gets the down icon and red text, the
                            // same rule that RefreshServerStatus later reapplies.
                            int iconidx = processStatus == Status.Running ? (int)Resources_Images.up_16x16 : (int)Resources_Images.down_16x16;
                            Color forecolr = processStatus == Status.Running ? Color.Green : Color.Red;

                            TreeNode tnDiag = new TreeNode("Diagnostics",
                                                           (int)Resources_Images.gauge1, (int)Resources_Images.gauge1);   //- Diagnostic Node
                            tnDiag.Tag = serverprocess;
                            tnDiag.Name = tnServices.Name + @"\" + svc.Name + @"\" + serverprocess.Name + @"\" + tnDiag.Text;

                            TreeNode tnEvents = new TreeNode("Log",
                                                             (int)Resources_Images.events1, (int)Resources_Images.events1);
                            tnEvents.Tag = serverprocess;
                            tnEvents.Name = tnServices.Name + @"\" + svc.Name + @"\" + serverprocess.Name + @"\" + tnEvents.Text;

                            // The node text comes from the server's string conversion, so it is
                            // not necessarily the same as serverprocess.Name, which is used only
                            // in the path.
                            TreeNode tnPro = new TreeNode("" + serverprocess, iconidx, iconidx, new TreeNode[] { tnDiag, tnEvents });
                            tnPro.Name = serverprocess.Name;
                            tnPro.ForeColor = forecolr;
                            tnPro.Tag = serverprocess;
                            // This path becomes the key used for lookups. For service svcA with
                            // server srv1001, it is Services\svcA\srv1001.
                            tnPro.Name = tnServices.Name + @"\" + svc.Name + @"\" + serverprocess.Name;

                            tnCommon.Nodes.Add(tnPro);
                        }

                        #endregion

                        TreeNode tnSite1 = new TreeNode(svc.Name,
                                                        (int)Resources_Images.multipleServers1,
                                                        (int)Resources_Images.multipleServers1,
                                                        new TreeNode[] { tnCommon });
                        tnSite1.Tag = svc;
                        tnSite1.NodeFont = RegularNodeFont();
                        tnSite1.Expand();
                        tnSite1.Name = tnServices.Name + @"\" + svc.Name;


                        TreeNode tn = new TreeNode("Components",
                                                   (int)Resources_Images.cube_blue, (int)Resources_Images.cube_blue);
                        // The group node shows the friendly name rather than Components. Its path
                        // is the root name plus the friendly name, for example Services\Auditing.
                        tn.Text = svc.FriendlyName;
                        tn.Name = tnServices.Name + @"\" + svc.FriendlyName;
                        // A recursive Find by that path reuses an existing group, so services that
                        // share a friendly name end up side by side under one group node.
                        TreeNode[] tns = tnServices.Nodes.Find(tn.Name, true);

                        if (tns == null || tns.Length == 0)
                            tnServices.Nodes.Add(tn);
                        else
                            tn = tns[0];

                        tn.Nodes.Add(tnSite1);

                       // The group's Tag collects every service placed under it. For two services
                       // svcA and svcB with the same friendly name, the Tag goes from [svcA] to
                       // [svcA, svcB].
                       if (tn.Tag == null) 
                       { 
                           tn.Tag = new Service[] { (Service)tnSite1.Tag }; 
                       } else { 
                           ArrayList collection = new ArrayList((Service[])tn.Tag); 
                           collection.Add(tnSite1.Tag); tn.Tag = (Service[])collection.ToArray(typeof(Service)); 
                        }
                    }
                }

                ///
                /// load Site node...
                /// Get the list of logging sites in bo one by one and populate them to the tree view
                /// while refreshing the tree view & control check the process status whether its 
                /// stopped/started
                /// 
                IEnumerable<GalraNo.ServiceManager.BL.Console.Discovery.Site> span = ServiceManagerBO.Instance.GetAllSites();

                // The Sites branch mirrors the Services branch, with paths rooted at Sites. The
                // root is added only when at least one site is returned.
                if (span != null && span.Count() > 0)
                {
                    tnLoggingSites = new TreeNode("Sites",
                                     (int)Resources_Images.map1, (int)Resources_Images.map1);
                    tnLoggingSites.Name = tnLoggingSites.Text;
                    tnLoggingSites.Expand();
                    tnLoggingSites.Tag = span.ToArray();

                    foreach (GalraNo.ServiceManager.BL.Console.Discovery.Site site in span)
                    {
                        TreeNode tnCommon = new TreeNode("Servers",
                                                         (int)Resources_Images.server_16x16, (int)Resources_Images.server_16x16);
                        tnCommon.Text = "Servers";        //- Servers Node
                        /// This is a bit of a hack to allow us to ask services where their servers lives in the tree...
                        tnCommon.Tag = site.Servers.ToArray();
                        tnCommon.Name = tnLoggingSites.Name + @"\" + site.Name + @"\" + tnCommon.Text;

                        #region Load Server node

                        foreach (Server serverprocess in site.Servers)
                        {
                            GalraNo.ServiceManager.Contract.Service.Status processStatus = serverprocess.Status();

                            int iconidx = processStatus == Status.Running ? (int)Resources_Images.up_16x16 : (int)Resources_Images.down_16x16;
                            Color forecolr = processStatus == Status.Running ? Color.Green : Color.Red;

                            TreeNode tnDiag = new TreeNode("Diagnostics",
                                                           (int)Resources_Images.gauge1, (int)Resources_Images.gauge1);   //- Diagnostic Node
                            tnDiag.Tag = serverprocess;
                            tnDiag.Name = tnLoggingSites.Name + @"\" + site.Name + @"\" + serverprocess.Name + @"\" + tnDiag.Text;

                            TreeNode tnEvents = new TreeNode("Log",
                                                             (int)Resources_Images.events1, (int)Resources_Images.events1);
                            tnEvents.Tag = serverprocess;
                            tnEvents.Name = tnLoggingSites.Name + @"\" + site.Name + @"\" + serverprocess.Name + @"\" + tnEvents.Text;

                            TreeNode tnPro = new TreeNode("" + serverprocess, iconidx, iconidx, new TreeNode[] { tnDiag, tnEvents });
                            tnPro.ForeColor = forecolr;
                            tnPro.Tag = serverprocess;
                            tnPro.Name = tnLoggingSites.Name + @"\" + site.Name + @"\" + serverprocess.Name;

                            tnCommon.Nodes.Add(tnPro);
                        }

                        #endregion

                        TreeNode tnSite1 = new TreeNode(site.Name,
                                                        (int)Resources_Images.multipleServers1,
                                                        (int)Resources_Images.multipleServers1,
                                                        new TreeNode[] { tnCommon });
                        tnSite1.NodeFont = RegularNodeFont();
                        tnSite1.Tag = site;
                        tnSite1.Expand();
                        tnSite1.Name = tnLoggingSites.Name + @"\" + site.Name;


                        TreeNode tn = new TreeNode("Components",
                                                   (int)Resources_Images.cube_blue, (int)Resources_Images.cube_blue);
                        tn.Text = site.FriendlyName;
                        tn.Name = tnLoggingSites.Name + @"\" + site.FriendlyName;
                        // As with services, a site whose friendly-name group already exists is
                        // added under that existing group.
                        TreeNode[] tns = tnLoggingSites.Nodes.Find(tn.Name, true);

                        if (tns == null || tns.Length == 0)
                            tnLoggingSites.Nodes.Add(tn);
                        else
                            tn = tns[0];

                        tn.Nodes.Add(tnSite1);

                        // The group's Tag grows into an array of every Site placed under it, in
                        // the order the sites were returned.
                        if (tn.Tag == null)
                        {
                            tn.Tag = new Site[] { (Site)tnSite1.Tag };
                        }
                        else
                        {
                            ArrayList collection = new ArrayList((Site[])tn.Tag);
                            collection.Add(tnSite1.Tag);
                            tn.Tag = (Site[])collection.ToArray(typeof(Site));
                        }
                    }
                }

                // Roots are attached only after both branches have been fully built, so the tree
                // is never shown half-built by this method.
                if (tnServices != null)
                    _siteServiceTreeView.Nodes.Add(tnServices);
                if (tnLoggingSites != null)
                    _siteServiceTreeView.Nodes.Add(tnLoggingSites);

                // The panel is hidden before selection so that the tree is visible again when
                // SelectedNode fires AfterSelect.
                HideRefreshPanel();

                /// Lets make sure we have a node selected before we get out of here...
                this._siteServiceTreeView.SelectedNode = this._siteServiceTreeView.Nodes["Services"];
            }
            catch (Exception ex)
            {
                try
                {
                    // Failures while hiding the panel are swallowed so that the original exception
                    // is the one that reaches the caller.
                    HideRefreshPanel();
                }
                catch (Exception) { }

                // Rethrowing lets the exception pass through Invoke to LoadTreeView's worker,
                // which clears the tree and raises DisplayLoadError.
                throw ex;
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// The key is a node path as built in CompleteLoadTreeView, such as Sites\Main
        /// Site\Servers. The search covers every level, and the first match is selected, which
        /// raises SiteServiceChanged. When nothing matches, the selection is left unchanged. Any
        /// failure is wrapped in a new exception that keeps the original as its inner exception.
        /// </summary>
        public void SelectNode(string key)
        {
            try
            {
                var servers = _siteServiceTreeView.Nodes.Find(key, true);

                if (servers != null && servers.Count() > 0)
                {
                    _siteServiceTreeView.SelectedNode = servers[0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to select server node", ex);
            }
        }

        #endregion
    }
}
