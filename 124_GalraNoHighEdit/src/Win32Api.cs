using System;
using System.Runtime.InteropServices;

namespace GalraNo.HighEdit
{
    /// <summary>
    /// The Win32 calls the HighEdit wrapper makes on the native editor window.
    /// </summary>
    internal static class Win32Api
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string moduleName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
    }
}
