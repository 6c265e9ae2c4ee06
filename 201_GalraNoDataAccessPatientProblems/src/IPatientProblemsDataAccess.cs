using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.PatientProblems;

namespace GalraNo.DataAccess.PatientProblems
{
    /// <summary>
    /// The patient's SNOMED problem list, its notes, the user's tracked problems and the mapping
    /// of a problem's concept to ICD codes.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientProblemsDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Snomed> SearchProblems(string searchPhrase);

        [OperationContract]
        IEnumerable<PatientProblemRecord> GetPatientProblemList(Guid personId);

        [OperationContract]
        PatientProblemRecord GetPatientProblem(Guid personId, Guid problemId);

        [OperationContract]
        void AddPatientProblem(PatientProblemRecord problemRecord);

        [OperationContract]
        void UpdatePatientProblem(PatientProblemRecord problemRecord);

        [OperationContract]
        void DeletePatientProblem(Guid problemId);

        [OperationContract]
        void ResolvePatientProblem(Guid problemId, int userId, string reason);

        [OperationContract]
        Dictionary<string, string> GetSnomedStatuses();

        /// <summary>
        /// Tracks the problem for the user, or stops tracking it when it is tracked.
        /// </summary>
        [OperationContract]
        void ManageTrackedProblems(int userId, Guid problemId);

        [OperationContract]
        IEnumerable<PatientProblemNote> GetNotes(Guid problemId);

        [OperationContract]
        int AddPatientProblemNote(PatientProblemNote note);

        [OperationContract]
        int UpdatePatientProblemNote(PatientProblemNote note);

        [OperationContract]
        int DeletePatientProblemNote(Guid noteId);

        /// <summary>
        /// The ICD codes the concept maps to on the encounter's date (yyyyMMdd).
        /// </summary>
        [OperationContract]
        IEnumerable<ICDCode> MapSnomedToICD(string conceptId, string encounterDate);

        [OperationContract]
        void SaveMappedSnomedToICD(PatientDiagnosis patientDiagnosis, Guid smartTransactionId);
    }
}
