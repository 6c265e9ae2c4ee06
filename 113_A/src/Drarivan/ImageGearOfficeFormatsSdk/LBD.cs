/*
 * Checks whether a stream is a ZIP package and counts relationships of three given types on its
 * main document part. G checks the leading signature bytes, then opens the stream with
 * System.IO.Packaging. It follows the first relationship of the main document type to its part and
 * counts that part's relationships matching any of the three types. A non-ZIP stream, a count of
 * zero or any exception gives -1, and the stream is rewound to its start afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using A;


namespace Drarivan.ImageGearOfficeFormatsSdk
{
    internal class LBD
    {
        private Stream stream;
        //NOTE: these are relationship types
        private readonly string documentRelationshipType = WLD.B(13034);
        private readonly string embeddedRelationshipType1 = WLD.B(26109);
        private readonly string embeddedRelationshipType2 = WLD.B(26265);
        private readonly string embeddedRelationshipType3 = WLD.B(26423);
        private byte[] zipSignature = new byte[] { 0x50, 0x4b, 0x03, 0x04 };
        /// <summary>
        /// Rewinds at once so the signature check reads from the first byte; the stream must
        /// support seeking.
        /// </summary>
        public LBD(Stream stream)
        {
            this.stream = stream;
            var res = this.stream.Seek(0, SeekOrigin.Begin);
        }
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "It is by design, any thrown exception means incorrect Excel Spreadsheet Format.")]
        public int G()
        {
            int index = -1;
            try
            {
                //RAID#151224: Placed here as it may meet damaged ZIP structure, which may cause exception.
                if (this.IsZipFile())
                {
                    index = this.CountEmbeddedPackages();
                    if (index <= 0)
                        index = -1;
                    return index;
                }
            }
            catch (Exception)
            {
                //By design
            }
            finally
            {
                var res = stream.Seek(0, SeekOrigin.Begin);
            }
            return -1;
        }

        /// <summary>
        /// Reads from the current position, so it relies on the earlier rewind to compare the first
        /// four bytes with zipSignature.
        /// </summary>
        private bool IsZipFile()
        {
            byte[] bytes = new byte[4];
            int len = stream.Read(bytes, 0, 4);

            return zipSignature[0] == bytes[0] && zipSignature[1] == bytes[1]
                   && zipSignature[2] == bytes[2] && zipSignature[3] == bytes[3];
        }

        /// <summary>
        /// Rewinds first because IsZipFile has consumed four bytes. An IOException ends the count
        /// and returns what was counted so far, while other exceptions reach G.
        /// </summary>
        private int CountEmbeddedPackages()
        {
            int result = 0;
            var a = stream.Seek(0, SeekOrigin.Begin);
            try
            {
                using (Package package = Package.Open(stream))
                {
                    //Check that the Office Open XML file is 
                    //valid by trying to load the main document part
                    PackageRelationshipCollection relationships = package.GetRelationshipsByType(documentRelationshipType);

                    if (relationships != null
                       && relationships.Count() != 0)
                    {
                        // Only the first main-document relationship is followed.
                        string path = relationships.ElementAt(0).TargetUri.OriginalString;
                        if (!string.IsNullOrEmpty(path))
                        {
                            // A target without the WLD.B(13031) prefix gets it, so the same part
                            // is looked up whether or not the target was stored with it.
                            if(!path.StartsWith(WLD.B(13031), StringComparison.Ordinal))
                            {
                                path = WLD.B(13031) + path;
                            }

                            PackagePart documentPart = package.GetPart(new Uri(path, UriKind.Relative));
                            if (documentPart != null)
                            {
                                PackageRelationshipCollection embeddedRelationships = documentPart.GetRelationships();
                                if (embeddedRelationships != null
                                     && embeddedRelationships.Count() > 0)
                                {
                                    foreach (PackageRelationship embeddedPackageRelationship in embeddedRelationships)
                                    {
                                        // Types match case-insensitively, and every matching
                                        // relationship adds one, so several relationships of one
                                        // type are all counted.
                                        if ((string.Compare(embeddedPackageRelationship.RelationshipType, embeddedRelationshipType1, StringComparison.OrdinalIgnoreCase) == 0)
                                            ||
                                            (string.Compare(embeddedPackageRelationship.RelationshipType, embeddedRelationshipType2, StringComparison.OrdinalIgnoreCase) == 0)
                                            ||
                                            (string.Compare(embeddedPackageRelationship.RelationshipType, embeddedRelationshipType3, StringComparison.OrdinalIgnoreCase) == 0))
                                        {
                                            result++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
                //By design
            }
            return result;
        }
    }
}
