/*
 * Declares the WCF operations for electronic refill requests: counting and listing a person's
 * pending refills, fetching request detail, running and submitting a drug utilization review,
 * approving or denying, and finding refills with no matched person and matching them. Approve,
 * Deny and DenyUnMatchedRefill all report their outcome as a RefillResult.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Contract.Persons;
using GalraNo.iFX.Contract;

namespace GalraNo.Contract.ErxRefills
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IErxRefillManager : IService
    {
        [OperationContract]
        int GetPendingRefillsCount(Guid personId);

        [OperationContract]
        IEnumerable<RefillRequest> GetPendingRefills(Guid personId);

        [OperationContract]
        DetailedRefillRequest GetDetailedRefillRequest(Guid personId, Guid requestId);

        [OperationContract]
        IEnumerable<DrugInteractionProblem> PerformDrugUtilizationReview(DURCriteria durCriteria);

        /// <summary>
        /// Returns a Guid for the submitted problem list, the same type as
        /// ApprovedRefillRequest.MedicationDurAuditId.
        /// </summary>
        [OperationContract]
        Guid SubmitDrugUtilizationReview(IEnumerable<DrugInteractionProblem> problemList);
        
        [OperationContract]
        IEnumerable<string> GetAuditOverrideList();

        [OperationContract]
        RefillResult Approve(ApprovedRefillRequest approvedRefillRequest);

        [OperationContract]
        RefillResult Deny(DeniedRefillRequest deniedRefillRequest);

        /// <summary>
        /// Operation names come from method names, so renaming this or the other lower-case methods
        /// changes the operation clients call.
        /// </summary>
        [OperationContract]
        IList<RefillRequest> getUnMatchedRefills();
        
        [OperationContract]
        Person GetPerson( Guid personId);

        [OperationContract]
        bool CheckMedicationInChart(Guid personId, string ndcId);

        [OperationContract]
        MedicationMaster.MedicationMaster getMedicationByNDCId(string ndcId);

        [OperationContract]
        string GetMedIdByNdCId(string ndcId);

        [OperationContract]
        string MatchRefillRequest(Guid personId, Guid requestId, string ndcId);

        [OperationContract]
        Guid GetWorkFlowTaskId(Guid requestId);

        [OperationContract]
        RefillResult DenyUnMatchedRefill(DeniedRefillRequest deniedRefillRequest);

        [OperationContract]
        DetailedRefillRequest GetDetailedUnRefillRequest(Guid requestId);
    }
}
