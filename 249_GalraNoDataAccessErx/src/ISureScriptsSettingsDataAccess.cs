using System.ServiceModel;

namespace GalraNo.DataAccess.Erx
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface ISureScriptsSettingsDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        SureScriptsSettings GetSettings();
    }
}
