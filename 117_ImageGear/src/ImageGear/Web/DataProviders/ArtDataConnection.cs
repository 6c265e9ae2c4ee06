using System;
using System.Collections.Generic;
using System.Linq;

namespace ImageGear.Web.DataProviders
{
    /// <summary>
    /// Represents a connection to a data repository that is used to open and manage documents.
    /// </summary>
    public abstract class ArtDataConnection : IDisposable
    {
        /// <summary>
        /// Holds each open document connection once; documents add and remove themselves through
        /// AddArtDocument and RemoveArtDocument.
        /// </summary>
        private HashSet<ArtDocumentDataConnection> _artDocuments = new HashSet<ArtDocumentDataConnection>();

        /// <summary>
        /// Used to inhibit instantiation outside of this library.
        /// </summary>
        protected ArtDataConnection()
        {
        }

        /// <summary>
        /// Opens a document's ART data stream using the provided document identifier.
        /// </summary>
        /// <param name="documentIdentifier">The identifier used to open the document ART data stream.</param>
        /// <returns>Returns an object that is used to read and write the document ART data.</returns>
        public abstract ArtDocumentDataConnection OpenDocument(string documentIdentifier);

        /// <summary>
        /// Closes the data connection, ensuring that any active document connections are closed and
		/// all resources are released before the connection is terminated.
        /// </summary>
        public void Close()
        {
            // Close disposes each tracked document, then Dispose walks the same set again, so a
            // document may be disposed twice.
            int totalArtDoc = _artDocuments.Count;

            if (_artDocuments.Count > 0)
            {
                // Count is re-read on every pass because a disposed document may remove itself
                // from the set while the loop runs.
                for (int i = 0; i < _artDocuments.Count; i++)
                {
                    ArtDocumentDataConnection artDocument = _artDocuments.ElementAt(i);

                    if (artDocument != null)
                    {
                        artDocument.Dispose();
                    }
                }
            }

            // Dispose also calls Closed, so the derived connection releases its own resources
            // after the documents are gone.
            this.Dispose();
        }

        /// <summary>
        /// Immediately releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual void Dispose(bool disposing)
        {
            // A foreach over the set throws if a disposed document removes itself from the set
            // during the loop.
            foreach (ArtDocumentDataConnection artDocument in _artDocuments)
            {
                // we must dispose of all open documents
                artDocument.Dispose();
            }

            // Runs after every document is disposed, so derived classes may release shared
            // resources here.
            this.Closed();
        }

        internal void RemoveArtDocument(ArtDocumentDataConnection requestor)
        {
            if (requestor != null)
            {
                _artDocuments.Remove(requestor);
            }
        }

        internal void AddArtDocument(ArtDocumentDataConnection requestor)
        {
            // A HashSet ignores a duplicate add, so registering the same document twice leaves one
            // entry.
            bool bAdded = _artDocuments.Add(requestor);          
        }

        /// <summary>
        /// Invoked when the Dispose method is called.
        /// </summary>
        protected abstract void Closed();
    }
}
