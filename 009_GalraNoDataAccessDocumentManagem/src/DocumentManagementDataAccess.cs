/*
 * Reads view categories not flagged as deleted from the main database, sorted by description, and
 * returns them as ViewCategory entities.
 */
using GalraNo.Contract.Api.DocumentManagement;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.DataAccess.DocumentManagement
{
    public class DocumentManagementDataAccess : InProcServiceBase, IDocumentManagementDataAccess
    {
        [OperationBehavior]
        public IEnumerable<ViewCategory> GetViewCategories()
        {
            // The client takes the main database driver and connection string from Settings and is
            // disposed when the method returns.
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                string sql =
                    "SELECT * FROM view_categories_mstr " +
                    "WHERE delete_ind = 'N' " +
                    "ORDER BY cat_desc";
                // The query's result table is wrapped in an EntityHelper, which is returned as the
                // ViewCategory sequence.
                using (var sdt = new SmartDataTable(sql, db))
                    return new EntityHelper<ViewCategory>(sdt);
            }
        }
    }
}
