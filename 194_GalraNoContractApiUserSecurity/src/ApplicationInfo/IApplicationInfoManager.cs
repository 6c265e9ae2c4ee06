using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Server.Logging;

namespace GalraNo.Contract.Api.ApplicationInfo
{
    /// <summary>
    /// The server's state: database status and version, licence, and its log files.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IApplicationInfoManager : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        bool GetDatabaseStatus();

        [OperationContract]
        bool GetEmptyResponse();

        [OperationContract]
        bool ThrowException();

        [OperationContract]
        ApplicationInformation GetApplicationInfo();

        [OperationContract]
        IEnumerable<FileVersion> Logs();

        [OperationContract]
        LogResponse Log(LogRequest request);
    }
}
