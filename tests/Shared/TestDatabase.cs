using System.Linq;
using System.Transactions;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;

namespace GalraNo.Tests.Shared
{
    /// <summary>
    /// Puts the rows a service test stands on into the stand-in database: one value for each column
    /// named in "table (column, ...)".
    /// </summary>
    internal static class TestDatabase
    {
        internal static void Insert(string table, params object[] values)
        {
            var names = values.Select((v, i) => "@p" + i).ToArray();
            // Written outside the test thread's ambient transaction, which the database stand-in's
            // connections would enlist in and which never completes.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")",
                    values.Select((v, i) => new SmartParam(names[i], v)).ToArray());
            }
        }
    }
}
