using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Transactions;
using A;

namespace ImageGear.Web.DataProviders
{
    /// <summary>
    /// Represents a connection to a SQL database that is used to open and manage documents.
    /// </summary>
    public class SqlArtDataConnection : ArtDataConnection, IEnlistmentNotification
    {
        private SqlConnection _artDataConnection;
        private SqlImageDataProvider _ownerDataProvider;
        /// <summary>
        /// Keeps one command per document identifier while a transaction is active, so repeated
        /// reads and writes share one pending change.
        /// </summary>
        Dictionary<string, TCF> _transactedCache = new Dictionary<string, TCF>();
        private bool _transactionActive = false;

        /// <summary>
        /// Opens the SQL connection straight away using the provider's configured connection
        /// string, and keeps it open until Closed runs.
        /// </summary>
        internal SqlArtDataConnection(SqlImageDataProvider imageDataProvider)
        {
            _ownerDataProvider = imageDataProvider;
            if (_artDataConnection == null)
            {
                // Throws if the provider's key is missing from the connection strings section.
                _artDataConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings[_ownerDataProvider.ConnectionName].ConnectionString);
                _artDataConnection.Open();
            }
        }

        /// <summary>
        /// Opens a document's ART data stream using the provided document ID.
        /// </summary>
        /// <param name="documentIdentifier">The identifier used to open the document ART data stream.</param>
        /// <returns>Returns an object that is used to read and write the document ART data.</returns>
        public override ArtDocumentDataConnection OpenDocument(string documentIdentifier)
        {
            return new SqlArtDocumentDataConnection(this, documentIdentifier);
        }


        /// <summary>
        /// Invoked to cause a change to be flushed from the transaction cache to
        /// the data repository.
        /// </summary>
        /// <param name="enlistment"></param>
        public void Commit(Enlistment enlistment)
        {                                 
            // Applies every cached change at commit, then clears the cache so the next transaction
            // starts empty.
            foreach (KeyValuePair<string, TCF> keyValue in this._transactedCache)
            {
                keyValue.Value.J();
            }

            this.EndTransaction();
            // The transaction manager must be told Done, or it keeps waiting for this enlistment.
            enlistment.Done();
        }

        /// <summary>
        /// Invoked when the outcome of a transaction is unknown due to
        /// a transaction error or data repository connection error.
        /// </summary>
        /// <param name="enlistment"></param>
        public void InDoubt(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, TCF> keyValue in this._transactedCache)
            {
                keyValue.Value.K();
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
            // Always votes to prepare; any failure while writing shows up only later, in Commit.
            preparingEnlistment.Prepared();
        }

        /// <summary>
        /// Invoked when a transaction has failed, causing
        /// changes to be removed from the transaction cache.
        /// </summary>
        /// <param name="enlistment"></param>
        public void Rollback(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, TCF> keyValue in this._transactedCache)
            {
                keyValue.Value.K();
            }

            this.EndTransaction();
            enlistment.Done();
        }
        
        /// <summary>
        /// Outside a transaction each call uses a fresh command; inside one, every call for the
        /// same document reuses one cached command.
        /// </summary>
        internal Stream GetDocumentData(string artDocumentIdentifier)
        {
            this.EnlistValateTransaction();

            TCF tranCommand;

            if (!_transactionActive)
            {
                // not in a transaction
                tranCommand = new TCF(artDocumentIdentifier, false, _ownerDataProvider, _artDataConnection);                
                
                return tranCommand.E();
            }
            else
            {
                // in a transaction so work with our cache

                // do we have it in the cache already
                bool found = this._transactedCache.TryGetValue(artDocumentIdentifier, out tranCommand);

                // no we don't
                if (!found)
                {
                    tranCommand = new TCF(artDocumentIdentifier, true, _ownerDataProvider, _artDataConnection);
                    this._transactedCache.Add(artDocumentIdentifier, tranCommand);               
                }
                
                return tranCommand.E();
            }
        }

        internal void PutDocumentData(string artDocumentId, Stream data)
        {
            // Enlistment must come before the _transactionActive check, so the first call inside a
            // scope is already treated as transacted.
            this.EnlistValateTransaction();
            TCF tranCommand;

            if (!_transactionActive)
            {
                // not in a transaction
                tranCommand = new TCF(artDocumentId, false, _ownerDataProvider, _artDataConnection);
                tranCommand.F(data);
                return;
            }
            
            // do we have it in the cache already
            bool found = this._transactedCache.TryGetValue(artDocumentId, out tranCommand);

            // no we don't
            if (!found)
            {
                tranCommand = new TCF(artDocumentId, true, _ownerDataProvider, _artDataConnection);
                this._transactedCache.Add(artDocumentId, tranCommand);
            }

            tranCommand.F(data);
        }

        /// <summary>
        /// Invoked when the Dispose method is called.
        /// </summary>
        protected override void Closed()
        {            
            if (_artDataConnection != null)
            {
                _artDataConnection.Close();
                _artDataConnection = null;
            }

        }

        /// <summary>
        /// Runs after every transaction outcome so that a later ambient transaction enlists again.
        /// </summary>
        private void EndTransaction()
        {
            if (_transactedCache != null)
            {
                _transactedCache.Clear();
            }

            _transactionActive = false;
        }


        /// <summary>
        /// Enlists at most once per transaction, and only while the ambient transaction is still
        /// Active.
        /// </summary>
        private void EnlistValateTransaction()
        { 
            // do we already have a transaction
            if (_transactionActive)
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
                    // This flag stays set until Commit, Rollback or InDoubt calls EndTransaction.
                    _transactionActive = true;
                }
                return;
            }
        }
        

        
    }
}
