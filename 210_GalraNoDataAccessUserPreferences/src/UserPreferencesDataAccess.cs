using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.UserPreferences
{
    /// <summary>
    /// Keeps the preferences in user_pref, where PreferenceHelper reads them.
    /// </summary>
    [InProcServiceBehavior]
    public class UserPreferencesDataAccess : InProcServiceBase, IUserPreferencesDataAccess
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool GetBool(bool defaultValue, string key, int userId, bool practiceSpecific)
        {
            var value = Read(key, userId, practiceSpecific).FirstOrDefault();
            return string.IsNullOrEmpty(value) ? defaultValue : value == "1" || value == "Y" || value == "y" || value.ToLower() == "true";
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public int GetInt(int defaultValue, string key, int userId, bool practiceSpecific)
        {
            int result;
            return int.TryParse(Read(key, userId, practiceSpecific).FirstOrDefault(), out result) ? result : defaultValue;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetValues(string key, int userId, bool practiceSpecific)
        {
            return Read(key + "%", userId, practiceSpecific);
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void Add(string key, string value, int userId, bool practiceSpecific)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO user_pref (enterprise_id, practice_id, user_id, item_name, item_value) VALUES (@enterprise_id, @practice_id, @user_id, @item_name, @item_value)",
                    new SmartParam("@enterprise_id", Session.EnterpriseId), new SmartParam("@practice_id", Session.PracticeId),
                    new SmartParam("@user_id", userId), new SmartParam("@item_name", key), new SmartParam("@item_value", value));
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void Update(string key, string value, int userId, bool practiceSpecific)
        {
            int rows;
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                rows = db.ExecuteNonQuery("UPDATE user_pref SET item_value = @item_value WHERE item_name = @item_name AND user_id = @user_id" + PracticeFilter(practiceSpecific),
                    Parameters(key, userId, new SmartParam("@item_value", value)));
            }
            if (rows == 0)
            {
                Add(key, value, userId, practiceSpecific);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void Delete(string key, int userId, bool practiceSpecific)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM user_pref WHERE item_name LIKE @item_name AND user_id = @user_id" + PracticeFilter(practiceSpecific),
                    Parameters(key, userId));
            }
        }

        private List<string> Read(string key, int userId, bool practiceSpecific)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable("SELECT item_value FROM user_pref WHERE item_name LIKE @item_name AND user_id = @user_id" + PracticeFilter(practiceSpecific) + " ORDER BY item_name",
                db, Parameters(key, userId)))
            {
                return table.Select(r => r["item_value"].IsNull ? null : r["item_value"].GetString()).ToList();
            }
        }

        private static string PracticeFilter(bool practiceSpecific)
        {
            return practiceSpecific ? " AND enterprise_id = @enterprise_id AND practice_id = @practice_id" : string.Empty;
        }

        private SmartParam[] Parameters(string key, int userId, params SmartParam[] more)
        {
            return new[] { new SmartParam("@item_name", key), new SmartParam("@user_id", userId),
                new SmartParam("@enterprise_id", Session.EnterpriseId), new SmartParam("@practice_id", Session.PracticeId) }.Concat(more).ToArray();
        }
    }
}
