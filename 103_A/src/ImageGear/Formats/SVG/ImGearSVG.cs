namespace ImageGear.Formats.SVG
{
    using System.Security.Permissions;

    using ImageGear.Formats;

    using A;

    /// <summary>
    /// The ImGearSVG class creates the SVG format of the ImageGear for .NET Vector formats
    /// extension.
    /// </summary>
    public sealed class ImGearSVG
    {
        /// <summary>
        /// Creates the SVG format.
        /// </summary>
        /// <returns>The SVG format.</returns>
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public static IImGearFormat CreateSvgFormat()
        {
            return new SvgFormat();
        }
    }
}
