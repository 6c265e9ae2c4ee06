/*
 * Declares the service contract for the pharmacy engine: two pharmacy searches that each return a
 * search result, and a per-patient mail-order permission check, all exposed as service operations.
 */
namespace GalraNo.Engine.Pharmacies
{
    using System;
    using System.ServiceModel;
    using GalraNo.Contract.Pharmacies;
    using GalraNo.iFX.Contract;

    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPharmacyEngine : IService
    {
        [OperationContract]
        PharmacySearchResult Search(PharmacySearchCriteria filter);

        /// <summary>
        /// Searches the ERX.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        [OperationContract]
        PharmacySearchResult SearchERX(PharmacySearchCriteria filter, bool includeMailOrder);

        [OperationContract]
        bool MailOrderPermssion(Guid patientId);
    }
}
