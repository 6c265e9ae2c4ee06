using System;
using System.Collections.Generic;

namespace ImageGear.Core
{
    /// <summary>A document: its pages in order and the document's own metadata.</summary>
    [Serializable]
    public class ImGearDocument : IDisposable
    {
        private List<ImGearPage> pages;
        private ImGearMetadataHead metadata = new ImGearMetadataHead();
        private bool disposed;

        public ImGearDocument()
            : this(new List<ImGearPage>())
        {
        }

        /// <summary>A document whose pages are held in pages, a list of the format's own kind.</summary>
        protected ImGearDocument(List<ImGearPage> pages)
        {
            this.pages = pages;
        }

        public List<ImGearPage> Pages
        {
            get { return pages; }
        }

        /// <summary>The pages, for a document that builds its list after it is made.</summary>
        protected List<ImGearPage> m_Pages
        {
            get { return pages; }
            set { pages = value; }
        }

        public ImGearMetadataHead Metadata
        {
            get { return metadata; }
            set { metadata = value; }
        }

        public bool Disposed
        {
            get { return disposed; }
        }

        public virtual void Dispose()
        {
            Dispose(true);
        }

        /// <summary>Releases the pages; a document that holds more releases it first.</summary>
        protected virtual void Dispose(bool disposing)
        {
            pages.Clear();
            disposed = true;
        }

        /// <summary>Throws when the document has been disposed.</summary>
        protected void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
