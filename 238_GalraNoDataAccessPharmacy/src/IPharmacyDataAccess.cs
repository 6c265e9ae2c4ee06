namespace GalraNo.DataAccess.Pharmacy
{
    using System;
    using System.ServiceModel;
    using GalraNo.Contract.Pharmacies;
    using GalraNo.iFX.Contract;

    /// <summary>
    /// Pharmacies near a place, and the patients' mail-order permission.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPharmacyDataAccess : IService
    {
        [OperationContract]
        PharmacySearchResult GetPharmacyByRadius(PharmacySearchCriteria filter);

        [OperationContract]
        bool PatientHasMailOrderPersmission(Guid patientId);
    }
}
