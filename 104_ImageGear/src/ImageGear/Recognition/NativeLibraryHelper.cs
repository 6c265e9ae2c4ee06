namespace ImageGear.Recognition
{
    /// <summary>
    /// Names a native library of the engine and the folder its resources are read from. The
    /// runtime loads the library itself at the first call (Mono maps the name through the
    /// assembly's config), so Initialize only records the folder; an empty path keeps the
    /// library's own folder.
    /// </summary>
    internal sealed class NativeLibraryHelper
    {
        private readonly string m_libraryName;
        private readonly string m_entryName;
        private string m_resourcePath;

        internal NativeLibraryHelper( string libraryName, string entryName )
        {
            this.m_libraryName = libraryName;
            this.m_entryName = entryName;
        }

        internal void Initialize( string resourcePath )
        {
            this.m_resourcePath = resourcePath;
        }
    }
}
