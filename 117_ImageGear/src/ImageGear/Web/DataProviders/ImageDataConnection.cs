using System;
using System.Collections.Generic;
using System.Linq;

namespace ImageGear.Web.DataProviders
{
    /// <summary>
    /// Represents a connection to a data repository that is used to open and manage documents.
    /// </summary>
    public abstract class ImageDataConnection : IDisposable
    {
        /// <summary>
        /// Holds each open image document once; documents register and unregister through
        /// AddImageDocument and RemoveImageDocument.
        /// </summary>
        private HashSet<ImageDocumentDataConnection> _imageDocuments = new HashSet<ImageDocumentDataConnection>();                

        /// <summary>
        /// Used to inhibit instantiation outside of this library.
        /// </summary>
        protected ImageDataConnection()
        {           
        }

        /// <summary>
        /// Opens a document's image data stream using the provided document identifier.
        /// </summary>
        /// <param name="documentIdentifier">The identifier used to open the document image data stream.</param>
        /// <param name="contextData">Additional information that can be used when opening the document.</param>
        /// <returns>Returns an object that is used to read and write the document image data.</returns>
        public abstract ImageDocumentDataConnection OpenDocument(string documentIdentifier, string contextData);

        /// <summary>
        /// Closes the data connection, ensuring that any active document connections are closed and all resources
		/// are released before the connection is terminated.
        /// </summary>
        public void Close()
        {
            int totalArtDoc = _imageDocuments.Count;

            if (_imageDocuments.Count > 0)
            {                
                // Count is re-read on every pass because disposing a document may shrink the set
                // while the loop runs.
                for (int i = 0; i < _imageDocuments.Count; i++)
                {
                    ImageDocumentDataConnection imageDocument = _imageDocuments.ElementAt(i);

                    if (imageDocument != null)
                    {
                        imageDocument.Dispose();
                    }
                }
            }

            // Dispose walks the set again and then calls Closed, so any document still tracked is
            // disposed a second time.
            this.Dispose();
        }

        /// <summary>
        /// Immediately releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual void Dispose(bool disposing)
        {
            // A foreach over the set throws if a disposed document removes itself from the set
            // during the loop.
            foreach (ImageDocumentDataConnection imageDocument in _imageDocuments)
            {
                // we must dispose of all open documents
                imageDocument.Dispose();                
            }
            
            this.Closed();
        }

        internal void RemoveImageDocument(ImageDocumentDataConnection requestor)
        {
            if (requestor != null)
            {
                bool bRemoved = _imageDocuments.Remove(requestor);
            }
        }

        internal void AddImageDocument(ImageDocumentDataConnection requestor)
        {
            // A duplicate add is ignored by the HashSet, so each document is tracked only once.
            bool bAdded = _imageDocuments.Add(requestor);
        }

        /// <summary>
        /// Invoked when the Dispose method is called.
        /// </summary>
        protected abstract void Closed();
    }
}
