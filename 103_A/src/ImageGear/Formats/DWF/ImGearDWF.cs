using ImageGear.Core;
using ImageGear.Vector;

namespace ImageGear.Formats.DWF
{
    /// <summary>
    /// Creates the DWF format interface objects.
    /// </summary>
    public sealed class ImGearDWF
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ImGearDWF()
        {
        }

        /// <summary>
        /// Raises a licence error when the check fails; runs before the native library is touched.
        /// </summary>
        private static void CheckLicense()
        {
            ImGearLicense.C(CP.Design, 10);
            bool Res = ImGearLicense.H();
            if (!Res)
            {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSE, global::A.YOE.B(6719));
            }
        }
        /// <summary>
        /// Create a new DWF format interface object
        /// </summary>
        /// <returns></returns>
        public static IImGearFormat CreateDWFFormat()
        {
            // An empty path leaves locating the native library to the operating system's search,
            // as the overload's parameter describes.
            return CreateDWFFormat("");
        }
        /// <summary>
        /// Create a new DWF format interface object
        /// </summary>
        /// <param name="libraryPath">Specifies the absolute path of this library (desktop DLL or server SO). Specify nothing(empty string) if you want standard OS mechanism to be used (for example, to use IG_LIBRARY_PATH/LD_LIBRARY_PATH).</param>
		/// <returns></returns>
		[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
		public static IImGearFormat CreateDWFFormat(string libraryPath)
        {
            CheckLicense();
            // Uses the same lock as every native call of the format, so library setup never
            // overlaps a read or write.
            lock (global::A.DwfFormat.SyncRoot)
            {
                return Create(libraryPath);
            }
        }
        private static IImGearFormat Create(string path)
        {
            global::A.UUD.C.D(path);
            int iRes = global::A.UUD.RO(global::A.UUD.B);

            return new global::A.DwfFormat();
        }
    }
}
