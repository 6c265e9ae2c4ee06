using System;
using System.IO;

namespace ImageGear.Web.DataProviders
{
    /// <summary>
    /// Reads and writes one image document file for a FileImageDataConnection; inside a transaction
    /// the written data is held until Commit. It works as the art documents' writer does.
    /// </summary>
    internal class FileImageDataConnectionTransactionCommand : FileArtDocumentWriter
    {
        internal FileImageDataConnectionTransactionCommand(String documentIdentifier, Boolean usedInTransaction, String rootPath, String nameFormat)
            : base(documentIdentifier, usedInTransaction, rootPath, nameFormat)
        {
        }

        internal Stream GetDocumentData()
        {
            return ReadStream();
        }

        internal void PutDocumentData(Stream data)
        {
            SaveStream(data);
        }

        /// <summary>
        /// Copies the document's data into the given stream.
        /// </summary>
        internal void GetDocumentProperties(Stream data)
        {
            using (Stream documentData = ReadStream())
            {
                documentData.CopyTo(data);
            }
        }

        internal void Commit()
        {
            Flush();
        }

        internal void RolledBack()
        {
            Dispose();
        }
    }
}
