namespace GalraNo.iFX.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalraNo.Core;
    using GalraNo.Data;
    using GalraNo.iFX.Core;

    /// <summary>
    /// Reads single preferences: the universal ones from the cache, a user's from the table
    /// user_pref (read each time; user id -1 is the practice's own value).
    /// </summary>
    public static class PreferenceHelper
    {
        public static T GetUniversalPreference<T>(T defaultValue, UniversalPreferenceKey key)
        {
            var preference = PreferenceCache.Groups.Universal.FirstOrDefault(p => p.UniversalPreferenceKey == key);
            return preference == null ? defaultValue : Convert(preference.UserPreferenceValue, defaultValue);
        }

        public static T GetUserPreference<T>(T defaultValue, string key, int userId)
        {
            var values = Read("SELECT item_value FROM user_pref WHERE item_name = @item_name AND user_id = @user_id",
                new SmartParam("@item_name", key), new SmartParam("@user_id", userId));
            return values.Count == 0 ? defaultValue : Convert(values[0], defaultValue);
        }

        public static T GetUserPreference<T>(T defaultValue, string key, string enterpriseId, string practiceId, int userId)
        {
            var values = Read(key, enterpriseId, practiceId, userId);
            return values.Count == 0 ? defaultValue : Convert(values[0], defaultValue);
        }

        public static IEnumerable<T> GetUserPreferences<T>(string key, string enterpriseId, string practiceId, int userId)
        {
            return Read(key, enterpriseId, practiceId, userId).Select(v => Convert(v, default(T))).ToList();
        }

        /// <summary>
        /// The stored text as T: Y/N, 1/0 or true/false for bool, the first letter for char, the
        /// name for an enum. Empty text gives the default.
        /// </summary>
        internal static T Convert<T>(SmartValue value, T defaultValue)
        {
            string text = value == null || value.IsNull ? null : value.GetString();
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }

            object result;
            if (typeof(T) == typeof(bool))
                result = text == "Y" || text == "y" || text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            else if (typeof(T) == typeof(char))
                result = text[0];
            else if (typeof(T) == typeof(Guid))
                result = new Guid(text);
            else if (typeof(T).IsEnum)
                result = Enum.Parse(typeof(T), text);
            else
                result = System.Convert.ChangeType(text, typeof(T));
            return (T)result;
        }

        private static List<SmartValue> Read(string key, string enterpriseId, string practiceId, int userId)
        {
            return Read("SELECT item_value FROM user_pref WHERE item_name = @item_name AND enterprise_id = @enterprise_id AND practice_id = @practice_id AND user_id = @user_id",
                new SmartParam("@item_name", key), new SmartParam("@enterprise_id", enterpriseId), new SmartParam("@practice_id", practiceId), new SmartParam("@user_id", userId));
        }

        private static List<SmartValue> Read(string sql, params SmartParam[] parameters)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(sql, db, parameters))
            {
                return table.Select(r => r["item_value"]).ToList();
            }
        }
    }
}
