using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>The standard security of a document: its user and owner passwords.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ImGearPDFSecurityData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string UserPW;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string OwnerPW;
    }
}
