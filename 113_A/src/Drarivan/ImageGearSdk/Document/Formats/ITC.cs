using System;
using System.Linq;
using System.IO;
using System.IO.Packaging;

namespace Drarivan.ImageGearSdk.Document.Formats
{
    /// <summary>
    /// Detects whether a stream holds a PresentationML package, such as a presentation, template or
    /// slide show, with or without macros.
    /// </summary>
    internal class ITC
    {
        private readonly static string officeDocumentRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        private readonly static string presentationMLType = "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml";
        private readonly static string presentationMLMacroType = "application/vnd.ms-powerpoint.presentation.macroEnabled.main+xml";
        private readonly static string presentationMLTemplateType = "application/vnd.openxmlformats-officedocument.presentationml.template.main+xml";
        private readonly static string presentationMLTemplateMacroType = "application/vnd.ms-powerpoint.template.macroEnabled.main+xml";
        private readonly static string presentationMLSlideShowType = "application/vnd.openxmlformats-officedocument.presentationml.slideshow.main+xml";
        private readonly static string presentationMLSlideShowMacroType = "application/vnd.ms-powerpoint.slideshow.macroEnabled.main+xml";


        private Stream readStream;
        /// <summary>
        /// Local-file-header signature that every ZIP package begins with.
        /// </summary>
        private byte[] packageSignature = new byte[] { 0x50, 0x4b, 0x03, 0x04 };

        public ITC(Stream input)
        {
            readStream = input;

            // Starts from the beginning so the signature check reads the first bytes, whatever the
            // caller's position.
            long seek = readStream.Seek(0, System.IO.SeekOrigin.Begin);
        }

        /// <summary>
        /// Checks to see if the given stream is a PresentationML package (Microsoft PowerPoint).
        /// </summary>
        /// <returns>
        /// True if it is a PresentationML package, false otherwise.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means incorrect PowerPoint document Format.")]
        public bool IsDocx()
        {
            try
            {
                // The cheap signature test runs first, so non-ZIP input never reaches
                // Package.Open.
                if (IsZip())
                {
                    return IsPowerPoint();
                }
            }
#pragma warning disable 168, CA1031
            catch (Exception ex)
#pragma warning restore 168, CA1031
            {
                // Any problem means that we cannot validate the PowerPoint file.
            }
            finally
            {
                // The stream is always rewound, so later readers see it from the start even after
                // a failure.
                readStream.Seek(0, System.IO.SeekOrigin.Begin);
            }
                       
            return false;
        }

        /// <summary>
        /// Quick check on the "magic" sequence to make sure the file is a Office Open XML format.
        /// </summary>
        /// <returns>True if the file appears to be a Office Open XML format.</returns>
        private bool IsZip()
        {            
            byte[] buffer = new byte[4];
            // Read in the first 4 bytes of the file and compare it
            // to the ZIP magic signature we've defined
            _ = readStream.Read(buffer, 0, 4);
            return packageSignature[0] == buffer[0]
                && packageSignature[1] == buffer[1]
                && packageSignature[2] == buffer[2]
                && packageSignature[3] == buffer[3];
        }

        /// <summary>
        /// Verifies if the stream contains a valid PowerPoint document or not.
        /// </summary>
        /// <returns>True if the file contains a valid PowerPoint document.</returns>
        private bool IsPowerPoint()
        {
            readStream.Seek(0, System.IO.SeekOrigin.Begin);
            try
            {
                using (Package package = Package.Open(readStream))
                {
                    // Get the document part from the package.
                    // Look through the package relationship to find the document part.
                    PackageRelationship relationship = 
                        package.GetRelationshipsByType(officeDocumentRelationshipType)
                        .FirstOrDefault<PackageRelationship>();
                    if (relationship != null)
                    {
                        string targetStr = relationship.TargetUri.OriginalString;
                        if (!String.IsNullOrEmpty(targetStr))
                        {
                            // Package.GetPart requires an absolute part URI, so a leading slash is
                            // added when the target lacks one.
                            if (!targetStr.StartsWith("/", StringComparison.Ordinal))
                            {
                                targetStr = "/" + targetStr;
                            }

                            Uri target = new Uri(targetStr, UriKind.Relative);
                            PackagePart part = package.GetPart(target);

                            // The content type of the main document part decides the result; the
                            // comparison ignores case.
                            return string.Compare(part.ContentType, presentationMLType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(part.ContentType, presentationMLMacroType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(part.ContentType, presentationMLTemplateType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(part.ContentType, presentationMLTemplateMacroType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(part.ContentType, presentationMLSlideShowType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(part.ContentType, presentationMLSlideShowMacroType, StringComparison.OrdinalIgnoreCase) == 0;
                        }
                    }
                }
            }
            catch(IOException)
            {
                //stream is too small, is not PresentationML
            }

            return false;
        }
    }
}
