namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The allergy_type_id code of an allergen; callers carry it as its number.
    /// </summary>
    [DataContract(Name = "AllergyTypeId", Namespace = "GalraNo.Contract.AllergyMaster")]
    public enum AllergyTypeId
    {

    }
}
