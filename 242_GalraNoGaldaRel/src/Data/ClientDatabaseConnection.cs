using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Data;

namespace GalraNo.GaldaRel.Data
{
    /// <summary>
    /// The portal library's connection to the main database: its statements run on the caller's
    /// DatabaseClient; with transactions on, a Save runs in one smart transaction.
    /// </summary>
    public class ClientDatabaseConnection
    {
        public ClientDatabaseConnection(DatabaseClient client)
            : this(client, true)
        {
        }

        public ClientDatabaseConnection(DatabaseClient client, bool useTransactions)
        {
            Client = client;
            UseTransactions = useTransactions;
        }

        public DatabaseClient Client { get; private set; }

        public bool UseTransactions { get; private set; }

        /// <summary>
        /// The rows of a statement whose values are given in order as @p0, @p1, ...
        /// </summary>
        public List<SmartRow> Select(string sql, params object[] values)
        {
            using (var table = new SmartDataTable(sql, Client, Params(values)))
            {
                return table.ToList();
            }
        }

        public int Execute(string sql, params object[] values)
        {
            return Client.ExecuteNonQuery(sql, Params(values));
        }

        /// <summary>
        /// Runs the writes of a Save, in a transaction when the connection uses them.
        /// </summary>
        public bool Save(Action writes)
        {
            if (UseTransactions)
                Client.BeginSmartTransaction();
            writes();
            if (UseTransactions)
                Client.CommitSmartTransaction();
            return true;
        }

        private static SmartParam[] Params(object[] values)
        {
            return values.Select((v, i) => new SmartParam("@p" + i, v ?? DBNull.Value)).ToArray();
        }
    }
}

namespace GalraNo.GaldaRel.Data
{
    internal static class SmartValueExtensions
    {
        internal static System.DateTime? GetDate(this SmartValue value)
        {
            return value.IsNull || value.GetString().Length == 0 ? (System.DateTime?)null : value.GetDateTime();
        }

        internal static string Ind(this bool value)
        {
            return value ? "Y" : "N";
        }
    }
}
