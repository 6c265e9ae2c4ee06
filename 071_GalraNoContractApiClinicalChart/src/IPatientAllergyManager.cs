    /*
     * WCF service contract for a patient's allergies. It offers settings, listing, summary and
     * detail reads; add, update, delete and review writes; and drug utilization review audit
     * calls. Single allergies are addressed by the person's Guid together with the allergy's
     * uniqueId. Add, Delete and Update declare a PatientSafetyException fault, so a client may
     * receive that typed fault instead of a normal reply.
     */
    namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.DrugUtilizationReview;
    using GalraNo.iFX.Contract;
    using GalraNo.iFX.Core;

    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientAllergyManager : IService
    {
        [OperationContract]
        PatientAllergySettings GetSettings();
        [OperationContract]
        IEnumerable<PatientAllergyListing> GetAllergies(Guid personId);
        [OperationContract]
        PatientAllergySummaryMobile GetSummary(Guid personId);
        [OperationContract]
        PatientAllergyMobile GetDetail(Guid personId, Guid uniqueId);

        /// <summary>
        /// Returns a result holding a success flag, a message and the drug interaction problems
        /// found. AddAllergy takes the same request type but returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(PatientSafetyException))]
        PatientAllergyAddResultMobile Add(PatientAllergyAddRequest patientAllergyAddRequest);
        
        /// <summary>
        /// The reason string goes with the DeletePromptForReason and DeleteReasonRequired flags
        /// that GetSettings returns.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(PatientSafetyException))]
        void Delete(Guid personId, Guid uniqueId, string reason);
        [OperationContract]
        [FaultContract(typeof(PatientSafetyException))]
        void Update(PatientAllergyMobile patientAllergy);
        [OperationContract]
        void ReviewAll(IEnumerable<Guid> uniqueIds);
        [OperationContract]
        Guid CreateDURAllergyCancelAudit(Guid personId, string allergyId, string reasonText);

        [OperationContract]
        DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList);

        [OperationContract]
        IEnumerable<string> GetAuditOverrideList();
        [OperationContract]
        PatientAllergyDeleteReasonResultMobile GetReasonsByProviderId();

        [OperationContract]
        void AddAllergyDeletionReason(string reason);
        [OperationContract]
        void AddAllergy(PatientAllergyAddRequest patientAllergyAddRequest);
        [OperationContract]
        IEnumerable<DrugInteractionProblem> DURCheckAllergy(string allegyId, Int32 allergyTypeId, Guid personId);
        [OperationContract]
        IEnumerable<PatientAllergyMobile> GetPatientAllergies(Guid personId);
    }
}
