namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    // The social history flags, valued by the character stored in social_hx_ (for example 'Y' = 89).

    [DataContract(Name = "TobaccoUsage", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum TobaccoUsage
    {
        [EnumMember] Unknown = 0,
        [EnumMember] No = 'N',
        [EnumMember] Yes = 'Y'
    }

    [DataContract(Name = "AlcoholUsage", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum AlcoholUsage
    {
        [EnumMember] Unknown = 0,
        [EnumMember] No = 'N',
        [EnumMember] Yes = 'Y'
    }

    [DataContract(Name = "RadonInHome", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum RadonInHome
    {
        [EnumMember] Unknown = 0,
        [EnumMember] No = 'N',
        [EnumMember] Yes = 'Y'
    }

    [DataContract(Name = "SeatBeltsUsage", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum SeatBeltsUsage
    {
        [EnumMember] Unknown = 0,
        [EnumMember] No = 'N',
        [EnumMember] Yes = 'Y'
    }
}
