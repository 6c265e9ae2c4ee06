namespace GalraNo.Contract.Orders
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.Common.Resulting;
    using GalraNo.iFX.Contract;

    /// <summary>
    /// A patient's lab results, by person and by order, filtered and as trends.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientResultManager : IService
    {
        [OperationContract]
        IEnumerable<ReportedPanel> GetPatientResults(Guid personId);

        [OperationContract]
        IEnumerable<ReportedPanel> GetOrderResults(Guid personId, Guid orderId);

        [OperationContract]
        IEnumerable<LabOrderTrendResultListing> GetFilteredResults(ResultsFilter filter, ResultsMatchingMode matchMode);

        [OperationContract]
        IEnumerable<LabOrderTrendResultListing> GetTrendResults(Guid personId);
    }
}
