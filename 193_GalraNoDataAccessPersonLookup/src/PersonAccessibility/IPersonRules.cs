using System;
using System.ServiceModel;
using GalraNo.Contract.PersonLookup;

namespace GalraNo.DataAccess.PersonAccessibility
{
    /// <summary>
    /// Decides which persons and which parts of a chart a session may reach.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IPersonRules : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Rules GetRules(FilterCriteria filterCriteria, bool isGaldaRelEnabled);

        /// <summary>
        /// True when the person's chart is kept for the whole enterprise rather than per practice.
        /// </summary>
        [OperationContract]
        bool IsEnterpriseChart(string enterpriseId, Guid personId);

        /// <summary>
        /// True when the session's practice is enrolled in the patient portal.
        /// </summary>
        [OperationContract]
        bool IsGaldaRelEnabled();
    }
}
