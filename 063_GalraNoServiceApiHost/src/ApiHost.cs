/*
 * A Windows service that sets up logging and the process instance in its constructor, then in
 * OnStart prepares the image processor and starts a host through HostHelpers on a separate
 * foreground thread. The host is built with a lambda that calls StartWaitThread, which starts a
 * keep-alive thread that waits on a shared stop event. SessionManager's added and removed events
 * create and drop audit and SigEvent contexts keyed by session id. OnStop unsubscribes, closes the
 * hosts, signals the stop event, joins the keep-alive thread and only then stops logging.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.SessionManagement;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Core.ExceptionHandling;
using GalraNo.Audit.Client;
using GalraNo.SigEvents;
using GalraNo.Engine.ImageProcessor;
using System.Diagnostics;
using ServiceBase = System.ServiceProcess.ServiceBase;

namespace GalraNo.Service.ApiHost
{
    public class ApiHost : ServiceBase
    {
        /// <summary>
        /// Static and created unsignaled; OnStop sets it and nothing resets it, so every wait on it
        /// returns at once after a stop.
        /// </summary>
        private static readonly ManualResetEvent m_evStopThreads = new ManualResetEvent(false);
        private IContainer components;
        /// <summary>
        /// Volatile because the thread that runs the host's callback writes it, while OnStop reads
        /// it on the service control thread.
        /// </summary>
        private volatile Thread m_keepAliveThread;

        public ApiHost()
        {
            // This must run first: it assigns a placeholder ServiceName, which the configured name
            // then overwrites.
            InitializeComponent();

            //Set the service name from the configuration file
            ServiceName = ConfigurationManager.AppSettings.Get("ServiceName");

            #region Intialize static classes for the Service

            // Do not show exception messages in a GUI
            ExceptionHandler.ShowGUI = false;

            // Start logging to the XLogWriter point to the default log location
            Logger.StartLogging(new XLogWriter(ServiceName,
                                               System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Logs\" + ServiceName + ".log")));

            // Required setting for other static classes that need to know about the process instance
            InstanceMgr.InitializeProcessInstance(new InstanceMgr(ServiceName, Logger.DefaultLogTarget));
            #endregion Intialize static classes for the Service

            // Logging and InstanceMgr are set up before this block, so Logger.Critical can report
            // any failure below.
            try
            {
                // Intialize Logging Settings
                if (ConfigurationManager.AppSettings.Get("LogLevel") != null)
                {
                    // The setting is compared against the enum member names as text, so "Default"
                    // or "Debug" change the levels, while any other value leaves them unchanged
                    // but is still logged.
                    if (ConfigurationManager.AppSettings.Get("LogLevel") == LogLevel.Default.ToString())
                    {
                        Logger.LevelSettings.EnableDefaultLevels();
                    }
                    else if (ConfigurationManager.AppSettings.Get("LogLevel") == LogLevel.Debug.ToString())
                    {
                        Logger.LevelSettings.EnableAllLevels();
                    }
                    Logger.Info("Starting Service (" + ServiceName + "), LogLevel is " + ConfigurationManager.AppSettings.Get("LogLevel"));
                }
                else
                {
                    //Default levels when no setting is given
                    Logger.LevelSettings.EnableDefaultLevels();
                    Logger.Info("Starting Service (" + ServiceName + ") , LogLevel is not set, assuming default");
                }

                //Log DLL versions
                string assemblyVersion = "0.0.0.0";

                if (Assembly.GetExecutingAssembly() != null)
                {
                    string fulLName = Assembly.GetExecutingAssembly().FullName;
                    var tokens = fulLName.Split(',');
                    assemblyVersion = tokens[1].TrimStart().Replace('=', ' ');
                }

                Logger.Info("Service " + ServiceName + " Version " + assemblyVersion);
                

                // The events are static and keep this instance referenced until OnStop removes
                // these handlers.
                SessionManager.SessionAddedEvent += OnSessionAdded;
                SessionManager.SessionRemovedEvent += OnSessionRemoved;
            }
            catch (Exception ex)
            {
                Logger.Critical(ex.Message);
            }
        }

        private void OnSessionRemoved(object sender, SessionEventArgs e)
        {
            if (e != null)
            {
                // Drops the per-session contexts that OnSessionAdded registered under the same
                // session id.
                AuditLog.RemoveContext(e.SessionId);
                SigEventClient.RemoveContext(e.SessionId);
            }
        }

        private void OnSessionAdded(object sender, SessionEventArgs e)
        {
            if (e != null)
            {
                //Load Audit Settings in to User Context
                AuditLog.LoadAuditSettings(e.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
                // A single retry; the status after the second load is not checked, and the
                // SigEvent context is added either way.
                if (AuditLog.Status != AuditStatus.Valid)
                {
                    //Check again
                    AuditLog.LoadAuditSettings(e.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
                }
                SigEventClient.AddContext(e.SessionId);
            }
        }
        public ManualResetEvent EVStopThreads { get { return m_evStopThreads; } }

        private void StartHosts()
        {
            LaunchHost myHost = null;
            try
            {
                Logger.Trace( ServiceName + " service started");
                //start the host
                if (myHost == null)
                {
                    // The host is given StartWaitThread as a callback, so the keep-alive thread
                    // exists only once the host calls it.
                    myHost = new LaunchHost(() => StartWaitThread());
                }

                HostHelpers.Start(myHost);

                
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowGUI = true;
                ExceptionHandler.HandleException(ex);
            }
            
        }

        private void StartWaitThread()
        {
            // Stored before Start so that a concurrent OnStop can find and join the thread.
            Thread t = new Thread(KeepServiceAlive);
            m_keepAliveThread = t;
            t.Start();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                //Set ImageProcessor license
                ImageProcessor.SetIGLicense();

                //Init formats collection
                ImageProcessor.InitFormats();

                // The hosts start on their own thread so OnStart can return to the service
                // controller without waiting; IsBackground false keeps the process alive while it
                // runs.
                var t = new Thread(StartHosts);
                t.Name = "ServiceWorker";
                t.IsBackground = false;
                t.Start();
            }
            catch (Exception ex)
            {
                // Failures in license or format setup are only logged; the worker thread is then
                // never started.
                Logger.Critical(ex.Message);
            }
        }

        protected override void OnStop()
        {
            // Unsubscribing first stops new session contexts from being created while the hosts
            // shut down.
            SessionManager.SessionAddedEvent -= OnSessionAdded;
            SessionManager.SessionRemovedEvent -= OnSessionRemoved;

            HostHelpers.Close();

            // Wakes KeepServiceAlive; the Join below waits for its exit trace before StopLogging
            // runs.
            EVStopThreads.Set();

            Thread keepAlive = m_keepAliveThread;
            if (keepAlive != null)
            {
                keepAlive.Join();
            }

            Logger.StopLogging();
        }

        #region For WCF and .Net Remoting
        /// <summary>
        /// Keeps the thread in sleep mode, so that the hosts wait for commands.
        /// This is used instead of Thread.Sleep(Timeout.Infinite)
        /// </summary>
        public void KeepServiceAlive()
        {
            // Blocks until OnStop signals the stop event.
            while (!m_evStopThreads.WaitOne())
            {
                Thread.Sleep(1000);
            }

            Logger.Trace("KeepServiceAlive thread closing");
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The name set here is replaced by the configured ServiceName in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            //Assign the service name
            this.ServiceName = "Service1";
        }
    }
}
