/*
 * Keeps a process-wide pool of worker threads and utility records for the web services, built on
 * demand and torn down on shutdown or domain unload. Z creates the singleton under m_objLock and,
 * when NAF.I() allows, loads formats and PDF support through GB. CB serves a request: it waits
 * while the busy count is at the limit, then BB pairs a utility from AcquireUtility with a JAF
 * worker, either starting a thread or reusing the utility's slot. Workers report through
 * OnThreadCompleted, FB releases a utility and wakes a waiter, and AB stops all threads and clears
 * the shared lists.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.Hosting;

using System.ServiceModel;

using ImageGear.Web;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using Microsoft.Win32;


namespace A
{
    /// <summary>
    /// Represents providers used in WCF web services. It is an internal object and usually 
    /// should not be accessed directly. 
    /// Internal data: pool of utility objects to be used in services.
    /// </summary>
    internal class SZE : IDisposable
    {
        /// <summary>
        /// Number of utility types enabled in the configuration.
        /// </summary>
        private static int MAX_UTILITIES_COUNT = 0;
        /// <summary>
        /// Maximum number of threads in the service pool
        /// </summary>
        private static int MAXIMUM_THREAD_COUNT;
        /// <summary>
        /// increments by 8 for every Utility type used 
        /// </summary>
        private static int MAXIMUM_POOL_THREAD_COUNT = 0;
        /// <summary>
        /// number of worker threads started in the pool
        /// </summary>
        private static int iUtilCount = 0;
        /// <summary>
        /// current number of threads hanling requests
        /// </summary>
        private static int currentProcessingThreads = 0;
        /// <summary>
        /// collection of image component and ImagXpress utility objects
        /// </summary>
        private static List<MAF> iUtils = null;
        /// <summary>
        /// collection of DrarivanImage utility objects
        /// </summary>
        private static List<MAF> aUtils = null;
        /// <summary>
        /// collection of PdfXpress utility objects
        /// </summary>
        private static List<MAF> pdfUtils = null;
        /// <summary>
        /// collection of work queues
        /// </summary>
        private static List<JAF> threadList = null;
        /// <summary>
        /// thread list
        /// </summary>
        private static List<Thread> tList = null;
        /// <summary>
        /// event list
        /// </summary>
        private static AutoResetEvent[] events = null;
        
        /// <summary>
        /// static object instance
        /// </summary>
        private static SZE m_objSZE = null;
        /// <summary>
        /// Signalled by FB when a release lowers the busy count from the limit, and CB waits on it
        /// while the pool is full. Because it is auto-reset, each Set wakes at most one waiter.
        /// </summary>
        private static AutoResetEvent emptyPool;
        /// <summary>
        /// Logger from PAF.D(), captured in the constructor and null-checked before most uses.
        /// </summary>
        private static PAF m_objLogger = null;

        /// <summary>
        /// Product version read in Z and used only in the startup log entry.
        /// </summary>
        private static string m_sImageGearVersion;

        /// <summary>
        /// Guards singleton creation in Z, teardown in AB and worker hand-out in CB, so BB and
        /// AcquireUtility run under it when reached through CB.
        /// </summary>
        private static object m_objLock = new object();
        /// <summary>
        /// Domain whose DomainUnload event runs currentDomain_UnloadHandler, registered once when
        /// the singleton is created.
        /// </summary>
        private static AppDomain m_objDomain = null;
        /// <summary>
        /// Set while AB tears the pool down, or after DB fails to replace a worker. While it is
        /// true, CB stops handing out workers and OnThreadCompleted stops replacing them. AB clears
        /// it at the end.
        /// </summary>
        private static bool m_bShuttingDown = false;
        /// <summary>
        /// Result of NAF.I() in Z. It decides whether GB runs and is passed on to every JAF worker.
        /// </summary>
        private static bool m_bDoPDF = false;
        /// <summary>
        /// Set once GB has run ImGearPDF.Initialize, so a later GB skips initialization and AB
        /// knows to call Terminate.
        /// </summary>
        private static bool m_bGearIsUp = false;


        /// <summary>
        /// initialize the service pool settings
        /// </summary>
        private SZE()
        {
            try
            {
                // Counts how many of the two utility settings are present and non-empty, giving 0,
                // 1 or 2. For example, with both set and the default of 8 threads, the finally
                // block computes a pool size of 16.
                MAX_UTILITIES_COUNT = 0;
                string settingValue = ConfigurationManager.AppSettings[UAF.B(14312)];
                if (!string.IsNullOrEmpty(settingValue))
                {
                    MAX_UTILITIES_COUNT++;
                }
                settingValue = ConfigurationManager.AppSettings[UAF.B(3307)];
                if (!String.IsNullOrEmpty(settingValue))
                {
                    MAX_UTILITIES_COUNT++;
                }
            }
            catch
            {
                // A configuration read failure is only logged, and the finally block still sets up
                // the pool counters.
                PAF logger = PAF.D();
                if (logger != null)
                {
                    logger.F(0, UAF.B(14335));
                }
            }
            finally
            {
                // Runs even if reading configuration throws. When that happens the count stays 0,
                // so MAXIMUM_POOL_THREAD_COUNT becomes 0 and BB sizes the event array from
                // MAXIMUM_THREAD_COUNT instead.
                iUtilCount = 0;
                MAXIMUM_THREAD_COUNT = 8;
                MAXIMUM_POOL_THREAD_COUNT = MAXIMUM_THREAD_COUNT * MAX_UTILITIES_COUNT;
                emptyPool = new AutoResetEvent(false);
                m_objLogger = PAF.D();
            }
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~SZE()
        {
            // The finalizer path still runs AB, which stops the shared static threads and clears
            // the static lists.
            Dispose(false);
        }

        /// <summary>
        /// current logger object
        /// </summary>
        public static PAF V
        {
            get { return m_objLogger; }
        }

        /// <summary>
        /// allow to set the maximum thread count in the pool
        /// </summary>
        internal static int W
        {
            get
            {
                return MAXIMUM_THREAD_COUNT;
            }
            set
            {
                // Changing the limit recomputes the pool size. The events array keeps the size BB
                // gave it, so only later checks in CB, AcquireUtility and FB see the new value.
                MAXIMUM_THREAD_COUNT = value;
                MAXIMUM_POOL_THREAD_COUNT = MAXIMUM_THREAD_COUNT * MAX_UTILITIES_COUNT;
            }
        }
        /// <summary>
        /// get or set the current threads in the pool
        /// </summary>
        internal static int X
        {
            // Number of worker slots started. BB uses it as the next slot index, and AB uses it as
            // the number of threads to join.
            get { return iUtilCount; }
            set { iUtilCount = value; }
        }
        /// <summary>
        /// provided for debugging, helpful to track processes currently running requests
        /// </summary>
        internal static int Y
        {
            // Busy count of handed-out workers. BB raises it, FB lowers it, and CB blocks while it
            // is at MAXIMUM_THREAD_COUNT.
            get { return currentProcessingThreads; }
            set { currentProcessingThreads = value; }
        }
        /// <summary>
        /// implement IDisposable::Dispose()
        /// </summary>
        public void Dispose()
        {
            //cleanup class resources or members before calling GC.SuppressFinalize
            //this is important since after this call we have lost the class reference
            Dispose(true);
            // Clearing the singleton lets a later Z build a fresh instance after AB has torn the
            // pool down.
            m_objSZE = null;

            //so we don't have to call
            //destructor
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// get service singleton and load the image formats
        /// </summary>
        /// <returns>SZE</returns>
        internal static SZE Z()
        {
            String strLog = null;
            bool lockTaken = false;
            try
            {
                //there may be many client connections, so we make it thread safe
                if (m_objSZE == null)
                {
                    // Monitor.Enter with lockTaken lets the finally block release the lock only if
                    // it was actually taken.
                    System.Threading.Monitor.Enter(m_objLock, ref lockTaken);
                    {
                        // Tested again under the lock so that two callers who both saw null create
                        // only one instance.
                        if (m_objSZE == null)
                        {
                            // The constructor sets m_objLogger, which the logging below relies on.
                            m_objSZE = new SZE();

                            m_sImageGearVersion = ImageGear.Web.PegasusComponent.ProductVersion();

                            m_objDomain = AppDomain.CurrentDomain;
                            // Unloading the domain runs AB, so worker threads are joined or
                            // aborted during unload.
                            m_objDomain.DomainUnload += currentDomain_UnloadHandler;

                            if(m_objLogger != null && m_objLogger.K(SourceLevels.Information))
                            {
                                strLog = String.Format(UAF.B(10705), m_sImageGearVersion);
                                m_objLogger.I(strLog);
                            }
                            // Format and PDF loading happens once per singleton, and only when
                            // NAF.I() returns true.
                            m_bDoPDF = NAF.I();
                            if (m_bDoPDF == true)
                                GB();
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(m_objLock);
                    lockTaken = false;
                }
            }

            if (m_objLogger != null)
            {
                // Logged only when no singleton is available after the attempt, and the PDF flag
                // is recorded with it.
                if(m_objLogger.K(SourceLevels.Error) && m_objSZE == null)
                {
                    strLog = String.Format(CultureInfo.InvariantCulture, UAF.B(10790), m_bDoPDF.ToString(CultureInfo.InvariantCulture));
                    m_objLogger.F(0, strLog);
                }
            }

            return m_objSZE;
        }


        /// <summary>
        /// end the service and stop threads in the pool
        /// </summary>
        internal static void AB()
        {
            bool lockTaken = false;
            String strLog;

            try
            {
                // The whole teardown runs under m_objLock, so Z and CB wait until it finishes.
                System.Threading.Monitor.Enter(m_objLock, ref lockTaken);

                //ensure threads are gone before resources are removed
                if (m_objLogger != null)
                {
                    strLog = String.Format(CultureInfo.InvariantCulture, UAF.B(10877));
                    m_objLogger.J(strLog);
                }

                // Set first so CB stops handing out workers and OnThreadCompleted does not restart
                // threads that are being stopped.
                m_bShuttingDown = true;
                // A null threadList means BB never built the pool, so only the PDF teardown below
                // applies.
                if (threadList != null)
                {
                    foreach (JAF item in threadList)
                    {
                        // Every worker gets S set before any event is signalled, so the flag is
                        // already in place when a thread wakes.
                        item.S = true;
                    }

                    // Setting each worker's event releases a thread that is waiting on it.
                    foreach (AutoResetEvent ev in events)
                    {
                        if(ev != null)
                        {
                            ev.Set();
                        }
                    }

                    // Each started thread gets up to 10 seconds to finish. A thread that does not
                    // finish is aborted, followed by a 100 ms pause. An exception for one slot is
                    // logged and the loop moves on.
                    for (int i = 0; i < iUtilCount; i++)
                    {
                        try
                        {
                            if (tList != null)
                            {
                                if (tList.Count > i)
                                {
                                    if (!tList[i].Join(10000))
                                    {
                                        tList[i].Abort();
                                        Thread.Sleep(100);
                                    }
                                }
                            }
                            // Drops this slot's event and zeroes the busy count, so later FB calls
                            // find no busy count to lower.
                            events[i] = null;
                            currentProcessingThreads = 0;
                        }
                        catch (Exception ex)
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.F(0, string.Format(CultureInfo.InvariantCulture, UAF.B(10962), i, ex.Message));
                            }
                        }
                    }

                    // Nulling tList makes the next BB rebuild the lists, the events and the first
                    // thread from scratch.
                    if (tList != null) { tList.Clear(); tList = null; }
                    if (pdfUtils != null) { pdfUtils.Clear(); pdfUtils = null; }
                    if (aUtils != null) { aUtils.Clear(); aUtils = null; }
                    if (iUtils != null) { iUtils.Clear(); iUtils = null; }
                    if (threadList != null) { threadList.Clear(); threadList = null; };
                    events = null;
                    iUtilCount = 0;
                }

                // Cleared again so a later CB can rebuild the pool.
                m_bShuttingDown = false;

                if (m_bGearIsUp)
                {
                    try
                    {
                        // Errors from ImGearPDF.Terminate are ignored, so m_bGearIsUp is still
                        // cleared and the lock is still released.
                        UnloadPDFComponents();
                    }
                    catch
                    { }

                    m_bGearIsUp = false;
                }
            }

            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(m_objLock);
                }
            }
        }


        /// <summary>
        /// This original approach is changed. Let each thread handle its own requests as it fit
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        internal static JAF BB(ComponentControl control)
        {
            MAF ut = null;

            // When called from CB this runs under m_objLock. The utility comes first, and it is
            // null when its list already holds MAXIMUM_THREAD_COUNT utilities that are all in use.
            ut = AcquireUtility(control);

            // First call since start or since AB: builds the shared lists and runs the worker in
            // slot 0. For example, the first ImageComponent request gets a new utility with H 0
            // bound to slot 0, and iUtilCount becomes 1.
            if (tList == null)
            {
                iUtilCount++;
                int increment = Interlocked.Increment(ref currentProcessingThreads);

                // A pool size of 0 would leave the events array empty, so it is given room for at
                // least one utility type.
                tList = new List<Thread>(MAXIMUM_POOL_THREAD_COUNT);
                threadList = new List<JAF>(MAXIMUM_POOL_THREAD_COUNT);
                events = new AutoResetEvent[Math.Max(MAXIMUM_POOL_THREAD_COUNT, MAXIMUM_THREAD_COUNT)];
                AutoResetEvent ev = new AutoResetEvent(false);
                events[0] = ev;

                // The worker gets its event, control, utility index, slot number and the PDF flag.
                // The CAF callback routes its completion to OnThreadCompleted.
                JAF th = new JAF(ev, control, ut.H, 0, m_bDoPDF);
                th.BB(new CAF(OnThreadCompleted));
                threadList.Add(th);
                tList.Add(new Thread(new ThreadStart(th.O)));
                tList[0].Start();
                ut.J = 0;
                ut.I = tList[0].ManagedThreadId;
                th.T = ut.I;
                if (m_objLogger != null)
                {
                    if (m_objLogger.K(SourceLevels.Information))
                    {
                        m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                            UAF.B(11140),
                            ut.I, currentProcessingThreads, iUtilCount, SZE.MAXIMUM_THREAD_COUNT));
                    }
                }

                return th;
            }

            // A null utility means this control's list is full and busy, and CB counts the null as
            // a failed attempt.
            if (ut == null)
            {
                if (m_objLogger != null)
                {
                    if(m_objLogger.K(SourceLevels.Information))
                    {
                        //must not happen really
                        m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                            UAF.B(11320),
                            currentProcessingThreads, iUtilCount, SZE.MAXIMUM_THREAD_COUNT));
                    }
                }
                return null;
            }

            if (ut.I == 0)
            {
                AutoResetEvent ev = new AutoResetEvent(false);
                // Slots are numbered across all control types, so iUtilCount indexes the shared
                // events, threadList and tList together.
                events[iUtilCount] = ev;

                JAF th = new JAF(ev, control, ut.H, iUtilCount, m_bDoPDF);
                th.BB(new CAF(OnThreadCompleted));
                threadList.Add(th);
                tList.Add(new Thread(new ThreadStart(th.O)));
                tList[iUtilCount].Start();
                ut.J = iUtilCount;
                // The post-increment stores this slot's thread id and then moves iUtilCount to the
                // next free slot.
                ut.I = tList[iUtilCount++].ManagedThreadId;
                th.T = ut.I;

                int increment = Interlocked.Increment(ref currentProcessingThreads);

                if (m_objLogger != null)
                {
                    if (m_objLogger.K(SourceLevels.Information))
                    {
                        m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                            UAF.B(11140),
                            ut.I, currentProcessingThreads, iUtilCount, SZE.MAXIMUM_THREAD_COUNT));
                    }
                }

                return th;
            }

            // The busy count is raised before the lookup and lowered again if the slot is empty.
            int increment1 = Interlocked.Increment(ref currentProcessingThreads);

            // A reused utility's J points at the worker slot it was bound to, and that same worker
            // is handed out again.
            JAF work = threadList[ut.J];
            if (work == null)
            {
                int decrement = Interlocked.Decrement(ref currentProcessingThreads);
                if (m_objLogger != null)
                {
                    if (m_objLogger.K(SourceLevels.Information))
                    {
                        //must not happen really
                        m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                            UAF.B(11512),
                            currentProcessingThreads, iUtilCount, SZE.MAXIMUM_THREAD_COUNT));
                    }
                }
                return null;
            }

            // Polls every 10 ms, logging each round, until the worker's U value drops to zero. The
            // lock taken by CB stays held during this wait.
            while (work.U > 0)
            {
                if (m_objLogger != null)
                {
                    if (m_objLogger.K(SourceLevels.Information))
                    {
                        m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                            UAF.B(11698),
                            ut.I, currentProcessingThreads, iUtilCount, SZE.MAXIMUM_THREAD_COUNT));
                    }
                }
                Thread.Sleep(10);
            }

            if (m_objLogger != null)
            {
                if (m_objLogger.K(SourceLevels.Information))
                {
                    m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                        UAF.B(11914),
                        ut.I, currentProcessingThreads, iUtilCount, SZE.MAXIMUM_THREAD_COUNT));
                }
            }

            return work;
        }


        /// <summary>
        /// wait until a worker is available for the component and return it
        /// </summary>
        internal static JAF CB(ComponentControl control, long requestId)
        {
            bool lockTaken = false;

            try
            {
                // The lock is held for the whole search, so only one request picks a worker at a
                // time.
                System.Threading.Monitor.Enter(m_objLock, ref lockTaken);

                JAF listener = null;
                // At most five BB attempts that return null are made, back to back with no delay,
                // before CB gives up and returns null.
                int sleepLimit = 5;
                while (listener == null)
                {
                    //if we are shutting down exit
                    if (m_bShuttingDown == true)
                    {
                        break;
                    }
                    else
                    {
                        //wait here until a object is available
                        while (currentProcessingThreads >= SZE.MAXIMUM_THREAD_COUNT)
                        {
                            // Blocks while the busy count is at the limit, and m_objLock stays
                            // held during the wait. FB signals emptyPool when it releases a
                            // utility from a full pool.
                            emptyPool.WaitOne();
                        }

                        try
                        {
                            // A null here means there is no free utility and no room for a new
                            // one. A non-null worker is returned at once.
                            listener = BB(control);
                            if (m_objLogger.K(SourceLevels.Verbose))
                            {
                                m_objLogger.J(string.Format(CultureInfo.InvariantCulture, UAF.B(12110),
                                                       requestId, currentProcessingThreads));
                            }

                            if (listener != null)
                            {
                                return listener;
                            }

                            if (m_objLogger != null)
                            {
                                if (m_objLogger.K(SourceLevels.Warning))
                                {
                                    m_objLogger.H(0, string.Format(CultureInfo.InvariantCulture, UAF.B(12242),
                                                       currentProcessingThreads, SZE.MAXIMUM_THREAD_COUNT));
                                }
                            }
                            if (--sleepLimit <= 0)
                                return null;

                        }
                        catch (Exception ex)
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.F(0, string.Format(CultureInfo.InvariantCulture, UAF.B(12438), ex.Message));
                            }
                            // Any exception ends the search, and CB returns null.
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(m_objLock);
                }
            }

            return null;
        }



        /// <summary>
        /// Replaces the worker at slot index, reusing that slot's event and binding the new thread
        /// to utility utilityIndex of the control's list. The utility is left free (K false) with M
        /// set. Any failure sets m_bShuttingDown, which makes CB return null until AB clears it.
        /// </summary>
        internal static void DB(int index, ComponentControl control, int utilityIndex)
        {
            MAF objUtil;
            try
            {
                if (m_objLogger.K(SourceLevels.Information))
                {
                    m_objLogger.I(String.Format(CultureInfo.InvariantCulture, UAF.B(12614), index));
                }

                objUtil = null;
                JAF taskHandler = new JAF(events[index], control, utilityIndex, index, m_bDoPDF);
                taskHandler.BB(new CAF(OnThreadCompleted));
                threadList[index] = taskHandler;
                // The new thread overwrites the slot in tList, so AB joins the replacement rather
                // than the ended thread.
                tList[index] = new Thread(new ThreadStart(taskHandler.O));
                tList[index].Start();

                objUtil = EB(control, utilityIndex);
                objUtil.J = index;
                objUtil.I = tList[index].ManagedThreadId;
                taskHandler.T = objUtil.I;

                objUtil.K = false;
                objUtil.M = true;
            }
            catch (Exception ex)
            {
                m_bShuttingDown = true;
                if (m_objLogger != null)
                {
                    m_objLogger.G(0, string.Format(CultureInfo.InvariantCulture, UAF.B(12687), ex.Message));
                }
            }
        }


        /// <summary>
        /// have to identified utility class for public service calls
        /// </summary>
        /// <param name="control"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal static MAF EB(ComponentControl control, int index)
        {
            // Looks up an existing utility by its list index. ImageComponent, ImagXpress and any
            // other value share iUtils. The list must already exist and contain index, or the
            // lookup throws.
            MAF ut = null;

            switch (control)
            {
                case ComponentControl.ImageComponent:
                default:
                    ut = iUtils[index];
                    break;
                case ComponentControl.DrarivanImage:
                    ut = aUtils[index];
                    break;
                case ComponentControl.ImagXpress:
                    ut = iUtils[index];
                    break;
                case ComponentControl.PdfXpress:
                    ut = pdfUtils[index];
                    break;
            }

            return ut;
        }


        /// <summary>
        /// Releases a utility after a request. If M is still false, the release is logged as an
        /// error. If K is also false, the call returns without touching the busy count, so
        /// releasing an idle utility twice lowers the count only once.
        /// </summary>
        internal static void FB(ref MAF utility)
        {
            if (utility.M == false)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.F(0, string.Format(CultureInfo.InvariantCulture, UAF.B(12897),
                        utility.L, utility.I, utility.J, utility.N, utility.K));
                }

                if (utility.K == false)
                    return;
            }

            //at this point we see called in our 'finally' block. Hopefull. Reset the state, so this 
            //object can be reused
            utility.K = false;
            // Clearing K lets AcquireUtility hand this utility out again.
            utility.M = false;

            if(m_objLogger.K(SourceLevels.Information))
            {
                // Logs the count as it will be after the decrement below, clamped at 0.
                int thread = currentProcessingThreads > 0 ? currentProcessingThreads - 1 : currentProcessingThreads;
                m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                    UAF.B(13087), utility.I, thread, utility.N));
            }

            // At or above the limit a CB may be blocked on emptyPool, so the release also signals
            // it. For example, with a limit of 8 and a count of 8, the count drops to 7 and one
            // waiting CB resumes.
            if (currentProcessingThreads >= SZE.MAXIMUM_THREAD_COUNT)
            {
                int decrement = Interlocked.Decrement(ref currentProcessingThreads);

                if(m_objLogger.K(SourceLevels.Information))
                {
                    int thread2 = currentProcessingThreads;
                    m_objLogger.I(String.Format(CultureInfo.InvariantCulture,
                        UAF.B(13235), utility.I, thread2, utility.N));
                }

                emptyPool.Set();
            }
            else if (currentProcessingThreads > 0)
            {
                // Below the limit no signal is sent, and the count is lowered only while it is
                // positive, so this path never takes it under 0.
                int decrement = Interlocked.Decrement(ref currentProcessingThreads);
            }
        }

        /// <summary>
        /// load the image formats and the pdf support using configured or installed paths
        /// </summary>
        internal static void GB()
        {
            // The current directory is saved so it can be restored after PDF loading switches it
            // to the resource path.
            string currentDirectory = Directory.GetCurrentDirectory();
            bool directoryChanged = false;
            bool includePostScript = true;
            try
            {
                // The format setting is lowercased and checked against fixed tokens. When the
                // setting is missing or empty, camera raw and common formats are both loaded and
                // PostScript stays included.
                string formats = ConfigurationManager.AppSettings[UAF.B(13429)];
                if (!String.IsNullOrEmpty(formats))
                {
                    formats = formats.ToLower(CultureInfo.InvariantCulture);
                    // Camera raw formats load unless the list contains both of these tokens.
                    if (!formats.Contains(UAF.B(13462)) || !formats.Contains(UAF.B(13473)))
                    {
                        LoadCameraRaw();
                    }
                    ImGearCommonFormats.Initialize();
                    includePostScript = !formats.Contains(UAF.B(13504));
                    // This token ends loading after the common formats, skipping the license
                    // lookup and PDF. The return happens before any directory change.
                    if (formats.Contains(UAF.B(13509)))
                    {
                        return;
                    }
                }
                else
                {
                    LoadCameraRaw();
                    ImGearCommonFormats.Initialize();
                }

                string licensePath = ConfigurationManager.AppSettings[UAF.B(13520)];
                string resourcePath = ConfigurationManager.AppSettings[UAF.B(13549)];
                // A path that is not configured is filled from a registry key under HKLM named
                // with the major product version. The defaults are built from the install path
                // when a registry value is missing, and the path stays empty if the key is absent.
                if (String.IsNullOrEmpty(resourcePath) || String.IsNullOrEmpty(licensePath))
                {
                    string majorVersion = ImageGear.Web.PegasusComponent.MajorProductVersion();
                    string installPath = String.Format(UAF.B(13570), majorVersion);
                    string registryPath = String.Format(UAF.B(13661), majorVersion);
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath);
                    if (key != null)
                    {
                        if (String.IsNullOrEmpty(licensePath))
                        {
                            licensePath = (string)key.GetValue(UAF.B(13736), installPath + UAF.B(13773));
                        }
                        if (String.IsNullOrEmpty(resourcePath))
                        {
                            resourcePath = (string)key.GetValue(UAF.B(13800), installPath) + UAF.B(13815);
                        }
                    }
                }

                if (!String.IsNullOrEmpty(resourcePath))
                {
                    // A path starting with '~' is app-relative and is mapped to a physical path
                    // through HostingEnvironment.MapPath.
                    if (resourcePath[0] == '~')
                        resourcePath = HostingEnvironment.MapPath(resourcePath);
                }
                if (resourcePath != null && resourcePath.Length > 0)
                {
                    // The current directory points at the resource path while the PDF formats
                    // load.
                    Directory.SetCurrentDirectory(resourcePath);
                    directoryChanged = true;
                }

                if (!String.IsNullOrEmpty(licensePath))
                {
                    if (licensePath[0] == '~')
                        licensePath = HostingEnvironment.MapPath(licensePath);
                }

                // PDF and optional PostScript filters are added on every GB call, but
                // ImGearPDF.Initialize runs only while m_bGearIsUp is false.
                LoadPDF(licensePath, includePostScript);
                if (!m_bGearIsUp)
                {
                    LoadPDFComponents(licensePath);
                }
                m_bGearIsUp = true;

                // The restore here, the one in the catch and the one in finally all check
                // directoryChanged, which is cleared after the first restore so the directory is
                // set back once.
                if (directoryChanged)
                {
                    Directory.SetCurrentDirectory(currentDirectory);
                    directoryChanged = false;
                }
            }
            catch (Exception ex)
            {
                if (directoryChanged)
                {
                    Directory.SetCurrentDirectory(currentDirectory);
                    directoryChanged = false;
                }

                // Loading errors are logged and not rethrown, so Z still returns the singleton.
                PAF logger = PAF.D();
                if (logger != null)
                {
                    logger.F(0, String.Format(CultureInfo.InvariantCulture, UAF.B(13824), ex.Message));
                }
            }
            finally
            {
                if (directoryChanged)
                {
                    Directory.SetCurrentDirectory(currentDirectory);
                    directoryChanged = false;
                }
            }
        }

        /// <summary>
        /// Returns the first free utility for the control and marks it in use. If none is free and
        /// the list is below MAXIMUM_THREAD_COUNT, it creates one; otherwise it returns null. Lists
        /// are created on first use, and ImageComponent, ImagXpress and unknown values share
        /// iUtils.
        /// </summary>
        private static MAF AcquireUtility(ComponentControl control)
        {
            List<MAF> ar = null;
            int i;
            MAF objUtil;
            switch (control)
            {
                case ComponentControl.ImageComponent:
                default:
                    if (iUtils == null)
                    {
                        iUtils = new List<MAF>(MAXIMUM_THREAD_COUNT);
                    }

                    ar = iUtils;
                    break;
                case ComponentControl.DrarivanImage:
                    if (aUtils == null)
                    {
                        aUtils = new List<MAF>(MAXIMUM_THREAD_COUNT);
                    }

                    ar = aUtils;
                    break;
                case ComponentControl.ImagXpress:
                    if (iUtils == null)
                    {
                        iUtils = new List<MAF>(MAXIMUM_THREAD_COUNT);
                    }

                    ar = iUtils;
                    break;
                case ComponentControl.PdfXpress:
                    if (pdfUtils == null)
                    {
                        pdfUtils = new List<MAF>(MAXIMUM_THREAD_COUNT);
                    }

                    ar = pdfUtils;
                    break;
            }

            for (i = 0; i < ar.Count; i++)
            {
                // K marks a utility as in use. M is cleared so that it is set again only when
                // OnThreadCompleted runs for this utility.
                if (ar[i].K == false)
                {
                    ar[i].K = true;
                    ar[i].M = false;
                    return ar[i];
                }
            }

            if (ar.Count < MAXIMUM_THREAD_COUNT)
            {
                objUtil = new MAF();
                objUtil.J = 0;
                objUtil.K = true;
                switch (control)
                {
                    case ComponentControl.DrarivanImage:
                        objUtil.L = ComponentControl.DrarivanImage;
                        break;
                    case ComponentControl.ImagXpress:
                        objUtil.L = ComponentControl.ImagXpress;
                        break;
                    case ComponentControl.ImageComponent:
                        objUtil.L = ComponentControl.ImageComponent;
                        break;
                    case ComponentControl.PdfXpress:
                        objUtil.L = ComponentControl.PdfXpress;
                        break;
                    // A control value outside the four known ones fails here with HTTP 500 only
                    // when a new utility is needed. A free utility in iUtils is still returned for
                    // such a value.
                    default:
                        {
                            throw new HttpException(500, UAF.B(13921));
                        }
                }

                objUtil.I = 0;
                objUtil.H = ar.Count;
                ar.Add(objUtil);
                return objUtil;
            }
            else
                return null;
        }

        /// <summary>
        /// Callback that a JAF raises through CAF. Normally it marks utility e.I in the list for
        /// e.F as completed (M) and copies the event fields into it. A G of -2 instead restarts the
        /// worker at slot e.H through DB, unless the pool is shutting down. Exceptions are logged
        /// and swallowed.
        /// </summary>
        private static void OnThreadCompleted(Object sender, DAF e)
        {
            try
            {
                if(m_objLogger.K(SourceLevels.Information))
                {
                    m_objLogger.I(string.Format(CultureInfo.InvariantCulture, UAF.B(14028),
                        e.J, e.F));
                }

                if (e.G != -2)
                {
                    switch (e.F)
                    {
                        case ComponentControl.ImageComponent:
                        default:
                            if (iUtils != null)
                            {
                                iUtils[e.I].M = true;
                                UpdateUtility(iUtils, e);
                            }
                            break;
                        case ComponentControl.DrarivanImage:
                            if (aUtils != null)
                            {
                                aUtils[e.I].M = true;
                                UpdateUtility(aUtils, e);
                            }
                            break;
                        case ComponentControl.ImagXpress:
                            if (iUtils != null)
                            {
                                iUtils[e.I].M = true;
                                UpdateUtility(iUtils, e);
                            }
                            break;
                        case ComponentControl.PdfXpress:
                            if (pdfUtils != null)
                            {
                                pdfUtils[e.I].M = true;
                                UpdateUtility(pdfUtils, e);
                            }
                            break;
                    }
                }
                else
                {//fatal apparently terminated, just replace ...
                    if(m_objLogger.K(SourceLevels.Information))
                    {
                        m_objLogger.I(string.Format(CultureInfo.InvariantCulture, UAF.B(14111),
                            e.J));
                    }

                    if (!m_bShuttingDown)
                    {
                        DB(e.H, e.F, e.I);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.G(0, string.Format(CultureInfo.InvariantCulture, UAF.B(14152),
                   e.J, e.F, ex.Message));
            }
        }

        /// <summary>
        /// Runs on AppDomain unload: stops the pool, then drops the singleton.
        /// </summary>
        private static void currentDomain_UnloadHandler(Object sender, EventArgs e)
        {
            AB();
            m_objSZE = null;
        }

        private static void UpdateUtility(List<MAF> utilities, DAF e)
        {
            utilities[e.I].L = e.F;
            utilities[e.I].J = e.H;
            utilities[e.I].I = e.J;
            utilities[e.I].N = e.G;
        }

        /// <summary>
        /// classic IDisposable pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Every Dispose call, from either path, tears down the shared static pool whatever the
            // value of disposing.
            AB();
        }

        private static void LoadCameraRaw()
        {
            ImGearCameraRawFormats.Initialize();
        }


        /// <summary>
        /// initalize pdf components
        /// </summary>
        /// <param name="licensePath"></param>
        private static void LoadPDFComponents(string licensePath = null)
        {
            // An empty license path falls back to ImGearPDF's parameterless initialization.
            if (!String.IsNullOrEmpty(licensePath))
            {
                ImGearPDF.Initialize(licensePath);
            }
            else
            {
                ImGearPDF.Initialize();
            }
        }
        
        private static void UnloadPDFComponents()
        {
            ImGearPDF.Terminate();
        }
        /// <summary>
        /// update image file formats with pdf support using .Net Licensing method
        /// </summary>
        private static void LoadPDF(string licensePath = null, bool includePostScript = false)
        {
            //Initialize with config info
            if (!String.IsNullOrEmpty(licensePath))
            {
                // Each filter is inserted at index 0, so when PostScript is included it ends up
                // ahead of PDF in the filter list.
                ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePDFFormat(licensePath));
                if (includePostScript)
                    ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePSFormat(licensePath));
            }
            else
            {
                ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePDFFormat());
                if (includePostScript)
                    ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePSFormat());
            }
        }
    }
}
