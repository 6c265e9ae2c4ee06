/*
 * Declares the service contract for standard medication search. One operation returns mobile
 * search results for filter criteria, and the other lists medication class types.
 */
using System.Collections.Generic;
using System.ServiceModel;
using iFXContract = GalraNo.iFX.Contract;
using FilterCriteria = GalraNo.Contract.Api.StandardMedicationSearch.FilterCriteria;
using MedicationClassType = GalraNo.Contract.Api.StandardMedicationSearch.MedicationClassType;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.Api.StandardMedicationSearch;


namespace GalraNo.Engine.Api.StandardMedicationSearch
{
    [ServiceContract(Namespace = "http://www.medsearch.example")]
    public interface IStandardMedicationSearchEngine : iFXContract.IService
    {
        [OperationContract]
        IEnumerable<SearchResultMobile> Search(FilterCriteria criteria);

        /// <summary>
        /// Takes no input. The shown implementation returns the data layer's class type list
        /// unchanged.
        /// </summary>
        [OperationContract]
        IEnumerable<MedicationClassType> GetMedicationClassTypes();
    }
}
