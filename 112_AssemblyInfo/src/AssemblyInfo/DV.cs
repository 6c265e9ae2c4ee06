namespace AssemblyInfo
{
    /// <summary>
    /// The native library a part imports: its file name and version. The library itself is
    /// found by the runtime's DllImport (under Mono through the dllmap in the assembly's config).
    /// </summary>
    internal class DV
    {
        internal readonly string A;

        internal readonly string B;

        internal DV(string name, string version)
        {
            A = name;
            B = version;
        }
    }
}
