/*
 * WCF service contract for reading the current user's settings and the lookup lists used to pick
 * them. Time zones are fetched per country code. Practices are fetched per enterprise id and
 * locations per practice id. Providers and referring providers take all three identifiers.
 */
using GalraNo.Contract.OrganizationalUnits;
using GalraNo.Contract.Providers;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Contract;

namespace GalraNo.Contract.Api.UserSettings
{
    using GalraNo.Contract.TimeZones;

    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IUserSettingsManager : IService
    {
        [OperationContract]
        UserSettings Get();
        
        [OperationContract]
        IEnumerable<Country> GetCountries();
        
        /// <summary>
        /// The global:: prefix keeps this from being read as System.TimeZone, which the System
        /// import also brings into scope.
        /// </summary>
        [OperationContract]
        IEnumerable<global::GalraNo.Contract.TimeZones.TimeZone> GetTimeZones(string countryCode);
        
        [OperationContract]
        IEnumerable<Enterprise> GetEnterprises();

        [OperationContract]
        IEnumerable<Practice> GetPractices(string enterpriseId);

        [OperationContract]
        IEnumerable<Location> GetLocations(string practiceId);

        [OperationContract]
        IEnumerable<Provider> GetProviders(string enterpriseId, string practiceId, Guid locationId);

        [OperationContract]
        IEnumerable<Provider> GetReferingProviders(string enterpriseId, string practiceId, Guid locationId);
    }
}
