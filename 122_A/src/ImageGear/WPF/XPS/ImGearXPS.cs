/*
 * Provides a static factory for the XPS format: it runs the ImGearLicense check for the Formats
 * component and then returns the result of A.XPSFormat.MNB().
 */
using ImageGear.Formats;
using ImageGear.Core;
using System.Printing;
using System.Windows;
using System.IO;
using System.Windows.Xps.Packaging;

namespace ImageGear.WPF.XPS
{
    public sealed class ImGearXPS
    {
        internal const int PrintingResolution = 96;
		internal const double TabloidWidth = 793.76; //8.26 inches * 96 dpi
		internal const double TabloidHeight = 1122.56; //11.69 inches * 96 dpi
        /// <summary>
        /// The private constructor leaves the static members as the only way to use the class.
        /// </summary>
        private ImGearXPS() { }

        public static IImGearFormat CreateXPSFormat()
        {
            ImGearLicense.I(ImageGear.Internal.LicenseComponent.Formats, "zqZaqaBamqGwVd1nxLJ@1Rg");

            return A.XPSFormat.MNB();
        }

    }

}
