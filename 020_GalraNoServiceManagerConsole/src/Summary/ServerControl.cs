/*
 * Shows a summary panel for one discovered server: its name and address, whether it is running,
 * its operating system, bars for CPU, memory, network and C: drive use, and an attention level
 * taken from its log. Assigning Server stores it and calls DisplayServer, which fetches the
 * server's diagnostics rows into Diagnostics for GetValue lookups, fills the labels and bars, then
 * asks CheckAttention to scan the log. The four link labels raise events that carry the current
 * server, and Refresh redraws the panel before raising its event. Load failures are wrapped and
 * thrown to the caller, while click-handler failures go to ErrorHandler.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Data;
using GalraNo.ServiceManager.BL.Console;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.Core.Logging;
using GalraNo.Controls.WinForms.Misc;
using System.Drawing;
using System.ServiceModel;
using GalraNo.ServiceManager.Contract.Service;
using Discover = GalraNo.ServiceManager.BL.Console.Discovery; 
#endregion

namespace GalraNo.ServiceManager.Console.Summary
{
    public partial class ServerControl : UserControl
    {
        #region Event Declarations

        #region Configuration Event
        /// <summary>
        /// Each of the four click events passes the control's current server, so a handler needs no
        /// reference back to this control to know which server was chosen.
        /// </summary>
        public delegate void ConfigurationClickedEventHandler(object sender, Discover.Server server);
        public event ConfigurationClickedEventHandler ConfigurationClickedEvent;
        #endregion
        
        #region Refresh Event
        public delegate void RefreshClickedEventHandler(object sender, Discover.Server server);
        public event RefreshClickedEventHandler RefreshClickedEvent;
        #endregion

        #region Log Event
        public delegate void LogClickedEventHandler(object sender, Discover.Server server);
        public event LogClickedEventHandler LogClickedEvent;
        #endregion
        
        #region Diagnostic Event
        public delegate void DiagnosticClickedEventHandler(object sender, Discover.Server server);
        public event DiagnosticClickedEventHandler DiagnosticClickedEvent;
        #endregion
        
        #endregion

        /// <summary>
        /// Writing this public field directly does not redraw the panel; only the Server setter
        /// calls DisplayServer.
        /// </summary>
        public Discover.Server _server;

        /// <summary>
        /// Create a new instance of the server control.
        /// </summary>
        public ServerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Invalidate makes the vertical gradient get repainted across the new client area rather
        /// than only the newly exposed strip; any exception is swallowed so a resize never fails.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);

                Invalidate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Paints the background as a vertical gradient between the shared form colours in
        /// GlobalSettings, and falls back to the default background if building or filling the
        /// brush throws.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Create the gradient.
            try
            {
                // Create the Linear Gradient Brush
                System.Drawing.Drawing2D.LinearGradientBrush bkgBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    ClientRectangle,
                    GlobalSettings.FormBeginColor,
                    GlobalSettings.FormEndColor,
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                e.Graphics.FillRectangle(bkgBrush, ClientRectangle);
                bkgBrush.Dispose();
            }
            catch (Exception)
            {
                base.OnPaintBackground(e); // At least draw the control
            }
        }

        #region Public Methods

        /// <summary> 
        /// Clear all value for this control
        /// </summary>
        public void Clear()
        {
            // Only the text labels are blanked and the links made read-only; the progress bars and
            // the operating system label keep whatever they showed before.
            _serverNameLabel.Text = string.Empty;
            _statusLabel.Text = string.Empty;
            _attentionLabel.Text = string.Empty;
            _refreshLabel.ReadOnly = true;
            _configureLabel.ReadOnly = true;
            _logLabel.ReadOnly = true;
            _diagnosticsLabel.ReadOnly = true;
        }

        #endregion

        #region Methods

        /// <summary> 
        /// Diagnostics of the displayed server
        /// </summary>
        private Discover.Diagnostics Diagnostics { get; set; }

        /// <summary> 
        /// Lookup a value from a diagnostic counter name
        /// </summary>
        private T GetValue<T>(string counterName)
        {
            // Matches on the counter name alone, so when several instances share that name the
            // first matching row wins.
            return GetValue<T>(null, counterName);
        }

        /// <summary> 
        /// Lookup a value from a diagnostic instance name and counter name
        /// </summary>
        private T GetValue<T>(string instanceName, string counterName)
        {
            // With no diagnostics loaded, or no matching row below, the caller gets default(T): 0
            // for double and int, null for string.
            if (Diagnostics == null) return default(T);

            DataRow r = null;

            if (string.IsNullOrEmpty(instanceName))
                r = Diagnostics.Rows.FirstOrDefault(d => d.Field<string>("FriendlyName") == counterName);
            else
                r = Diagnostics.Rows.FirstOrDefault(d => d.Field<string>("Instance") == instanceName && d.Field<string>("FriendlyName") == counterName);
            if (r == null) return default(T);

            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Int32:
                    return (T)(object)(int)Convert.ToDouble(r["Value"]);
                case TypeCode.Double:
                    return (T)(object)Convert.ToDouble(r["Value"]);
                default:
                    return r.Field<T>("Value");
            }
        }

        /// <summary> 
        /// Check log for attention required
        /// </summary>
        private LogLevel CheckAttention(Discover.Server server)
        {
            try
            {
                // The log's levels are compared as text against these enum names, so only exact
                // matches count.
                string[] fatalLevels = { LogLevel.Error.ToString(), LogLevel.Critical.ToString() };
                string[] warningLevels = { LogLevel.Alert.ToString(), LogLevel.Warn.ToString() };

                // Each "event" element must have a "level" child; one without it makes this line
                // throw, which is wrapped and rethrown below like any other failure.
                IEnumerable<string> logLevels = server.Log().Data.Elements("event").Select(e => e.Element("level").Value).Distinct();

                // Check fatals
                if (logLevels.Any(l => fatalLevels.Any(fl => fl == l))) return LogLevel.Critical;

                // Check warnings
                if (logLevels.Any(l => warningLevels.Any(fl => fl == l))) return LogLevel.Warn;

                // Critical outranks Warn: a log holding both an Error and a Warn entry returns
                // Critical, and a log with neither returns Info.
                return LogLevel.Info;
            }
            catch (Exception eX)
            {
                bool throwEx = true;

                // try to detect Exception 
                if (eX is FaultException && eX is FaultException<ExceptionDetail>
                    && (eX as FaultException<ExceptionDetail>).Detail != null)
                {

                    // A remote fault saying the log file or its folder was not found is treated as
                    // an empty log and reported as Info rather than as an error.
                    if ((eX as FaultException<ExceptionDetail>).Detail.Type == typeof(System.IO.FileNotFoundException).FullName
                        || (eX as FaultException<ExceptionDetail>).Detail.Type == typeof(System.IO.DirectoryNotFoundException).FullName)
                    {
                        throwEx = false;
                    }
                }

                if (throwEx) throw new Exception("Failed to display log information.", eX);
                return LogLevel.Info; // final return statement
            }
        }

        /// <summary>
        /// Whatever the argument, the null check and the name, address and status are taken from
        /// _server, while diagnostics and the log are fetched through the server argument.
        /// </summary>
        public void DisplayServer(Discover.Server server)
        {
            try
            {
                Clear();

                // With no server the panel is left cleared, its links read-only, and its
                // visibility unchanged.
                if (_server == null)
                    return;

                // The panel is hidden while the remote calls fill it. If any step throws, it is
                // shown again before the exception leaves the method.
                Visible = false;
 
                Diagnostics = server.RemoteManagerDiagnostics();

                _serverNameLabel.Text = _server.Name + " (" + _server.Address.ToString() + ")";

                // Any status other than Running is shown as "Stopped" in red.
                var status = _server.Status();
                _statusLabel.Text = status == Status.Running ? "Running" : "Stopped";
                _statusLabel.ForeColor = status == Status.Running ? Color.Green : Color.Red;
                _operatingSystemLabel.Text = GetValue<string>("OS Full Name");

                double cpuUsage = GetValue<double>("% Processor Time");

                // Shows "0" for zero or below, "< 1" for values between 0 and 1, and otherwise the
                // whole-number part: 0.4 gives "< 1" and 63.8 gives "63".
                _cpuProgressCtrl.StatusText = string.Format("CPU Utilization {0}%", cpuUsage > 0 ? (cpuUsage < 1 ? "< 1" : ((int)cpuUsage).ToString()) : "0");
                // Up to 50 is green, above 50 up to 75 gold, above 75 red; 63.8 is therefore gold
                // while the bar value is truncated to 63.
                _cpuProgressCtrl.ColorEnd = cpuUsage <= 50 ? Color.Green : cpuUsage <= 75 ? Color.Gold : Color.Red;
                _cpuProgressCtrl.Value = (int)cpuUsage;

                double mAvailable = GetValue<double>("Available Physical Memory");
                double mPhysical = GetValue<double>("Total Physical Memory");
                // Used memory is the share not available: with 8000 total and 2000 available,
                // (8000 - 2000) / 8000 * 100 = 75, shown gold; a missing or zero total gives 0
                // instead of dividing by zero.
                double mUsed = mPhysical > 0 ? (mPhysical - mAvailable) / mPhysical * 100 : 0;

                _memoryProgressCtrl.StatusText = string.Format("Memory Usage {0}%", mUsed > 0 ? (mUsed < 1 ? "< 1" : ((int)mUsed).ToString()) : "0");
                _memoryProgressCtrl.ColorEnd = mUsed <= 50 ? Color.Green : mUsed <= 75 ? Color.Gold : Color.Red;
                _memoryProgressCtrl.Value = (int)mUsed;

                double netUsed = GetValue<double>("% Network Utilization");

                _networkProgressCtrl.StatusText = string.Format("Network Utilization {0}%", netUsed > 0 ? (netUsed < 1 ? "< 1" : ((int)netUsed).ToString()) : "0");
                _networkProgressCtrl.ColorEnd = netUsed <= 50 ? Color.Green : netUsed <= 75 ? Color.Gold : Color.Red;
                _networkProgressCtrl.Value = (int)netUsed;


                // Only the drive with instance "LogicalDisk.C:" is read. A missing counter comes
                // back as 0, and is then treated as 100% free, so the bar shows 0% used rather
                // than 100%. A drive that really has 0% free is shown as full.
                double dFree = GetValue<double>("LogicalDisk.C:", "% Free Space");
                if (dFree == 0 && (Diagnostics == null || !Diagnostics.Rows.Any(d => d.Field<string>("Instance") == "LogicalDisk.C:" && d.Field<string>("FriendlyName") == "% Free Space"))) dFree = 100;

                // Disk use is 100 minus the free percentage: 30% free gives 70, shown as "70" in
                // gold, and 10% free gives 90 in red.
                _diskProgressCtrl.StatusText = string.Format("Disk Usage {0}%", (100 - dFree) > 0 ? ((100 - dFree) < 1 ? "< 1" : ((int)(100 - dFree)).ToString()) : "0");
                _diskProgressCtrl.ColorEnd = (100 - dFree) <= 50 ? Color.Green : (100 - dFree) <= 75 ? Color.Gold : Color.Red;
                _diskProgressCtrl.Value = (int)(100 - dFree);

                // Warn maps to a gold "Attention Required", Critical to a red "Immediate Attention
                // Required", and anything else to a green "No Attention Required".
                LogLevel attention = CheckAttention(server);

                _attentionLabel.Text = attention == LogLevel.Warn ? "Attention Required" : attention == LogLevel.Critical ? "Immediate Attention Required" : "No Attention Required";
                _attentionLabel.ForeColor = attention == LogLevel.Warn ? Color.Gold : attention == LogLevel.Critical ? Color.Red : Color.Green;
                // The links are re-enabled only after every earlier step succeeds; if anything
                // throws, they stay read-only from Clear.
                _refreshLabel.ReadOnly = false;
                _configureLabel.ReadOnly = false;
                _logLabel.ReadOnly = false;
                _diagnosticsLabel.ReadOnly = false;
            }
            catch (Exception eX)
            {
                Visible = true;
                // The original exception is kept as the inner exception, so a failure in
                // CheckAttention reaches the caller wrapped twice.
                throw new Exception("Failed to load server information.", eX);
            }

            Visible = true;
        }

        #endregion

        #region Property accessors

        /// <summary> 
        /// Server for this control.
        /// </summary>
        public GalraNo.ServiceManager.BL.Console.Discovery.Server Server
        {
            get { return _server; }
            set 
            { 
                // The field is set before DisplayServer runs, so the control keeps the new server
                // even if displaying it throws out of this setter.
                _server = value;
                DisplayServer(_server);
            }
        }
        #endregion

        #region Event Handlers

        private void OnRefreshClicked(object sender, EventArgs e)
        {
            try
            {
                // The wait message is closed on both the success and the failure path, so it never
                // outlives the click.
                Utilities.ShowWaitMessage("Refreshing. Please Wait...", true);

                // Redraws from the stored server before listeners hear of the refresh, so they see
                // the panel already updated.
                DisplayServer(Server);

                if (RefreshClickedEvent != null)
                {
                    RefreshClickedEvent(this, _server);
                }

                Utilities.CloseWaitMessage();
            }
            catch (Exception eX)
            {
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(eX, "Fail to handle Refresh event.");
            }
        }

        private void OnConfigurationClicked(object sender, EventArgs e)
        {
            try
            {
                if (ConfigurationClickedEvent != null)
                {
                    ConfigurationClickedEvent(this, _server);
                }
            }
            catch (Exception eX)
            {
                ErrorHandler.HandleException(eX, "Fail to handle Configuration event.");
            }
        }

        private void OnLogClicked(object sender, EventArgs e)
        {
            try
            {
                if (LogClickedEvent != null)
                {
                    LogClickedEvent(this, _server);
                }
            }
            catch (Exception eX)
            {
                ErrorHandler.HandleException(eX, "Fail to handle Log event.");
            }
        }

        private void OnDiagnosticClicked(object sender, EventArgs e)
        {
            try
            {
                if (DiagnosticClickedEvent != null)
                {
                    DiagnosticClickedEvent(this, _server);
                }
            }
            catch (Exception eX)
            {
                // This handler also closes the wait message on failure, although it never opens
                // one itself.
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(eX, "Fail to handle Diagnostic event.");
            }
        }
        
        #endregion
    }
}
