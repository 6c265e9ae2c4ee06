namespace GalraNo.iFX.Cache
{
    using System;
    using System.Collections.Generic;
    using GalraNo.Data;

    /// <summary>
    /// The preferences of one group (the system, an enterprise, a practice), by key.
    /// </summary>
    public abstract class PreferenceGroup
    {
        private readonly Dictionary<string, SmartValue> _values = new Dictionary<string, SmartValue>();

        internal void Add(string key, SmartValue value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// The preference's value, or the type's default when the group does not hold it.
        /// </summary>
        protected T Get<T>(Enum key)
        {
            SmartValue value;
            return _values.TryGetValue(key.ToString(), out value) ? PreferenceHelper.Convert(value, default(T)) : default(T);
        }
    }

    public class SystemPreference : PreferenceGroup
    {
        public T Preference<T>(SystemInformationKey key)
        {
            return Get<T>(key);
        }
    }

    public class EnterprisePreference : PreferenceGroup
    {
        public string EnterpriseId { get; internal set; }

        public T Preference<T>(EnterprisePreferenceKey key)
        {
            return Get<T>(key);
        }
    }

    public class PracticePreference : PreferenceGroup
    {
        public string PracticeId { get; internal set; }

        public T Preference<T>(PracticePreferenceKey key)
        {
            return Get<T>(key);
        }
    }

    public class PracticeDefaultsPreference : PreferenceGroup
    {
        public string PracticeId { get; internal set; }

        public T Preference<T>(PracticeDefaultsKey key)
        {
            return Get<T>(key);
        }
    }

    /// <summary>
    /// One universal preference.
    /// </summary>
    public class UniversalPreference
    {
        public UniversalPreferenceKey UniversalPreferenceKey { get; internal set; }

        public SmartValue UserPreferenceValue { get; internal set; }
    }
}
