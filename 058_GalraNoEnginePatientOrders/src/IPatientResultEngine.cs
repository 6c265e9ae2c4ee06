using System;
using System.Collections.Generic;
using System.ServiceModel;

using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Contract;

namespace GalraNo.Engine.PatientOrders
{
    /// <summary>
    /// Defines methods and properties that are accessible via service interface PatientResultEngine.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientResultEngine : IService
    {
        /// <summary>
        /// Gets all the patient results for a given patient.
        /// </summary>
        /// <param name="personId">The identifier of the person.</param>
        /// <returns>All patient results</returns>
        [OperationContract]
        IEnumerable<ReportedPanel> GetPersonResults(Guid personId);

        /// <summary>
        /// Gets all results for given person and order.
        /// </summary>
        /// <param name="personID">The identifier of the patient.</param>
        /// <param name="oderID">The identifier of the order.</param>
        /// <returns>A Generic collection of ReportedPanel items</returns>
        [OperationContract]
        IEnumerable<ReportedPanel> GetOrderResults(Guid personID, Guid oderID);

        /// <summary>
        /// Gets all patient results matching given filter.
        /// </summary>
        /// <param name="personID">The identifier of the person.</param>
        /// <param name="filter">The objet containing filter conditions.</param>
        /// <param name="matchMode">Filter conditions matching mode</param>
        /// <returns>All matching results</returns>
        /// <exception cref="ArgumentException">Thrown when personID is Guid.Empty.</exception>
        /// <exception cref="ArgumentNullException">Thrown when filter is null.</exception>
        [OperationContract]
        IEnumerable<ReportedPanel> GetFilteredResults(Guid personID, ResultsFilter filter, ResultsMatchingMode matchMode);
    }
}
