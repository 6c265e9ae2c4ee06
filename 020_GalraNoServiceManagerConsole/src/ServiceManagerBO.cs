/*
 * Keeps one process-wide instance of the console's business object, which loads the enabled
 * plugins when it is built. It fronts the console's operations: services and sites from the
 * discovery cache, installable plugin components, and combo boxes filled from SQL Server
 * discovery. It also loads and saves servers and network credentials under the folder in
 * GlobalSettings.AutoUpgradeRepository, and shows the modal dialogs for repository, server and
 * plugin management. Both CreateInstance overloads dispose the previous instance first, so
 * Instance refers to the newest object, or is null after DisposeInstance.
 */
using GalraNo.Core.Logging;
using Server = GalraNo.ServiceManager.BL.Console.Configuration.Server;
using GalraNo.ServiceManager.BL.Console.Configuration;
using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console.Dialogs;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.Plugin.Framework.SQLDiscovery;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Console
{
     public class ServiceManagerBO
    {
        /// <summary>
        /// This form receives hydrate load errors in RefreshLocalRepository; it is null when the
        /// parameterless constructor was used.
        /// </summary>
        private ServiceManagerForm _managerForm = null;

        /// <summary>
        /// Plugins are keyed by their Name, so Values come back in sorted name order, and two
        /// plugins with the same name cannot both be stored.
        /// </summary>
        private SortedList<string, PluginBase> _plugins = new SortedList<string, PluginBase>();

        /// <summary>
        /// CreateInstance replaces this field and DisposeInstance clears it; Instance exposes it.
        /// </summary>
        private static ServiceManagerBO _serviceManagerBO = null;

        /// <summary>
        /// The old instance is disposed and the field cleared before construction. If the
        /// constructor throws while loading plugins, Instance stays null instead of keeping the
        /// previous object.
        /// </summary>
        public static ServiceManagerBO CreateInstance(ServiceManagerForm managerForm)
        {
            ServiceManagerBO.DisposeInstance();
            ServiceManagerBO._serviceManagerBO = new ServiceManagerBO(managerForm);
            return ServiceManagerBO._serviceManagerBO;
        }

        public static ServiceManagerBO CreateInstance()
        {
            ServiceManagerBO.DisposeInstance();
            ServiceManagerBO._serviceManagerBO = new ServiceManagerBO();
            return ServiceManagerBO._serviceManagerBO;
        }

        /// <summary>
        /// This can be called when no instance exists; in that case it only leaves the field null.
        /// </summary>
        public static void DisposeInstance()
        {
            if (_serviceManagerBO != null)
            {
                _serviceManagerBO.Dispose();
            }
            ServiceManagerBO._serviceManagerBO = null;
        }
        public static ServiceManagerBO Instance { get { return _serviceManagerBO; } }

        public List<KeyValuePair<string, string>> SelectedVersions { get; set; }
        
        /// <summary>
        /// Plugins are loaded before the form is stored. A plugin loading failure therefore
        /// prevents the object from being created at all.
        /// </summary>
        protected ServiceManagerBO(ServiceManagerForm managerForm)
        {
            this.LoadAllPlugins();            
            this._managerForm = managerForm;
        }

        /// <summary>
        /// Without a form, RefreshLocalRepository does not subscribe to load errors.
        /// </summary>
        protected ServiceManagerBO()
        {
            this.LoadAllPlugins();            
            this._managerForm = null;
        }

        /// <summary>
        /// Only the plugin list is emptied; the plugin objects themselves are not disposed here.
        /// </summary>
        protected void Dispose()
        {
            try
            {
                this._plugins.Clear();
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// The cache's sequence is returned as it is, so the wrapper only covers reading the
        /// property, not a later enumeration.
        /// </summary>
        public IEnumerable<Service> GetAllServices()
        {
            try
            {
                return DiscoveryCache.Services;
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to get all available services.", ex);
            }
        }

        public IEnumerable<Site> GetAllSites()
        {
            try
            {
                return DiscoveryCache.Sites;
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to get all available sites.", ex);
            }
        }

        /// <summary>
        /// The LINQ query is deferred. The try covers only building it, so Description errors
        /// surface unwrapped during enumeration, and the results reflect _plugins at that time,
        /// including any later LoadAllPlugins.
        /// </summary>
        public IEnumerable<ComponentData> GetAllInstallableComponents()
        {
            try
            {
                return
                    from p in this._plugins.Values
                    select
                    new ComponentData(p.Description, p);
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to get all components that can be installed.", ex);
            }

        }
        /// <summary>
        /// The list is cleared first, so a failure partway through leaves only the plugins added so
        /// far. A duplicate plugin Name makes Add throw, and that exception is wrapped as a load
        /// failure.
        /// </summary>
        public void LoadAllPlugins()
        {
            try
            {
                this._plugins.Clear();

                PluginBase[] plugins = PluginDiscovery.Discover();
                foreach (PluginBase pluginBase in plugins)
                {
                    if (IsPluginEnabled(pluginBase.GetType()))
                    {
                        this._plugins.Add(pluginBase.Name, pluginBase);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Fail to load all plugins.", ex);
            }
        }

        /// <summary>
        /// The argument is matched against plugin Name keys. The indexer throws
        /// KeyNotFoundException when no plugin has that name.
        /// </summary>
        public PluginBase GetPlugin(string type)
        {
            return this._plugins[type];
        }

        /// <summary>
        /// Names are compared case-insensitively by lowering both sides, so "Agent" matches
        /// "AGENT". The first match in plugin-name order wins, and null is returned when there is
        /// none. componentName must not be null.
        /// </summary>
        public IPluginComponent GetPluginComponent(string componentName)
        {
            foreach (var iPlugin in this._plugins.Values)
            {
                foreach (IPluginComponent iPluginComponent in iPlugin.PluginComponents)
                {
                    if (iPluginComponent.ComponentName.ToLower() == componentName.ToLower())
                    {
                        return iPluginComponent;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Discovered names are appended to whatever the combo box already holds, without clearing
        /// it; the count of discovered servers is returned.
        /// </summary>
        public Int64 GetAvailableDatabaseServers(ComboBox comboBox)
        {
            var lstOfServerNames = SQLServerDiscovery.DatabaseServers();

            comboBox.Items.AddRange(lstOfServerNames.ToArray());

            return lstOfServerNames.Count();
        }

        /// <summary>
        /// The given credentials are passed to discovery. Results are appended to the combo box as
        /// in GetAvailableDatabaseServers.
        /// </summary>
        public Int64 GetAvailableDatabases(String serverName, String userName, String password, ComboBox comboBox)
        {
            var lstOfDatabaseNames = SQLServerDiscovery.Databases(serverName, userName, password);

            comboBox.Items.AddRange(lstOfDatabaseNames.ToArray());

            return lstOfDatabaseNames.Count();
        }

        public IEnumerable<Server> GetAllAvailableServers()
        {
            try
            {
                return ServerManagementHelpers.Load(GlobalSettings.AutoUpgradeRepository);
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to get a collection of all available servers.", ex);
            }
        }

        /// <summary>
        /// Defaults to the quick check.
        /// </summary>
        public bool ValidateAllAvailableServers()
        {
            return ValidateAllAvailableServers(true);
        }

        /// <summary>
        /// The wait message is closed on both the success path and the failure path before the
        /// method returns or rethrows. The result is whatever DiscoveryCache.ValidateServers
        /// reports for the repository folder.
        /// </summary>
        public bool ValidateAllAvailableServers(bool quickCheck)
        {
            Boolean hasInvalidServers = false;

            try
            {
                Utilities.ShowWaitMessage("Validating Servers. Please Wait...", true);
                hasInvalidServers = DiscoveryCache.ValidateServers(GlobalSettings.AutoUpgradeRepository, quickCheck);
                Utilities.CloseWaitMessage();
            }
            catch (Exception ex)
            {
                Utilities.CloseWaitMessage();
                throw ex;
            }

            return hasInvalidServers;
        }

        /// <summary>
        /// Unlike the save method, load failures here propagate unwrapped.
        /// </summary>
        public IEnumerable<NetworkCredential> GetAllNetworkCredentials()
        {
            return NetworkCredentialHelpers.Load(GlobalSettings.AutoUpgradeRepository);
        }

        public void SaveNetworkCredentials(IEnumerable<NetworkCredential> credentials)
        {
            try
            {
                NetworkCredentialHelpers.Save(GlobalSettings.AutoUpgradeRepository, credentials);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save Network Credentials", ex);
            }
        }

        public void SaveServers(Server[] servers)
        {
            try
            {
                ServerManagementHelpers.Save(GlobalSettings.AutoUpgradeRepository, servers);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save server configuration",ex);
            }
        }

        public object[] SearchServerLog(object log, string searchText, SearchCriteria[] sca)
        {
            try
            {
                String qs = String.Format("Search = {0} \n", searchText);

                if (sca != null)
                {
                    foreach (var s in sca)
                    {
                        qs = qs + String.Format("{0} = {1} \n", s.Name, s.SelectedValue);
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Fail to search log.", ex);
            }
        }

        /// <summary>
        /// This opens the executable's own configuration file, not a per-user file. The key is
        /// added when missing because the indexer returns null for an absent key; the key match is
        /// case-sensitive. RefreshSection drops the cached appSettings so that later reads see the
        /// new value.
        /// </summary>
        public void SetRepositoryLocation(string location)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            if (!config.AppSettings.Settings.AllKeys.Any(k => k.Equals("ProgramsRepository")))
            {
                config.AppSettings.Settings.Add("ProgramsRepository", String.Empty);
            }

            config.AppSettings.Settings["ProgramsRepository"].Value = location;

            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }        

        /// <summary>
        /// The dialog starts at the current repository only if that folder exists. The new path is
        /// saved only on OK, and the result is returned so callers can react to Cancel.
        /// </summary>
        public System.Windows.Forms.DialogResult SelectRepositoryLocation(Form owner)
        {
            FolderSelectionForm dlg = new FolderSelectionForm();

            if (Directory.Exists(GlobalSettings.AutoUpgradeRepository))
            {
                dlg.SelectedPath = GlobalSettings.AutoUpgradeRepository;
            }
            
            System.Windows.Forms.DialogResult result = dlg.ShowDialog(owner);            

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.SetRepositoryLocation(dlg.SelectedPath);
            }
            dlg.Dispose();

            return result;
        }

        /// <summary>
        /// This runs in two steps: the version selection dialog, then the hydrate dialog. It
        /// returns true only when both end with OK. When the auto-upgrade URL is empty, an error
        /// box titled with the owner's text is shown and no dialog opens.
        /// </summary>
        public bool RefreshLocalRepository(Form owner)
        {
            if (String.IsNullOrEmpty(GlobalSettings.AutoUpgradeUri))
            {
                MessageBox.Show("The local auto upgrade repository cannot be refreshed. The GalraNo Auto Upgrade URL has not been specified in the Server Manager configuration.", owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            SelectRepositoryVersions hydrateLocalRepositoryDialog = new SelectRepositoryVersions();
            bool returnResult = hydrateLocalRepositoryDialog.ShowDialog(owner) == DialogResult.OK;
            hydrateLocalRepositoryDialog.Dispose();
           
            if (returnResult)
            {
                using (var hyrdateDialog = new HydrateLocalRepositoryForm())
                {
                    if (_managerForm != null)
                        hyrdateDialog.DisplayLoadError += new EventHandler<Controls.DisplayLoadErrorArgs>(_managerForm.OnDisplayLoadError);
                    if(hyrdateDialog.ShowDialog(owner) != DialogResult.OK)
                        return false;
                    else
                        return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// This is raised with the owner form as the sender and null event args.
        /// </summary>
        public event EventHandler RefreshTreeView;

        /// <summary>
        /// The tree refresh runs on OK, and also on Cancel when any stored server is unvalidated.
        /// For example, Cancel with every server validated raises nothing. The server list is
        /// reloaded from disk after the dialog closes, so that reload can throw a wrapped
        /// exception.
        /// </summary>
        public void DisplayServerManagement(Form owner)
        {
            ServerManagementForm dlg = new ServerManagementForm();

            DialogResult result = dlg.ShowDialog(owner);
            dlg.Dispose();

            if (result == DialogResult.OK || this.GetAllAvailableServers().Any(s => !s.Validated))
            {
                if (this.RefreshTreeView != null)
                {
                    this.RefreshTreeView(owner, null);
                }    
            }

        }

        /// <summary>
        /// Returns true only when the dialog closes with OK.
        /// </summary>
        public bool DisplayPluginManagement(Form owner)
        {
            var pluginManager = new EnablePluginsForm();
            var result = pluginManager.ShowDialog(owner);
            pluginManager.Dispose();
            if (result == DialogResult.OK)
                return true;
            return false;              
        }

        /// <summary>
        /// The type's full name is looked up in the pluginSettings section. A missing section, a
        /// missing entry or any error reading the config all count as enabled, so only an explicit
        /// Enabled=false excludes a plugin. The config file is opened again for each plugin.
        /// </summary>
        private bool IsPluginEnabled(Type pluginType)
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = (PluginSettings)config.GetSection("pluginSettings");
                if (settings != null)
                {
                    var pluginConfig = settings.PluginConfigurations[pluginType.ToString()];
                    if (pluginConfig != null)
                        return pluginConfig.Enabled;
                }
                return true;
            } catch (Exception)
            {
                return true;//if there is a problem in the config, always return true;
            }
        }
    }
}
