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

        [OperationBehavior(TransactionScopeRequired = true)]
        public Guid Add(ClinicalTask task)
        {
            var taskId = Guid.NewGuid();
            var itemType = task.AttachedItemType.ToString();
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO task_mstr (enterprise_id, practice_id, task_id, task_source_type, task_desc, task_due_date, task_person_id) " +
                    "VALUES (@enterprise_id, @practice_id, @task_id, @source_type, @task_desc, @due_date, @person_id)",
                    new SmartParam("@enterprise_id", Session.EnterpriseId), new SmartParam("@practice_id", Session.PracticeId), new SmartParam("@task_id", taskId),
                    new SmartParam("@source_type", itemType), new SmartParam("@task_desc", task.Subject), new SmartParam("@due_date", task.DueDate),
                    new SmartParam("@person_id", (object)task.AttachedPersonId ?? DBNull.Value));
                if (task.AttachedEncounterId != Guid.Empty)
                    db.ExecuteNonQuery("INSERT INTO task_encounter_xref (encounter_id, practice_id, task_id) VALUES (@encounter_id, @practice_id, @task_id)",
                        new SmartParam("@encounter_id", task.AttachedEncounterId), new SmartParam("@practice_id", Session.PracticeId), new SmartParam("@task_id", taskId));
                foreach (int userId in task.AssignedUsers ?? new List<int>())
                    db.ExecuteNonQuery("INSERT INTO user_todo_list (pat_item_type, task_completed, task_deleted, task_id, user_id, pat_item_id) VALUES (@item_type, 'N', 'N', @task_id, @user_id, @item_id)",
                        new SmartParam("@item_type", itemType), new SmartParam("@task_id", taskId), new SmartParam("@user_id", userId), new SmartParam("@item_id", task.AttachedItemId));
                foreach (int groupId in task.AssignedGroups ?? new List<int>())
                    db.ExecuteNonQuery("INSERT INTO user_todo_list (pat_item_type, task_completed, task_deleted, task_id, user_id, pat_item_id) " +
                        "SELECT @item_type, 'N', 'N', @task_id, user_id, @item_id FROM user_group_xref WHERE group_id = @group_id",
                        new SmartParam("@item_type", itemType), new SmartParam("@task_id", taskId), new SmartParam("@group_id", groupId), new SmartParam("@item_id", task.AttachedItemId));
            }
            return taskId;
        }
    }
}
