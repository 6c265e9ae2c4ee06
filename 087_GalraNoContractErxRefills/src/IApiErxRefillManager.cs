using System.ServiceModel;

namespace GalraNo.Contract.Api.ErxRefills
{
    /// <summary>
    /// The refill manager's service contract as the API host exposes it: the operations of
    /// IErxRefillManager.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IApiErxRefillManager : GalraNo.Contract.ErxRefills.IErxRefillManager
    {
    }
}
