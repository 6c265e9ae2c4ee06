using System.Collections.Generic;
using System.Linq;
using GalraNo.Data;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Practice
{
    public class PharmacyAddress
    {
        public string AddressLine1 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }
    }

    /// <summary>
    /// A pharmacy a renewal request names: one of the pharmacy master's or a patient's alternate.
    /// </summary>
    public interface IPharmacyInfo
    {
        string Id { get; }

        string Name { get; }

        PharmacyAddress Address { get; }

        string Phone { get; }

        string AlternatePhone { get; }
    }

    public class PharmacyDefinition : IPharmacyInfo
    {
        internal PharmacyDefinition(SmartRow row, string idColumn)
        {
            Id = row[idColumn].GetString();
            Name = row["name"].GetString();
            Address = new PharmacyAddress { AddressLine1 = row["address_line_1"].GetString(), City = row["city"].GetString(), State = row["state"].GetString(), Zip = row["zip"].GetString() };
            Phone = row["phone"].GetString();
            AlternatePhone = row["alt_phone"].GetString();
        }

        /// <summary>
        /// A pharmacy of the master; ObjectNotFoundException when it is missing or deleted.
        /// </summary>
        public PharmacyDefinition(ClientDatabaseConnection connection, string pharmacyId)
            : this(connection.Select("SELECT pharmacy_id, name, address_line_1, city, state, zip, phone, alt_phone FROM pharmacy_mstr WHERE pharmacy_id = @p0 AND (delete_ind IS NULL OR delete_ind <> 'Y')", pharmacyId).FirstOrDefault()
                ?? throw new ObjectNotFoundException("Pharmacy " + pharmacyId + " not found."), "pharmacy_id")
        {
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public PharmacyAddress Address { get; private set; }

        public string Phone { get; private set; }

        public string AlternatePhone { get; private set; }
    }

    public class PatientAlternatePharmacyCollection : List<IPharmacyInfo>
    {
        public PatientAlternatePharmacyCollection(ClientDatabaseConnection connection, string altPharmacyId)
        {
            AddRange(connection.Select("SELECT alt_pharmacy_id, name, address_line_1, city, state, zip, phone, alt_phone FROM patient_alternate_pharmacy WHERE alt_pharmacy_id = @p0", altPharmacyId)
                .Select(r => new PharmacyDefinition(r, "alt_pharmacy_id")));
        }
    }
}
