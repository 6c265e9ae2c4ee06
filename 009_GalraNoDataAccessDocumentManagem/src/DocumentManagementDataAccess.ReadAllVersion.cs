/*
 * Loads every view category whose delete flag is 'N' from the main database, ordered by
 * description, and maps each row to a ViewCategory.
 */
using System.Collections.Generic;

using System.ServiceModel;
using GalraNo.iFX;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;
using GalraNo.Data;
using GalraNo.Core;

using GalraNo.Contract.Api.DocumentManagement;

namespace GalraNo.DataAccess.DocumentManagement {
    public class DocumentManagementDataAccess :
        InProcServiceBase,
        IDocumentManagementDataAccess
    {
        [OperationBehavior]
        public IEnumerable<ViewCategory> GetViewCategories()
        {
			// A new client is opened on each call and disposed when the method returns.
			using (DatabaseClient db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString)) {
                // Rows with any delete_ind other than 'N' are left out.
                string strSQL = "SELECT * FROM view_categories_mstr WHERE delete_ind = 'N' ORDER BY cat_desc";
				using (var dt = new SmartDataTable(strSQL, db))
					return new EntityHelper<ViewCategory>(db, dt).ReadAll();
			};
        }
    }//End: DocumentManagementDataAccess class
}//Emd Namespace
