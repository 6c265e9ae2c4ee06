namespace GalraNo.Engine.Api.Erx
{
    using System;
    using System.ServiceModel;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.Pharmacies;

    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IErxEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        bool IsValidDestination(Guid pharmacyId);

        [OperationContract]
        bool IsValidDestinationMailOrder(Guid pharmacyId);

        [OperationContract]
        GalraNo.Contract.Erx.Result ValidToSend(PatientMedication patientMedication, Pharmacy destination, Guid providerId);

        [OperationContract]
        GalraNo.Contract.Erx.Result SendToPharmacy(PatientMedication patientMedication, Pharmacy destination, Guid providerId);
    }
}
