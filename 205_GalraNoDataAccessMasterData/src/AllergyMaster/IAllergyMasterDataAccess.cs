using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.DataAccess.AllergyMaster
{
    /// <summary>
    /// Reads the allergen master (allergy_mstr).
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IAllergyMasterDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Contract.AllergyMaster.AllergyMaster> Search(string searchPhrase, bool startWith);

        /// <summary>
        /// The single ingredients a combination allergen is made of.
        /// </summary>
        [OperationContract]
        IEnumerable<Contract.AllergyMaster.AllergyMaster> GetBaseIngredients(Contract.AllergyMaster.AllergyMaster allergyMaster);
    }
}
