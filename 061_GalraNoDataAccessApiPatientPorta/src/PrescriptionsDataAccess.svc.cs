/*
 * Declares a WCF service contract for prescription requests in the patient portal. It covers
 * folder listings keyed by practice and user, detail lookup by id, and two write operations that
 * report success as a bool.
 */
using System.ServiceModel;
using System.Security.Claims;
using GalraNo.Contract.Api.PatientPortal;

namespace GalraNo.DataAccess.Api.PatientPortal
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IPrescriptionsDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        PrescriptionsSummary GetPrescriptionInboxItems(string practiceId, string userId);

        [OperationContract]
        PrescriptionsSummary GetPrescriptionOutboxItems(string practiceId, string userId);

        [OperationContract]
        PrescriptionsSummary GetPrescriptionDeletedItems(string practiceId, string userId);

        [OperationContract]
        PrescriptionDetail GetPrescriptionDetail(string prescriptionId);

        /// <summary>
        /// Both write operations return only true or false, so callers get no stored record back.
        /// </summary>
        [OperationContract]
        bool AddNote(GaldaRelNote note);

        [OperationContract]
        bool RespondToRequest(RequestResponse requestResponse);
    }
}
