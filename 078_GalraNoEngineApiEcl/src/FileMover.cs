/*
 * Reads and writes document files through either a database vault or a file-system vault, choosing
 * between them by the StorageType on a FileProperty record. Retrieve looks up that record for the
 * requested repository and entity. It then builds a vault request, reads the file and sets
 * BinaryType from the stored format code or the file name. Store asks EHRImageDataAccess for the
 * next storage location and fills the request's key and names. It writes the bytes through the
 * vault and only then records the image in the index. DB storage goes to DBVault and every other
 * storage type goes to FileVault.
 */
#region

using System;
using System.IO;
using System.ServiceModel;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Contract.Vault;
using GalraNo.DataAccess.ECLPatient;
using FileFormat = GalraNo.Contract.ECL.FileFormat;

#endregion

namespace GalraNo.Engine.Api.Ecl
{
    [iFX.Server.Core.InProcServiceBehavior]
    public class FileMover : iFX.Server.Core.InProcServiceBase, IFileMover
    {
        /// <summary>
        /// WCF does not run this operation inside a transaction scope, so nothing here is enlisted
        /// in a transaction by the attribute.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public NGFileInfo Retrieve(FetchRequest request)
        {
            NGFileInfo fileInfo = null;
            // For a repository outside the three handled cases, LocateFile returns an empty
            // FileProperty, not null, so only a null from a data-access lookup ends the call here.
            var fp = LocateFile(request);
            if (fp == null)
            {
                return null;
            }
            var fileRequest = new DataAccess.FileVault.FileRequest {Dsn = fp.Dsn, Repository = request.repository, EntityId = request.EntityId};

            // Only FILE storage builds a full path from Location, SubLocation and FileName, and the
            // vault keeps it inside Location and SubLocation. Other storage types pass the bare
            // stored name to the vault.
            if (fp.StorageType == StorageType.FILE)
            {
                // With Location "A" and SubLocation "B", BasePath becomes "A\B" on Windows.
                // FileName is then built in two steps as "A\B\<FileName>".
                fileRequest.BasePath = Path.Combine(fp.Location, fp.SubLocation);
                fileRequest.FileName = Path.Combine(fp.Location, fp.SubLocation);
                fileRequest.FileName = Path.Combine(fileRequest.FileName, fp.FileName);
            }
            else
            {
                fileRequest.FileName = fp.FileName;
            }

            // Any storage type other than DB, including FILE, is read through FileVault.
            if (fp.StorageType == StorageType.DB)
            {
                using (var v = new DataAccess.FileVault.DBVault())
                {
                    fileInfo = v.Retrieve(fileRequest);
                }
            }
            else
            {
                using (var v = new DataAccess.FileVault.FileVault())
                {
                    fileInfo = v.Retrieve(fileRequest);
                }
            }


            // The stored code is upper-cased before each comparison, so "pdf" and "PDF" both map
            // to PDF. The code "WRD" maps to DOC and "DCX" maps to DOCX, and any other code gives
            // Unknown.
            if (fp.FileFormat != null)
            {
                if (fp.FileFormat.ToUpper().Equals("WRD")) fileInfo.BinaryType = FileFormat.DOC;
                else if (fp.FileFormat.ToUpper().Equals("JP2")) fileInfo.BinaryType = FileFormat.JP2;
                else if (fp.FileFormat.ToUpper().Equals("HED")) fileInfo.BinaryType = FileFormat.HED;
                else if (fp.FileFormat.ToUpper().Equals("RTF")) fileInfo.BinaryType = FileFormat.RTF;
                else if (fp.FileFormat.ToUpper().Equals("PDF")) fileInfo.BinaryType = FileFormat.PDF;
                else if (fp.FileFormat.ToUpper().Equals("TIF")) fileInfo.BinaryType = FileFormat.TIF;
                else if (fp.FileFormat.ToUpper().Equals("PCX")) fileInfo.BinaryType = FileFormat.PCX;
                else if (fp.FileFormat.ToUpper().Equals("ASC")) fileInfo.BinaryType = FileFormat.ASC;
                else if (fp.FileFormat.ToUpper().Equals("DCX")) fileInfo.BinaryType = FileFormat.DOCX;
                else fileInfo.BinaryType = FileFormat.Unknown;
            }
            else
            {
                // The ".jp2" probe is case-sensitive and matches lowercase only. The ".PDF" probe
                // compares the upper-cased name, so it matches any case. A name matching neither
                // stays Unknown.
                fileInfo.BinaryType = FileFormat.Unknown;
                // last ditch effort to figure out the type by probing the extension
                if (fileInfo.FileName.Contains(".jp2")) fileInfo.BinaryType = FileFormat.JP2;
                else if (fileInfo.FileName.ToUpper().Contains(".PDF")) fileInfo.BinaryType = FileFormat.PDF;
            }

            return fileInfo;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool Store(StoreImageRequest storeImageRequest)
        {
            // Every failure below, including a null storage location, an unparsable key, an
            // unknown data prefix or a vault error, is caught, logged and reported as false rather
            // than thrown to the caller.
            var success = true;
            FileProperty fileProperty = null;

            try
            {
                // Locate the next location in the chain of location, sublocation to drop this next item
                using (var dac = new EHRImageDataAccess())
                {
                    fileProperty = dac.GetStorageLocation();
                }

                // A null fileProperty from GetStorageLocation throws here and is handled by the
                // catch, so Store returns false.
                if (fileProperty.StorageType == StorageType.FILE)
                {
                    // File system storage is fairly simplistic
                    var fullpath = Path.Combine(fileProperty.Location, fileProperty.SubLocation);

                    // The storage record's FileName must parse as a GUID; otherwise Guid.Parse
                    // throws a FormatException and Store returns false before anything is written.
                    storeImageRequest.FileKey = Guid.Parse(fileProperty.FileName);
                    storeImageRequest.BasePath = fullpath;
                    storeImageRequest.FileName = fileProperty.FileName;
                    // Add the file extension so vault will display correct image of document
                    AddFileNameExtension(storeImageRequest);
                }
                else
                {
                    // Outside FILE storage, a caller-supplied non-blank FileName is kept. The
                    // FileKey still always comes from the storage record.
                    if (string.IsNullOrWhiteSpace(storeImageRequest.FileName))
                    {
                        storeImageRequest.FileName = fileProperty.FileName;
                    }
                    storeImageRequest.FileKey = Guid.Parse(fileProperty.FileName);
                }

                // File VAULT storage
                if (fileProperty.StorageType == StorageType.DB)
                {
                    using (var v = new DataAccess.FileVault.DBVault())
                    {
                        v.Store(storeImageRequest);
                    }
                }
                else
                {
                    using (var v = new DataAccess.FileVault.FileVault())
                    {
                        v.Store(storeImageRequest);
                    }
                }

                // Here is where we should drop our information into the index for
                // this set of clinical pool tables....
                using (var dac = new EHRImageDataAccess())
                {
                    dac.SetEHRImage(storeImageRequest);
                }
            }
            catch (Exception ex)
            {
                Core.Logging.Logger.Error("Could not store requested image " + ex);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Picks BinaryType and appends an extension by matching the data-URI prefix of FileBytes.
        /// For example, FileBytes "data:image/png;base64,..." with FileName "abc" yields PNG and
        /// "abc.png". Here "jpeg" appends ".jpg" and "tiff" appends ".tiff". Each prefix ends in
        /// ";base64,", so "doc" never matches a "docx" payload and the order of checks does not
        /// matter.
        /// </summary>
        private void AddFileNameExtension(StoreImageRequest storeImageRequest)
        {
            // Stored file bytes are base64 encoded, prefixed like "data:image/rtf;base64,"
            try
            {
                if (storeImageRequest.FileBytes.StartsWith("data:image/doc;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.DOC;
                    storeImageRequest.FileName += ".doc";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/docx;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.DOCX;
                    storeImageRequest.FileName += ".docx";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/rtf;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.RTF;
                    storeImageRequest.FileName += ".rtf";
                }
                else if(storeImageRequest.FileBytes.StartsWith("data:image/jp2;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.JP2;
                    storeImageRequest.FileName += ".jp2";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/hed;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.HED;
                    storeImageRequest.FileName += ".hed";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/pdf;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.PDF;
                    storeImageRequest.FileName += ".pdf";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/pcx;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.PCX;
                    storeImageRequest.FileName += ".pcx";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/jpeg;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.JPG;
                    storeImageRequest.FileName += ".jpg";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/tiff;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.TIF;
                    storeImageRequest.FileName += ".tiff";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/gif;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.GIF;
                    storeImageRequest.FileName += ".gif";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/bmp;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.BMP;
                    storeImageRequest.FileName += ".bmp";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/png;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.PNG;
                    storeImageRequest.FileName += ".png";
                }
                else if (storeImageRequest.FileBytes.StartsWith("data:image/asc;base64,"))
                {
                    storeImageRequest.BinaryType = FileFormat.ASC;
                    storeImageRequest.FileName += ".asc";
                }
                else
                {
                    // An unrecognized prefix lands in the catch below, which logs it and rethrows.
                    // Store then catches that and returns false.
                    throw new Exception("Cannot interpret data type requested.");
                }

            }
            catch (Exception e)
            {
                Core.Logging.Logger.Error("Requested bytes to store failed base-64 decoding: {0}", e.ToString());
                // The new exception carries only the text of the original, not the original as an
                // inner exception. A null FileBytes also reaches here through a
                // NullReferenceException.
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Fetches the storage record for one entity from the data-access class of its repository.
        /// Only PATIENT uses FrameNbr, to select a single page; EHR and EHRImage look up by
        /// EntityId alone.
        /// </summary>
        private FileProperty LocateFile(FetchRequest request)
        {
            var ret = new FileProperty();

            switch (request.repository)
            {
                case DocumentRepository.PATIENT:
                    using (var dac = new ECLPatientDataAccess())
                    {
                        ret = dac.GetPage(request.EntityId, request.FrameNbr);
                    }
                    break;

                case DocumentRepository.EHR:
                    using (var dac = new EHRDocumentDataAccess())
                    {
                        ret = dac.GetEHRDocument(request.EntityId);
                    }
                    break;

                case DocumentRepository.EHRImage:
                    using (var dac = new EHRImageDataAccess())
                    {
                        ret = dac.GetEHRImage(request.EntityId);
                    }
                    break;

            }

            return ret;
        }
    }
}
