using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.IO;
using System.Transactions;

namespace ImageGear.Web.DataProviders
{    
    /// <summary>
    /// Represents a connection to a file system folder that is used to open and manage documents.
    /// </summary>
    public class FileImageDataConnection : ImageDataConnection, IEnlistmentNotification
    {        
        private bool _transactionActive = false;        
        Dictionary<string, FileImageDataConnectionTransactionCommand> _transactedCache = new Dictionary<string, FileImageDataConnectionTransactionCommand>();  
        /// <summary>
        /// Receives the error for an empty document identifier; those methods return without
        /// throwing.
        /// </summary>
        private Errors.ErrorsCreator errCreator = null;
        
        internal FileImageDataConnection()
        {
            errCreator = Errors.ErrorsCreator.Create();
        }

        
        internal String ImageDocumentsRootPath
        {
            get;
            set;
        }

        internal bool ImageDocumentIsCached
        { 
            get;
            set;
        }

        internal long MaxImageSizeToCache
        {
            get;
            set;
        }

        internal int TimeToCache
        {
            get;
            set;
        }

        /// <summary>
        /// Opens a document's image data stream using the provided document ID.
        /// </summary>
        /// <param name="documentIdentifier">The identifier used to open the document image data stream.</param>
        /// <param name="contextData">Additional information that can be used when opening the document.</param>
        /// <returns>Returns an object that is used to read and write the document image data.</returns>
        public override ImageDocumentDataConnection OpenDocument(string documentIdentifier, string contextData)
        {
            return new FileImageDocumentDataConnection(this, documentIdentifier, contextData);
        }

        /// <summary>
        /// Invoked to cause a change to be flushed from the transaction cache to
        /// the data repository.
        /// </summary>
        /// <param name="enlistment"></param>
        public void Commit(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, FileImageDataConnectionTransactionCommand> keyValue in this._transactedCache)
            {
                keyValue.Value.Commit();

                if (this.ImageDocumentIsCached)
                {
                    HttpRuntime.Cache.Remove(Path.Combine(this.ImageDocumentsRootPath, keyValue.Key));
                }
            }

            this.EndTransaction();
            enlistment.Done();
        }

        /// <summary>
        /// Invoked when the outcome of a transaction is unknown due to
        /// a transaction error or data repository connection error.
        /// </summary>
        /// <param name="enlistment"></param>
        public void InDoubt(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, FileImageDataConnectionTransactionCommand> keyValue in this._transactedCache)
            {
                keyValue.Value.RolledBack();
            }

