/*
 * Adapts a SQL image data connection to the document connection base class. It forwards each read,
 * write and create call, keyed by the document identifier, to that connection, and closing does
 * nothing.
 */
using ImageGear.Core;
using System.IO;
using ImageGear.Web.DataProviders;

namespace A
{
    internal class RZE: ImageGear.Web.DataProviders.ImageDocumentDataConnection
    {

        public RZE(ImageGear.Web.DataProviders.SqlImageDataConnection dataConnection, string documentIdentifier, string tempDatabase)
            : base(dataConnection, documentIdentifier, tempDatabase)
        { 
        
        }


        public override Stream Read()
        {
            // The base connection is cast back to SqlImageDataConnection, the only type the
            // constructor accepts; N, O and P are its methods.
            return (this.ImageDataConnection as ImageGear.Web.DataProviders.SqlImageDataConnection).N(this.DocumentIdentifier);   
        }

        public override void Write(Stream stream)
        {
            (this.ImageDataConnection as ImageGear.Web.DataProviders.SqlImageDataConnection).O(this.DocumentIdentifier,
                stream);
        }

        public override void Create(Stream stream)
        {
            (this.ImageDataConnection as ImageGear.Web.DataProviders.SqlImageDataConnection).P(this.DocumentIdentifier,
                stream);
        }

        protected override void Closed()
        {
            // does nothing.
        }
    }
}
