using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.DiagnosisMaster;

namespace GalraNo.DataAccess.DiagnosisMaster
{
    /// <summary>
    /// Reads the diagnosis codes (diagnosis_code_mstr) and the pick lists built on them.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IDiagnosisMasterDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Contract.DiagnosisMaster.DiagnosisMaster> SearchDiagnoses(string searchPhrase, bool startWith);

        /// <summary>
        /// The practice's shared favorite lists (categories that belong to no provider).
        /// </summary>
        [OperationContract]
        IEnumerable<DiagnosisCategory> GetDiagnosisFavorites();

        [OperationContract]
        IEnumerable<DiagnosisCategory> GetDiagnosisCategories(Guid providerId);

        [OperationContract]
        IEnumerable<Contract.DiagnosisMaster.DiagnosisMaster> GetFavoriteDiagnoses(Guid favoriteId);

        [OperationContract]
        IEnumerable<Contract.DiagnosisMaster.DiagnosisMaster> GetCategoryDiagnoses(Guid categoryId, Guid providerId);

        [OperationContract]
        IEnumerable<Contract.DiagnosisMaster.DiagnosisMaster> GetChronicDiagnoses(string personId);

        [OperationContract]
        IEnumerable<Contract.DiagnosisMaster.DiagnosisMaster> GetPatientDiagnoses(string personId);
    }
}
