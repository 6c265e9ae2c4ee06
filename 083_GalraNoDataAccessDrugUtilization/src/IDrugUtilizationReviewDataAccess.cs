/*
 * Declares a WCF service contract for drug utilization review lookups. Each operation takes
 * patient, person, provider or drug sequence identifiers and returns allergy, precaution,
 * interaction or contraindication records. AddMedDURAudit is the one operation that stores data
 * rather than reading it.
 */
using System;
using GalraNo.Contract.DrugUtilizationReview;
using System.ServiceModel;
using System.Collections.Generic;

namespace GalraNo.DataAccess.DrugUtilizationReview
{
    /// <summary>
    /// The Namespace sets the XML namespace of the contract's messages, so changing it breaks
    /// clients built against the current contract.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalvendor.example")]
    public interface IDrugUtilizationReviewDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// Only methods marked OperationContract are exposed by the service, so a new method needs
        /// this attribute too.
        /// </summary>
        [OperationContract]
        IEnumerable<GalraNo.Contract.ClinicalChart.PatientAllergy> GetIneffectiveAllergies(System.Guid personId);


        [OperationContract]
        IEnumerable<PediatricPrecaution> GetPediatricPrecautions(int gcnSeqNo);

        [OperationContract]
        IEnumerable<GeriatricPrecaution> GetGeriatricPrecautions(int gcnSeqNo);

        [OperationContract]
        IEnumerable<string> GetAuditOverrideList(System.Guid providerId);

        /// <summary>
        /// IsOneWay is not set, so this void operation is still request-reply: the caller waits for
        /// completion and receives any fault.
        /// </summary>
        [OperationContract]
        void AddMedDURAudit(DrugInteractionProblem dip, Guid auditId, Guid transactionId);


        [OperationContract]
        IEnumerable<DrugAllergyMaster> GetDrugToAllergyInteractions(int hiclSeqno);


        [OperationContract]
        IEnumerable<DrugAllergyMaster> GetAllergyToDrugInteractions(int hicSeqno);


        [OperationContract]
        IEnumerable<DrugAllergyMaster> GetMedicationDAMList(int hiclSeqn);


        [OperationContract]
        IEnumerable<DrugAllergyMaster> GetPatientAllergyDAMList(System.Guid patientId);

        [OperationContract]
        IEnumerable<DrugInteraction> GetPatientDrugInteractionList(System.Guid patientId, int gcnSeqNo);

        [OperationContract]
        IDictionary<string,string> GetClinicalEffectCodes();

        [OperationContract]
        IEnumerable<Contraindication> GetByPatientIdAndNewDiagnosis(Guid patientId, string gcnSeqNo, string ndcId);

        [OperationContract]
        IEnumerable<Contraindication> GetByDiagnosisCode(Guid patientId, string icd9Code);

        /// <summary>
        /// Unlike the Guid-based operations above, this one and the next take person and enterprise
        /// identifiers as strings.
        /// </summary>
        [OperationContract]
        IEnumerable<Contraindication> GetByPatientIDAndHiclSeqNo(string PatientID, string EnterpriseID, int HiclSeqNo, bool bIncludeStoppedToday);
    
        [OperationContract]
        IEnumerable<DrugInteraction> GetPatientDrugInteractionListByHiclSeqNo(string PersonID, string EnterpriseId, int HiclSeqNo, bool bIncludeToday);

        [OperationContract]
        IEnumerable<PediatricPrecaution> GetPediatricPrecautionsByHiclSeqNo(int HiclSeqNo);

        [OperationContract]
        IEnumerable<GeriatricPrecaution> GetGeriatricPrecautionsByHiclSeqNo(int HiclSeqNo);

    }
}
