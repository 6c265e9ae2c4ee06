using System.Runtime.InteropServices;

namespace ImageGear.Recognition
{
    /// <summary>
    /// The engine's record of one module: its start status and its version. A class, so that
    /// Marshal.PtrToStructure fills it in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal sealed class ImGearRecModuleStatus
    {
        public ImGearRecErrorCodes status;
        public int api_status;
    }
}
