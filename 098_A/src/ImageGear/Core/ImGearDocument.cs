using System;
using System.Collections.Generic;

namespace ImageGear.Core
{
    /// <summary>A document: its pages in order and the document's own metadata.</summary>
    [Serializable]
    public class ImGearDocument : IDisposable
    {
        private readonly List<ImGearPage> pages = new List<ImGearPage>();
        private ImGearMetadataHead metadata = new ImGearMetadataHead();
        private bool disposed;

        public ImGearDocument()
        {
        }

        public List<ImGearPage> Pages
        {
            get { return pages; }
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
