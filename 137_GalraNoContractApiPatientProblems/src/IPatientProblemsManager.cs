namespace GalraNo.Contract.Api.PatientProblems
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.DrugUtilizationReview;
    using GalraNo.Contract.PatientProblems;
    using GalraNo.iFX.Contract;

    /// <summary>
    /// The patient's SNOMED problem list, its notes and the mapping of a problem to ICD codes.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientProblemsManager : IService
    {
        [OperationContract]
        IEnumerable<Snomed> Search(string searchPhrase);

        [OperationContract]
        PatientProblemSummaryMobile GetSummary(Guid personId);

        [OperationContract]
        void Add(PatientProblemRecord problemRecord);

        [OperationContract]
        void Update(PatientProblemRecord problemRecord);

        [OperationContract]
        void Delete(Guid personId, Guid problemId);

        [OperationContract]
        void Resolve(Guid personId, Guid problemId, string reason);

        [OperationContract]
        Dictionary<string, string> GetSnomedStatuses();

        [OperationContract]
        void ManageTrackedProblems(Guid problemId);

        [OperationContract]
        IEnumerable<PatientProblemNote> GetNotes(Guid problemId);

        [OperationContract]
        int AddPatientProblemNote(PatientProblemNote note);

        [OperationContract]
        int UpdatePatientProblemNote(PatientProblemNote note);

        [OperationContract]
        int DeletePatientProblemNote(Guid noteId);

        [OperationContract]
        IEnumerable<ICDCode> MapSnomedToICD(string conceptId, string encounterDate);

        [OperationContract]
        IEnumerable<DrugInteractionProblem> SaveMappedSnomedToICD(PatientDiagnosis patientDiagnosis);

        [OperationContract]
        IEnumerable<ConfirmationMessage> GetConfirmationMessages();
    }
}
