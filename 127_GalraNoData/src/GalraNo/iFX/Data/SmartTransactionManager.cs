using System;
using System.Collections.Generic;
using GalraNo.Core;
using GalraNo.Data;

namespace GalraNo.iFX.Data
{
    /// <summary>
    /// Transactions that span several data-access calls: each call asks for the transaction's
    /// client by its id and runs in the client's one database transaction. Commit or Rollback ends
    /// it; disposing a transaction that was neither committed nor rolled back rolls it back.
    /// </summary>
    public static class SmartTransactionManager
    {
        private static readonly Dictionary<Guid, DatabaseClient> _dbClients = new TransactionClients();

        public static IDictionary<Guid, DatabaseClient> DbClients
        {
            get { return _dbClients; }
        }

        public static SmartTransaction Begin()
        {
            return new SmartTransaction(Guid.NewGuid());
        }

        /// <summary>
        /// The client of the transaction on the main database, opened with its transaction begun on
        /// first use.
        /// </summary>
        public static DatabaseClient GetDatabaseClient(Guid transactionId)
        {
            lock (_dbClients)
            {
                DatabaseClient client;
                if (!_dbClients.TryGetValue(transactionId, out client))
                {
                    client = new DatabaseClient(InstanceMgr.ProcessInstance);
                    client.BeginSmartTransaction();
                    _dbClients.Add(transactionId, client);
                }
                return client;
            }
        }

        public static void Commit(Guid transactionId)
        {
            DatabaseClient client = Remove(transactionId);
            if (client == null)
                return;
            client.CommitSmartTransaction();
            client.Dispose();
        }

        public static void Rollback(Guid transactionId)
        {
            DatabaseClient client = Remove(transactionId);
            if (client != null)
                client.Dispose();
        }

        /// <summary>
        /// The transactions' clients; reading a transaction's client through DbClients opens it as
        /// GetDatabaseClient does.
        /// </summary>
        private sealed class TransactionClients : Dictionary<Guid, DatabaseClient>, IDictionary<Guid, DatabaseClient>
        {
            DatabaseClient IDictionary<Guid, DatabaseClient>.this[Guid transactionId]
            {
                get { return GetDatabaseClient(transactionId); }
                set { this[transactionId] = value; }
            }
        }

        private static DatabaseClient Remove(Guid transactionId)
        {
            lock (_dbClients)
            {
                DatabaseClient client;
                if (_dbClients.TryGetValue(transactionId, out client))
                    _dbClients.Remove(transactionId);
                return client;
            }
        }
    }

    public class SmartTransaction : IDisposable
    {
        internal SmartTransaction(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }

        public void Commit()
        {
            SmartTransactionManager.Commit(Id);
        }

        public void Rollback()
        {
            SmartTransactionManager.Rollback(Id);
        }

        public void Dispose()
        {
            SmartTransactionManager.Rollback(Id);
        }
    }
}
