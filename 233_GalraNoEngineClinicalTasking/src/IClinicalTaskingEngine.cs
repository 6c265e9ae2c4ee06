using System.ServiceModel;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.iFX.Contract;

namespace GalraNo.Engine.ClinicalTasking
{
    /// <summary>
    /// Defines methods that are accessible via service interface ClinicalTaskingEngine.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IClinicalTaskingEngine : IService
    {
        /// <summary>
        /// Adds a task and assigns it to its users and groups.
        /// </summary>
        /// <param name="task">The task to add.</param>
        /// <returns>The task as added.</returns>
        [OperationContract]
        ClinicalTask Add(ClinicalTask task);
    }
}
