using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.Contract.Api.PersonLookup
{
    /// <summary>
    /// Finds the persons that match a filter, one page at a time.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IPersonLookupManager : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<LookupResult> Find(LookupFilter lookupFilter);
    }
}
