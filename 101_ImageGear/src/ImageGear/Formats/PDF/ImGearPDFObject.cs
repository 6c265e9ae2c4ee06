using System;
using System.Runtime.InteropServices;
using System.Text;
using A;
using ImageGear.Core;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The base of the wrappers of the native PDF engine's objects: it holds the native handle
    /// and releases it once, on Dispose. The wrappers reach the handle and the error helper under
    /// the names their files use; each name is the same handle and the same helper.
    /// </summary>
    public abstract class ImGearPDFObject : IDisposable
    {
        /// <summary>The native handle; the wrappers' files call it C, m_obj and the other names below.</summary>
        internal IntPtr m_obj;

        private bool disposed;

        internal IntPtr C
        {
            get { return m_obj; }
            set { m_obj = value; }
        }

        internal IntPtr _obj
        {
            get { return m_obj; }
            set { m_obj = value; }
        }

        internal IntPtr ptr
        {
            get { return C; }
            set { C = value; }
        }

        internal IntPtr PDFPtr
        {
            get { return C; }
            set { C = value; }
        }

        internal IntPtr _elementObj
        {
            get { return C; }
            set { C = value; }
        }

        internal IntPtr hObj
        {
            get { return m_obj; }
            set { m_obj = value; }
        }

        internal IntPtr _handle
        {
            get { return C; }
            set { C = value; }
        }

        /// <summary>The engine's last error for obj: its code, and its message in message (at most length characters).</summary>
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDF_GetLastError")]
        internal static extern int SB(IntPtr obj, StringBuilder message, uint length);

        /// <summary>The host encoding of the engine's text.</summary>
        internal static int HostEncoding
        {
            get { return GPD.IR; }
        }

        /// <summary>Where the native library is loaded from.</summary>
        internal static class RuntimeLibrary
        {
            internal static string LibraryPath = "";

            internal static void setLibraryPath(string libraryPath)
            {
                LibraryPath = libraryPath;
            }
        }

        /// <summary>Turns what a native call threw into the library's error.</summary>
        internal void RB(Exception ex)
        {
            if (ex is ImGearException)
            {
                throw ex;
            }
            ImGearException.H(ImGearErrorCodes.ERROR_INTERNAL, ex.Message, ex);
        }

        internal void HandleException(Exception ex)
        {
            RB(ex);
        }

        internal void DealExceptions(Exception ex)
        {
            RB(ex);
        }

        internal void ExceptionHandle(Exception ex)
        {
            RB(ex);
        }

        internal void SetExceptionObject(Exception ex)
        {
            RB(ex);
        }

        internal void throwError(Exception ex)
        {
            RB(ex);
        }

        internal void HandleError(Exception ex)
        {
            RB(ex);
        }

        /// <summary>Releases the native object; a wrapper overrides the one of these names its file uses.</summary>
        internal virtual void PB()
        {
            DeleteObject();
        }

        internal virtual void DeleteObject()
        {
            UnmanagedDelete();
        }

        internal virtual void UnmanagedDelete()
        {
            FreeResource();
        }

        internal virtual void FreeResource()
        {
            OnBeforeDestroy();
        }

        internal virtual void OnBeforeDestroy()
        {
            destroyHandle();
        }

        internal virtual void destroyHandle()
        {
            InternalDispose();
        }

        internal virtual void InternalDispose()
        {
            NB();
        }

        internal virtual void NB()
        {
        }

        public virtual void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                if (C != IntPtr.Zero)
                {
                    PB();
                }
            }
        }
    }
}
