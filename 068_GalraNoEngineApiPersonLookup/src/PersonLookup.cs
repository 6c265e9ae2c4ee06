/*
 * Implements the lookup contract as an in-process service. One method turns internal search
 * results into API results, and the other turns an API filter into internal filter criteria. The
 * two methods share no state. Each reads only its argument, and the results method also reads the
 * session enterprise and the preference cache.
 */
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using System.Linq;

namespace GalraNo.Engine.Api.PersonLookup
{
    using Contract = GalraNo.Contract.PersonLookup;
    using ApiContract = GalraNo.Contract.Api.PersonLookup;

    [InProcServiceBehavior]
    public class PersonLookup: InProcServiceBase, IPersonLookup
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ApiContract.LookupResult> PopulateSearchResults(IEnumerable<Contract.LookupResult> personList)
        {
            var results = new List<ApiContract.LookupResult>();

            // Each person maps to one API result. The third constructor argument is true only when
            // the row is an enterprise chart and the session enterprise's
            // HideDemographicsFromOtherEnterprises preference is true. Because && short-circuits,
            // the preference cache is consulted only for enterprise-chart rows. ToArray runs the
            // whole query before the method returns.
            var data = (from pl in personList
                        select new ApiContract.LookupResult(
                            pl.PersonId,
                            pl.PatientPersonId,
                            pl.EnterpriseChart && PreferenceCache.Groups.Enterprise.SingleOrDefault(p => p.EnterpriseId == Session.EnterpriseId).Preference<bool>(EnterprisePreferenceKey.HideDemographicsFromOtherEnterprises),
                            pl.LastName, 
                            pl.FirstName, 
                            pl.MiddleName,
                            pl.AddressLine1, 
                            pl.AddressLine2, 
                            pl.City, 
                            pl.State,
                            pl.ZipCode,
                            pl.Sex,
                            pl.DateOfBirth,
                            pl.HomePhone,
                            pl.SSN,
                            pl.MedicalRecordNumber)).ToArray();

            return data;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Contract.FilterCriteria PopulateFilterCriteria(ApiContract.LookupFilter lookupFilter)
        {
            var filterCriteria = new Contract.FilterCriteria();

            // A non-blank medical record number takes precedence. A filter with MRN "123" and a
            // last name searches by MRN only, while an MRN of only spaces falls through to the
            // demographic fields.
            if (!string.IsNullOrWhiteSpace(lookupFilter.MedicalRecordNumber))
            {
                filterCriteria.SearchBy = Contract.SearchBy.MedicalRecordNumber;
                filterCriteria.SearchId = lookupFilter.MedicalRecordNumber;
            }
            else
            {
                // SearchBy is not set on this path, so it keeps whatever value FilterCriteria's
                // constructor gives it.
                filterCriteria.DateOfBirth = lookupFilter.DateOfBirth;
                filterCriteria.FirstName = lookupFilter.FirstName;

                filterCriteria.HomePhone = lookupFilter.HomePhone;
                filterCriteria.LastName = lookupFilter.LastName;
                filterCriteria.MiddleName = lookupFilter.MiddleName;
                filterCriteria.SSN = lookupFilter.SSN;
            }

            return filterCriteria;
        }
    }
}
