/*
 * Implements the medication search contract by creating a data-access service for each call and
 * disposing it when the call's block ends. Search passes the criteria to the data layer and may
 * keep only generic or only brand hits. It maps each kept hit to a mobile result with a
 * position-based Id and a derived controlled-substance flag. GetMedicationClassTypes returns the
 * data layer's list as it comes back.
 */
using System.ServiceModel;
using iFXServerContract = GalraNo.iFX.Server.Core;
using FilterCriteria = GalraNo.Contract.Api.StandardMedicationSearch.FilterCriteria;
using MedicationClassType = GalraNo.Contract.Api.StandardMedicationSearch.MedicationClassType;
using GalraNo.DataAccess.Api.StandardMedicationSearch;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.Api.StandardMedicationSearch;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.Engine.Api.StandardMedicationSearch
{
    [iFXServerContract.InProcServiceBehavior]
    public class StandardMedicationSearchEngine : iFXServerContract.InProcServiceBase, IStandardMedicationSearchEngine
    {
        /// <summary>
        /// The operation is not enlisted in a WCF transaction scope.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> Search(FilterCriteria criteria)
        {
            // Each of the three branches below assigns this, so the method never returns this null
            // start value.
            IEnumerable<SearchResultMobile> results = null;
            // This empty list is replaced by the data-access result before anything reads it.
            IEnumerable<MedicationMasterSearchResult> searchResults = new List<MedicationMasterSearchResult>();

            // The data-access service lives only for this block and is disposed before the caller
            // enumerates the returned results.
            using (var da = CreateService<IStandardMedicationSearchDataAccess>())
            {
                // The criteria go to the data layer whole, but the GenericOnly and BrandOnly flags
                // are applied afterwards with LINQ over the returned sequence.
                searchResults = da.Search(criteria);
            }

            // The lambdas below take the element index, so hits are numbered 0, 1, 2… in enumeration
            // order, counting only hits that pass the filter. Every pass over the result starts
            // again from 0.

            if (criteria.GenericOnly && !criteria.BrandOnly)
            {
                // This branch applies only when GenericOnly is set and BrandOnly is not. It reads
                // criteria's flags, so criteria must be non-null. Example: hits generic, brand,
                // generic give results with Ids 0 and 1.
                results = searchResults.Where(s => s.IsGenericInd)
                  .Select((s, i) => new SearchResultMobile
                  {
                      Id = i,
                      IsControlledSubstance = !string.IsNullOrEmpty(s.MedRefDeaClassCode) & s.MedRefDeaClassCode != "0",
                      GcnSeqNo = s.GcnSeqNo,
                      GenericMedId = s.GenericMedId,
                      GenericMedName = s.GenericMedName,
                      HiclSeqNo = s.HiclSeqNo,
                      IsGenericInd = s.IsGenericInd,
                      MedDosageFormId = s.MedDosageFormId,
                      MedIdDesc = s.MedIdDesc,
                      MedNameId = s.MedNameId,
                      MedRefDeaClassCode = s.MedRefDeaClassCode,
                      MedRouteDesc = s.MedRouteDesc,
                      MedRouteId = s.MedRouteId,
                      MedStrengthUom = s.MedStrengthUom,
                      MedId = s.MedId,
                      NdcId = s.NdcId,
                      MedName = s.MedName,
                      MedStrength = s.MedStrength,
                      MedDosageFormDesc = s.MedDosageFormDesc
                  });
            }
            else if (criteria.BrandOnly && !criteria.GenericOnly)
            {
                // IsControlledSubstance is true only for a non-empty class code other than "0":
                // null gives false & true = false, "0" gives true & false = false, and "2" gives
                // true & true = true. The non-short-circuiting & evaluates both sides, and both
                // accept null without error.
                results = searchResults.Where(s => !s.IsGenericInd)
                  .Select((s, i) => new SearchResultMobile
                  {
                      Id = i,
                      IsControlledSubstance = !string.IsNullOrEmpty(s.MedRefDeaClassCode) & s.MedRefDeaClassCode != "0",
                      GcnSeqNo = s.GcnSeqNo,
                      GenericMedId = s.GenericMedId,
                      GenericMedName = s.GenericMedName,
                      HiclSeqNo = s.HiclSeqNo,
                      IsGenericInd = s.IsGenericInd,
                      MedDosageFormId = s.MedDosageFormId,
                      MedIdDesc = s.MedIdDesc,
                      MedNameId = s.MedNameId,
                      MedRefDeaClassCode = s.MedRefDeaClassCode,
                      MedRouteDesc = s.MedRouteDesc,
                      MedRouteId = s.MedRouteId,
                      MedStrengthUom = s.MedStrengthUom,
                      MedId = s.MedId,
                      NdcId = s.NdcId,
                      MedName = s.MedName,
                      MedStrength = s.MedStrength,
                      MedDosageFormDesc = s.MedDosageFormDesc
                  });
            }
            else
            {
                // This branch is reached when both flags are set or neither is. Every hit is kept,
                // so Id equals the hit's position in the data-access result.
                results = searchResults.Select((s, i) => new SearchResultMobile
                {
                    Id = i,
                    IsControlledSubstance = !string.IsNullOrEmpty(s.MedRefDeaClassCode) & s.MedRefDeaClassCode != "0",
                    GcnSeqNo = s.GcnSeqNo,
                    GenericMedId = s.GenericMedId,
                    GenericMedName = s.GenericMedName,
                    HiclSeqNo = s.HiclSeqNo,
                    IsGenericInd = s.IsGenericInd,
                    MedDosageFormId = s.MedDosageFormId,
                    MedIdDesc = s.MedIdDesc,
                    MedNameId = s.MedNameId,
                    MedRefDeaClassCode = s.MedRefDeaClassCode,
                    MedRouteDesc = s.MedRouteDesc,
                    MedRouteId = s.MedRouteId,
                    MedStrengthUom = s.MedStrengthUom,
                    MedId = s.MedId,
                    NdcId = s.NdcId,
                    MedName = s.MedName,
                    MedStrength = s.MedStrength,
                    MedDosageFormDesc = s.MedDosageFormDesc,
                });
            }

            // The result is a deferred LINQ query, not a list. Filtering and mapping run each time
            // the caller enumerates it, not here.
            return results;
        }

        public IEnumerable<MedicationClassType> GetMedicationClassTypes()
        {
            using (var da = CreateService<IStandardMedicationSearchDataAccess>())
            {
                // The data-access result is returned directly, and the service is disposed as the
                // method returns.
                return da.GetMedicationClassTypes();
            }
        }

        /// <summary>
        /// The method is empty because each method disposes its own data-access service, and the
        /// class keeps no state between calls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
