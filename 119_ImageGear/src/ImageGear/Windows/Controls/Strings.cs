namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The part's culture strings (mark type names). Their resource is not part of this build, so
    /// an entry is known only by its key, which is what each property returns.
    /// </summary>
    internal static class Strings
    {
        internal static string ART001 { get { return "ART001"; } }

        internal static string ART008 { get { return "ART008"; } }

        internal static string ART013 { get { return "ART013"; } }

        internal static string ART021 { get { return "ART021"; } }
    }
}
