using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.PersonLookup;
using GalraNo.DataAccess.PersonAccessibility;

namespace GalraNo.DataAccess.PersonLookup
{
    /// <summary>
    /// Finds the persons that match the criteria, within the rules.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IPersonLookup : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<LookupResult> Find(FilterCriteria filterCriteria, Rules rules);

        /// <summary>
        /// The persons of the enterprise that a new person may repeat, by demographics or SSN as
        /// the request asks.
        /// </summary>
        [OperationContract]
        IEnumerable<DuplicateCheckResult> PerformDuplicateCheck(DuplicateCheckRequest request);
    }
}
