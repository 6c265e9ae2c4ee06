using System.IO;

namespace ImageGear.Web.DataProviders
{
    /// <summary>
    /// An image document stored as a file in the folder of a FileImageDataConnection.
    /// </summary>
    internal class FileImageDocumentDataConnection : ImageDocumentDataConnection
    {
        public FileImageDocumentDataConnection(FileImageDataConnection imageDataConnection, string documentIdentifier, string contextData)
            : base(imageDataConnection, documentIdentifier, contextData)
        {
        }

        public override Stream Read()
        {
            return (ImageDataConnection as FileImageDataConnection).GetDocumentData(DocumentIdentifier);
        }

        public override void Write(Stream stream)
        {
            (ImageDataConnection as FileImageDataConnection).PutDocumentData(DocumentIdentifier, stream);
        }

        /// <summary>
        /// A file is created by its first write.
        /// </summary>
        public override void Create(Stream stream)
        {
            (ImageDataConnection as FileImageDataConnection).PutDocumentData(DocumentIdentifier, stream);
        }

        protected override void Closed()
        {
        }
    }
}
