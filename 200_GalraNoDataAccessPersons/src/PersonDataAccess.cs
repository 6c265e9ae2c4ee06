using System;
using System.Data;
using System.ServiceModel;
using GalraNo.Contract.Persons;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Persons
{
    [InProcServiceBehavior]
    public class PersonDataAccess : InProcServiceBase, IPersonDataAccess
    {
        private const string SqlGet = "SELECT person_id, first_name, last_name, middle_name, address_line_1, address_line_2, " +
                                      " city, state, zip, home_phone, day_phone, day_phone_ext, alt_phone, alt_phone_ext, cell_phone, " +
                                      " date_of_birth, sex, ssn, enterprise_id, practice_id, primarycare_prov_id, primarycare_prov_name FROM person WHERE person_id = @personId";

        private const string SqlUpdate = "UPDATE person SET first_name = @firstName, last_name = @lastName, middle_name = @middleName, " +
                                         " address_line_1 = @addressLine1, address_line_2 = @addressLine2, city = @city, state = @state, " +
                                         " zip = @zip, home_phone = @homePhone, date_of_birth = @dateOfBirth, sex = @sex, ssn = @ssn, " +
                                         " modified_by = @userId, modify_timestamp = GETDATE() WHERE person_id = @personId";

        [OperationBehavior(TransactionScopeRequired = false)]
        public Person Get(Guid personId, Guid transactionId)
        {
            if (transactionId != Guid.Empty)
                return Get(SmartTransactionManager.GetDatabaseClient(transactionId), personId);

            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return Get(client, personId);
            }
        }

        private static Person Get(DatabaseClient client, Guid personId)
        {
            using (var table = new SmartDataTable(SqlGet, client, new SmartParam("@personId", personId, ParameterDirection.Input)))
            {
                if (table.Count == 0)
                    return null;

                SmartRow row = table[0];
                return new Person
                {
                    PersonId = row["person_id"].GetSysGuid(),
                    FirstName = row["first_name"].GetString(),
                    LastName = row["last_name"].GetString(),
                    MiddleName = row["middle_name"].GetString(),
                    AddressLine1 = row["address_line_1"].GetString(),
                    AddressLine2 = row["address_line_2"].GetString(),
                    City = row["city"].GetString(),
                    State = row["state"].GetString(),
                    Zip = row["zip"].GetString(),
                    HomePhone = row["home_phone"].GetString(),
                    DayPhone = row["day_phone"].GetString(),
                    DayPhoneExt = row["day_phone_ext"].GetString(),
                    AltPhone = row["alt_phone"].GetString(),
                    AltPhoneExt = row["alt_phone_ext"].GetString(),
                    CellPhone = row["cell_phone"].GetString(),
                    DateOfBirth = row["date_of_birth"].GetDateTime(),
                    Sex = row["sex"].GetString(),
                    Ssn = row["ssn"].GetString(),
                    EnterpriseId = row["enterprise_id"].GetString(),
                    PracticeId = row["practice_id"].GetString(),
                    PrimaryCareProviderId = row["primarycare_prov_id"].GetSysGuidSafe(),
                    PrimaryCareProviderName = row["primarycare_prov_name"].GetString()
                };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool Update(Person person, int userId, Guid transactionId)
        {
            DatabaseClient client = SmartTransactionManager.GetDatabaseClient(transactionId);
            int rows = client.ExecuteNonQuery(SqlUpdate,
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
                new SmartParam("@userId", userId, ParameterDirection.Input),
                new SmartParam("@personId", person.PersonId, ParameterDirection.Input));
            return rows == 1;
        }
    }
}
