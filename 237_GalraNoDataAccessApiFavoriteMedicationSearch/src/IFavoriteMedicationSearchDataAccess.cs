using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.FavoriteMedicationSearch;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.DataAccess.Api.FavoriteMedicationSearch
{
    /// <summary>
    /// Reads a provider's favourite medication orders and their groups.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IFavoriteMedicationSearchDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<MedicationMasterSearchResult> SearchAllFavorites(string medName, Guid providerId);

        [OperationContract]
        IEnumerable<MedicationMasterSearchResult> SearchByFavoritesGroup(string medName, Guid favoritesGroupId);

        [OperationContract]
        IEnumerable<FavoriteGroup> GetFavoriteGroups(Guid providerId);
    }
}
