namespace GalraNo.iFX.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalraNo.Core;
    using GalraNo.Data;
    using GalraNo.iFX.Core;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// The master lists of the main database, each read once, on first use, and kept for the
    /// life of the process.
    /// </summary>
    public static class ListCache
    {
        private static readonly Dictionary<Type, object> _lists = new Dictionary<Type, object>();

        public static class Lists
        {
            public static IEnumerable<Provider> Providers
            {
                get { return Load<Provider>("SELECT * FROM provider_mstr"); }
            }

            public static IEnumerable<ErxProvider> ErxProviders
            {
                get { return Load<ErxProvider>("SELECT * FROM erx_provider_mstr"); }
            }

            public static IEnumerable<ProviderPractice> ProviderPractices
            {
                get { return Load<ProviderPractice>("SELECT * FROM provider_practice_mstr"); }
            }

            public static IEnumerable<User> Users
            {
                get { return Load<User>("SELECT * FROM user_mstr"); }
            }

            public static IEnumerable<Pharmacy> Pharmacies
            {
                get { return Load<Pharmacy>("SELECT * FROM pharmacy_mstr"); }
            }

            public static IEnumerable<Location> Locations
            {
                get { return Load<Location>("SELECT * FROM location_mstr"); }
            }

            public static IEnumerable<UserGroupXref> UserGroupXrefs
            {
                get { return Load<UserGroupXref>("SELECT * FROM user_group_xref"); }
            }

            public static IEnumerable<SecurityGroup> SecurityGroups
            {
                get { return Load<SecurityGroup>("SELECT * FROM security_groups"); }
            }

            public static IEnumerable<Enterprise> Enterprises
            {
                get { return Load<Enterprise>("SELECT * FROM enterprise"); }
            }

            public static IEnumerable<Practice> Practices
            {
                get { return Load<Practice>("SELECT * FROM practice"); }
            }

            public static IEnumerable<DiagnosisCode> DiagnosisCodes
            {
                get { return Load<DiagnosisCode>("SELECT * FROM diagnosis_code_mstr"); }
            }

            public static IEnumerable<ZipCode> ZipCodes
            {
                get { return Load<ZipCode>("SELECT * FROM zip_code_mstr"); }
            }

            public static IEnumerable<CodeTable> CodeTables
            {
                get { return Load<CodeTable>("SELECT * FROM code_tables"); }
            }

            public static IEnumerable<AllergyReaction> AllergyReactions
            {
                get { return Load<AllergyReaction>("SELECT * FROM allergy_reaction_mstr"); }
            }

            public static IEnumerable<UserProviderXref> UserProviderXrefs
            {
                get { return Load<UserProviderXref>("SELECT * FROM user_provider_xref"); }
            }

            public static IEnumerable<UserProviderRelationship> UserProviderRelationships
            {
                get { return Load<UserProviderRelationship>("SELECT * FROM user_provider_relationship"); }
            }

            public static IEnumerable<TimezoneXref> TimezoneXrefs
            {
                get { return Load<TimezoneXref>("SELECT * FROM timezone_xref"); }
            }

            public static IEnumerable<LocalSite> LocalSites
            {
                get { return Load<LocalSite>("SELECT * FROM local_site_info"); }
            }

            public static IEnumerable<DiagnosisStatus> DiagnosisStatuses
            {
                get { return Load<DiagnosisStatus>("SELECT * FROM diagnosis_status_mstr"); }
            }

            public static IEnumerable<DiagnosisSeverity> DiagnosisSeverities
            {
                get { return Load<DiagnosisSeverity>("SELECT * FROM diagnosis_severity_mstr"); }
            }

            public static IEnumerable<ConfigurationOption> ConfigOptions
            {
                get { return Load<ConfigurationOption>("SELECT * FROM configuration_options"); }
            }

            public static IEnumerable<IngredientToListEntry> IngredientToListEntries
            {
                get { return Load<IngredientToListEntry>("SELECT * FROM fdb_hicl_hic"); }
            }

            public static IEnumerable<IngredientCode> IngredientCodes
            {
                get { return Load<IngredientCode>("SELECT * FROM fdb_hic"); }
            }
        }

        /// <summary>
        /// Drops the lists read so far; each is read again on its next use.
        /// </summary>
        public static void Refresh()
        {
            lock (_lists)
            {
                _lists.Clear();
            }
        }

        private static IEnumerable<T> Load<T>(string sql) where T : new()
        {
            lock (_lists)
            {
                object list;
                if (!_lists.TryGetValue(typeof(T), out list))
                {
                    using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    using (var table = new SmartDataTable(sql, db))
                    {
                        list = new EntityHelper<T>(table).ToList();
                    }
                    _lists.Add(typeof(T), list);
                }
                return (IEnumerable<T>)list;
            }
        }
    }
}
