/*
 * Checks whether a seekable stream holds an Office Open XML package whose main part has one of
 * four accepted content types. Verify first compares the stream's first four bytes with a fixed
 * signature. Only then does it open the stream as a package and follow its office-document
 * relationship to the main part. The stream is rewound to its start afterwards on every path, and
 * any failure yields false rather than an exception.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace ImageGear.Formats.Office.Wordprocessing
{
    internal static class OPCContentValues
    {
        internal static string Thumbnail
        {
            get { return "Thumbnail"; }
        }
    }

    internal class OfficeVerifier
    {
        private Stream m_stream;
        private byte[] m_zipSignature = new byte[] { 80, 75, 3, 4 };

        /// <summary>
        /// The stream is rewound here, so it must support seeking, and the signature check reads
        /// from its first byte.
        /// </summary>
        public OfficeVerifier(Stream stream)
        {
            m_stream = stream;
            m_stream.Seek(0, SeekOrigin.Begin);
        }

        private static readonly string DocumentRelationshipType = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        private static readonly string DocumentContentType = @"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        private static readonly string XslxContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        private static readonly string PptxContentType = @"application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml";
        private static readonly string StyleSheetContentType = @"application/vnd.openxmlformats-package.relationships+xml";

        /// <summary>
        /// Verifies if the stream represents a valid Office Open XML Document 
        /// </summary>
        /// <returns>True if the document was verified</returns>
        /// <remarks>Verification based on specification http://www.ecma-international.org/publications/standards/Ecma-376.htm.
        /// The package stream must be a zip archive whose office document relationship targets a part
        /// with one of the supported main content types.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "It is by design, any thrown exception means incorrect Excel Spreadsheet Format.")]
        public bool Verify()
        {
            bool result = false;
            try
            {
                // The package is opened only when the signature matches, so input with any other
                // leading bytes is rejected without parsing.
                if (VerifyZipFileSignature())
                {
                    result = VerifyContent();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on success and failure alike, so the caller can read the stream again from
                // the start.
                m_stream.Seek(0, SeekOrigin.Begin);
            }

            return result;
        }

        private bool VerifyZipFileSignature()
        {
            byte[] bufer = new byte[4];
            m_stream.Read(bufer, 0, 4);

            return m_zipSignature[0] == bufer[0]
                && m_zipSignature[1] == bufer[1]
                && m_zipSignature[2] == bufer[2]
                && m_zipSignature[3] == bufer[3];
        }

        private bool VerifyContent()
        {
            // The signature check advanced the stream by four bytes, so it is rewound before
            // Package.Open reads it.
            m_stream.Seek(0, SeekOrigin.Begin);
            try
            {
                using (Package package = Package.Open(m_stream, FileMode.Open, FileAccess.Read))
                {
                    // Only the first relationship of the office-document type is examined; with
                    // none the method returns false.
                    PackageRelationship relationShip = package.GetRelationshipsByType(DocumentRelationshipType).FirstOrDefault();
                    if (relationShip != null)
                    {
                        string uri = relationShip.TargetUri.OriginalString;
                        if (!string.IsNullOrEmpty(uri))
                        {
                            // Part names in a package start with a slash, so a relative target
                            // such as word/document.xml becomes /word/document.xml.
                            if (!uri.StartsWith(@"/", StringComparison.Ordinal))
                            {
                                uri = @"/" + uri;
                            }

                            // GetPart throws when no such part exists; that exception is not an
                            // IOException, so it reaches the catch in Verify, which also returns
                            // false.
                            PackagePart mainPart = package.GetPart(new Uri(uri, UriKind.Relative));
                            // Content types are compared ordinally ignoring case; a match with any
                            // one of the four constants is accepted.
                            return (string.Compare(mainPart.ContentType, DocumentContentType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(mainPart.ContentType, XslxContentType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(mainPart.ContentType, PptxContentType, StringComparison.OrdinalIgnoreCase) == 0
                                || string.Compare(mainPart.ContentType, StyleSheetContentType, StringComparison.OrdinalIgnoreCase) == 0);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }

            return false;
        }
    }
}
