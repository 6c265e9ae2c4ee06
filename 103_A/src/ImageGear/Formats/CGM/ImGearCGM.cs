namespace ImageGear.Formats.CGM
{
    using System.Security.Permissions;

    using A;

    /// <summary>
    /// The ImGearCGM class contains the members to register the CGM format (the metafile filter
    /// PBE) of the ImageGear for .NET Vector formats extension.
    /// </summary>
    public sealed class ImGearCGM
    {
        /// <summary>
        /// Creates the supported CGM format.
        /// </summary>
        /// <returns>The CGM format.</returns>
        public static IImGearFormat CreateCGMFormat()
        {
            return ImGearCGM.CreateCGMFormat("");
        }

        /// <summary>
        /// Creates the supported CGM format, with the vector kernel looked for in libraryPath.
        /// </summary>
        /// <param name="libraryPath">The library path.</param>
        /// <returns>The CGM format.</returns>
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public static IImGearFormat CreateCGMFormat(string libraryPath)
        {
            UUD.C.D(libraryPath);
            UUD.RO(UUD.B);
            return new PBE();
        }
    }
}
