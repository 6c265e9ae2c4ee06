using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;
using GalraNo.GaldaRel.Practice;

namespace GalraNo.GaldaRel.Medications
{
    /// <summary>
    /// A medication of the patient's chart (patient_medication), as a renewal request names it.
    /// </summary>
    public class PatientMedication
    {
        public string Id { get; set; }

        public string MedicationName { get; set; }

        public string SigDescription { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? StopDate { get; set; }

        public string RxRefills { get; set; }

        public bool IsDeleted { get; set; }

        public string BuildFullNameString()
        {
            return MedicationName;
        }

        public string BuildDoseString()
        {
            return SigDescription;
        }
    }

    public class PatientMedicationCollection : List<PatientMedication>
    {
        public PatientMedicationCollection(ClientDatabaseConnection connection, GaldaRelPatient patient)
        {
            AddRange(connection.Select("SELECT uniq_id, medication_name, sig_desc, start_date, date_stopped, rx_refills, delete_ind FROM patient_medication WHERE person_id = @p0", patient.Id)
                .Select(r => new PatientMedication
                {
                    Id = r["uniq_id"].GetString(),
                    MedicationName = r["medication_name"].GetString(),
                    SigDescription = r["sig_desc"].GetString(),
                    StartDate = r["start_date"].GetDate(),
                    StopDate = r["date_stopped"].GetDate(),
                    RxRefills = r["rx_refills"].GetString(),
                    IsDeleted = r["delete_ind"].GetBoolean()
                }));
        }
    }
}
