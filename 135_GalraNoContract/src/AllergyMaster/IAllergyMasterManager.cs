namespace GalraNo.Contract.AllergyMaster
{
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.iFX.Contract;

    /// <summary>
    /// Allergen search and the reaction and severity pick lists.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IAllergyMasterManager : IService
    {
        [OperationContract]
        IEnumerable<AllergyMaster> Search(string searchPhrase, bool startWith);

        [OperationContract]
        IEnumerable<AllergyMaster> GetBaseIngredients(AllergyMaster allergyMaster);

        [OperationContract]
        IEnumerable<AllergyReaction> GetReactions();

        [OperationContract]
        IEnumerable<AllergySeverity> GetSeverities();
    }
}
