/*
 * Runs one image component on a worker thread that a master starts one task at a time through two
 * auto-reset events. The constructor loads the component assembly by reflection, using a path
 * taken from application settings. ExecuteTask then loops: it waits on the shared start signal,
 * counts itself as working, runs the component's PerformTask, reports the status to listeners
 * through the RCF dispatcher and sets its own done signal. WaitForDeltaCompletion is the master
 * side: it waits for the working count to reach zero, releases a waiter, blocks on the done signal
 * and decrements the count. The quit flag ends both; on exit the worker shuts the component down
 * and may report a final quit status.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace A
{
    internal class ComponentThread
    {
        #region Constructors
        /// <summary>
        /// The constructor stores threadRef both as the task code and as the request's ThreadRef,
        /// so TaskToDo starts equal to it. Loading happens here, before a caller can set
        /// PoolLogPath, so the dll path is always read from application settings. When loading
        /// fails or the type is PdfXpress, m_comp is null and the request fields are not set.
        /// </summary>
        internal ComponentThread(System.Threading.AutoResetEvent masterStartSignal, ImageGear.Web.ComponentControl type, int clientCommand, int threadRef, bool licensed)
        {
            this.m_masterStartSignal = masterStartSignal;
            this.m_type = type;
            this.m_taskToDo = threadRef;
            this.m_clientCommand = clientCommand;
            this.m_pd = new RCF();
            // The done signal starts unsignalled so the master's first WaitOne on it blocks until
            // the worker finishes a cycle.
            this.m_deltaThreadDoneSignal = new System.Threading.AutoResetEvent(false);
            this.m_comp = LoadComponent(type);
            if (null != m_comp)
            {
                m_comp.ImageDataRequest.ThreadRef = threadRef;
                m_comp.IsControlLicensed = licensed;
            }
        }
        #endregion

        #region Properties

        // Component request (to thread and component).
        // It is not const as thread needs to update a few items
        // before sending them back to web site manager.
        internal ImageGear.Web.PegasusComponentData Request
        {
            // Request reads and replaces the component's request object directly; with a null
            // component it throws NullReferenceException.
            get { return m_comp.ImageDataRequest; }
            set { m_comp.ImageDataRequest = value; }
        }

        // Flag indicating that thread was requested to quit
        internal bool QuitThread
        {
            get
            {
                return m_quitThread;
            }
            set
            {
                // ExecuteTask checks the flag only after waking from the start signal, so a thread
                // blocked there leaves only after the master sets that signal once more.
                m_quitThread = value;
            }
        }

        // Thread reference (index) -- sequence number assigned by GW Server
        internal int ThreadID
        {
            get
            {
                return m_threadInternalRef;
            }

            set
            {
                m_threadInternalRef = value;
                // The identity is mirrored into the component's request so the component sees the
                // same number; this needs a loaded component.
                m_comp.ImageDataRequest.ThreadIdentity = value;
            }
        }

        // Count of delta threads working
        internal int ThreadDelta
        {
            get
            {
                return m_threadDelta;
            }

            set
            {
                // This is the counter that ExecuteTask increments and WaitForDeltaCompletion polls
                // and decrements.
                m_threadDelta = value;
            }
        }

        // Base component dll file name
        internal string PoolLogPath
        {
            get
            {
                // PoolLogPath reads and writes the component dll path; since LoadComponent runs
                // only in the constructor, setting it afterwards loads no other assembly.
                return m_baseComponentDllName;
            }

            set
            {
                m_baseComponentDllName = value;
            }
        }

        // thread component - IG, IX, PX
        internal ImageGear.Web.IImageComponent ThreadImageComponent
        {
            get
            {
                return this.m_comp;
            }

            set
            {
                // A component set here is what ExecuteTask runs and shuts down, but the ThreadRef
                // and licensing values set in the constructor are not copied to it.
                this.m_comp = value;
            }
        }

        // server command -- represents the command that is sent from the website manager 
        internal int StatusFromWebSiteManager
        {
            get
            {
                return m_clientCommand;
            }

            set
            {
                m_clientCommand = value;
            }
        }

        // Requested task
        internal int TaskToDo
        {
            get
            {
                return this.m_taskToDo;
            }
            set
            {
                // TaskToDo is only passed to listeners with each status report.
                this.m_taskToDo = value;
            }
        }

        // type of the component.
        internal ImageGear.Web.ComponentControl Type
        {
            get
            {
                return this.m_type;
            }
            set
            {
                this.m_type = value;
            }
        }

        // Request status (completed or error).
        internal int Status
        {
            get
            {
                // Written only by ExecuteTask: 0, -1, -2, or whatever PerformTask returns.
                return m_statusCode;
            }
        }

        #endregion


        // Sends pool status back to website manager
        internal void AddReportListener(PCF listener)
        {
            // Listeners receive every report fired by ThreadStatusChanged: type, client command,
            // task, thread id and status.
            this.m_pd.Event += listener;
        }

        internal void RemoveReportListener(PCF listener)
        {
            this.m_pd.Event -= listener;
        }

        #region Methods

        // Executes thread task according to task type
        internal virtual void ExecuteTask()
        {
            // Each pass is one task cycle. The finally block runs also on the quit break and after
            // an exception, so a master blocked in WaitForDeltaCompletion is always woken.
            while (!m_quitThread)
            {
                try
                {
                    if (KCF.m_logger != null)
                    {

                        if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                        {
                            KCF.m_logger.LogLine(string.Format(CultureInfo.InvariantCulture, RDF.B(1525), m_threadInternalRef));
                        }
                    }

                    // An AutoResetEvent releases one waiting thread per Set and then resets, so
                    // each Set from the master starts one cycle.
                    m_masterStartSignal.WaitOne();

                    // Interlocked because the master thread reads and decrements the same counter.
                    System.Threading.Interlocked.Increment(ref m_threadDelta);

                    if (KCF.m_logger != null)
                    {
                        if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                        {
                            KCF.m_logger.LogLine(string.Format(CultureInfo.InvariantCulture, RDF.B(1644), m_threadInternalRef, m_threadDelta, m_type, m_clientCommand));
                        }
                    }

                    // The check comes after the wait so a thread released only to stop does not
                    // run PerformTask; the finally block still reports -2 and sets the done
                    // signal.
                    if (m_quitThread)
                    {
                        m_statusCode = StatusQuit;
                        m_threadDelta = 0;
                        break;
                    }

                    m_statusCode = StatusSucceeded;
                    // The component's return value replaces the success code, so Status carries
                    // whatever PerformTask returns.
                    m_statusCode = m_comp.PerformTask();
                }
                catch (Exception exception)
                {
                    // Any exception ends the loop after this cycle with status -1; a null
                    // component lands here too, because calling PerformTask on it throws
                    // NullReferenceException.
                    m_quitThread = true;
                    m_statusCode = StatusError;
                    if (KCF.m_logger != null)
                    {
                        int logSource = 1000;
                        string log = string.Format(CultureInfo.InvariantCulture, RDF.B(1888), m_threadInternalRef, exception.Message);
                        if (exception.InnerException != null)
                            log += string.Format(CultureInfo.InvariantCulture, RDF.B(2090), exception.InnerException.Message);
                        KCF.m_logger.LogLine(logSource, log);
                    }
                }
                finally
                {
                    if (KCF.m_logger != null)
                    {
                        if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                        {
                            KCF.m_logger.LogLine(string.Format(CultureInfo.InvariantCulture, RDF.B(2127), m_threadInternalRef, m_type, m_statusCode));
                        }
                    }

                    // Example: a task that throws is reported here with -1, and again after the
                    // loop with -2.
                    ThreadStatusChanged(m_type, m_clientCommand, m_taskToDo, m_threadInternalRef, m_statusCode);

                    m_deltaThreadDoneSignal.Set();
                }
            }

            if (KCF.m_logger != null)
            {
                if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                {
                    KCF.m_logger.LogLine(string.Format(CultureInfo.InvariantCulture, RDF.B(2303), m_threadInternalRef, m_statusCode));
                }
            }

            try
            {
                // Shutdown runs once, after the loop ends for any reason; its exceptions are
                // logged, not rethrown.
                m_comp.Shutdown();
            }
            catch (Exception exception)
            {
                if (KCF.m_logger != null)
                {
                    int logSource = 1000;
                    string log = string.Format(CultureInfo.InvariantCulture, RDF.B(2384), m_threadInternalRef, exception.Message);
                    if (exception.InnerException != null)
                        log += string.Format(CultureInfo.InvariantCulture, RDF.B(2090), exception.InnerException.Message);
                    KCF.m_logger.LogLine(logSource, log);
                }
            }

            // Delta thread following its assigned task, report its status.
            if (m_statusCode != StatusQuit)
            {
                // The second report is sent only when the loop ended without the quit branch:
                // after an exception (-1, then -2) or when the flag was set while a task ran. A
                // thread that left through the quit branch has already reported -2.
                if (m_quitThread)
                {
                    m_statusCode = StatusQuit;
                    if (KCF.m_logger != null)
                    {

                        if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                        {
                            KCF.m_logger.LogDebugLine(string.Format(CultureInfo.InvariantCulture, RDF.B(2582), m_threadInternalRef, m_statusCode));
                        }
                    }

                    ThreadStatusChanged(m_type, m_clientCommand, m_taskToDo, m_threadInternalRef, m_statusCode);
                }
            }
        }

        /// <summary>
        /// Polls every 100 ms until the counter is zero, returning false once the quit flag is set,
        /// then sets the start signal and blocks on this instance's done signal. Example: the
        /// released worker raises the count from 0 to 1, finishes and sets done; the decrement here
        /// brings it back to 0 and true is returned. The done wait has no timeout, so it returns
        /// only when ExecuteTask reaches its finally block.
        /// </summary>
        internal virtual bool WaitForDeltaCompletion()
        {
            while (m_threadDelta > 0)
            {
                if (m_quitThread)
                {
                    return false;
                }

                if (KCF.m_logger != null && KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                {
                    KCF.m_logger.LogDebugLine(string.Format(CultureInfo.InvariantCulture, RDF.B(2703), m_threadInternalRef));
                }
                // Delta threads are still busy (actually that also includes threads has trouble quitting).
                System.Threading.Thread.Sleep(100);
            }

            // Checked again because the check inside the loop is skipped when the counter is
            // already zero.
            if (m_quitThread)
            {
                return false;
            }

            if (KCF.m_logger != null)
            {
                if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                {
                    KCF.m_logger.LogLine(string.Format(CultureInfo.InvariantCulture, RDF.B(2800), m_threadInternalRef));
                }
            }

            // Unleashes the thread.

            this.m_masterStartSignal.Set();
            bool ret = m_deltaThreadDoneSignal.WaitOne(); // Await complete of its task.
            // Balances the worker's increment for this cycle.
            int threadRef = System.Threading.Interlocked.Decrement(ref m_threadDelta);
            if (KCF.m_logger != null)
            {
                if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                {
                    KCF.m_logger.LogLine(string.Format(CultureInfo.InvariantCulture, RDF.B(2942), m_threadInternalRef, m_threadDelta));
                }
            }

            return true;
        }

        // Delivers global status to the master thread.
        internal virtual int DeliverStatusToMasterThread()
        {
            // Asks KCF for a status object for this type and client command and lets
            // LastErrorStatus update it by reference. A nonzero code is logged at verbose level
            // and returned; this thread's own Status is not read.
            ICF event_args = KCF.StatusChanged(m_type, m_clientCommand);

            KCF.LastErrorStatus(ref event_args);

            if (0 != event_args.StatusCode)
            {
                if (KCF.m_logger != null)
                {
                    if (KCF.m_logger.IsEnabled(System.Diagnostics.SourceLevels.Verbose))
                    {
                        string error_string = string.Format(CultureInfo.InvariantCulture, RDF.B(3106), m_threadInternalRef, event_args.StatusCode);
                        KCF.m_logger.LogLine(error_string);
                    }
                }

            }

            return event_args.StatusCode;
        }
        #endregion

        #region Component Related
        // Loads image component
        private ImageGear.Web.IImageComponent LoadComponent(ImageGear.Web.ComponentControl type)
        {
            // Picks the assembly path by component type and loads it with Assembly.LoadFrom. LDF
            // then makes the component only when CanGetDerivedImageComponent is true; otherwise
            // null is returned.
            ImageGear.Web.IImageComponent component = null;

            try
            {
                component = null;

                System.Reflection.Assembly hmodule = null;

                switch (type)
                {
                    case ImageGear.Web.ComponentControl.ImageComponent:
                        // The first setting is tried, then the second; the one found also sets
                        // m_type_master, which decides the type name looked up below. If both are
                        // empty the path stays null, LoadFrom throws ArgumentNullException and the
                        // catch returns null.
                        if (m_baseComponentDllName == null)
                        {
                            string learnedPath = System.Configuration.ConfigurationManager.AppSettings[RDF.B(3264)];
                            if (!String.IsNullOrEmpty(learnedPath))
                            {
                                // A leading '~' marks an application-relative virtual path that
                                // MapPath turns into a physical path; any other value is used as
                                // given.
                                if (learnedPath[0] == '~')
                                {
                                    m_baseComponentDllName = System.Web.Hosting.HostingEnvironment.MapPath(learnedPath);
                                }
                                else
                                {
                                    m_baseComponentDllName = learnedPath;
                                }
                                this.m_type_master = ImageGear.Web.ComponentControl.ImagXpress;
                            }
                            else
                            {
                                learnedPath = System.Configuration.ConfigurationManager.AppSettings[RDF.B(3287)];
                                if (!String.IsNullOrEmpty(learnedPath))
                                {
                                    if (learnedPath[0] == '~')
                                    {
                                        m_baseComponentDllName = System.Web.Hosting.HostingEnvironment.MapPath(learnedPath);
                                    }
                                    else
                                    {
                                        m_baseComponentDllName = learnedPath;
                                    }
                                    this.m_type_master = ImageGear.Web.ComponentControl.DrarivanImage;
                                }
                            }
                        }
                        hmodule = System.Reflection.Assembly.LoadFrom(m_baseComponentDllName);
                        if (this.m_type_master == ImageGear.Web.ComponentControl.DrarivanImage)
                            hmodule.GetType(RDF.B(3310));
                        else
                            hmodule.GetType(RDF.B(3373));
                        break;
                    case ImageGear.Web.ComponentControl.ImagXpress:
                        // Unlike the branch above, this one assigns the setting even when it is
                        // null or empty, so a missing setting makes LoadFrom throw and the method
                        // return null.
                        if (m_baseComponentDllName == null)
                        {
                            string learnedPath = System.Configuration.ConfigurationManager.AppSettings[RDF.B(3264)];
                            if (!String.IsNullOrEmpty(learnedPath) && learnedPath[0] == '~')
                            {
                                m_baseComponentDllName = System.Web.Hosting.HostingEnvironment.MapPath(learnedPath);
                            }
                            else
                            {
                                m_baseComponentDllName = learnedPath;
                            }
                        }
                        hmodule = System.Reflection.Assembly.LoadFrom(m_baseComponentDllName);
                        hmodule.GetType(RDF.B(3373));
                        break;
                    case ImageGear.Web.ComponentControl.PdfXpress:
                        // No component is made for PdfXpress, so the constructor leaves the
                        // request fields alone.
                        return null;
                    case ImageGear.Web.ComponentControl.DrarivanImage:
                        if (m_baseComponentDllName == null)
                        {
                            string learnedPath = System.Configuration.ConfigurationManager.AppSettings[RDF.B(3287)];
                            if (!String.IsNullOrEmpty(learnedPath) && learnedPath[0] == '~')
                            {
                                m_baseComponentDllName = System.Web.Hosting.HostingEnvironment.MapPath(learnedPath);
                            }
                            else
                            {
                                m_baseComponentDllName = learnedPath;
                            }
                        }
                        hmodule = System.Reflection.Assembly.LoadFrom(m_baseComponentDllName);
                        Type t = hmodule.GetType(RDF.B(3310));
                        break;
                    // For any other type hmodule stays null and is handed to LDF as null.
                    default:
                        break;
                }

                LDF assemblyReflection = new LDF(hmodule);
                if (assemblyReflection.CanGetDerivedImageComponent())
                {
                    assemblyReflection.GetDerivedImageComponent();
                    component = assemblyReflection.DerivedImageComponent();
                }
            }
            catch (System.Exception exception)
            {
                // Load errors go to the ADF instance with code -1 when one exists, otherwise to
                // the console, and null is returned instead of rethrowing.
                ADF log = ADF.GetInstance();
                if (log != null)
                    log.AddError(StatusError, exception.Message);
                else
                    System.Console.WriteLine(RDF.B(3424), exception.Message);

                return null;
            }

            return component;
        }
        #endregion

        #region Member Variables
        // Task status codes
        private const int StatusSucceeded = 0;
        /// <summary>
        /// Error and quit codes are negative, apart from success (0); both end up in Status and in
        /// listener reports.
        /// </summary>
        private const int StatusError = -1;
        private const int StatusQuit = -2;

        // Signal to start working on the same task
        private System.Threading.AutoResetEvent m_masterStartSignal;
        // Signal to notify master that the thread has finished its task
        private System.Threading.AutoResetEvent m_deltaThreadDoneSignal;


        // Flag indicating that thread was requested to quit
        private bool m_quitThread;

        // Status of last completed task
        private int m_statusCode;

        // Count of delta threads working (used also as a reference count)
        private int m_threadDelta;

        // Pools component type
        private ImageGear.Web.ComponentControl m_type;

        // Component type learned from configuration
        private ImageGear.Web.ComponentControl m_type_master;

        // Status report dispatcher
        private RCF m_pd;

        // Pools command code (specified by website manager)
        private int m_taskToDo;

        // Server thread infernal ref
        private int m_threadInternalRef;

        // Server command (status) (from website manager)
        private int m_clientCommand;

        // Image component
        private ImageGear.Web.IImageComponent m_comp;

        // Base component dll file name
        private string m_baseComponentDllName;
        #endregion

        /// <summary>
        /// Called from ExecuteTask's finally block and once more after shutdown. Being virtual, a
        /// subclass can reroute reports; this version passes all five values to the dispatcher's
        /// Fire, which reaches listeners added through AddReportListener.
        /// </summary>
        internal virtual void ThreadStatusChanged(ImageGear.Web.ComponentControl type, int clientCommand, int taskToDo, int ID, int statusCode)
        {
            m_pd.Fire(type, clientCommand, taskToDo, ID, statusCode);
        }
    }
}
