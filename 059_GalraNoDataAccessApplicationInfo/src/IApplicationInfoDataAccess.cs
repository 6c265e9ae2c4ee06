/*
 * Declares the service contract for ApplicationInfoDataAccess, so each of its five read operations
 * can be called as a service operation under the namespace given below.
 */
using System;
using System.ServiceModel;

namespace GalraNo.DataAccess.ApplicationInfo
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IApplicationInfoDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        bool GetDatabaseStatus();

        [OperationContract]
        Guid GetSiteId();

        [OperationContract]
        string GetDbVersion();

        [OperationContract]
        string GetKBMVersion();

        [OperationContract]
        string GetApiLicenseKey();
    }
}
