using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;
using System.Reflection;
using System.Configuration;

using GalraNo.Core.Logging;

namespace GalraNo.Service.ApiHost
{
    /// <summary>
    /// ProjectInstaller class to handle the install operation
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        /// <summary>
        /// Constructor that intializes the installer controls
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On Before Install code, handles the msi custom params
        /// </summary>
        /// <param name="savedState">Saved State Parameters</param>
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            // Each value read below overrides the defaults set in InitializeComponent, but only
            // when that value is non-empty.
            base.OnBeforeInstall(savedState);

            // check if a user account has been requested
            bool bUseUserCreds = false;

            // get the key value pairs from the command line
            // this is from the /name /account /desc /user /password params

            // installervar.name
            string sSvcName = GetContextParameter("name");
            // Trimming is safe here because GetContextParameter returns "" rather than null when
            // the parameter is missing.
            sSvcName = sSvcName.Trim();            
            if (sSvcName != "")
            {
                // set the service name
                this.serviceInstaller1.ServiceName = sSvcName;
            }
            // installervar.desc
            string sSvcDesc = GetContextParameter("desc");
            sSvcDesc = sSvcDesc.Trim();            
            if (sSvcDesc != "")
            {
                // set the service description
                this.serviceInstaller1.Description = sSvcDesc;
            }
            // installervar.ac
            string sSvcAccNo = GetContextParameter("account");
            // The match ignores case. An unknown or missing value keeps the LocalSystem default.
            switch (sSvcAccNo.ToLower())
            {
                // User specified user
                case "user":
                    // With User and no username or password supplied, the installer decides how to
                    // obtain the credentials.
                    this.serviceProcessInstaller1.Account = ServiceAccount.User;
                    bUseUserCreds = true;
                    break;
                // network service
                case "networkservice":
                    this.serviceProcessInstaller1.Account = ServiceAccount.NetworkService;
                    break;
                // use the local service
                case "localservice":
                    this.serviceProcessInstaller1.Account = ServiceAccount.LocalService;
                    break;
                // system service
                case "localsystem":
                    this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
                    break;                
            }

            // installervar.user
            string sSvcUser = GetContextParameter("user");
            sSvcUser = sSvcUser.Trim();
            // installervar.pass
            string sSvcPass = GetContextParameter("password");
            sSvcPass = sSvcPass.Trim();
            // only if we have the user option set
            if (bUseUserCreds)
            {
                // set in the user if we have one
                if (sSvcUser != "")
                {
                    // set the user name
                    this.serviceProcessInstaller1.Username = sSvcUser;
                }
                // Credentials are applied only when account=user. Otherwise any supplied user or
                // password is ignored.
                if (sSvcPass != "")
                {
                    // set the password
                    this.serviceProcessInstaller1.Password = sSvcPass;
                }
            }

            // These keys are added unconditionally. Add throws if the dictionary already holds any
            // of them.
            savedState.Add("UseInterProcess", false);
            savedState.Add("InterProcessServiceExePath", null);
            savedState.Add("MobileHostServiceExePath", null);
            savedState.Add("InterProcessServiceInstanceName", null);
        }
       
        /// <summary>
        /// On After Install.
        /// </summary>
        /// <param name="savedState">Saved State Parameters</param>
        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);            
        }

        /// <summary>
        /// On After Un-install.
        /// </summary>
        /// <param name="savedState">Saved State Parameters</param>
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);
        }

        /// <summary>
        /// Get the key value from the passed in install properties, by key
        /// </summary>
        /// <param name="key">The Key</param>
        /// <returns>The Value</returns>
        public string GetContextParameter(string key)
        {
            string sValue = "";
            try
            {
                // A missing key or a null value is swallowed by the catch and turned into "", so
                // callers can always Trim the result.
                sValue = this.Context.Parameters[key].ToString();
            }
            catch
            {
                sValue = "";
            }
            return sValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }        
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            //Service Name
            this.serviceInstaller1.ServiceName = GetConfigurationValue("ServiceName");
            //Service Description
            this.serviceInstaller1.Description = this.serviceInstaller1.ServiceName;
            //Appname in Task Manager
            this.serviceInstaller1.DisplayName = "GalraNo [" + this.serviceInstaller1.ServiceName + "]";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
     
            // 
            // Project Installer
            // 

            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                                         this.serviceProcessInstaller1,
                                         this.serviceInstaller1});
        }
        /// <summary>
        /// Returns a value from the appsettings section for a given string key
        /// </summary>
        /// <param name="key">String representing the key name in the appsetting section</param>
        /// <returns>Value as string for the given key name</returns>
        private string GetConfigurationValue(string key)
        {
            // The settings come from the service exe's own config file, not the installer host's
            // config, so the names match what ApiHost reads at runtime.
            Assembly exeAssembly = Assembly.GetAssembly(typeof(ApiHost));
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(exeAssembly.Location);

            if (config.AppSettings.Settings[key] != null)
            {
                return config.AppSettings.Settings[key].Value;
            }

            throw new IndexOutOfRangeException("Settings collection does not contain the requested key: " + key);
        }
    }
}
