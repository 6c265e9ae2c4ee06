using System;
using System.ServiceModel;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.DataAccess.ClinicalTasking;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.ClinicalTasking
{
    /// <summary>
    /// Represents methods used to manage clinical tasks.
    /// </summary>
    [InProcServiceBehavior]
    public class ClinicalTaskingEngine : InProcServiceBase, IClinicalTaskingEngine
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalTask Add(ClinicalTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            using (IClinicalTaskingDataAccess dataAccess = CreateService<IClinicalTaskingDataAccess>())
            {
                dataAccess.Add(task);
            }
            return task;
        }
    }
}
