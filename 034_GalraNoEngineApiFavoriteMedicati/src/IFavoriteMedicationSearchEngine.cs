/*
 * Declares the service contract for the favorite-medication engine: two name searches that return
 * mobile-shaped results and one listing of a provider's favorite groups.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Contract;
using GalraNo.DataAccess.Api.FavoriteMedicationSearch;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.Api.FavoriteMedicationSearch;

namespace GalraNo.Engine.Api.FavoriteMedicationSearch
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IFavoriteMedicationSearchEngine : IService
    {
        #region operation contracts for interface IFavoriteMedicationSearchEngine
        /// <summary>
        /// Method for SearchAllFavorites
        /// </summary>
        /// <returns>IEnumerable<SearchResultMobile> </returns>
        [OperationContract]
        IEnumerable<SearchResultMobile> SearchAllFavorites(string medName, Guid providerId);

        /// <summary>
        /// Matches by medication name within one favorites group rather than across all of a
        /// provider's favorites.
        /// </summary>
        [OperationContract]
        IEnumerable<SearchResultMobile> SearchByFavoritesGroup(string medName, Guid favoritesGroupId);

        /// <summary>
        /// Takes only a provider id, so no medication name narrows the listing.
        /// </summary>
        [OperationContract]
        IEnumerable<FavoriteGroup> GetFavoriteGroups(Guid providerId);
        #endregion
    }
}
