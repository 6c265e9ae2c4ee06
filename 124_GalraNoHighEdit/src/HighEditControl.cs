using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace GalraNo.HighEdit
{
    /// <summary>
    /// Owns a native editor window that lives on a dedicated STA thread with its own message pump.
    /// Every other call depends on Initialize having returned true, because until then the wrapper
    /// field is still null.
    /// </summary>
    public class HighEditControl : IHighEditControl
    {
        private HighEditWrapper m_HighEdit;
        private readonly object m_LockObject = new object();
        private ApplicationContext m_ApplicationContext;
        private Thread m_Thread;
        private ManualResetEvent m_WaitHandle;

        private bool m_Initialized;
        private Exception m_Exception;

        private int X { get; }
        private int Y { get; }
        private int Width { get; }
        private int Height { get; }

        public HighEditControl() : this(0, 0, 0, 0)
        {
        }

        public HighEditControl(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            m_WaitHandle = new ManualResetEvent(false);
        }

        public bool Initialize()
        {
            // This lock-free check skips the lock on repeat calls. The check is repeated inside
            // the lock, so two racing first calls still start only one thread.
            if (m_Initialized)
            {
                return m_Initialized;
            }

            lock (m_LockObject)
            {
                if (m_Initialized)
                {
                    return m_Initialized;
                }

                Trace.WriteLine("Initialize HighEdit control...");
                
                // The handle is reset so that a signal left over from an earlier failed attempt
                // cannot end this wait immediately.
                m_WaitHandle.Reset();
                m_Exception = null;
                
                // The wrapper must be created on this thread. Its window belongs to this thread,
                // so only this thread's pump dispatches that window's messages.
                m_Thread = new Thread(() =>
                {
                    try
                    {
                        // Setup application context to prevent blocking on the pump
                        m_ApplicationContext = new ApplicationContext();
                        
                        Trace.WriteLine("Creating HighEdit MFC control.");
                        
                        // Create the actual 32bit MFC DLL
                        m_HighEdit = new HighEditWrapper(X, Y, Width, Height, ControlCreated);
                        
                        Trace.WriteLine("Starting message pump for HighEdit MFC control.");

                        // This message pump will normally recieve messages through WndProc
                        Application.Run(m_ApplicationContext);
                    }
                    catch (Exception ex)
                    {
                        // Set the caught error so that we can show it later
                        m_Exception = ex;

                        // Set the wait handle so that the flow will return to our thread
                        if (m_WaitHandle != null && !m_WaitHandle.SafeWaitHandle.IsClosed)
                        {
                            // The handle may already be disposed if Dispose ran while this thread
                            // was still starting up. The guard keeps the failure path from
                            // throwing again.
                            m_WaitHandle.Set();
                        }
                    }
                });

                // Need to let COM know it can't block waiting
                m_Thread.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the process alive after the host's foreground
                // threads exit.
                m_Thread.IsBackground = true;

                Trace.WriteLine("Starting background thread to initialize 32bit MFC HighEdit control.");

                var start = DateTime.Now;
                m_Thread.Start();

                Trace.WriteLine("Waiting for initialization to complete.");

                // Waits at most 10 seconds for either of two signals: ControlCreated, or the catch
                // block on the worker thread. A timeout leaves the control uninitialized, but the
                // worker thread keeps running.
                if (m_WaitHandle.WaitOne(10000))
                {
                    // The handle is also set on failure, so a signal alone does not mean success.
                    // The stored exception is what tells the two cases apart.
                    if (m_Exception == null)
                    {
                        Trace.WriteLine($"Time taken to initialize control: {(DateTime.Now - start).TotalMilliseconds:N0} ms");
                        m_Initialized = true;
                    }
                    else
                    {
                        Log(
                            $"An error occurred initializing the HighEdit control: {m_Exception.Message}{Environment.NewLine}{m_Exception}",
                            EventLogEntryType.Error);
                    }
                }
                else
                {
                    Log(
                        "Timed out wait for the HighEdit control to initialize.",
                        EventLogEntryType.Error);
                }

                return m_Initialized;
            }
        }

        public bool LoadDocument(string filePath)
        {
            // The native editor reports success as 1. Any other value is treated as failure.
            return m_HighEdit.LoadData(filePath) == 1;
        }

        public bool SaveDocument(string destinationPath)
        {
            return m_HighEdit.SaveData(destinationPath) == 1;
        }

        public void Paginate()
        {
            m_HighEdit.Paginate();
        }

        public bool LoadRichText(string filePath)
        {
            return m_HighEdit.LoadRtf(filePath) == 1;
        }

        public bool SaveRichText(string filePath)
        {
            return m_HighEdit.SaveRtf(filePath) == 1;
        }

        public bool Show()
        {
            // ShowWindow returns the previous visibility. Negating it means Show returns true only
            // when the window was hidden before this call. Command 5 is SW_SHOW.
            return Win32Api.ShowWindow(m_HighEdit.Handle, 5) == false;
        }

        public bool Hide()
        {
            // Command 0 is SW_HIDE. Here the return value is true when the window was visible
            // before this call.
            return Win32Api.ShowWindow(m_HighEdit.Handle, 0);
        }

        private void ControlCreated(object sender, EventArgs args)
        {
            Trace.WriteLine("Control created!");

            // This is called from the worker thread during WM_CREATE, and it releases the wait in
            // Initialize. That is still inside the wrapper's constructor, before its result is
            // assigned, so the wrapper is taken from the sender here.
            m_HighEdit = (HighEditWrapper) sender;
            m_WaitHandle.Set();
        }

        private static void Log(string message, EventLogEntryType type)
        {
            try
            {
                if (!EventLog.SourceExists("GalraNo.HighEdit"))
                {
                    // Creating an event source needs administrative rights.
                    EventLog.CreateEventSource("GalraNo.HighEdit", "Application");
                }
                EventLog.WriteEntry("GalraNo.HighEdit", message, type);
            }
            catch (Exception)
            {
                // Without those rights the message goes to the trace, and Initialize still
                // returns false.
                Trace.WriteLine(message);
            }
        }

        #region Disposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Explicitly dispose of the application context (since we're not currently a real Form)
            if (m_ApplicationContext != null)
            {
                // Tell the context we aren't running anymore
                m_ApplicationContext.ExitThread();
                
                // Now dispose of it
                m_ApplicationContext.Dispose();
                m_ApplicationContext = null;
            }

            // Dispose of the unmanaged MFC HighEdit instance
            if (m_HighEdit != null)
            {
                // Destroys the native window. Its handle becomes zero, which makes any later call
                // on the wrapper throw ObjectDisposedException.
                m_HighEdit.Dispose();
                m_HighEdit = null;
            }

            if (m_WaitHandle != null)
            {
                m_WaitHandle.Dispose();
                m_WaitHandle = null;
            }
        }

        #endregion
    }
}
