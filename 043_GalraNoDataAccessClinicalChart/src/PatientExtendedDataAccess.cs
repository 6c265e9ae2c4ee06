using System.Collections.Generic;
using System.Linq;

using GalraNo.Data;
using GalraNo.iFX.Data;
using GalraNo.iFX.Core;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Data.Entity;
using GalraNo.DataAccess.ApplicationInfo;
using GalraNo.iFX.Server.Core;
using System;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.DataAccess.PersonAccessibility;
using System.Threading;
using GalraNo.iFX.Data.Schema;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Holds the enterprise and practice scope for Get; a present Session replaces both values on
    /// each call.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientExtendedDataAccess : InProcServiceBase, IPatientExtendedDataAccess
    {
        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;

        /// <summary>
        /// StructureMap uses this constructor; the ids stay empty until a Session supplies them.
        /// </summary>
        [StructureMap.DefaultConstructor]
        public PatientExtendedDataAccess()
        { }

        public PatientExtendedDataAccess(string enterpriseId, string practiceId)
        {
            this.m_enterpriseId = enterpriseId;
            this.m_practiceId = practiceId;
        }

        /// <summary>
        /// Returns the first mapped row, or null when schema validation fails or no row matches.
        /// </summary>
        public PatientExtended Get(System.Guid personId)
        {
            // Start and end traces carry the managed thread id, so the two entries of one call can
            // be paired in the log.
            Logger.Trace(string.Format("Thread {0} PatientExtended DB Start", Thread.CurrentThread.ManagedThreadId.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            if (this.Session != null)
            {
                this.m_enterpriseId = this.Session.EnterpriseId;
                this.m_practiceId = this.Session.PracticeId;
            }

            List<SmartParam> parameters = new List<SmartParam>();

            String where = "enterprise_id = @enterpriseId";
            parameters.Add(new SmartParam("@enterpriseId", this.m_enterpriseId, System.Data.ParameterDirection.Input));
            // Stays false when the version string cannot be parsed, so an unreadable version takes
            // the person_support_role path.
            Boolean versionIsEarly = false;

            using (ApplicationInfoDataAccess appInfoAccess = new ApplicationInfoDataAccess())
            {
                Version appVersion;
                if (Version.TryParse(appInfoAccess.GetKBMVersion(), out appVersion))
                {
                    versionIsEarly = appVersion.CompareTo(new Version("8.3.0.0")) < 0;
                }
            }

            PersonRules rules = new PersonRules();
            Boolean entChart = rules.IsEnterpriseChart(this.m_enterpriseId, personId);


            string tableName = "person_support_role";
            // These are person_support_role's own column names, checked before querying; the query
            // itself selects them under emer_* aliases.
            string[] columns = { "practice_id"
                                , "person_id"
                                , "created_by"
                                , "create_timestamp"
                                , "modified_by"
                                , "modify_timestamp"
                                , "last_name"
                                , "first_name"
                                , "middle_name"
                                , "address_line_1"
                                , "address_line_2"
                                , "city"
                                , "state"
                                , "zip"
                                , "home_phone"
                                , "cell_phone"
                                , "cell_phone_comment"
                                };

            IEnumerable<PatientExtended> result = null;

            DatabaseSchemaValidator validator = new DatabaseSchemaValidator();
            
            if (!versionIsEarly)
            {
                if (validator.ValidateTableSchema(tableName, columns))
                {
                    if (!entChart)
                    {
                        where += " AND psr.practice_id = @practiceId";
                        // The practice filter uses psr, so it limits which support-role rows
                        // match, not which patient_ rows.
                        parameters.Add(new SmartParam("@practiceId", this.m_practiceId, System.Data.ParameterDirection.Input));
                    }
                    where += " AND psr.person_id = @personId";
                    parameters.Add(new SmartParam("@personId", personId, System.Data.ParameterDirection.Input));
                    where += " AND sr.description = @SupportRole";
                    // Only support roles whose support_role code description equals "Emergency
                    // Contact" are matched.
                    parameters.Add(new SmartParam("@SupportRole", "Emergency Contact", System.Data.ParameterDirection.Input));



                    // Aliases rename the support-role columns to the emer_* names of the older
                    // patient_ layout, so both paths fill the same PatientExtended properties.
                    // Sorting by modify_timestamp descending makes FirstOrDefault pick the most
                    // recently modified contact.
                    string query = string.Format("Select {0} WHERE {1} order by psr.modify_timestamp desc", "psr.practice_id,psr.person_id,psr.created_by as created_by, psr.create_timestamp as create_timestamp,psr.modified_by,psr.modify_timestamp as modify_timestamp,cd.description as emer_relation,last_name as emer_last,first_name as emer_first,middle_name as emer_mi,psr.address_line_1 as emer_addr1,psr.address_line_2 as emer_addr2,psr.city as emer_city,psr.state as emer_state,psr.zip as emer_zip ,home_phone as emer_phone,psr.cell_phone as emer_altphone,cell_phone_comment as emer_altdesc,p.blood_type as blood_type , p.NoAllergies as NoAllergies from person_support_role psr join patient_ p on psr.person_id = p.person_id join person_supp_role_xref psrXref on psrXref.support_role_id = psr.support_role_id left join code_tables cd on (psr.relation_code = cd.code AND cd.code_type = 'relation') left join code_tables sr on (psrXref.support_role_code = sr.code AND sr.code_type = 'support_role') ", where);
                    using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    {
                        using (SmartDataTable table = new SmartDataTable(query, dbClient, parameters.ToArray()))
                            result = new EntityHelper<PatientExtended>(table);
                    }
                }
                else
                {
                    // On a schema mismatch no query runs and result stays null.
                    Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId.ToString() + " PatientExtended data access - failed to validate person_support_role template schema, extended patient data will not be available");
                }
            }
            else
            {
                // In the older layout the emergency contact fields are columns of patient_ itself,
                // so no joins are needed.
                tableName = "patient_";
                columns = new string[]{
                                        "enterprise_id",
                                        "practice_id",
                                        "person_id",
                                        "created_by",
                                        "create_timestamp",
                                        "modified_by",
                                        "modify_timestamp",
                                        "emer_relation",
                                        "emer_last",
                                        "emer_first",
                                        "emer_mi",
                                        "emer_addr1",
                                        "emer_addr2",
                                        "emer_city",
                                        "emer_state",
                                        "emer_zip",
                                        "emer_phone",
                                        "emer_altphone",
                                        "emer_altdesc",
                                        "blood_type",
                                        "NoAllergies"
                                    };
                if (validator.ValidateTableSchema(tableName, columns))
                {
                    if (!entChart)
                    {
                        where += " AND practice_id = @practiceId";
                        parameters.Add(new SmartParam("@practiceId", this.m_practiceId, System.Data.ParameterDirection.Input));
                    }
                    where += " AND person_id = @personId";
                    parameters.Add(new SmartParam("@personId", personId, System.Data.ParameterDirection.Input));

                    // The SELECT list is the same array that was validated. For an enterprise
                    // chart this yields "SELECT enterprise_id, practice_id, … FROM patient_ WHERE
                    // enterprise_id = @enterpriseId AND person_id = @personId".
                    string query = string.Format("SELECT {0} FROM {1} WHERE {2}", string.Join(", ", columns), tableName, where);

                    using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    {
                        using (SmartDataTable table = new SmartDataTable(query, dbClient, parameters.ToArray()))
                            result = new EntityHelper<PatientExtended>(table);
                    }
                }
                else
                {
                    Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId.ToString() + " PatientExtended data access - failed to validate Patient_ template schema, extended patient data will not be available");
                }
            }
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId.ToString() + " PatientExtended data access done");
            // Null when schema validation failed on either path; otherwise the first row, or null
            // if none matched.
            return result == null ? null : result.FirstOrDefault();
        }
    }
}
