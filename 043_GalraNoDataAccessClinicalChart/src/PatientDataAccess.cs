using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Server.Core;
using System;
using System.Data;
using System.ServiceModel;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Reads and adds the patient row of a person. Add also writes the person row unless the
    /// request converts an existing person (AddPatientOnlyInd).
    /// </summary>
    [InProcServiceBehavior]
    public class PatientDataAccess : InProcServiceBase, IPatientDataAccess
    {
        private const string SqlGet = "SELECT person_id, med_rec_nbr, guar_id, guar_type, print_stmt_ind FROM patient " +
                                      " WHERE person_id = @personId AND practice_id = @practiceId";

        private const string SqlAddPerson = "INSERT INTO person (person_id, first_name, last_name, middle_name, address_line_1, address_line_2, " +
                                            " city, state, zip, home_phone, date_of_birth, sex, ssn, enterprise_id, practice_id, primarycare_prov_id, primarycare_prov_name, delete_ind, modified_by, modify_timestamp) " +
                                            " VALUES (@personId, @firstName, @lastName, @middleName, @addressLine1, @addressLine2, @city, @state, @zip, " +
                                            " @homePhone, @dateOfBirth, @sex, @ssn, @enterpriseId, @practiceId, @pcpId, @pcpName, 'N', @userId, GETDATE())";

        private const string SqlAddPatient = "INSERT INTO patient (person_id, practice_id, med_rec_nbr, guar_id, guar_type, print_stmt_ind) " +
                                             " SELECT @personId, @practiceId, ISNULL(MAX(med_rec_nbr), 0) + 1, @personId, 'P', @printStmtInd " +
                                             " FROM patient WHERE practice_id = @practiceId";

        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;

        public PatientDataAccess()
        {
        }

        public PatientDataAccess(string enterpriseId, string practiceId)
        {
            this.m_enterpriseId = enterpriseId;
            this.m_practiceId = practiceId;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Patient Get(Guid personId, Guid transactionId)
        {
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            if (transactionId != Guid.Empty)
                return Get(SmartTransactionManager.GetDatabaseClient(transactionId), personId);

            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return Get(client, personId);
            }
        }

        private Patient Get(DatabaseClient client, Guid personId)
        {
            using (var table = new SmartDataTable(SqlGet, client,
                new SmartParam("@personId", personId, ParameterDirection.Input),
                new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input)))
            {
                if (table.Count == 0)
                    return null;

                SmartRow row = table[0];
                return new Patient
                {
                    PersonId = row["person_id"].GetSysGuid(),
                    MedRecNumber = row["med_rec_nbr"].GetString(),
                    GuarId = row["guar_id"].GetSysGuidSafe(),
                    GuarType = row["guar_type"].GetString(),
                    PrintStmtIndicator = row["print_stmt_ind"].GetString() == "Y"
                };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid Add(PatientAddRequest patientAddRequest, Guid transactionId)
        {
            DatabaseClient client = SmartTransactionManager.GetDatabaseClient(transactionId);
            var person = patientAddRequest.Person;
            m_practiceId = person.PracticeId;
            Guid personId = patientAddRequest.AddPatientOnlyInd ? person.PersonId : Guid.NewGuid();

            if (!patientAddRequest.AddPatientOnlyInd)
            {
                client.ExecuteNonQuery(SqlAddPerson,
                    new SmartParam("@personId", personId, ParameterDirection.Input),
                    new SmartParam("@firstName", person.FirstName, ParameterDirection.Input),
                    new SmartParam("@lastName", person.LastName, ParameterDirection.Input),
                    new SmartParam("@middleName", person.MiddleName, ParameterDirection.Input),
                    new SmartParam("@addressLine1", person.AddressLine1, ParameterDirection.Input),
                    new SmartParam("@addressLine2", person.AddressLine2, ParameterDirection.Input),
                    new SmartParam("@city", person.City, ParameterDirection.Input),
                    new SmartParam("@state", person.State, ParameterDirection.Input),
                    new SmartParam("@zip", person.Zip, ParameterDirection.Input),
                    new SmartParam("@homePhone", person.HomePhone, ParameterDirection.Input),
                    new SmartParam("@dateOfBirth", new NGValue(person.DateOfBirth).GetNGDate(), ParameterDirection.Input),
                    new SmartParam("@sex", person.Sex, ParameterDirection.Input),
                    new SmartParam("@ssn", person.Ssn, ParameterDirection.Input),
                    new SmartParam("@enterpriseId", person.EnterpriseId, ParameterDirection.Input),
                    new SmartParam("@practiceId", person.PracticeId, ParameterDirection.Input),
                    new SmartParam("@pcpId", person.PrimaryCareProviderId, ParameterDirection.Input),
                    new SmartParam("@pcpName", person.PrimaryCareProviderName, ParameterDirection.Input),
                    new SmartParam("@userId", patientAddRequest.UserId, ParameterDirection.Input));
            }
            else if (Get(client, personId) != null)
            {
                // The person is a patient of this practice already.
                return Guid.Empty;
            }

            client.ExecuteNonQuery(SqlAddPatient,
                new SmartParam("@personId", personId, ParameterDirection.Input),
                new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input),
                new SmartParam("@printStmtInd", patientAddRequest.Patient.PrintStmtIndicator ? "Y" : "N", ParameterDirection.Input));

            return personId;
        }
    }
}
