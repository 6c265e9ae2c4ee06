using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalraNo.HighEdit
{
    /// <summary>
    /// Wraps the HighEdit unmanaged MFC DLL into a HighEdit NativeWindow control instance.
    /// </summary>
    internal sealed class HighEditWrapper : NativeWindow, IDisposable
    {
        /// <summary>
        /// Wraps the native editor window so its messages can be observed and editor commands can
        /// be sent to it by message.
        /// </summary>
        private readonly EventHandler m_CreatedHandler;
        private bool m_Disposed;

        public HighEditWrapper(int x, int y, int width, int height, EventHandler createdHandler = null)
        {
            // A null module name returns the handle of the executable, which is the instance the
            // window class is registered under.
            var instance = new HandleRef(null, Win32Api.GetModuleHandle(null));

            // Register the window class
            Trace.WriteLine($"Calling HighEditInit(0x{instance.Handle.ToInt32():X8})...");
            var result = NativeHighEdit.HighEditInit(instance);
            if (!result)
            {
                throw new Exception("Unable to register HighEdit window class.");
            }

            // This must be assigned before CreateHandle, because WM_CREATE arrives during that
            // call and WndProc reads this field.
            m_CreatedHandler = createdHandler;

            // Create the native window (not a real window, it's just a Win32 class thing.)
            var createParams = new CreateParams
            {
                ClassName = NativeHighEdit.CLASS_HIGHEDIT,
                Caption = string.Empty, // Mono's window creation does not accept a null caption
                Style = 0x2FF0B80, // WS_CLIPCHILDREN | WS_OVERLAPPEDWINDOW | WS_VSCROLL | WS_HSCROLL | HS_PROFILE | HS_NOTIFY | HS_UNDO | HS_HEADFOOT
                X = x,
                Y = y,
                Width = width,
                Height = height
            };
            
            Trace.WriteLine("Creating the actual HighEdit control.");
            CreateHandle(createParams); // Actually need to call this after setting the callback
        }

        protected override void WndProc(ref Message m)
        {
            // The base call runs first so that the native result of WM_CREATE is already in Result
            // when it is checked.
            base.WndProc(ref m);
            Trace.WriteLine($"HWND: 0x{m.HWnd.ToInt32():X8}, Msg: 0x{m.Msg:X4}, WParam: 0x{m.WParam.ToInt32():X}, LParam: 0x{m.LParam.ToInt32():X}, LResult: 0x{m.Result.ToInt32():X}");
            
            // WM_CREATE
            if (m.Msg == 0x0001 && m.Result == IntPtr.Zero && m_CreatedHandler != null)
            {
                m_CreatedHandler(this, EventArgs.Empty);
            }
        }

        protected override void OnHandleChange()
        {
            // Update disposed based on current handle value
            m_Disposed = Handle == IntPtr.Zero;
        }

        // Load a *.HEK file
        public int LoadData(string filePath)
        {
            CheckDisposed();
            // The editor receives an ANSI path, so characters outside the current code page do not
            // survive the conversion. The buffer is freed once the synchronous SendMessage
            // returns.
            var filePathPtr = Marshal.StringToHGlobalAnsi(filePath);

            try
            {
                var result = (int) Win32Api.SendMessage(Handle, NativeHighEdit.HE_LOADDATA, IntPtr.Zero, filePathPtr);
                Trace.WriteLine($"Calling HE_LOADDATA with '{filePath}' returned: {result}");
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(filePathPtr);
            }
        }

        // Save as the same *.HEK file
        public int SaveData(string destinationPath)
        {
            CheckDisposed();
            var filePathPtr = Marshal.StringToHGlobalAnsi(destinationPath);

            try
            {
                var result = (int) Win32Api.SendMessage(Handle, NativeHighEdit.HE_SAVEDATA, (IntPtr) NativeHighEdit.OF_DEFHESAVE, filePathPtr);
                Trace.WriteLine($"Calling HE_SAVEDATA with '{destinationPath}' returned: {result}");
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(filePathPtr);
            }
        }

        public int Paginate()
        {
            CheckDisposed();
            var result = (int) Win32Api.SendMessage(Handle, NativeHighEdit.HE_PAGINATE, IntPtr.Zero, IntPtr.Zero);
            Trace.WriteLine($"Calling HE_PAGINATE returned: {result}");
            return result;
        }

        // Rich Text files
        public int LoadRtf(string filePath)
        {
            CheckDisposed();
            var filePathPtr = Marshal.StringToHGlobalAnsi(filePath);

            try
            {
                var result = (int) Win32Api.SendMessage(Handle, NativeHighEdit.HE_LOADRTF, IntPtr.Zero, filePathPtr);
                Trace.WriteLine($"Calling HE_LOADRTF with '{filePath}' returned: {result}");
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(filePathPtr);
            }
        }

        public int SaveRtf(string destinationPath)
        {
            CheckDisposed();
            var filePathPtr = Marshal.StringToHGlobalAnsi(destinationPath);

            try
            {
                // This uses the same open flags as SaveData.
                var result = (int) Win32Api.SendMessage(Handle, NativeHighEdit.HE_SAVERTF, (IntPtr) NativeHighEdit.OF_DEFHESAVE, filePathPtr);
                Trace.WriteLine($"Calling HE_SAVERTF with '{destinationPath}' returned: {result}");
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(filePathPtr);
            }
        }

        private void CheckDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("HighEdit control is already disposed.");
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
            // Destroying the window triggers OnHandleChange, which marks this wrapper as disposed.
            // Mono destroys only windows that belong to a Control, so there the handle is only
            // released and the window goes with its thread.
            if (Type.GetType("Mono.Runtime") == null)
            {
                DestroyHandle();
            }
            ReleaseHandle();
        }

        #endregion
    }
}
