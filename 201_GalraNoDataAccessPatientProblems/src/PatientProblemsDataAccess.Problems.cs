using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.PatientProblems;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.SessionManagement;

namespace GalraNo.DataAccess.PatientProblems
{
    /// <summary>
    /// The problem list's service operations, for the session's user, enterprise and practice.
    /// </summary>
    public partial class PatientProblemsDataAccess : IPatientProblemsDataAccess
    {
        public PatientProblemsDataAccess(Session session)
            : this(session.UserId, session.EnterpriseId, session.PracticeId)
        {
            Session = session;
        }

        public IEnumerable<Snomed> SearchProblems(string searchPhrase)
        {
            var concepts = new List<Snomed>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT concept_id, description FROM snomed_concept_mstr WHERE description LIKE @searchPhrase ORDER BY description",
                                                  client, new SmartParam("@searchPhrase", "%" + searchPhrase + "%")))
            {
                foreach (SmartRow row in table)
                {
                    concepts.Add(new Snomed { ConceptId = row["concept_id"].GetString(), Description = row["description"].GetString() });
                }
            }
            return concepts;
        }

        public PatientProblemRecord GetPatientProblem(Guid personId, Guid problemId)
        {
            return GetPatientProblemList(personId).FirstOrDefault(p => p.Id == problemId);
        }

        public void AddPatientProblem(PatientProblemRecord problemRecord)
        {
            if (problemRecord.Id == Guid.Empty)
            {
                problemRecord.Id = Guid.NewGuid();
            }
            Execute("INSERT INTO patient_problems (id, enterprise_id, practice_id, person_id, description, date_resolved, created_by, modified_by, resolved_by, delete_ind) " +
                    "VALUES (@id, @enterpriseId, @practiceId, @personId, @description, @dateResolved, @createdBy, @modifiedBy, @resolvedBy, 'N')",
                    new SmartParam("@id", problemRecord.Id), new SmartParam("@enterpriseId", m_enterpriseId), new SmartParam("@practiceId", m_practiceId),
                    new SmartParam("@personId", problemRecord.PersonId), new SmartParam("@description", problemRecord.Description),
                    new SmartParam("@dateResolved", problemRecord.DateResolved), new SmartParam("@createdBy", problemRecord.CreatedBy),
                    new SmartParam("@modifiedBy", problemRecord.ModifiedBy), new SmartParam("@resolvedBy", problemRecord.ResolvedBy));
        }

        public void UpdatePatientProblem(PatientProblemRecord problemRecord)
        {
            Execute("UPDATE patient_problems SET description = @description, date_resolved = @dateResolved, modified_by = @modifiedBy, resolved_by = @resolvedBy WHERE id = @id",
                    new SmartParam("@description", problemRecord.Description), new SmartParam("@dateResolved", problemRecord.DateResolved),
                    new SmartParam("@modifiedBy", problemRecord.ModifiedBy), new SmartParam("@resolvedBy", problemRecord.ResolvedBy), new SmartParam("@id", problemRecord.Id));
        }

        public void DeletePatientProblem(Guid problemId)
        {
            Execute("UPDATE patient_problems SET delete_ind = 'Y', modified_by = @modifiedBy WHERE id = @id",
                    new SmartParam("@modifiedBy", m_userId), new SmartParam("@id", problemId));
        }

        public void ResolvePatientProblem(Guid problemId, int userId, string reason)
        {
            Execute("UPDATE patient_problems SET date_resolved = @dateResolved, resolved_by = @resolvedBy, resolved_reason = @reason, modified_by = @resolvedBy WHERE id = @id",
                    new SmartParam("@dateResolved", DateTime.Today.ToString("yyyyMMdd")), new SmartParam("@resolvedBy", userId),
                    new SmartParam("@reason", reason), new SmartParam("@id", problemId));
        }

        public Dictionary<string, string> GetSnomedStatuses()
        {
            var statuses = new Dictionary<string, string>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT code, description FROM code_tables WHERE code_type = @codeType AND (delete_ind IS NULL OR delete_ind = 'N')",
                                                  client, new SmartParam("@codeType", "SnomedStatus")))
            {
                foreach (SmartRow row in table)
                {
                    statuses[row["code"].GetString()] = row["description"].GetString();
                }
            }
            return statuses;
        }

        public void ManageTrackedProblems(int userId, Guid problemId)
        {
            var userParam = new SmartParam("@userId", userId);
            var problemParam = new SmartParam("@problemId", problemId);
            if (Execute("DELETE FROM user_tracked_problems WHERE user_id = @userId AND problem_id = @problemId", userParam, problemParam) == 0)
            {
                Execute("INSERT INTO user_tracked_problems (user_id, problem_id) VALUES (@userId, @problemId)",
                        new SmartParam("@userId", userId), new SmartParam("@problemId", problemId));
            }
        }

        public IEnumerable<PatientProblemNote> GetNotes(Guid problemId)
        {
            var notes = new List<PatientProblemNote>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT note_id, problem_id, note, created_by, create_timestamp FROM patient_problem_notes WHERE problem_id = @problemId ORDER BY create_timestamp",
                                                  client, new SmartParam("@problemId", problemId)))
            {
                foreach (SmartRow row in table)
                {
                    notes.Add(new PatientProblemNote
                    {
                        Id = row["note_id"].GetSysGuid(),
                        ProblemId = row["problem_id"].GetSysGuid(),
                        Note = row["note"].GetString(),
                        CreatedBy = row["created_by"].GetInt32Safe(),
                        CreatedWhen = row["create_timestamp"].GetDateTimeSafe()
                    });
                }
            }
            return notes;
        }

        public int AddPatientProblemNote(PatientProblemNote note)
        {
            if (note.Id == Guid.Empty)
            {
                note.Id = Guid.NewGuid();
            }
            return Execute("INSERT INTO patient_problem_notes (note_id, problem_id, note, created_by, create_timestamp) VALUES (@noteId, @problemId, @note, @createdBy, GETDATE())",
                           new SmartParam("@noteId", note.Id), new SmartParam("@problemId", note.ProblemId),
                           new SmartParam("@note", note.Note), new SmartParam("@createdBy", m_userId));
        }

        public int UpdatePatientProblemNote(PatientProblemNote note)
        {
            return Execute("UPDATE patient_problem_notes SET note = @note WHERE note_id = @noteId",
                           new SmartParam("@note", note.Note), new SmartParam("@noteId", note.Id));
        }

        public int DeletePatientProblemNote(Guid noteId)
        {
            return Execute("DELETE FROM patient_problem_notes WHERE note_id = @noteId", new SmartParam("@noteId", noteId));
        }

        public IEnumerable<ICDCode> MapSnomedToICD(string conceptId, string encounterDate)
        {
            var codes = new List<ICDCode>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT icd_code, description FROM snomed_icd_map WHERE concept_id = @conceptId " +
                                                  "AND (effective_date IS NULL OR effective_date <= @encounterDate) AND (end_date IS NULL OR end_date >= @encounterDate) ORDER BY icd_code",
                                                  client, new SmartParam("@conceptId", conceptId), new SmartParam("@encounterDate", encounterDate)))
            {
                foreach (SmartRow row in table)
                {
                    codes.Add(new ICDCode { Code = row["icd_code"].GetString(), Description = row["description"].GetString() });
                }
            }
            return codes;
        }

        public void SaveMappedSnomedToICD(PatientDiagnosis patientDiagnosis, Guid smartTransactionId)
        {
            Execute("INSERT INTO patient_diagnosis (uniq_id, enterprise_id, practice_id, person_id, enc_id, diagnosis_code_id, icd9cm_code_id, description, " +
                    "location_id, provider_id, source_product_id, created_by, create_timestamp, modified_by, modify_timestamp) " +
                    "VALUES (@uniqId, @enterpriseId, @practiceId, @personId, @encounterId, @diagnosisCodeId, @icdCodeId, @description, " +
                    "@locationId, @providerId, @sourceProductId, @userId, GETDATE(), @userId, GETDATE())",
                    new SmartParam("@uniqId", patientDiagnosis.UniqueId), new SmartParam("@enterpriseId", patientDiagnosis.EnterpriseId),
                    new SmartParam("@practiceId", patientDiagnosis.PracticeId), new SmartParam("@personId", patientDiagnosis.PersonId),
                    new SmartParam("@encounterId", patientDiagnosis.EncounterId), new SmartParam("@diagnosisCodeId", patientDiagnosis.DiagnosisCodeId),
                    new SmartParam("@icdCodeId", patientDiagnosis.IcdCodeId), new SmartParam("@description", patientDiagnosis.Description),
                    new SmartParam("@locationId", patientDiagnosis.LocationId), new SmartParam("@providerId", patientDiagnosis.ProviderId),
                    new SmartParam("@sourceProductId", patientDiagnosis.SourceProductId), new SmartParam("@userId", m_userId));
        }

        private static DatabaseClient Open()
        {
            return new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
        }

        private static int Execute(string sql, params SmartParam[] parameters)
        {
            using (var client = Open())
            {
                return client.ExecuteNonQuery(sql, parameters);
            }
        }
    }
}
