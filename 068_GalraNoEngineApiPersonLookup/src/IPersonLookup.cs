/*
 * Defines a service contract with two operations that translate between internal person-lookup
 * types and API-facing lookup types: search results go outward to the API form, and the API filter
 * comes inward.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.Engine.Api.PersonLookup
{
    using Contract = GalraNo.Contract.PersonLookup;
    using ApiContract = GalraNo.Contract.Api.PersonLookup;

    [ServiceContract(Namespace = "http://www.services.example")]
    public interface IPersonLookup : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<ApiContract.LookupResult> PopulateSearchResults(IEnumerable<Contract.LookupResult> personList);

        [OperationContract]
        Contract.FilterCriteria PopulateFilterCriteria(ApiContract.LookupFilter lookupFilter);
    }
}
