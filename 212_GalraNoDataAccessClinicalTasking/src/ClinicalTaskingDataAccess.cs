using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ClinicalTasking
{
    /// <summary>
    /// Reads the to-do list (user_todo_list) and the tasks it holds (task_mstr).
    /// </summary>
    [InProcServiceBehavior]
    public class ClinicalTaskingDataAccess : InProcServiceBase, IClinicalTaskingDataAccess
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ToDoTask> GetTasks(DateTime? startDate, DateTime? endDate, bool showCompleted, bool showDeleted, bool currentUserOnly, int? limit)
        {
            string query = "SELECT t.task_id, t.task_desc, t.task_due_date, u.pat_item_id, p.person_id, p.last_name, p.first_name, p.middle_name " +
                "FROM user_todo_list u INNER JOIN task_mstr t ON t.task_id = u.task_id LEFT OUTER JOIN person p ON p.person_id = t.task_person_id " +
                "WHERE t.enterprise_id = @enterprise_id AND t.practice_id = @practice_id ";
            if (currentUserOnly)
                query += "AND u.user_id = @user_id ";
            if (!showCompleted)
                query += "AND ISNULL(u.task_completed, 'N') <> 'Y' ";
            if (!showDeleted)
                query += "AND ISNULL(u.task_deleted, 'N') <> 'Y' ";
            if (startDate.HasValue)
                query += "AND t.task_due_date >= @start_date ";
            if (endDate.HasValue)
                query += "AND t.task_due_date <= @end_date ";
            query += "ORDER BY t.task_due_date";

            var tasks = new List<ToDoTask>();
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var data = new SmartDataTable(query, db,
                new SmartParam("@enterprise_id", Session.EnterpriseId), new SmartParam("@practice_id", Session.PracticeId), new SmartParam("@user_id", Session.UserId),
                new SmartParam("@start_date", startDate ?? DateTime.MinValue), new SmartParam("@end_date", endDate ?? DateTime.MaxValue)))
            {
                foreach (SmartRow row in data)
                {
                    tasks.Add(new ToDoTask
                    {
                        UniqueId = row["task_id"].GetSysGuidSafe(),
                        Description = row["task_desc"].IsNull ? string.Empty : row["task_desc"].GetString(),
                        DueDate = row["task_due_date"].IsNull ? DateTime.MinValue : row["task_due_date"].GetDateTime(),
                        AttachedItemId = row["pat_item_id"].IsNull ? null : row["pat_item_id"].GetString(),
                        AttachedPersonId = row["person_id"].IsNull ? (Guid?)null : row["person_id"].GetSysGuidSafe(),
                        AttachedPersonLastName = row["last_name"].IsNull ? null : row["last_name"].GetString(),
                        AttachedPersonFirstName = row["first_name"].IsNull ? null : row["first_name"].GetString(),
                        AttachedPersonMiddleName = row["middle_name"].IsNull ? null : row["middle_name"].GetString()
                    });
                }
            }
            return limit.HasValue ? tasks.Take(limit.Value).ToList() : tasks;
        }
    }
}
