using System;
using System.Linq;
using GalraNo.GaldaRel.Communications;
using GalraNo.GaldaRel.Data;
using GalraNo.GaldaRel.Medications;

namespace GalraNo.GaldaRel
{
    /// <summary>
    /// Files portal items in the patient's chart as chart documents (patient_documents).
    /// </summary>
    public class PatientChartManager
    {
        public PatientChartManager(ClientDatabaseConnection connection)
        {
        }

        /// <summary>
        /// Files each answered request in the encounter.
        /// </summary>
        public void ChartMedRenewal(ClientDatabaseConnection connection, MedRenewalTransCollection requests, AddToChartType chartType, string encounterId)
        {
            EmrUser user = GaldaRelSessionGlobals.Instance.CurrentUser ?? new EmrUser();
            foreach (MedicationRenewalTransaction request in requests)
            {
                var practice = connection.Select("SELECT practice_id FROM nx_practice WHERE nx_practice_id = @p0", request.NXPracticeId).FirstOrDefault();
                AddDocument(connection, user, request.PatientId, practice == null ? null : practice["practice_id"].GetString(), encounterId,
                    "Prescription renewal (" + chartType + "): " + request.RenewalResponse);
            }
        }

        internal static void AddDocument(ClientDatabaseConnection connection, EmrUser user, string patientId, string practiceId, string encounterId, string description)
        {
            connection.Execute("INSERT INTO patient_documents (document_id, person_id, practice_id, enterprise_id, enc_id, document_desc, app_created_by, created_by, create_timestamp) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 'PatientPortal', @p6, @p7)",
                Guid.NewGuid().ToString(), patientId, practiceId, user.EnterpriseId, string.IsNullOrEmpty(encounterId) ? null : encounterId, description, user.Id, DateTime.Now);
        }
    }
}
