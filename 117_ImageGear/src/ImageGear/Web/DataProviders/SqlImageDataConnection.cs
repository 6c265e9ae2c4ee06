/*
 * Serves image document connections (UCF) over a SqlConnection that is opened in the constructor
 * from the configured connection string named by the owner, and moves image data through TCF
 * objects. Outside an active ambient transaction, each call uses a fresh TCF, and reads may first
 * be answered from the HttpContext cache when the owner enables caching. Inside one, the
 * connection enlists once as a volatile resource, keeps one TCF per identifier and calls J on each
 * at commit or K on rollback or in-doubt. Closed closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.IO;
using System.Globalization;
using System.Transactions;
using A;

namespace ImageGear.Web.DataProviders
{
    public class SqlImageDataConnection : ImageDataConnection, IEnlistmentNotification
    {
        private SqlConnection connection;

        private SqlImageDataProvider owner;

        private bool enlisted_in_transaction = false;
        /// <summary>
        /// One TCF per identifier for the current transaction, matched exactly; emptied when the
        /// transaction ends.
        /// </summary>
        private Dictionary<String, TCF> enlisted_writers = new Dictionary<string, TCF>();

        private ImagingLog logger = ImagingLog.GetInstance();

        /// <summary>
        /// The connection field is always null here, so the connection is opened at once;
        /// owner.ConnectionName must name an entry in the connectionStrings configuration.
        /// </summary>
        internal SqlImageDataConnection(SqlImageDataProvider owner)
        {
            this.owner = owner;
            if (connection == null)
            {
                connection = new SqlConnection(WebConfigurationManager.ConnectionStrings[owner.ConnectionName].ConnectionString);
                connection.Open();
            }
        }

        public override ImageDocumentDataConnection OpenDocument(string documentIdentifier, string contextData)
        {
            return new UCF(this, documentIdentifier, contextData);
        }

        #region IEnlistmentNotification Members

        /// <summary>
        /// Calls J on every enlisted TCF, then resets the enlistment.
        /// </summary>
        public void Commit(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, TCF> pair in enlisted_writers)
            {
                pair.Value.J();
            }
            clearEnlisted();
            enlistment.Done();
        }

        public void InDoubt(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, TCF> pair in enlisted_writers)
            {
                pair.Value.K();
            }
            clearEnlisted();
            enlistment.Done();
        }

        /// <summary>
        /// Votes prepared unconditionally.
        /// </summary>
        public void Prepare(PreparingEnlistment preparingEnlistment)
        {
            preparingEnlistment.Prepared();
        }

        /// <summary>
        /// Rollback and InDoubt both call K on every enlisted TCF.
        /// </summary>
        public void Rollback(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, TCF> pair in enlisted_writers)
            {
                pair.Value.K();
            }
            clearEnlisted();
            enlistment.Done();
        }

        #endregion

        /// <summary>
        /// The cache is consulted only outside a transaction, when an HttpContext exists and
        /// caching is enabled; the cache key is the identifier itself, and a hit returns a new
        /// MemoryStream over cached.B. Inside a transaction, the cache is bypassed and the TCF is
        /// shared per identifier.
        /// </summary>
        internal Stream OpenStream(String identifier)
        {
            verifyEnlisted();
            if (!enlisted_in_transaction)
            {
                JCF cached = null;
                if (HttpContext.Current != null && owner.IsCachingEnabled)
                {
                    cached = (JCF)HttpContext.Current.Cache.Get(identifier);
                }
                if (cached != null)
                {
                    return new MemoryStream(cached.B);
                }
                TCF reader = new TCF(identifier, false, owner, connection);
                return reader.G();
            }
            else
            {

                TCF writer = null;
                if (!enlisted_writers.TryGetValue(identifier, out writer))
                {
                    writer = new TCF(identifier, true, owner, connection);
                    enlisted_writers.Add(identifier, writer);
                }

                return writer.G();
            }
        }

        internal void SaveStream(String identifier, Stream stream)
        {
            verifyEnlisted();
            // Runs after verifyEnlisted, so the connection may already be enlisted; a null or
            // empty identifier is logged with code 2 and nothing is saved.
            if (String.IsNullOrEmpty(identifier))
            {
                const int Code = 2;
                String m = String.Format(CultureInfo.InvariantCulture, RDF.B(1395));
                logger.LogError(Code, m);
                return;
            }
            if (!enlisted_in_transaction)
            {
                TCF writer = new TCF(identifier, false, owner, connection);
                writer.I(stream);
            }
            else
            {
                TCF writer = null;
                if (!enlisted_writers.TryGetValue(identifier, out writer))
                {
                    writer = new TCF(identifier, true, owner, connection);
                    enlisted_writers.Add(identifier, writer);
                }
                writer.I(stream);
            }
        }

        /// <summary>
        /// Safe to call more than once, because the field is nulled after Close.
        /// </summary>
        protected override void Closed()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        private void clearEnlisted()
        {
            enlisted_writers.Clear();
            enlisted_in_transaction = false;
        }

        /// <summary>
        /// Enlists only when not yet enlisted and an ambient transaction exists and is Active.
        /// </summary>
        private void verifyEnlisted()
        {
            if (enlisted_in_transaction || Transaction.Current == null || Transaction.Current.TransactionInformation.Status != TransactionStatus.Active)
            {
                return;
            }

            Transaction.Current.EnlistVolatile(this, EnlistmentOptions.None);
            enlisted_in_transaction = true;
        }
    }
}
