namespace GalraNo.iFX.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalraNo.Core;
    using GalraNo.Data;
    using GalraNo.iFX.Core;

    /// <summary>
    /// The preference groups of the main database (table preference_groups: one row a group's key and
    /// value), read once, on first use.
    /// </summary>
    public static class PreferenceCache
    {
        private static readonly object _lock = new object();
        private static List<SmartRow> _rows;

        public static class Groups
        {
            public static IEnumerable<UniversalPreference> Universal
            {
                get
                {
                    return Rows("Universal")
                        .Where(r => Enum.IsDefined(typeof(UniversalPreferenceKey), r["pref_key"].GetString()))
                        .Select(r => new UniversalPreference { UniversalPreferenceKey = (UniversalPreferenceKey)Enum.Parse(typeof(UniversalPreferenceKey), r["pref_key"].GetString()), UserPreferenceValue = r["pref_value"] })
                        .ToList();
                }
            }

            public static IEnumerable<SystemPreference> System
            {
                get { return Build("System", r => string.Empty, id => new SystemPreference()); }
            }

            public static IEnumerable<EnterprisePreference> Enterprise
            {
                get { return Build("Enterprise", r => r["enterprise_id"].GetString(), id => new EnterprisePreference { EnterpriseId = id }); }
            }

            public static IEnumerable<PracticePreference> Practice
            {
                get { return Build("Practice", r => r["practice_id"].GetString(), id => new PracticePreference { PracticeId = id }); }
            }

            public static IEnumerable<PracticeDefaultsPreference> PracticeDefaults
            {
                get { return Build("PracticeDefaults", r => r["practice_id"].GetString(), id => new PracticeDefaultsPreference { PracticeId = id }); }
            }
        }

        /// <summary>
        /// One group object per owner (enterprise, practice; one for the system) with its keys.
        /// </summary>
        private static IEnumerable<T> Build<T>(string group, Func<SmartRow, string> owner, Func<string, T> create) where T : PreferenceGroup
        {
            var groups = new Dictionary<string, T>();
            foreach (var row in Rows(group))
            {
                T preferences;
                if (!groups.TryGetValue(owner(row), out preferences))
                {
                    preferences = create(owner(row));
                    groups.Add(owner(row), preferences);
                }
                preferences.Add(row["pref_key"].GetString(), row["pref_value"]);
            }
            return groups.Values.ToList();
        }

        /// <summary>
        /// Drops the preferences read so far; they are read again on their next use.
        /// </summary>
        public static void Refresh()
        {
            lock (_lock)
            {
                _rows = null;
            }
        }

        private static IEnumerable<SmartRow> Rows(string group)
        {
            lock (_lock)
            {
                if (_rows == null)
                {
                    using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    using (var table = new SmartDataTable("SELECT pref_group, enterprise_id, practice_id, pref_key, pref_value FROM preference_groups", db))
                    {
                        _rows = table.ToList();
                    }
                }
                return _rows.Where(r => r["pref_group"].GetString() == group).ToList();
            }
        }
    }
}
