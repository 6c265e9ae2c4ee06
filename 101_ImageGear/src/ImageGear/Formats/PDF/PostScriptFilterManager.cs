using System;
using System.IO;
using ImageGear.Core;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The PostScript library, shared by all threads: it turns PostScript into PDF. It is made
    /// only when the library file is there; none ships with this build.
    /// </summary>
    internal sealed class PostScriptFilterManager : IDisposable
    {
        internal int sharedcount;

        private readonly string libraryPath;

        internal PostScriptFilterManager(string libraryPath)
        {
            this.libraryPath = libraryPath;
            sharedcount = 1;
        }

        internal static bool libraryExists(string libraryPath)
        {
            return File.Exists(libraryPath);
        }

        internal static void loadLibrary()
        {
        }

        internal void share()
        {
            sharedcount++;
        }

        internal void unshare()
        {
            sharedcount--;
        }

        /// <summary>The PDF the library makes of a PostScript stream.</summary>
        internal ImGearReadFile GetDIBhandle(ImGearReadFile loadBase, int xDPI, int yDPI, string password, bool charify)
        {
            ImGearException.ThrowError(ImGearErrorCodes.FL_NO_INITIALIZATION, libraryPath);
            return null;
        }

        /// <summary>The name of the PDF file the library makes of a PostScript file.</summary>
        internal string GetDIBhandle(string filename, int xDPI, int yDPI, string password, bool charify)
        {
            ImGearException.ThrowError(ImGearErrorCodes.FL_NO_INITIALIZATION, libraryPath);
            return null;
        }

        public void Dispose()
        {
        }
    }
}