            this.EndTransaction();
            enlistment.Done();
        }

        /// <summary>
        /// Invoked when a transaction is completed, providing an
        /// opportunity to verify that the transaction can complete
        /// without issue.
        /// </summary>
        /// <param name="preparingEnlistment"></param>
        public void Prepare(PreparingEnlistment preparingEnlistment)
        {
            preparingEnlistment.Prepared();
        }

        /// <summary>
        /// Invoked when a transaction has failed, causing
        /// changes to be removed from the transaction cache.
        /// </summary>
        /// <param name="enlistment"></param>
        public void Rollback(Enlistment enlistment)
        {

            foreach (KeyValuePair<string, FileImageDataConnectionTransactionCommand> keyValue in this._transactedCache)
            {
                keyValue.Value.RolledBack();

            }

            this.EndTransaction();
            enlistment.Done();

        }
        
        internal Stream GetDocumentData(string docIdentifier)
        {
            FileImageDataConnectionTransactionCommand tranCommand;
            Stream outputStream = null;
            string fileKeyName = null;

            // if no file name is given
            if (string.IsNullOrEmpty(docIdentifier))
            {
                // Error code 2 is stored with the document-name-is-null message, and the caller
                // gets null instead of an exception.
                int ErrorValue = 2;    
                string ErrorMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, Web.Literals.DocumentNameIsNull);
                errCreator.SetError(ErrorValue, ErrorMessage);
                return null;

            }

            // The path check comes before any read or cache lookup, so an identifier that leaves
            // the root folder always throws.
            this.EnsureDocumentInRootPath(docIdentifier);
            
            // we need to see if we have enlisted
            this.EnlistValateTransaction();

            if (!this._transactionActive)
            { // not in a transaction

                // try to see if the document is cached
                Extensions.CachedImageData cachedImage = null;
                if (this.ImageDocumentIsCached)
                {
                    // The cache key is the combined full file path, the same key that
                    // PutDocumentData removes after a write.
                    fileKeyName = Path.Combine(this.ImageDocumentsRootPath, docIdentifier);
                    // Needs an HTTP context; outside an ASP.NET request HttpContext.Current is
                    // null.
                    cachedImage = (Extensions.CachedImageData)HttpContext.Current.Cache.Get(fileKeyName);
                    if (cachedImage != null)
                    {
                        // Each caller gets its own MemoryStream over the cached bytes, so the
                        // position of one stream does not move another.
                        outputStream = new MemoryStream(cachedImage.imageData);
                        return outputStream;
                    }

                }

                // not keep from last time
                tranCommand = new FileImageDataConnectionTransactionCommand(docIdentifier, false, this.ImageDocumentsRootPath, null);
                outputStream = tranCommand.GetDocumentData();                

                // if we do cache
                if (this.ImageDocumentIsCached)
                {
                    // but only up to a limit
                    if (outputStream.Length <= this.MaxImageSizeToCache)
                    {
                        cachedImage = new Extensions.CachedImageData();
                        cachedImage.imageData = new byte[outputStream.Length];
                        // A single Read call is assumed to fill the buffer; Convert.ToInt32 throws
                        // for streams over 2 GB.
                        outputStream.Read(cachedImage.imageData, 0, Convert.ToInt32(outputStream.Length));
                        // Rewinds the stream so the caller reads from the start after the copy
                        // into the cache.
                        outputStream.Seek(0, SeekOrigin.Begin);
                        // Sliding expiration: an entry stays cached while it is read at least once
                        // every TimeToCache minutes.
                        HttpContext.Current.Cache.Insert(fileKeyName, cachedImage, null, DateTime.MaxValue, TimeSpan.FromMinutes(this.TimeToCache));
                    }
                }
                return outputStream;
            }
            else
            {
                // we are doing a transaction so see if we already have it in the cache

                // do we have it in the cache already
                bool found = this._transactedCache.TryGetValue(docIdentifier, out tranCommand);               

                // no we don't
                if (!found)
                {                    
                    tranCommand = new FileImageDataConnectionTransactionCommand(docIdentifier, true, ImageDocumentsRootPath, null);
                    this._transactedCache.Add(docIdentifier, tranCommand);
                }                
                return tranCommand.GetDocumentData();                
            }                                   
        }

        internal void PutDocumentData(string docIdentifier, Stream data)
        {
            FileImageDataConnectionTransactionCommand tranCommand;

            // if no file name is given
            if (string.IsNullOrEmpty(docIdentifier))
            {                
                int ErrorValue = 2;    
                string ErrorMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, Web.Literals.DocumentNameIsNull);
                errCreator.SetError(ErrorValue, ErrorMessage);
                return;
            }

            this.EnsureDocumentInRootPath(docIdentifier);

            // we need to check
            this.EnlistValateTransaction();

            if (!this._transactionActive)
            {
                // not in a transaction
                tranCommand = new FileImageDataConnectionTransactionCommand(docIdentifier, false, this.ImageDocumentsRootPath, null);
                tranCommand.PutDocumentData(data);

                // we are sure to cache so remove it 
                if (this.ImageDocumentIsCached)
                {
                    string fileKeyName = Path.Combine(this.ImageDocumentsRootPath, docIdentifier);
                    // Cache.Remove already removes the entry, so the second Remove inside the if
                    // finds nothing to remove.
                    if (HttpContext.Current.Cache.Remove(fileKeyName) != null)
                    {
                        HttpContext.Current.Cache.Remove(fileKeyName);
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {

                // we are doing a transaction so see if we already have it in the cache

                // do we have it in the cache already
                bool found = this._transactedCache.TryGetValue(docIdentifier, out tranCommand);

                // no we don't
                if (!found)
                {                    
                    tranCommand = new FileImageDataConnectionTransactionCommand(docIdentifier, true, this.ImageDocumentsRootPath, null);
                    this._transactedCache.Add(docIdentifier, tranCommand);
                }
                
                // Inside a transaction the cached entry is dropped when the write is queued, and
                // again when it is committed.
                tranCommand.PutDocumentData(data);                                

                // we are sure to cache so remove it if it is a match
                if (this.ImageDocumentIsCached)
                {
                    string fileKeyName = Path.Combine(this.ImageDocumentsRootPath, docIdentifier);
                    if (HttpContext.Current.Cache.Remove(fileKeyName) != null)
                    {
                        HttpContext.Current.Cache.Remove(fileKeyName);
                    }
                }
            }
        }

        /// <summary>
        /// Here enlistment happens before the empty-identifier check, unlike GetDocumentData and
        /// PutDocumentData.
        /// </summary>
        internal void GetDocumentProperties(string docIdentifier, Stream data)
        {
            // we need to check
            this.EnlistValateTransaction();

            FileImageDataConnectionTransactionCommand tranCommand;

            // if no file name is given
            if (string.IsNullOrEmpty(docIdentifier))
            {
                int ErrorValue = 2;    
                string ErrorMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, Web.Literals.DocumentNameIsNull);
                errCreator.SetError(ErrorValue, ErrorMessage);
                return;
            }

            this.EnsureDocumentInRootPath(docIdentifier);

            if (!this._transactionActive)
            {
                // not in a transaction
                tranCommand = new FileImageDataConnectionTransactionCommand(docIdentifier, false, this.ImageDocumentsRootPath, null);
                tranCommand.GetDocumentProperties(data);                
            }
            else
            {

                // we are doing a transaction so see if we already have it in the cache

                // do we have it in the cache already
                bool found = this._transactedCache.TryGetValue(docIdentifier, out tranCommand);

                // no we don't
                if (!found)
                {                    
                    tranCommand = new FileImageDataConnectionTransactionCommand(docIdentifier, true, this.ImageDocumentsRootPath, null);
                    this._transactedCache.Add(docIdentifier, tranCommand);
                }

                tranCommand.GetDocumentProperties(data);                                
            }
        }

        /// <summary>
        /// Invoked when the Dispose method is called.
        /// </summary>
        protected override void Closed()
        {            
        }

        /// <summary>
        /// Throws ArgumentException when the resolved path leaves the root folder, for example
        /// "..\\x.tif"; an empty root means the current directory.
        /// </summary>
        private void EnsureDocumentInRootPath(string docIdentifier)
        {
            string rootPath = Path.GetFullPath(string.IsNullOrEmpty(this.ImageDocumentsRootPath) ? "." : this.ImageDocumentsRootPath);
            string documentPath = Path.GetFullPath(Path.Combine(rootPath, docIdentifier));
            // A trailing separator stops a sibling folder such as "C:\\img2" from matching the
            // root "C:\\img".
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !rootPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                rootPath += Path.DirectorySeparatorChar;
            }

            // Windows paths ignore case, so the prefix check compares them without regard to case.
            if (!documentPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The document identifier refers to a location outside the image documents folder.", "docIdentifier");
            }
        }

        private void EndTransaction()
        {
            if (this._transactedCache != null)
            {
                this._transactedCache.Clear();
            }

            this._transactionActive = false;
        }


        /// <summary>
        /// Enlists at most once per transaction, and only while the ambient transaction is still
        /// Active; EndTransaction resets the flag.
        /// </summary>
        private void EnlistValateTransaction()
        {
            // do we already have a transaction
            if (this._transactionActive)
            {
                return;
            }
            else
            {
                // do we have a transaction in progress, if so then enlist
                if ((Transaction.Current != null) && (Transaction.Current.TransactionInformation.Status == TransactionStatus.Active))
                {
                    // enlist in the transaction
                    Enlistment enlist = Transaction.Current.EnlistVolatile(this, EnlistmentOptions.None);
                    this._transactionActive = true;
                }
                return;
            }
        }

    }
}
