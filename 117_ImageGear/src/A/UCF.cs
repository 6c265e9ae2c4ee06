using System.Diagnostics.CodeAnalysis;
using System.Configuration.Provider;
using System.IO;
using System.Web.Configuration;
using System.Web;
using ImageGear.Web.DataProviders;


namespace A
{
    /// <summary>
    /// Per-document view that forwards all reads and writes to the owning SqlImageDataConnection.
    /// </summary>
    internal class UCF : ImageDocumentDataConnection
    {
        public UCF(SqlImageDataConnection connection, string documentIdentifier, string accessMode) : base(connection, documentIdentifier, accessMode) { }
        /// <summary>
        /// Read the image stream,
        /// </summary>
        /// <returns> a MemoryStream </returns>
        public override Stream Read()
        {            
            // The as-cast gives null, and so a NullReferenceException, if the base connection is
            // of another type; the constructor only accepts SqlImageDataConnection.
            return (ImageDataConnection as SqlImageDataConnection).OpenStream(DocumentIdentifier);            
        }

        /// <summary>
        /// Writes an image to the store through the underlying image data connection.
        /// </summary>
        /// <param name="stream">the image stream.</param>
        public override void Write(Stream stream)
        {
            (ImageDataConnection as SqlImageDataConnection).SaveStream(DocumentIdentifier, stream);
        }

        /// <summary>
        /// Creates an image in the store through the underlying image data connection.
        /// </summary>
        /// <param name="stream">the image stream.</param>
        public override void Create(Stream stream)
        { 
            (ImageDataConnection as SqlImageDataConnection).SaveStream(DocumentIdentifier, stream);
        }

        /// <summary>
        /// Does nothing since the document is associated with the underlying image data connection.
        /// </summary>
        protected override void Closed()
        {
        }
    }
}
