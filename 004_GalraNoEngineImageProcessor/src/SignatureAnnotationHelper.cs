using System;
using System.IO;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.ImagingControl.NGImageGear;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats;

namespace GalraNo.Engine.ImageProcessor
{
    /// <summary>
    /// Builds a provider's sign-off annotation for a signed image: the sign-off text in red along
    /// the foot of the image, either as the preference string that ApplyEHRAnnotation reads back
    /// ("x;y;width;height;fontSize;text") or as an ICS annotation page blob.
    /// </summary>
    public class SignatureAnnotationHelper : IDisposable
    {
        private const int DefaultFontSize = 12;
        private const int Margin = 10;

        public string GetEmrSignaturePreferenceString(string imageFile, AnnotationPreferences annotationPrefs, string signOffText)
        {
            int fontSize = GetFontSize(annotationPrefs);
            ImGearRectangle rect = GetSignatureRectangle(imageFile, fontSize);
            return string.Join(";", rect.Left, rect.Top, rect.Width, rect.Height, fontSize, signOffText);
        }

        public byte[] GetIcsImageSignatureAnnotationsBlob(string imageFile, AnnotationPreferences annotationPrefs, string signOffText)
        {
            ImGearRectangle rect = GetSignatureRectangle(imageFile, GetFontSize(annotationPrefs));
            var annotationPage = new ImGearARTPage();
            annotationPage.AddMark(new ImGearARTTextStamp(rect, signOffText, new ImGearRGBQuad(255, 0, 0)), ImGearARTCoordinatesType.IMAGE_COORD, "Signature");
            return ImageGearHelper.SaveAnnotationData(annotationPage, ImageGearHelper.enumAnnotationSaveFormat.XML);
        }

        public void Dispose()
        {
        }

        /// <summary>The user's annotation font size, or 12 when the user has none.</summary>
        private static int GetFontSize(AnnotationPreferences annotationPrefs)
        {
            int fontSize;
            if (annotationPrefs == null || !int.TryParse(annotationPrefs.AnnotationFontSize, out fontSize) || fontSize <= 0)
            {
                return DefaultFontSize;
            }
            return fontSize;
        }

        /// <summary>A band two text lines high across the foot of the image, in its pixels.</summary>
        private static ImGearRectangle GetSignatureRectangle(string imageFile, int fontSize)
        {
            ImGearPage page;
            using (FileStream stream = File.OpenRead(imageFile))
            {
                page = ImGearFileFormats.LoadPage(stream, 0);
            }
            int height = fontSize * 2;
            return new ImGearRectangle(Margin, Math.Max(0, page.DIB.Height - height - Margin), Math.Max(1, page.DIB.Width - 2 * Margin), height);
        }
    }
}
