namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The allergy_type_id code of an allergen; callers carry it as its number.
    /// </summary>
    [DataContract(Name = "AllergyTypeId", Namespace = "GalraNo.Contract.AllergyMaster")]
    public enum AllergyTypeId
    {
        /// <summary>An ingredient; its id is its HIC number.</summary>
        [EnumMember]
        Ingredient = 1,

        /// <summary>A combination, made of the base ingredients listed for it.</summary>
        [EnumMember]
        Combination = 2,

        /// <summary>A group of ingredients, also checked against drugs by its number.</summary>
        [EnumMember]
        IngredientGroup = 3,

        /// <summary>An unverified entry, alerted on whatever drug is prescribed.</summary>
        [EnumMember]
        Unverified = 5,

        /// <summary>A social determinant of health, kept out of the active allergy lists.</summary>
        [EnumMember]
        Sdoh = 6
    }
}
