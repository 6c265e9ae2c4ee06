namespace GalraNo.Contract.DiagnosisMaster
{
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.iFX.Contract;

    /// <summary>
    /// Diagnosis code search.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IDiagnosisMasterManager : IService
    {
        [OperationContract]
        IEnumerable<DiagnosisMaster> Search(string searchPhrase, bool startWith);
    }
}
