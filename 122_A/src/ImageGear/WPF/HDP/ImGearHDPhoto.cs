/*
 * Checks the formats license component, then returns the HD Photo format object built by
 * HDPhotoFormat.MNB.
 */
using ImageGear.Formats;
using ImageGear.Core;

namespace ImageGear.WPF.HDP
{
   public sealed class ImGearHDPhoto
   {
      private ImGearHDPhoto()
      {
      }

      public static IImGearFormat CreateHDPhotoFormat()
      {
         ImGearLicense.I(ImageGear.Internal.LicenseComponent.Formats, A.VHF.B(6089));

         return A.HDPhotoFormat.MNB();
      }
   }
}
