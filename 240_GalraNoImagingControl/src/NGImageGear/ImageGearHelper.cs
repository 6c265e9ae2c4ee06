using System.IO;
using ImageGear.ART;
using ImageGear.Formats;

namespace GalraNo.ImagingControl.NGImageGear
{
    /// <summary>Annotation pages to and from the bytes stored in the database.</summary>
    public static class ImageGearHelper
    {
        public enum enumAnnotationSaveFormat
        {
            LEGACY = ImGearARTSaveType.LEGACY,
            WANG = ImGearARTSaveType.WANG,
            XML = ImGearARTSaveType.XML
        }

        public static ImGearARTPage LoadAnnotationData(byte[] annotationData)
        {
            using (var stream = new MemoryStream(annotationData))
            {
                return ImGearART.LoadPage(stream, 0);
            }
        }

        public static byte[] SaveAnnotationData(ImGearARTPage annotationPage, enumAnnotationSaveFormat format)
        {
            using (var stream = new MemoryStream())
            {
                ImGearART.SavePage(annotationPage, stream, 0, ImGearSavingModes.OVERWRITE, (ImGearARTSaveType)format);
                return stream.ToArray();
            }
        }
    }
}
