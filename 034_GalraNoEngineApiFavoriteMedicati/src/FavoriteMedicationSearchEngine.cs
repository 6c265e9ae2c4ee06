/*
 * Answers favorite-medication lookups for a provider or for one favorites group, and lists a
 * provider's favorite groups. Each operation creates its own data access service, calls it once
 * inside a using block and lets it go before returning. The two searches then pass the rows to
 * FilterSearchResults, which maps each to a SearchResultMobile with a position-based Id and a
 * derived controlled-substance flag. Group listings are returned as the data access gave them, and
 * no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Contract;
using GalraNo.DataAccess.Api.FavoriteMedicationSearch;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Contract.Api.FavoriteMedicationSearch;

namespace GalraNo.Engine.Api.FavoriteMedicationSearch
{
    [InProcServiceBehavior]
    public class FavoriteMedicationSearchEngine : InProcServiceBase, IFavoriteMedicationSearchEngine
    {
        #region IFavoriteMedicationSearchEngine methods

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> SearchAllFavorites(string medName, Guid providerId)
        {
            IEnumerable<MedicationMasterSearchResult> result = null;
            // The as-cast yields null when the data access does not implement IDisposable, and a
            // using block on null skips disposal, so this pattern works either way.
            IFavoriteMedicationSearchDataAccess dataAccess = this.CreateService<IFavoriteMedicationSearchDataAccess>();
            using (dataAccess as IDisposable)
            {
                result = dataAccess.SearchAllFavorites(medName, providerId);
            }

            // A null result from the data access stays null here rather than becoming an empty
            // sequence.
            return FilterSearchResults(result);
        }

        /// <summary>
        /// Same flow as SearchAllFavorites, but scoped to one favorites group id instead of a
        /// provider id.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> SearchByFavoritesGroup(string medName, Guid favoritesGroupId)
        {
            IEnumerable<MedicationMasterSearchResult> result = null;
            IFavoriteMedicationSearchDataAccess dataAccess = this.CreateService<IFavoriteMedicationSearchDataAccess>();
            using (dataAccess as IDisposable)
            {
                result = dataAccess.SearchByFavoritesGroup(medName, favoritesGroupId);
            }
            return FilterSearchResults(result);
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<FavoriteGroup> GetFavoriteGroups(Guid providerId)
        {
            IFavoriteMedicationSearchDataAccess dataAccess = this.CreateService<IFavoriteMedicationSearchDataAccess>();
            IEnumerable<FavoriteGroup> result;
            using (dataAccess as IDisposable)
            {
                result = dataAccess.GetFavoriteGroups(providerId);
            }

            return result;
        }

        #endregion

        #region IDisposable methods
        /// <summary>
        /// Empty because the engine keeps no fields; each data access object is disposed within the
        /// operation that created it.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region private methods

        /// <summary>
        /// Maps data access rows to the mobile result shape. IsControlledSubstance is true for any
        /// DEA class code other than the string "0": "0" gives false, while "2" or a null code
        /// gives true.
        /// </summary>
        private static IEnumerable<SearchResultMobile> FilterSearchResults(IEnumerable<MedicationMasterSearchResult> searchResults)
        {
            // Callers must handle null as well as empty; an empty input yields an empty sequence,
            // not null.
            if (searchResults == null)
            {
                return null;
            }

            // The projection takes the element index, so the first record gets Id 0, the next 1,
            // and so on, in the order the records are enumerated, on every pass.
            // The projection is lazy and runs only when the caller enumerates. By then the data
            // access has been disposed, so the rows it returned must not need it.
            IEnumerable<SearchResultMobile> results =
                searchResults.Select((s, i) => new SearchResultMobile
                              {
                                  Id = i,
                                  GcnSeqNo = s.GcnSeqNo,
                                  GenericMedId = s.GenericMedId, GenericMedName = s.GenericMedName,
                                  GroupName = s.GroupName,
                                  HiclSeqNo = s.HiclSeqNo, IsGenericInd = s.IsGenericInd,
                                  MedDosageFormId = s.MedDosageFormId, MedIdDesc = s.MedIdDesc, MedNameId=s.MedNameId,
                                  MedRefDeaClassCode = s.MedRefDeaClassCode, MedRouteDesc = s.MedRouteDesc,
                                  MedRouteId = s.MedRouteId, MedStrengthUom = s.MedStrengthUom,
                                  MedId = s.MedId, NdcId = s.NdcId,
                                  MedName = s.MedName, Units = s.Units, MedStrength = s.MedStrength,
                                  MedDosageFormDesc = s.MedDosageFormDesc, ProviderOrderId = s.ProviderOrderId,
                                  SigDesc = s.SigDesc,
                                  IsControlledSubstance = (s.MedRefDeaClassCode != "0")
                              });
            return results;
        }

        #endregion
    }
}
