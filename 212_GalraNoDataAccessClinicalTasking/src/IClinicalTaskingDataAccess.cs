using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalTasking;

namespace GalraNo.DataAccess.ClinicalTasking
{
    /// <summary>
    /// The to-do tasks of the session's practice.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IClinicalTaskingDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The tasks due between startDate and endDate (either may be left open), soonest first,
        /// at most limit of them when a limit is given.
        /// </summary>
        [OperationContract]
        IEnumerable<ToDoTask> GetTasks(DateTime? startDate, DateTime? endDate, bool showCompleted, bool showDeleted, bool currentUserOnly, int? limit);

        /// <summary>
        /// Stores the task and puts it on the to-do list of each assigned user and of each member of the assigned groups.
        /// </summary>
        [OperationContract]
        Guid Add(ClinicalTask task);
    }
}
