using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.StandardMedicationSearch;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.DataAccess.Api.StandardMedicationSearch
{
    /// <summary>
    /// Reads the medication catalogue for the standard medication search.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IStandardMedicationSearchDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<MedicationMasterSearchResult> Search(FilterCriteria criteria);

        [OperationContract]
        IEnumerable<MedicationClassType> GetMedicationClassTypes();
    }
}
