/*
 * Stores and retrieves files on disk under a caller-given base folder. Store joins BasePath and
 * FileName, refuses any result that resolves outside BasePath, decodes the base-64 text as the
 * database vault does, and writes it, replacing an existing file. Retrieve opens the path in
 * FileName for reading after checking that it exists and lies inside BasePath. It returns the open
 * stream with its length, and under WCF the stream is disposed when the operation completes.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Security;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.Contract.Vault;
using GalraNo.Contract.ECL;
using GalraNo.DataAccess.FileVault;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Core;
using GalraNo.Core.Logging;

namespace GalraNo.DataAccess.FileVault
{
	/// <summary>
	/// Disk-backed IVault implementation with no fields; every path comes from the request.
	/// </summary>
	[InProcServiceBehavior]
	public class FileVault : InProcServiceBase, IVault
	{
	    [OperationBehavior(TransactionScopeRequired = false)]
		public bool Store(StoreImageRequest storeImageRequest)
		{
			if (storeImageRequest == null) { throw new ArgumentNullException("FileRequest object is NULL"); }
			
			Logger.Trace("NGFileInfo.Store() is trying to store file: " + storeImageRequest.FileName);
			// Path.Combine returns FileName alone when it is rooted, and .. segments can climb
			// upward, so the joined path is checked before anything is written.
			var filePathName = Path.Combine(storeImageRequest.BasePath, storeImageRequest.FileName);
			if (!IsInsideFolder(storeImageRequest.BasePath, filePathName))
			{
                Logger.Trace("NGFileInfo.Store() rejected file name outside base path: " + storeImageRequest.FileName);
                throw new UnauthorizedAccessException("File name must stay inside the base path: " + storeImageRequest.FileName);
			}
			try
			{
                var fileBytes = DecodeBytes(storeImageRequest);
                // FileMode.Create overwrites an existing file of the same name; decoding happens
                // first, so a bad payload leaves no empty file behind.
                using (var filestream = new FileStream(filePathName, FileMode.Create, FileAccess.Write))
                {
                    filestream.Write(fileBytes, 0, fileBytes.Length);
                }
			}
			catch (Exception ex)
			{
			    throw ex;
			}

			return true;
		}

        /// <summary>
        /// Resolves both paths to full form and tests for a prefix match, ignoring case. A
        /// separator is appended to the base first, so base C:\vault accepts C:\vault\a.pdf but
        /// rejects C:\vault2\a.pdf, which a bare prefix would match. An empty basePath means the
        /// current directory.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string filePathName)
        {
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            var fileFull = Path.GetFullPath(filePathName);
            return fileFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same prefix-stripping decode as the database vault, but a decode failure is
        /// logged with the full exception before it is rethrown.
        /// </summary>
        private byte[] DecodeBytes(StoreImageRequest storeImageRequest)
		{          
            try
            {
                if (storeImageRequest.BinaryType == FileFormat.DOC)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/doc;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.DOCX)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/docx;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.RTF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/rtf;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.JP2)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/jp2;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.HED)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/hed;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.PDF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/pdf;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                if (storeImageRequest.BinaryType == FileFormat.PCX)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/pcx;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.JPG)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/jpeg;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.TIF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/tiff;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.GIF)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/gif;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.BMP)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/bmp;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.PNG)
                {
                    var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/png;base64,", "");
                    return Convert.FromBase64String(withoutPrefix);
                }

                 if (storeImageRequest.BinaryType == FileFormat.ASC)
                 {
                     var withoutPrefix = storeImageRequest.FileBytes.Replace("data:image/asc;base64,", "");
                     return Convert.FromBase64String(withoutPrefix);
                }
       
                return Convert.FromBase64String(storeImageRequest.FileBytes);
            }
            catch (Exception ex)
            {
                Logger.Error("Requested bytes to store failed base-64 decoding: {0}", ex.ToString());
                throw ex;
            }
		}

	    [OperationBehavior(TransactionScopeRequired = false)]
		public NGFileInfo Retrieve(FileRequest request)
		{
			if (request == null) { throw new ArgumentNullException("FileRequest object is NULL"); }

            Logger.Trace("NGFileInfo.Retrieve() is trying to retrieve file: " + request.FileName);
			// FileName is used as the whole path here rather than joined with BasePath as Store
			// does; a relative name resolves against the process's current directory.
			var fileName = request.FileName;
			if (!File.Exists(fileName))
			{
                Logger.Trace("NGFileInfo.Retrieve() cannot find file: " + request.FileName);
                throw new FileNotFoundException("File not found: ", request.FileName);
            }
			// The resolved FileName must fall under BasePath, so an absolute FileName is accepted
			// only when it lies inside the base folder.
			if (!IsInsideFolder(request.BasePath, fileName))
			{
                Logger.Trace("NGFileInfo.Retrieve() rejected file name outside base path: " + request.FileName);
                throw new UnauthorizedAccessException("File name must stay inside the base path: " + request.FileName);
			}

            var fi = new FileInfo(fileName);

			// Length comes from the FileInfo taken just before; the stream stays open so the
			// caller can read it.
			var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);				

            var ngFileInfo = new NGFileInfo { FileName = request.FileName, Length = fi.Length, FileByteStream = fileStream };

			// With a WCF context the stream is disposed after the operation completes; without
			// one, the caller must dispose it.
			var context = OperationContext.Current;
			if (context != null)
			{
                context.OperationCompleted += new EventHandler((param0, param1) =>
				{
                    if (ngFileInfo.FileByteStream != null)
					{
                        ngFileInfo.FileByteStream.Dispose();
					}
				});
			}

		    return ngFileInfo;
		}
	}
}
