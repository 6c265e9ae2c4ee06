using System;
using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Locates one native library of this assembly by its file name. D takes the folder a caller
    /// names for it; an empty folder leaves the normal search (on Mono, the dllmap of the
    /// assembly's config) to find it.
    /// </summary>
    internal sealed class NW
    {
        private string name;
        private string extension;
        private string folder = string.Empty;

        public NW(string name, string extension)
        {
            this.name = name;
            this.extension = extension;
        }

        /// <summary>
        /// Loads the library from the given folder on Windows, so that the bindings declared by name
        /// resolve to it.
        /// </summary>
        public void D(string libraryPath)
        {
            folder = libraryPath ?? string.Empty;
            if (folder.Length != 0 && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                LoadLibrary(Path.Combine(folder, name + extension));
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);
    }
}
