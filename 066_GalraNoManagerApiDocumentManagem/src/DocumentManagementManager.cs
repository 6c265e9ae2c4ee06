/*
 * Serves document-management view categories by creating a data-access service for each call and
 * disposing it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.Api.DocumentManagement;
using GalraNo.DataAccess.DocumentManagement;

namespace GalraNo.Manager.Api.DocumentManagement
{
    public class DocumentManagementManager : ServiceBase, IDocumentManagementManager
    {

        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Base disposal runs only while Disposed is false.
            if (!Disposed)
                base.Dispose();
        }

        public IEnumerable<ViewCategory> GetViewCategories()
        {
            var dataAccess = CreateService<IDocumentManagementDataAccess>();
            // The as cast yields null if the service isn't IDisposable, and using skips null, so
            // non-disposable services work too.
            using (dataAccess as IDisposable)
                return dataAccess.GetViewCategories();
        }
    }
}
