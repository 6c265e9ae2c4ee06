/*
 * Keeps an in-memory list of servers, a credential list and a manifest cache for a modal dialog,
 * and saves the server list back through ServiceManagerBO when Done is clicked. When the form is
 * shown it loads stored servers and credentials, then fills the combo and the list view. The list
 * view selection switches the right-hand fields between add mode and update mode and fills the
 * Remote Manager panel. Add and Update both build a new Server from the text boxes and keep it
 * only if TestServer can reach it. Discovery merges found servers into the same list, and Upgrade
 * pushes a new Remote Manager build to the selected server and then polls it for its version.
 */
using System;
using System.Net;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using GalraNo.Core.Logging;
using GalraNo.iFX.AutoUpgrade;
using GalraNo.ServiceManager.BL.Console;
using GalraNo.ServiceManager.BL.Console.Configuration;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.Controls.WinForms.Drawing;
using A = GalraNo.ServiceManager.BL.Console.Proxy;
using B = GalraNo.ServiceManager.BL.Console.Discovery;
using NetworkCredential = GalraNo.ServiceManager.BL.Console.Configuration.NetworkCredential;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    /// <summary>
    /// Management form dedicated to security
    /// </summary>
    public partial class ServerManagementForm : Form
    {
        /// <summary>
        /// List of servers
        /// </summary>
        private readonly SortedList<string, Server> _servers = new SortedList<string, Server>();
        /// <summary>
        /// Remote Manager manifests keyed by server name, filled by SetServerManagement and cleared
        /// per server after an upgrade.
        /// </summary>
        private readonly SortedList<string, ComponentManifest> _manifests = new SortedList<string, ComponentManifest>();
        /// <summary>
        /// Credentials keyed by name; the combo box lists these names after a leading empty entry.
        /// </summary>
        private readonly SortedList<string, NetworkCredential> _credentials = new SortedList<string, NetworkCredential>();

        #region Constructor
        /// <summary>
        /// The server management form constructor
        /// </summary>
        public ServerManagementForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// On Form Load event
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Event Args</param>
        private void OnFormLoad(object sender, EventArgs e)
        {
            try
            {
                //Setup TreeViewControls
                _serverListView.SmallImageList = GlobalSettings.SmallImageList;
                // Checkboxes drive removal, which works on CheckedItems, while the selection
                // drives the detail fields.
                _serverListView.CheckBoxes = true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to load " + Text);
            }
        }

        /// <summary>
        /// On Form Shown
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnShown(object sender, EventArgs e)
        {
            try
            {
                if (!DesignMode)
                {
                    // Update repaints the form before the loading calls below block the UI thread.
                    Update();
                    // The order matters: credentials must be in the combo before
                    // PopulateServerList, because that method ends in ClearFields, which sets the
                    // combo's SelectedIndex to 0 and needs the leading empty entry to exist.
                    GetAllServers(false);
                    PopulateNetworkCredentials();
                    PopulateServerList();
                    // No item is selected right after population, so this normally leaves the form
                    // in add mode.
                    _addServerButton.Visible = _serverListView.SelectedItems.Count == 0;
                    _updateServerButton.Visible = _serverListView.SelectedItems.Count > 0;
                    _discoveryTimeoutTsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Index 0 is "5", so discovery starts with the smallest timeout entry.
                    _discoveryTimeoutTsCombo.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to load " + Text);
            }
        }

        /// <summary>
        /// Test the server established connection to remoting
        /// </summary>
        /// <param name="server">The server</param>
        /// <param name="errorMessage">the error message</param>
        /// <returns></returns>
        private bool TestServer(Server server, ref string errorMessage)
        {
            // Success is decided only by whether an exception was caught; the message is built
            // along the way and then reset to empty on success.
            Exception exception = null;

            Cursor.Current = Cursors.WaitCursor;
            errorMessage = "Server '" + server.Name + "' cannot be added. ";
            try
            {
                
                //Create Credential
                A.Credentials credential = null;
                // An empty CredentialName, including the combo's blank entry, means the test runs
                // with a null credential.
                if(!String.IsNullOrEmpty(server.CredentialName))
                {
                    // The credential is looked up by name in the auto-upgrade repository, not in
                    // the form's _credentials list.
                    var networkCredential = NetworkCredentialHelpers.Find(GlobalSettings.AutoUpgradeRepository, server.CredentialName);
                    credential = new A.Credentials(networkCredential.Username
                        , networkCredential.Password
                        , networkCredential.Domain);
                }

                //Test server with credential
                B.Server.Test(server.Address, credential);

            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                exception = ex;
                // Each known WCF failure gets a specific suffix after the "cannot be added"
                // prefix; any other exception appends its own message.
                errorMessage = errorMessage + "The server is not a GalraNo server. The Remote Manager is not running.";
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException ex)
            {
                exception = ex;
                errorMessage = errorMessage + "The credentials supplied were not recognized by the server.";
            }
            catch (Exception ex)
            {
                exception = ex;
                errorMessage = errorMessage + ex.Message;
            }
            finally
            {
                // Logging happens here, so every failure path is logged once before the caller
                // shows the message.
                if (exception == null)
                    errorMessage = String.Empty;
                else
                    Logger.Error(exception.Message);
            }
            Cursor.Current = Cursors.Default;
            return (exception == null);
        }

        /// <summary>
        /// On Add Server Button Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnAddServerClick(object sender, EventArgs e)
        {
            try
            {
                /********************************************************
                 * Check for server name input
                 *******************************************************/
                if(_serverNameTextBox.Text == String.Empty)
                {
                    MessageBox.Show(this, "Please enter a server name before adding.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    _serverNameTextBox.Focus();
                    return;
                }

                IPAddress ip;
                // Only a literal IP address is accepted; a host name fails TryParse and stops the
                // add.
                if (_serverIpAddressTextBox.Text == String.Empty
                    || !IPAddress.TryParse(_serverIpAddressTextBox.Text, out ip))
                {
                    MessageBox.Show(this, "Please enter a valid server address before adding.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    _serverIpAddressTextBox.Focus();
                    return;
                }

                Utilities.ShowWaitMessage("Adding. Please Wait...", true);
                // SelectedItem is the blank string when no credential is chosen, which TestServer
                // treats as no credential.
                var newServer = new Server(_serverNameTextBox.Text, IPAddress.Parse(_serverIpAddressTextBox.Text), (String)_loginCredentialComboBox.SelectedItem);
                String errorMessage = null;
                // The server is kept only if the connection test passes; on failure the wait
                // message is closed before the message box so the box is not hidden behind it.
                if (!TestServer(newServer, ref errorMessage))
                {
                    Utilities.CloseWaitMessage();
                    MessageBox.Show(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    _serverIpAddressTextBox.Focus();
                    return;
                }
                // The list is keyed by name, so adding a name that already exists throws from
                // SortedList.Add and is reported by the catch below.
                _servers.Add(newServer.Name, newServer);
                Utilities.CloseWaitMessage();
                // Rebuilding the list ends in OnCreateNewServerClicked, which clears the fields
                // and returns the form to add mode.
                PopulateServerList();
            }
            catch (Exception ex)
            {
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(ex, "Failed to add a new server.");
            }
        }

        /// <summary>
        /// On Create New Server Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnCreateNewServerClicked(object sender, EventArgs e)
        {
            try
            {
                // Switches the group box to add mode: Add and Update sit at the same location, so
                // only one is visible at a time.
                _addServerButton.Visible = true;
                _updateServerButton.Visible = false;
                _serverListView.SelectedItems.Clear();
                ClearFields();
                _serverNameTextBox.ReadOnly = false;
                _serverIpAddressTextBox.ReadOnly = false;
                _serverNameTextBox.BackColor = SystemColors.Window;
                _serverIpAddressTextBox.BackColor = SystemColors.Window;
                // With no selection there is no server to describe, so the Remote Manager panel is
                // disabled and reset.
                ClearServerManagement();
                _serverNameTextBox.Focus();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to create a new server.");
            }
        }

        /// <summary>
        /// On Remove Server Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnRemoveServerClicked(object sender, EventArgs e)
        {
            List<String> _failedList = new List<string>();
            List<String> _activeList = new List<string>();
            try
            {
                // Removal works on checked items, not on the selection.
                if (_serverListView.CheckedItems.Count == 0)
                    return;

                //Confirm delete with user.
                if (MessageBox.Show(this, "By removing the servers from Server Management, GalraNo sites and services can no longer"
                    + " be remotely managed. Are you sure?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == DialogResult.Yes)
                {
                    //Remove selected items
                    var checkedItems = _serverListView.CheckedItems;
                    foreach (ListViewItem listViewItem in checkedItems)
                    {
                        try
                        {
                            // A server still referenced by a discovered site or service is
                            // unchecked and kept, and reported together with the others
                            // afterwards.
                            if (IsServerActive(listViewItem.Text))
                            {
                                _activeList.Add(listViewItem.Text);
                                listViewItem.Checked = false;
                            }
                            else
                            {
                                // The entry is removed by the Server's own Name in the item's Tag,
                                // which PopulateServerList sets equal to the item text.
                                _servers.Remove(((Server)listViewItem.Tag).Name);
                                listViewItem.Remove();
                                Logger.Info("Removed server " + listViewItem.Text);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one item does not stop the loop; the item is unchecked
                            // and listed in the summary message below.
                            _failedList.Add(listViewItem.Text);
                            listViewItem.Checked = false;
                            Logger.Error(ex.Message);
                        }
                    }
                    if (_activeList.Count > 0)
                    {
                        MessageBox.Show(this, "Servers '" + string.Join(",", _activeList) +
                                              "' cannot be removed. It has GalraNo sites and/or services being remotely managed.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    if (_failedList.Count > 0)
                    {
                        MessageBox.Show(this, "Servers '" + string.Join(",", _failedList) + "' could not removed." +
                                              "Please check the logs for error details.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    // After removal, an empty list puts the form back into add mode; otherwise
                    // selecting the first item raises OnSelectedItemChanged and shows that
                    // server's details.
                    if (_serverListView.Items.Count == 0)
                    {
                        OnCreateNewServerClicked(this, null);
                    }
                    else
                    {
                        _serverListView.Items[0].Selected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, ex.Message);
            }
        }

        /// <summary>
        /// On Discover Servers Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnDiscoverServersClicked(object sender, EventArgs e)
        {
            try
            {
                Utilities.ShowWaitMessage("Discovering. Please Wait...", true);
                // The combo text is multiplied by 1000, so the entry "15" passes 15000 to
                // Discover.
                IEnumerable<B.Server> discoveredServers = B.DiscoveryCache.Discover((Convert.ToInt32(_discoveryTimeoutTsCombo.Text) * 1000));
                Utilities.CloseWaitMessage();
                bool updateAll = false;

                //--------------------------------------------------------------
                // Check if discovered server IP address differ from that saved
                //-------------------------------------------------------------- 
                if (discoveredServers.GroupJoin(_servers.Values,
                                ds => ds.Name,
                                cs => cs.Name,
                                (ds, existing) => new { ds, existing })
                                .SelectMany(a => a.existing, (a, s) => new { a, s })
                                .Where(a => a.s.Name == a.a.ds.Name
                                    && !a.s.Address.Equals(a.a.ds.Address))
                                .Select(a => a.s)
                            .Any())
                {
                    if (MessageBox.Show(this, "The IP address of one or more discovered servers" +
                                             " differs from those defined in the list. Would you like to update them?",
                            Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // One answer applies to every mismatched server; if the user declines,
                        // listed entries keep their addresses.
                        updateAll = true;
                    }
                }

                foreach (B.Server discoverServer in discoveredServers)
                {
                    // Newly found names are always added, with no credential; names already listed
                    // are replaced only when the user agreed above, keeping their credential name.
                    if (!_servers.Keys.Contains(discoverServer.Name))
                    {
                        Server server = new Server(discoverServer.Name, discoverServer.Address, String.Empty);
                        _servers.Add(server.Name, server);
                    }
                    else if (updateAll)
                    {
                        _servers[discoverServer.Name] = new Server(discoverServer.Name, discoverServer.Address, _servers[discoverServer.Name].CredentialName);
                    }
                }
                // GetAllServers only adds stored servers whose names are not already in the list,
                // so the discovered and updated entries above are not overwritten.
                GetAllServers(true);
                PopulateServerList();
            }
            catch (Exception ex)
            {
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(ex, "Fail to discover servers.");
            }
        }

        /// <summary>
        /// On Update Server Button Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnUpdateServerButtonClicked(object sender, EventArgs e)
        {
            try {
                // Update applies only when a list item is selected; the name box is read-only
                // then, so the name normally matches the selected entry.
                if (_serverListView.SelectedItems.Count == 0)
                    return;

                IPAddress ip;
                if (_serverIpAddressTextBox.Text == String.Empty
                    || !IPAddress.TryParse(_serverIpAddressTextBox.Text, out ip))
                {
                    MessageBox.Show(this, "Please enter a valid server address before updating.", Text, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    _serverIpAddressTextBox.Focus();
                    return;
                }

                Utilities.ShowWaitMessage("Updating. Please Wait...", true);
                // The replacement Server is built from the current fields and must pass the same
                // connection test as Add.
                var newServer = new Server(_serverNameTextBox.Text, IPAddress.Parse(_serverIpAddressTextBox.Text), (String)_loginCredentialComboBox.SelectedItem);
                String errorMessage = null;
                if (!TestServer(newServer, ref errorMessage))
                {
                    Utilities.CloseWaitMessage();
                    MessageBox.Show(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    _serverIpAddressTextBox.Focus();
                    return;
                }
                // The entry is replaced under the selected item's text, so it keeps the same key
                // in the sorted list.
                _servers[_serverListView.SelectedItems[0].Text] = newServer;
                Utilities.CloseWaitMessage();
                PopulateServerList();
            }
            catch (Exception ex)
            {
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(ex, "Failed to update server changes.");
            }
        }

        /// <summary>
        /// On Item Changed
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">The event args</param>
        private void OnSelectedItemChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {

                // ItemSelectionChanged also fires on deselection; with nothing selected the fields
                // are left as they are.
                if (_serverListView.SelectedItems.Count == 0)
                {
                    return;
                }

                //Display Server detail
                _serverNameTextBox.ReadOnly = true;
                _serverNameTextBox.BackColor = SystemColors.Window;
                _addServerButton.Visible = false;
                _updateServerButton.Visible = true;
                // Resetting to the blank entry first means that if the server's credential name is
                // not in the combo, the blank entry stays selected.
                _loginCredentialComboBox.SelectedIndex = 0;
                _serverNameTextBox.Text = ((Server)e.Item.Tag).Name;
                _serverIpAddressTextBox.Text = ((Server)e.Item.Tag).Address.ToString();
                _loginCredentialComboBox.Text = ((Server)e.Item.Tag).CredentialName;
                if (_serverListView.SelectedItems.Count > 1)
                {
                    // With more than one selection the text boxes show a placeholder instead of
                    // one server's values.
                    _serverNameTextBox.Text = "(mutiple selected)";
                    _serverIpAddressTextBox.Text = "(mutiple selected)";
                }

                //Display security detail
                SetServerManagement();


            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to handle server selection event.");
            }
        }

        /// <summary>
        /// On Login Credential Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnNetworkCredentialClicked(object sender, EventArgs e)
        {
            try
            {
                // The dialog is given the current credentials and, on OK, its whole list replaces
                // _credentials.
                NetworkCredentialsForm form1 = new NetworkCredentialsForm(_credentials.Values.ToArray());
                if (form1.ShowDialog(this) == DialogResult.OK)
                {
                    _credentials.Clear();
                    foreach (NetworkCredential userProfile in form1.Credentials)
                    {
                        _credentials.Add(userProfile.Name, userProfile);
                    }
                    // PopulateNetworkCredentials first calls GetAllNetworkCredentials, so the
                    // combo lists the dialog's credentials plus any stored ones whose names are
                    // not among them.
                    PopulateNetworkCredentials();
                }
                form1.Dispose();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to show user profile dialog.");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clear all the input fields.
        /// </summary>
        private void ClearFields()
        {
            _serverNameTextBox.Clear();
            _serverIpAddressTextBox.Clear();
            // Index 0 is the blank entry that PopulateNetworkCredentials always inserts first.
            _loginCredentialComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Determines if the specified remote server is being used for remote management of GalraNo sites and/or
        /// services.
        /// </summary>
        /// <param name="name">The name of the server to check.</param>
        /// <returns>Return true if remote management sites/services are being managed.
        /// Otherwise false.</returns>
        private bool IsServerActive(String name)
        {
            // Combines discovered services and sites, flattens the servers each one uses, and
            // reports whether any has this name.
            return B.DiscoveryCache.Services.Cast<B.ServiceBase>()
                .Union(B.DiscoveryCache.Sites.Cast<B.ServiceBase>())
                .SelectMany(s => s.Servers)
                .Any(s => s.Name == name);
        }

        /// <summary>
        /// Populate the server treeview list
        /// </summary>
        private void PopulateServerList()
        {
            try
            {
                // The view is rebuilt from _servers each time, so it follows the SortedList's name
                // order.
                _serverListView.Items.Clear();

                foreach (Server server in _servers.Values)
                {
                    // The image index depends on two flags: one index for unvalidated servers, and
                    // two others for validated servers depending on whether IsServerActive finds
                    // them in use.
                    var listViewItem = new ListViewItem(new[] { server.Name }, server.Validated ? (IsServerActive(server.Name) ? 7 : 5) : 4);
                    listViewItem.Tag = server;
                    _serverListView.Items.Add(listViewItem);
                }
                // Every rebuild ends in add mode with no selection.
                OnCreateNewServerClicked(this, null);
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to populate server list", ex);
            }
        }

        /// <summary>
        /// Populate the user profiles combo box
        /// </summary>
        private void PopulateNetworkCredentials()
        {
            try
            {
                GetAllNetworkCredentials();
                _loginCredentialComboBox.Items.Clear();
                // This blank first entry lets a server have no credential and is the target of
                // every SelectedIndex = 0 in the form.
                _loginCredentialComboBox.Items.Add(string.Empty);
                foreach (NetworkCredential credential in _credentials.Values)
                {
                    _loginCredentialComboBox.Items.Add(credential.Name);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to populate user profiles.", ex);
            }
        }

        /// <summary>
        /// Retrieve all servers.
        /// </summary>
        private void GetAllServers(bool quickCheck)
        {
            try
            {
                // Validation runs before the list is read; quickCheck is false on first show and
                // true after discovery.
                ServiceManagerBO.Instance.ValidateAllAvailableServers(quickCheck);
                var allServers = ServiceManagerBO.Instance.GetAllAvailableServers();
                if (allServers == null)
                    return;

                foreach (Server server in allServers)
                {
                    // Servers already in the form's list are left as they are, so unsaved edits
                    // here take precedence over stored data.
                    if (!_servers.Keys.Contains(server.Name))
                    {
                        // The stored Validated flag is copied, and it later decides the list image
                        // and whether the Remote Manager panel is filled.
                        Server newServer = new Server(server.Name, server.Address, server.CredentialName, server.Validated);
                        _servers.Add(newServer.Name, newServer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to get all servers", ex);
            }
        }

        /// <summary>
        /// Retrieve all user profile information.
        /// </summary>
        private void GetAllNetworkCredentials()
        {
            try
            {
                var allCredentials = ServiceManagerBO.Instance.GetAllNetworkCredentials();
                if (allCredentials == null)
                    return;

                foreach (var credential in allCredentials)
                {
                    // Only names not yet present are added, so credentials already held by the
                    // form are not replaced by stored ones.
                    if (!_credentials.Keys.Contains(credential.Name))
                    {
                        _credentials.Add(credential.Name, credential);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get all Network Credentials.", ex);
            }
        }

        /// <summary>
        /// On Done Clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event args</param>
        private void OnDoneClicked(object sender, EventArgs e)
        {
            try {
                // The whole list is saved at once; the button's DialogResult is OK, so the dialog
                // closes after this handler even if saving fails.
                ServiceManagerBO.Instance.SaveServers(_servers.Values.ToArray());
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Failed to save server configurations.");
            }
        }
        #endregion

        #region Security Management

        /// <summary>
        /// Clears details in the server security information group box.
        /// </summary>
        private void ClearServerManagement()
        {
            // Used both when entering add mode and when the selected server is not validated.
            _serverManagementGroupBox.Enabled = false;
            _versionLabel.Text = "Version:";
            _upgradeServerButton.Enabled = false;
        }

        /// <summary>
        /// Displays the remote manager version and allows the user to upgrade the Remote Manager Service.
        /// </summary>
        private void SetServerManagement()
        {
            try
            {
                _serverManagementGroupBox.Enabled = true;
                _upgradeServerButton.Enabled = false;
                A.Credentials credential = null;
                // Reads the first selected item; OnSelectedItemChanged calls this only after
                // checking that a selection exists.
                Server server = (Server)_serverListView.SelectedItems[0].Tag;

                // Unvalidated servers are not contacted; the panel is cleared and disabled
                // instead.
                if (!server.Validated)
                {
                    ClearServerManagement();
                    return;
                }


                if (!String.IsNullOrEmpty(server.CredentialName))
                {
                    var networkCredential = NetworkCredentialHelpers.Find(GlobalSettings.AutoUpgradeRepository, server.CredentialName);
                    credential = new A.Credentials(networkCredential.Username
                        , networkCredential.Password
                        , networkCredential.Domain);
                }

                ComponentManifest minfo = null;
                // Manifests are cached per server name for the life of the form, so reselecting a
                // server does not contact it again. An upgrade drops the server's entry so the
                // next selection fetches the manifest again.
                if (_manifests.Keys.Any(s => s == server.Name))
                {
                    minfo = _manifests[server.Name];
                }
                else
                {
                    Utilities.ShowWaitMessage("Retrieving. Please Wait...", true);
                    // The wait message is closed only after the fetch and caching succeed; a
                    // failure goes to the catch below, which closes it.
                    minfo = B.Server.GetManifest(server.Address, credential);
                    _manifests.Add(server.Name, minfo);
                    Utilities.CloseWaitMessage();

                }

                // The version text comes from the cached or freshly fetched manifest's
                // ReleaseVersion.
                _versionLabel.Text = "Version: " + minfo.ReleaseVersion;
                _serverManagementGroupBox.Enabled = true;

                var upgradeService = new AutoUpgrade(FileTransport.WCF);
                // Lists the Remote Manager builds in the repository; only the first returned entry
                // is compared with the server's manifest.
                var available = upgradeService.GetAvailableVersions(GlobalSettings.AutoUpgradeRepository,
                                           "GalraNo.ServiceManager.Service.RemoteHost", false);
                if (available.Length > 0)
                {

                    upgradeService.Manifest = available[0].Manifest;

                    // The Upgrade button stays disabled unless this comparison reports an upgrade
                    // for the server's current manifest.
                    if (upgradeService.IsUpgradeAvailable(false, false, minfo))
                    {
                        _upgradeServerButton.Enabled = true;
                    }
                }
            }
            catch (Exception)
            {
                Utilities.CloseWaitMessage();
                // The exception is rethrown to OnSelectedItemChanged, whose handler reports it.
                throw;
            }
        }

        /// <summary>
        /// On Server Upgrade required
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">The event arguments</param>
        private void _upgradeServerButton_Click(object sender, EventArgs e)
        {
            try
            {
                Utilities.ShowWaitMessage("Updating Remote Manager. Please Wait...", true);
                //Create Credential
                A.Credentials credential = null;
                // The server is taken from the first selected item, which SetServerManagement
                // displayed when it enabled this button.
                Server server = (Server)_serverListView.SelectedItems[0].Tag;
                if (!String.IsNullOrEmpty(server.CredentialName))
                {
                    var networkCredential = NetworkCredentialHelpers.Find(GlobalSettings.AutoUpgradeRepository, server.CredentialName);
                    credential = new A.Credentials(networkCredential.Username
                        , networkCredential.Password
                        , networkCredential.Domain);
                }

                // A fresh manifest is fetched here instead of using the cache, so the check uses
                // the server's current state.
                var minfo = B.Server.GetManifest(server.Address, credential);
                var upgradeService = new AutoUpgrade(FileTransport.WCF);
                var available = upgradeService.GetAvailableVersions(GlobalSettings.AutoUpgradeRepository,
                                                       "GalraNo.ServiceManager.Service.RemoteHost", false);
                if (available.Length > 0)
                {
                    upgradeService.Manifest = available[0].Manifest;

                    if (upgradeService.IsUpgradeAvailable(false, false, minfo))
                    {
                        // The upgrade sends the first available build's source path to the server,
                        // and the cached manifest is dropped so the next selection reads the new
                        // version.
                        B.Server.RemoteManagerUpgrade(server.Address, credential, available[0].Manifest.SourcePath);
                        _manifests.Remove(server.Name);
                    }
                }

                // The polling below runs whether or not an upgrade was sent, and waits until the
                // Remote Manager answers again.
                bool upgradeComplete = false;
                int retryCount = 0;
                minfo = null;
                while (!upgradeComplete)
                {
                    try
                    {
                        // Each attempt sleeps 5000 ms first and adds 5 to the counter, so attempts
                        // happen at 5, 10, 15, 20, 25 and 30; after the sixth failure the counter
                        // is 30 and the loop stops.
                        System.Threading.Thread.Sleep(5000);
                        retryCount += 5;//Do not exceed 30 second timeout
                        minfo = B.Server.GetManifest(server.Address, credential);
                        upgradeComplete = true;
                    }
                    catch
                    {
                        if (retryCount >= 30)
                            break; //Exceeded timeout and try to fetch version
                    }

                }

                // A null manifest means every polling attempt failed, and that is shown in the
                // version label.
                if (minfo != null)
                {
                    _versionLabel.Text = "Version: " + minfo.ReleaseVersion;
                }
                else
                {
                    _versionLabel.Text = "Remote Manager upgrade failed!";
                }
            }
            catch (Exception ex)
            {
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(ex, "Failed to upgrade Remote Manager.");
            }
            finally
            {
                // The wait message and cursor are reset on every path, including after the catch
                // above has already closed the wait message.
                Utilities.CloseWaitMessage();
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Security Management
    }
}
