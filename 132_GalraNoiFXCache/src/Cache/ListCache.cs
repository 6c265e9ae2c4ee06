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
                get { return Load<Provider>("SELECT provider_id, description, last_name, first_name, middle_name, degree, national_provider_id, delete_ind FROM provider_mstr"); }
            }

            public static IEnumerable<ErxProvider> ErxProviders
            {
                get { return Load<ErxProvider>("SELECT provider_id, practice_id, spi_nbr, supervising_provider_id, require_supervisor_ind, surescripts_service_level, phone, fax, enroll_date, unenroll_date FROM erx_provider_mstr"); }
            }

            public static IEnumerable<ProviderPractice> ProviderPractices
            {
                get { return Load<ProviderPractice>("SELECT provider_id, enterprise_id, practice_id, dea_nbr, attending_ind, enable_paq_ind, delete_ind FROM provider_practice_mstr"); }
            }

            public static IEnumerable<User> Users
            {
                get { return Load<User>("SELECT user_id, last_name, first_name, mi, privacy_level FROM user_mstr"); }
            }

            public static IEnumerable<Pharmacy> Pharmacies
            {
                get { return Load<Pharmacy>("SELECT pharmacy_id, name, address_line_1, address_line_2, city, state, zip, phone, alt_phone, alt_phone_desc, fax, ncpdp_id, chief_pharm_name, rx_by_fax_ind, mail_order_ind, pharmacy_model, surescripts_enroll_date, surescripts_unenroll_date, rxhub_enroll_date, rxhub_unenroll_date, delete_ind FROM pharmacy_mstr"); }
            }

            public static IEnumerable<Location> Locations
            {
                get { return Load<Location>("SELECT location_id, location_name FROM location_mstr"); }
            }

            public static IEnumerable<UserGroupXref> UserGroupXrefs
            {
                get { return Load<UserGroupXref>("SELECT user_id, group_id FROM user_group_xref"); }
            }

            public static IEnumerable<SecurityGroup> SecurityGroups
            {
                get { return Load<SecurityGroup>("SELECT group_id, enterprise_id, practice_id FROM security_groups"); }
            }

            public static IEnumerable<Enterprise> Enterprises
            {
                get { return Load<Enterprise>("SELECT enterprise_id, enterprise_name, delete_ind FROM enterprise"); }
            }

            public static IEnumerable<Practice> Practices
            {
                get { return Load<Practice>("SELECT practice_id, enterprise_id, practice_name, delete_ind FROM practice"); }
            }

            public static IEnumerable<DiagnosisCode> DiagnosisCodes
            {
                get { return Load<DiagnosisCode>("SELECT diagnosis_code_id, diagnosis_code_lib_id, description FROM diagnosis_code_mstr"); }
            }

            public static IEnumerable<ZipCode> ZipCodes
            {
                get { return Load<ZipCode>("SELECT city, state, latitude, longitude FROM zip_code_mstr"); }
            }

            public static IEnumerable<CodeTable> CodeTables
            {
                get { return Load<CodeTable>("SELECT code_type, code, description, delete_ind FROM code_tables"); }
            }

            public static IEnumerable<AllergyReaction> AllergyReactions
            {
                get { return Load<AllergyReaction>("SELECT reaction_id, description, delete_ind FROM allergy_reaction_mstr"); }
            }

            public static IEnumerable<UserProviderXref> UserProviderXrefs
            {
                get { return Load<UserProviderXref>("SELECT user_id, provider_id, enterprise_id, practice_id, relationship_id, effective_date, end_date FROM user_provider_xref"); }
            }

            public static IEnumerable<UserProviderRelationship> UserProviderRelationships
            {
                get { return Load<UserProviderRelationship>("SELECT relationship_id, relationship_desc FROM user_provider_relationship"); }
            }

            public static IEnumerable<TimezoneXref> TimezoneXrefs
            {
                get { return Load<TimezoneXref>("SELECT zone_name, windows_zone_name FROM timezone_xref"); }
            }

            public static IEnumerable<LocalSite> LocalSites
            {
                get { return Load<LocalSite>("SELECT site_id FROM local_site_info"); }
            }

            public static IEnumerable<DiagnosisStatus> DiagnosisStatuses
            {
                get { return Load<DiagnosisStatus>("SELECT status_id, description, note, delete_ind FROM diagnosis_status_mstr"); }
            }

            public static IEnumerable<DiagnosisSeverity> DiagnosisSeverities
            {
                get { return Load<DiagnosisSeverity>("SELECT severity_id, description, note, delete_ind FROM diagnosis_severity_mstr"); }
            }

            public static IEnumerable<ConfigurationOption> ConfigOptions
            {
                get { return Load<ConfigurationOption>("SELECT app_name, instance_name, key_name, option_value FROM configuration_options"); }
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
