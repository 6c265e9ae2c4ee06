using System;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The version of this library, whose parts name the annotation assembly that the page view
    /// loads at run time.
    /// </summary>
    internal static class ImGearVersion
    {
        private static readonly Version version = typeof(ImGearVersion).Assembly.GetName().Version;

        public static int Major { get { return version.Major; } }
        public static int Minor { get { return version.Minor; } }
        public static int Build { get { return version.Build; } }
        public static int Revision { get { return version.Revision; } }
    }
}
