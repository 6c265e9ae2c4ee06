using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Data;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Documents
{
    /// <summary>
    /// An item of a patient's chart that a message may attach, with the encounter it belongs to.
    /// </summary>
    public abstract class ChartItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string EncounterId { get; set; }

        internal static IEnumerable<T> Load<T>(ClientDatabaseConnection connection, string sql, string patientId, string practiceId) where T : ChartItem, new()
        {
            return connection.Select(sql, patientId, practiceId)
                .Select(r => new T { Id = r["id"].GetString(), Name = r["name"].GetString(), EncounterId = r["enc_id"].GetString() });
        }
    }

    public class EMRPatientDocument : ChartItem
    {
    }

    public class EMRPatientDocumentCollection : List<EMRPatientDocument>
    {
        public EMRPatientDocumentCollection(ClientDatabaseConnection connection, string practiceId, string patientId)
        {
            AddRange(ChartItem.Load<EMRPatientDocument>(connection, "SELECT document_id AS id, document_desc AS name, enc_id FROM patient_documents WHERE person_id = @p0 AND practice_id = @p1 ORDER BY create_timestamp DESC", patientId, practiceId));
        }
    }

    public class EMRImage : ChartItem
    {
    }

    public class EMRImageCollection : List<EMRImage>
    {
        public EMRImageCollection(ClientDatabaseConnection connection, string patientId, string practiceId)
        {
            AddRange(ChartItem.Load<EMRImage>(connection, "SELECT image_id AS id, image_desc AS name, enc_id FROM patient_images WHERE person_id = @p0 AND practice_id = @p1 ORDER BY create_timestamp DESC", patientId, practiceId));
        }
    }

    /// <summary>
    /// A report of an encounter (patient_reports), named by the encounter it was made in.
    /// </summary>
    public class EMRCrystalReport : ChartItem
    {
    }

    public class EMRCrystalReportCollection : List<EMRCrystalReport>
    {
        public EMRCrystalReportCollection(ClientDatabaseConnection connection, string patientId, string practiceId)
        {
            AddRange(ChartItem.Load<EMRCrystalReport>(connection, "SELECT r.enc_id AS id, 'Report ' + CONVERT(varchar(20), e.enc_timestamp, 101) AS name, r.enc_id FROM patient_reports r LEFT JOIN patient_encounter e ON e.enc_id = r.enc_id WHERE r.person_id = @p0 AND r.practice_id = @p1", patientId, practiceId));
        }
    }

    /// <summary>
    /// An e-mail of an encounter (patient_email), named by the encounter it was written in.
    /// </summary>
    public class PatientEMail : ChartItem
    {
    }

    public class PatientEMailCollection : List<PatientEMail>
    {
        public PatientEMailCollection(ClientDatabaseConnection connection, string patientId, string practiceId)
        {
            AddRange(ChartItem.Load<PatientEMail>(connection, "SELECT m.enc_id AS id, 'E-mail ' + CONVERT(varchar(20), e.enc_timestamp, 101) AS name, m.enc_id FROM patient_email m LEFT JOIN patient_encounter e ON e.enc_id = m.enc_id WHERE m.person_id = @p0 AND m.practice_id = @p1", patientId, practiceId));
        }
    }

    public class PatientEducation : ChartItem
    {
    }

    public class PatientEducationCollection : List<PatientEducation>
    {
        public PatientEducationCollection(ClientDatabaseConnection connection, string patientId, string practiceId)
        {
            AddRange(ChartItem.Load<PatientEducation>(connection, "SELECT education_id AS id, description AS name, enc_id FROM patient_education WHERE person_id = @p0 AND practice_id = @p1", patientId, practiceId));
        }
    }

    public class PatientEncounter
    {
        public string Id { get; set; }

        public DateTime EncounterDateTime { get; set; }
    }

    public class PatientEncounterCollection : List<PatientEncounter>
    {
        public PatientEncounterCollection(ClientDatabaseConnection connection, string patientId, string practiceId)
        {
            AddRange(connection.Select("SELECT enc_id, enc_timestamp FROM patient_encounter WHERE person_id = @p0 AND practice_id = @p1", patientId, practiceId)
                .Select(r => new PatientEncounter { Id = r["enc_id"].GetString(), EncounterDateTime = r["enc_timestamp"].GetDateTimeSafe() }));
        }
    }
}
