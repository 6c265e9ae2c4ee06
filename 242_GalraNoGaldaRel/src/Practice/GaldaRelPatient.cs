using System;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Practice
{
    /// <summary>
    /// A patient's identifying information (person).
    /// </summary>
    public class GaldaRelPatient
    {
        public GaldaRelPatient(ClientDatabaseConnection connection, string patientId)
        {
            var row = connection.Select("SELECT person_id, first_name, middle_name, last_name, address_line_1, address_line_2, city, state, zip, date_of_birth, home_phone, day_phone FROM person WHERE person_id = @p0", patientId).FirstOrDefault();
            if (row == null)
                throw new ObjectNotFoundException("Patient " + patientId + " not found.");
            Id = row["person_id"].GetString();
            FirstName = row["first_name"].GetString();
            MiddleName = row["middle_name"].GetString();
            LastName = row["last_name"].GetString();
            AddressLine1 = row["address_line_1"].GetString();
            AddressLine2 = row["address_line_2"].GetString();
            City = row["city"].GetString();
            State = row["state"].GetString();
            Zip = row["zip"].GetString();
            DateOfBirth = row["date_of_birth"].GetDate();
            HomePhone = row["home_phone"].GetString();
            WorkPhone = row["day_phone"].GetString();
        }

        public string Id { get; private set; }

        public string FirstName { get; private set; }

        public string MiddleName { get; private set; }

        public string LastName { get; private set; }

        public string AddressLine1 { get; private set; }

        public string AddressLine2 { get; private set; }

        public string City { get; private set; }

        public string State { get; private set; }

        public string Zip { get; private set; }

        public DateTime? DateOfBirth { get; private set; }

        public string HomePhone { get; private set; }

        public string WorkPhone { get; private set; }

        /// <summary>
        /// "Last, First Middle".
        /// </summary>
        public string BuildNameString()
        {
            return (LastName + ", " + FirstName + " " + MiddleName).Trim();
        }
    }
}
