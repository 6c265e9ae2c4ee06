namespace GalraNo.Engine.Api.Erx
{
    using System;
    using System.ServiceModel;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.ErxRefills;

    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IRefillEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        DetailedRefillRequest GetDetailedRefillRequest(Guid requestId);

        [OperationContract]
        DetailedRefillRequest GetDetailedUnRefillRequest(Guid requestId);

        [OperationContract]
        PatientMedication GetPatientMedicationToRenewFromRefillRequestMessageId(Guid messageId);

        [OperationContract]
        RefillResult Approve(ApprovedRefillRequest approvedRefillRequest, Guid encounterId);

        [OperationContract]
        RefillResult Deny(DeniedRefillRequest deniedRefillRequest, Guid encounterId);
    }
}
