using System;
using A;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The PDF engine of one thread: ImGearPDF.Initialize makes it for the thread, each further
    /// Initialize shares it, and it stops the engine when Terminate has released every share.
    /// </summary>
    internal sealed class WinPDFFilterManager : IDisposable
    {
        internal readonly int threadId;

        internal int sharedcount;

        private readonly PdfEngine engine;

        /// <summary>Starts the engine with its resources under resourcePath; the first manager made initializes the engine's library.</summary>
        internal WinPDFFilterManager(int threadId, string resourcePath, string libraryPath, bool first)
        {
            this.threadId = threadId;
            engine = new PdfEngine(0, resourcePath, resourcePath, first);
            sharedcount = 1;
        }

        internal void share(bool initialize)
        {
            sharedcount++;
        }

        internal void unshare()
        {
            sharedcount--;
        }

        /// <summary>Loads the native library by a first call into it.</summary>
        internal static void loadLibrary()
        {
            OnLoadLibrary();
            OnUnloadLibrary();
        }

        internal static void OnLoadLibrary()
        {
            PdfEngine.Lock();
        }

        internal static void OnUnloadLibrary()
        {
            PdfEngine.Unlock();
        }

        public void Dispose()
        {
            engine.ON();
            engine.Dispose();
        }
    }
}
