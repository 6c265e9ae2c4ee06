using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using GalraNo.Contract.PersonLookup;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.PersonLookup
{
    /// <summary>
    /// Names match from their start; the birth date, phone and SSN match whole. A record number
    /// search looks only at the practice's patients.
    /// </summary>
    [InProcServiceBehavior]
    public class PersonLookup : InProcServiceBase, IPersonLookup
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<LookupResult> Find(FilterCriteria filterCriteria, Rules rules)
        {
            var sql = new StringBuilder("SELECT p.person_id, pt.person_id AS patient_person_id, p.last_name, p.first_name, p.middle_name, p.address_line_1, p.address_line_2, " +
                "p.city, p.state, p.zip, p.sex, p.date_of_birth, p.home_phone, p.ssn, pt.med_rec_nbr " +
                "FROM person p LEFT JOIN patient pt ON pt.person_id = p.person_id AND pt.practice_id = @practice_id WHERE 1 = 1");
            var parameters = new List<SmartParam> { new SmartParam("@practice_id", rules.PracticeId) };

            if (filterCriteria.SearchBy == SearchBy.MedicalRecordNumber)
            {
                Add(sql, parameters, "pt.med_rec_nbr = @med_rec_nbr", "@med_rec_nbr", filterCriteria.SearchId);
            }
            else
            {
                Add(sql, parameters, "p.last_name LIKE @last_name", "@last_name", Prefix(filterCriteria.LastName));
                Add(sql, parameters, "p.first_name LIKE @first_name", "@first_name", Prefix(filterCriteria.FirstName));
                Add(sql, parameters, "p.middle_name LIKE @middle_name", "@middle_name", Prefix(filterCriteria.MiddleName));
                Add(sql, parameters, "p.date_of_birth = @date_of_birth", "@date_of_birth", filterCriteria.DateOfBirth.Ticks > 0 ? new NGValue(filterCriteria.DateOfBirth).GetNGDate() : null);
                Add(sql, parameters, "p.home_phone = @home_phone", "@home_phone", filterCriteria.HomePhone);
                Add(sql, parameters, "p.ssn = @ssn", "@ssn", filterCriteria.SSN);
            }

            if (rules.PatientsOnly)
            {
                sql.Append(" AND pt.person_id IS NOT NULL");
            }
            sql.Append(" ORDER BY p.last_name, p.first_name, p.middle_name");

            SmartRow[] persons;
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(sql.ToString(), db, parameters.ToArray()))
            {
                persons = table.ToArray();
            }

            using (var personRules = new PersonRules())
            {
                return persons.Select(p => new LookupResult
                {
                    PersonId = p["person_id"].GetSysGuid(),
                    PatientPersonId = p["patient_person_id"].GetSysGuidSafe(),
                    EnterpriseChart = personRules.IsEnterpriseChart(rules.EnterpriseId, p["person_id"].GetSysGuid()),
                    LastName = p["last_name"].GetString(),
                    FirstName = p["first_name"].GetString(),
                    MiddleName = p["middle_name"].GetString(),
                    AddressLine1 = p["address_line_1"].GetString(),
                    AddressLine2 = p["address_line_2"].GetString(),
                    City = p["city"].GetString(),
                    State = p["state"].GetString(),
                    ZipCode = p["zip"].GetString(),
                    Sex = p["sex"].GetString(),
                    DateOfBirth = p["date_of_birth"].GetDateTimeSafe(),
                    HomePhone = p["home_phone"].GetString(),
                    SSN = p["ssn"].GetString(),
                    MedicalRecordNumber = p["med_rec_nbr"].GetString()
                }).ToArray();
            }
        }

        /// <summary>
        /// Demographics match on the first four letters of the last name, the sex and the birth
        /// date; an SSN the practice excludes matches nothing.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DuplicateCheckResult> PerformDuplicateCheck(DuplicateCheckRequest request)
        {
            var checks = new List<string>();
            var parameters = new List<SmartParam> { new SmartParam("@enterprise_id", request.EnterpriseId) };
            if (request.CheckDupeDemo)
            {
                checks.Add("(p.last_name LIKE @last_name AND p.sex = @sex AND p.date_of_birth = @date_of_birth)");
                parameters.Add(new SmartParam("@last_name", new string((request.LastName ?? string.Empty).Take(4).ToArray()) + "%"));
                parameters.Add(new SmartParam("@sex", request.Sex));
                parameters.Add(new SmartParam("@date_of_birth", new NGValue(request.DateOfBirth).GetNGDate()));
            }
            if (request.CheckDupeSsn && !request.ExcludeAllSsn && request.Ssn != request.ExcludeSsn)
            {
                checks.Add("p.ssn = @ssn");
                parameters.Add(new SmartParam("@ssn", request.Ssn));
            }
            if (checks.Count == 0)
            {
                return new DuplicateCheckResult[0];
            }

            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var persons = new SmartDataTable("SELECT DISTINCT p.person_id FROM person p, patient pt, practice pr WHERE pt.person_id = p.person_id " +
                "AND pr.practice_id = pt.practice_id AND pr.enterprise_id = @enterprise_id AND (" + string.Join(" OR ", checks.ToArray()) + ")", db, parameters.ToArray()))
            {
                return persons.Select(p => new DuplicateCheckResult()).ToArray();
            }
        }

        private static string Prefix(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value + "%";
        }

        /// <summary>
        /// Adds the condition where the criterion is given.
        /// </summary>
        private static void Add(StringBuilder sql, List<SmartParam> parameters, string condition, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                sql.Append(" AND ").Append(condition);
                parameters.Add(new SmartParam(name, value));
            }
        }
    }
}
