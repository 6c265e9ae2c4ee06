/*
 * Adapts a single document to the file-based data connection. Read, Write and Create each cast the
 * inherited ImageDataConnection to FileImageDataConnection and pass DocumentIdentifier to one of
 * its methods, along with the stream for writes and creates.
 */
using System.IO;
using ImageGear.Web.DataProviders;

namespace ImageGear.Web.Services
{
    internal class ImageGearDataConnection : ImageDocumentDataConnection
    {
        public ImageGearDataConnection(FileImageDataConnection owner, string type_id, string doc_id)
            :base(owner, type_id, doc_id)
        {
        }

        public override Stream Read()
        {
            return (ImageDataConnection as FileImageDataConnection).N(DocumentIdentifier);
        }

        public override void Write(Stream stream)
        {
            (ImageDataConnection as FileImageDataConnection).O(DocumentIdentifier, stream);
        }

        public override void Create(Stream stream)
        {
            (ImageDataConnection as FileImageDataConnection).P(DocumentIdentifier, stream);
        }

        /// <summary>
        /// Closing runs no code of its own here.
        /// </summary>
        protected override void Closed()
        {
        }
    }
}
